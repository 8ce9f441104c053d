// Stand-in for the device's soft keyboard (Microsoft.WindowsCE.Forms.InputPanel), written from the
// project's callers: they only switch it on and off through Enabled; a desktop has no such panel.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
        public bool Enabled { get; set; }
    }
}
