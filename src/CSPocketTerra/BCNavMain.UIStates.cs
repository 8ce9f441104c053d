using System.Windows.Forms ;

namespace CSPocketTerra
{
	/// <summary>
	/// Summary description for BCNavMain.
	/// </summary>
	public partial class BCNavMain : Form
    {
        private enum BCUIStates
        {
            Normal,
            WaitingOnPoint,
            WaitingOnPixel
        }
    }
}
