/*
 * Checks the trial licence through the per-user registry: the days left as the install date is
 * moved back, the expired-trial path through the main form's run loop, and the registration form's
 * code check and activation. Most tests work under a fresh GUID-named key and delete it at the
 * end. The expired-trial test writes to the product's own key, so it saves that key's InstallDate
 * value first and puts it back afterwards. Form handlers are reached by name through Program
 * helpers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator;
using TrialVersionDotNet;
using Xunit;

namespace CSPocketTerra.Tests
{
    public class TrialTests
    {
        [Fact]
        public void TrialCountsDownToZeroAndUnlockRefuses()
        {
            // The GUID gives each run its own key, so an install date left by another run cannot
            // change the counts.
            string key = @"Software\CSPocketTerra.Tests\" + Guid.NewGuid();
            // 21 is the trial length in days, so the first Check on an empty key reports all 21.
            var checker = new TrialChecker(true, 21, "", "", key, "");
            Assert.Equal(21, checker.Check(null));
            checker.WriteAllKeys(DateTime.Now.AddDays(-5.5));
            // 21 days less 5.5 elapsed is reported as 16, so the half day is not yet taken off.
            Assert.Equal(16, checker.Check(null));
            // With no valid code, Unlock returns the days left and unlocks nothing.
            Assert.Equal(16, checker.Unlock());
            checker.WriteAllKeys(DateTime.Now.AddDays(-30));
            // 30 days back is past the 21, and the count stops at 0 rather than going to -9.
            Assert.Equal(0, checker.Check(null));
            Assert.Equal(0, checker.Unlock());
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key);
        }

        [Fact]
        public void AnExpiredTrialClosesTheProgramCleanlyAfterSkip()
        {
            const string product = @"Software\CaldaTec\BackCountryNavigator";
            object installed;
            // The current value is kept so the finally block can restore the developer's own
            // install date.
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(product))
                installed = key.GetValue("InstallDate");
            // The product key is the one the program itself checks, so the main form meets an
            // expired trial.
            new TrialChecker(true, 21, "", "", product, "").WriteAllKeys(DateTime.Now.AddDays(-30));
            try
            {
                Program.Start().Dispose();
                BCNavMain main = new BCNavMain(); // as Main makes it, on the map file just made
                // Whenever a TrialForm appears, its continue handler is invoked; the run loop must
                // then end with the main form disposed.
                Program.Answering(form => form is TrialForm, form => Program.Click(form, "buttonContinue_Click"),
                    () => Application.Run(main));
                Assert.True(main.IsDisposed);
            }
            finally
            {
                // Restores the saved value, or removes the value if there was none before.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(product))
                    if (installed != null)
                        key.SetValue("InstallDate", installed);
                    else
                        key.DeleteValue("InstallDate");
            }
        }

        // Registration: the code typed, then the focus leaving the box (its Validating check).
        static TrialForm Registration(TrialChecker checker, string code)
        {
            var form = new TrialForm(new Control());
            form.Checker = checker;
            Program.Get<TextBox>(form, "textBoxCode").Text = code;
            // Validating is called directly because no focus change happens in a test; it rewrites
            // the text and sets bValidCode.
            Program.Call(form, "textBoxCode_Validating", form, new CancelEventArgs());
            return form;
        }

        [Fact]
        public void ActivateWithAWellFormedCodeIsRefusedByTheLicenceServer()
        {
            string key = @"Software\CSPocketTerra.Tests\" + Guid.NewGuid();
            var checker = new TrialChecker(true, 21, "", "", key, "");
            // Check first writes the install date, so the count after activation has something to
            // compare against.
            checker.Check(null);
            using (TrialForm form = Registration(checker, "1A2B3C4D5E6F7081"))
            {
                // Each message box the click raises is answered OK, and their texts are returned
                // in order: the well-formed code passes the local check and is then refused by the
                // server.
                Assert.Equal(new[] { "Activating", "Activation Failed" },
                    Program.Answer(form, "buttonRegister_Click", DialogResult.OK));
                // A refused activation leaves all 21 days.
                Assert.Equal(21, checker.Check(null));
            }
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key);
        }

        [Fact]
        public void CodeCheckTakesSixteenHexDigitsReadingOAsZeroAndLAsOne()
        {
            var checker = new TrialChecker(true, 21, "", "", @"Software\CSPocketTerra.Tests\unused", "");
            // O becomes 0, L becomes 1 and letters go lower case; 16 hex digits are valid, 15 are
            // not, and a non-hex g is not.
            foreach (var (typed, shown, valid) in new[] {
                ("O123456789ABCDEL", "0123456789abcde1", true),
                ("0123456789abcde", "0123456789abcde", false),
                ("0123456789abcdeg", "0123456789abcdeg", false) })
                using (TrialForm form = Registration(checker, typed))
                {
                    Assert.Equal(shown, Program.Get<TextBox>(form, "textBoxCode").Text);
                    Assert.Equal(valid, Program.Get<bool>(form, "bValidCode"));
                }
            // Only "Code invalid" appears, with no "Activating" step.
            using (TrialForm form = Registration(checker, "12345xyz"))
                Assert.Equal(new[] { "Code invalid" }, Program.Answer(form, "buttonRegister_Click", DialogResult.OK));
        }
    }
}
