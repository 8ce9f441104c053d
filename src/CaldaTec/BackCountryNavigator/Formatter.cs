/*
 * Holds shared static display settings: the degree format string, starting as DECDEGREES, and the
 * label background color, starting transparent.
 */
using System.Drawing;

namespace CaldaTec.BackCountryNavigator
{
    public class Formatter
    {
        private Formatter(){}	//Made constructor private because we can't make it abstract on CF

        private static string degFormat = DECDEGREES;

        public static string DegreeFormat
	    {
	      get { return degFormat; }
	      set { degFormat = value; }
	    }

            
        private static Color labColor = Color.Transparent;
        
        public static Color LabelBackColor
	    {
	      get { return labColor; }
	      set { labColor = value; }
	    }

        /// <summary>
        /// Format patterns that can be assigned to DegreeFormat; its setter accepts any string
        /// without checking.
        /// </summary>
        public const string DECDEGREES = "HHH.HHHHH I";
        public const string DECMINUTES = "HHH MM.MMM I";
        public const string DEGMINSECS = "HHH MM SS.SS I";
        public const string DECDEGREESMORE = "HHH.HHHHHHHHHHH I";
    }
}
