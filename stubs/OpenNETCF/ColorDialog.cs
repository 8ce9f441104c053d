// Replacement of OpenNETCF.Windows.Forms (ColorDialog), written from the project's callers:
// they use the constructor, Color and ShowDialog(), all handed on to System.Windows.Forms.ColorDialog.
namespace OpenNETCF.Windows.Forms
{
    public class ColorDialog : System.Windows.Forms.ColorDialog
    {
        // The callers compare the chosen colour with Color.FromArgb(192, 192, 192); Mono's palette
        // gives named colours (Silver), which never equal an ARGB one: hand on the plain ARGB colour.
        public new System.Drawing.Color Color
        {
            get { return System.Drawing.Color.FromArgb(base.Color.ToArgb()); }
            set { base.Color = value; }
        }
    }
}
