// Replacement of OpenNETCF.Windows.Forms (ColorDialog), written from the project's callers:
// they use the constructor, Color and ShowDialog(), all handed on to System.Windows.Forms.ColorDialog.
namespace OpenNETCF.Windows.Forms
{
    public class ColorDialog : System.Windows.Forms.ColorDialog
    {
    }
}
