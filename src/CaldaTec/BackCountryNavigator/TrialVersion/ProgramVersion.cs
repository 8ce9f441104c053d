/*
 * Holds build-time constants for the version string, store reference, display URL and affiliate
 * number, and derives the learn-more and buy links from the affiliate number. The first read of
 * AffiliateNumber also passes it to Settings.SaveSetting.
 */
using System;

namespace CaldaTec.BackCountryNavigator.TrialVersion
{
	public class ProgramVersion
	{
		private const string versionString   = "2.6.7";
		private const string storeReference = "";
		private const string affiliateId    = "";
		private const string displayUrl     = "";
		private const string affiliateNumber = "";

		/// <summary>
		/// Process-wide flag, so the setting is written at most once, on the first read.
		/// </summary>
		static private bool saved = false;
		public static string AffiliateNumber
		{
			get
			{
				if(saved == false)
				{
					try
					{
						Settings.SaveSetting("Affiliate.ID", affiliateNumber);
					}
					catch(System.Exception)
					{
					}

					// Set even if saving threw, so a failed save is not retried in this process.
					saved = true;
				}
				return affiliateNumber;
			}
		}
		/// The current version for this DLL
		public static string VersionString
		{
			get
			{
				return versionString;
			}
		}
		/// Full text that appears on About..
		public static string StoreReference
		{
			get
			{
				return storeReference;
			}
		}
		/// Numeric to help Analyze..
		public static string AffiliateId
		{
			get
			{
				return affiliateId;
			}
		}
		/// displayURL where to buy product .. shown on trial form/about too.
		public static string DisplayUrl
		{
			get
			{
				return displayUrl;
			}
		}
		public static string LearnMoreUrl
		{
			get
			{
				// An empty affiliate number gives the site root; otherwise the number is placed
				// into the affiliate link, whose suffix differs from BuyNowUrl's.
				if( affiliateNumber.Length == 0)
				{
					return @"http://www.outdoor-maps.example/";
				}
				else
				{
					return String.Format(@"http://www.affiliates.example/jamaffiliates/jrox.php?uid={0}_1_tlid_2", affiliateNumber);
				}
			}
		}
		public static string BuyNowUrl
		{
			get
			{
				if( affiliateNumber.Length == 0)
				{
					return @"http://www.outdoor-maps.example/";
				}
				else
				{
					return String.Format(@"http://www.affiliates.example/jamaffiliates/jrox.php?uid={0}_1_tlid_1", affiliateNumber);
				}
			}
		}



	}
}
