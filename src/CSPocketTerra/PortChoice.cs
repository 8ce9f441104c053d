/*
 * Pairs a long display name with a short data value; Display returns the long name, while Data and
 * ToString return the short one.
 */
namespace CSPocketTerra
{
	public class PortChoice
	{
		private string myShortName = null;
		private string myLongName = null;

		public PortChoice(string strLongName, string strShortName)
		{
			myShortName = strShortName;
			myLongName = strLongName;
		}

		public string Data
		{
			get
			{
				return myShortName;
			}
		}

		public string Display
		{
			get
			{
				return myLongName;
			}
		}

		public override string ToString()
		{
			return(Data);
		}
	}
}
