// Replacement of TrialVersionDotNet (TrialChecker), written from the project's callers. The trial
// check stays in force: the first check records the install date under the product key it is
// given (HKCU), and Check gives the days left of the trial, 0 once they are spent. Unlock refuses:
// no key, code or formula is known here, so Check never gives -1 (activated).
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace TrialVersionDotNet
{
    public class TrialChecker
    {
        private const string InstallDateName = "InstallDate";

        private readonly int trialDays;
        private readonly string productKey;

        // Of the arguments only the trial's length and the product key are used.
        public TrialChecker(bool flag, int days, string markers, string unused, string key, string secret)
        {
            trialDays = days;
            productKey = key;
        }

        // Days left of the trial (part of a day counts as a day), 0 once spent; a date before the
        // install date gives no more than the trial's length.
        public int Check(object unused)
        {
            double left = Math.Ceiling(trialDays - DateTime.Now.Subtract(InstallDate).TotalDays);
            return (int)Math.Max(0, Math.Min(trialDays, left));
        }

        public int Unlock()
        {
            return Check(null);
        }

        public DateTime InstallDate
        {
            get
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(productKey))
                {
                    if (key.GetValue(InstallDateName) == null)
                    {
                        key.SetValue(InstallDateName, DateTime.Now.ToString("o"));
                    }
                    return DateTime.Parse((string)key.GetValue(InstallDateName), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                }
            }
        }

        public void WriteAllKeys(DateTime installDate)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(productKey))
            {
                key.SetValue(InstallDateName, installDate.ToString("o"));
            }
        }

        public string OwnerID
        {
            get { return Environment.UserName; }
        }

        // The machine's id, or null where it has none.
        public static string GetDeviceID()
        {
            const string machineId = "/etc/machine-id";
            return File.Exists(machineId) ? File.ReadAllText(machineId).Trim() : null;
        }
    }
}
