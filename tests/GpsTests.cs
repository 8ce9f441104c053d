/*
 * Exercises the main form's GPS connection, its no-data timeout, device detection and the GPS
 * options against gpsstandin.py, a Python script that StandIn starts on a pseudo-terminal. StandIn
 * waits for the script's link file and puts that path in a GPS_<port> environment variable for the
 * port the test names; disposing it kills the process, deletes the link and clears the variable.
 * Each test drives the form through its private handlers and fields via Program, then pumps
 * messages until the labels show a fix. Detection tests first null the static Devices delegates so
 * that only the current form gets detection events.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator;
using GeoFramework.Controls;
using GeoFramework.Gps;
using GeoFramework.Gps.Nmea;
using GeoFramework.IO;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // The GPS jobs with the GPS receiver stand-in (stubs/gps/gpsstandin.py) on a port.
    public class GpsTests
    {
        /// <summary>The stand-in on a pseudo-terminal that the port maps to (GPS_COMn), until disposed.</summary>
        sealed class StandIn : IDisposable
        {
            readonly Process process;
            readonly string port, link;

            public StandIn(string port)
            {
                this.port = port;
                // A fresh .gps file name: the script creates the link there, and the wait below
                // ends once it exists.
                link = Program.NewFileName(".gps");
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // BaseDirectory ends in a slash, and GetDirectoryName of "a/b/" only strips the
                // slash, so without TrimEnd the loop would never climb to the parent directory.
                while (!File.Exists(Path.Combine(dir, "stubs/gps/gpsstandin.py")))
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                // The script gets the link path, two positions and a speed; the Speed and Compass
                // asserts in the first test depend on these values.
                process = Process.Start(new ProcessStartInfo("python3", Path.Combine(dir, "stubs/gps/gpsstandin.py")
                    + " " + link + " 45.3730,-121.6960 45.3800,-121.6900 --speed 60") { UseShellExecute = false });
                // Pump returns false if the link never appears, so the test fails here rather than
                // at a later, less clear assert.
                Assert.True(Program.Pump(() => File.Exists(link)));
                // Set only after the link exists, so the form never opens a path the script has
                // not made yet.
                Environment.SetEnvironmentVariable("GPS_" + port, link);
            }

            public void Stop()
            {
                // Kill only a running process; WaitForExit then ensures it has ended before its
                // link is deleted.
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit();
                // File.Delete does not throw for a missing file, so a test may call Stop and then
                // Dispose without error.
                File.Delete(link);
            }

            public void Dispose()
            {
                Stop();
                // Cleared so that a later test on the same port does not find this test's deleted
                // link.
                Environment.SetEnvironmentVariable("GPS_" + port, null);
            }
        }

        static string Text(BCNavMain main, string label)
        {
            // Looks up the named control in the form through Program.Get and returns its Text; the
            // labels read "..." until a fix fills them.
            return Program.Get<Control>(main, label).Text;
        }

        static string SelectedPort(BCNavMain main)
        {
            // The port the form would connect on, from the port spinner. It needs an item
            // selected, which is why the tests call ReadGlobalSettings first.
            DomainUpDown port = Program.Get<DomainUpDown>(main, "domainUpDownPort");
            return port.Items[port.SelectedIndex].ToString();
        }

        // Every main form subscribes to the static detection events and none unsubscribes (the
        // program makes one form); the disposed forms of earlier tests would throw on Invoke.
        static void ForgetEarlierForms()
        {
            // Nulls every static non-public delegate field of Devices, which drops all subscribers
            // at once. Call it before Program.Start so the new form subscribes again afterwards.
            foreach (FieldInfo f in typeof(Devices).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(null, null);
        }

        [Fact]
        public void ConnectShowsTheStandInsFixOnTheGpsAndNavTabsAndTheMapUntilDisconnect()
        {
            using (BCNavMain main = Program.Start())
            {
                main.ReadGlobalSettings();
                using (new StandIn(SelectedPort(main)))
                {
                    Program.Click(main, "buttonConnect_Click");
                    // Waits for tracked satellites and for position, bearing and time all to be
                    // filled, because the script's sentences arrive one at a time.
                    Assert.True(Program.Pump(() => Text(main, "TrackedSatellites") == "7" && Text(main, "Latitude") != "..."
                        && Text(main, "Bearing") != "..." && Text(main, "UtcDateTime") != "..."));
                    Assert.Equal("Disconnect", Text(main, "buttonConnect"));
                    Assert.StartsWith("45.37", Text(main, "Latitude"));
                    // The script's longitudes are negative, so they show with a W suffix.
                    Assert.EndsWith(" W", Text(main, "Longitude"));
                    Assert.Equal("6", Text(main, "FixedSatellites"));
                    Assert.Equal("37.3 mph", Text(main, "Speed"));
                    Assert.Equal("3,937.01 ft", Text(main, "Altitude"));
                    Assert.Equal("23.62 ft", Text(main, "HorizontalError"));
                    Assert.Equal("35.43 ft", Text(main, "VerticalError"));
                    Assert.InRange((DateTime.Now - DateTime.Parse(Text(main, "UtcDateTime"))).TotalSeconds, -5, 5);
                    // The heading from 45.3730,-121.6960 to 45.3800,-121.6900 is about 31°: 0.007°
                    // of latitude is about 778 m north, and 0.006° of longitude times cos 45.37°
                    // (0.703) is about 468 m east, so atan2(468, 778) ≈ 31°.
                    Assert.InRange((double)Program.Get<Compass>(main, "compass1").Rotation, 30, 32);

                    // Keep On Screen centres the map on the position; the arrow is drawn there.
                    PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                    // Cleared before the tick and again after it, so that the timer's handling of
                    // the map is what the test checks.
                    map.RegenFlag = false;
                    Program.Get<MenuItem>(main, "menuItemKeepAlive").Checked = false; // the device's idle timer: not here
                    Program.Click(main, "Timer1_Tick");
                    map.RegenFlag = false; // as the map's own redraw leaves it
                    // Paints the map into an offscreen bitmap through the form's Paint handler and
                    // returns the colour of the pixel 3 above the current position, where the
                    // arrow is drawn.
                    Func<int> arrow = delegate
                    {
                        using (Bitmap b = new Bitmap(map.Width, map.Height))
                        using (Graphics g = Graphics.FromImage(b))
                        {
                            Program.Call(main, "pocketTerraControl1_Paint", map, new PaintEventArgs(g, map.ClientRectangle));
                            Point at = map.UserToPixels(Program.Get<GeoFramework.Position>(main, "curPosition"));
                            return b.GetPixel(at.X, at.Y - 3).ToArgb();
                        }
                    };
                    // Brush B1's colour is what the arrow pixel must have while there is a fix.
                    int arrowColour = Program.Get<SolidBrush>(main, "B1").Color.ToArgb();
                    Assert.Equal(arrowColour, arrow());

                    bool navLineRepainted = false;
                    Control navLine = Program.Get<Control>(main, "navLine1");
                    // WinForms raises Invalidated only for a control whose handle exists, so the
                    // handle is created here, before the handler is attached.
                    IntPtr navLineHandle = navLine.Handle; // as on the shown Map tab
                    navLine.Invalidated += delegate { navLineRepainted = true; };
                    // A second click on the same button disconnects.
                    Program.Click(main, "buttonConnect_Click");
                    Assert.Equal("Connect", Text(main, "buttonConnect"));
                    Assert.True(navLineRepainted); // its fix colour follows the lost fix
                    Assert.Equal(ExecutionState.Stopped, Program.Get<NmeaInterpreter>(main, "GpsReceiver").State);
                    // A stopped receiver has no current fix: no arrow, and Center GPS asks first.
                    Assert.NotEqual(arrowColour, arrow());
                    // Program.Answer runs the handler, answers each message box with No and
                    // returns the boxes seen; exactly one must appear.
                    Assert.Single(Program.Answer(main, "menuItemCenterGPS_Click", DialogResult.No));
                }
            }
        }

        [Fact]
        public void NoDataForThreeTimeoutTicksEndsTheWatchWhileDataKeepsItGoing()
        {
            using (BCNavMain main = Program.Start())
            {
                main.ReadGlobalSettings();
                // With the warning off, the timeout ending the watch shows no dialog that would
                // block the test.
                Program.Get<MenuItem>(main, "menuItemOptionsGPSTimeout").Checked = false; // no warning dialog
                Timer timeout = Program.Get<Timer>(main, "timerGpsTimeout");
                using (StandIn gps = new StandIn(SelectedPort(main)))
                {
                    Program.Click(main, "buttonConnect_Click");
                    Assert.True(Program.Pump(() => Text(main, "Latitude") != "..."));
                    // Two ticks with no new data so far; fresh data before a third tick must reset
                    // the count.
                    Program.Click(main, "timerGpsTimeout_Tick");
                    Program.Click(main, "timerGpsTimeout_Tick");
                    string time = Text(main, "UtcDateTime");
                    // Waits until a newer sentence has changed the time, proving data arrived
                    // between the second and third ticks.
                    Assert.True(Program.Pump(() => Text(main, "UtcDateTime") != time));
                    Program.Click(main, "timerGpsTimeout_Tick");
                    Assert.True(timeout.Enabled);

                    // With the script stopped no data arrives, so three ticks in a row reach the
                    // limit and the timer is turned off.
                    gps.Stop();
                    for (int i = 0; i < 3; i++)
                        Program.Click(main, "timerGpsTimeout_Tick");
                    Assert.False(timeout.Enabled);
                    // A last click of the Connect button before the script is disposed.
                    Program.Click(main, "buttonConnect_Click");
                }
            }
        }

        [Fact]
        public void DetectListsThePortTheStandInAnswersOn()
        {
            // Without this, events would also go to disposed forms from earlier tests, whose
            // Invoke would throw.
            ForgetEarlierForms();
            using (BCNavMain main = Program.Start())
            using (new StandIn("COM5"))
            {
                Program.Click(main, "buttonDetect_Click");
                // Detection runs asynchronously and disables the Detect button meanwhile; its
                // return to enabled marks the end.
                Assert.True(Program.Pump(() => Program.Get<Button>(main, "buttonDetect").Enabled));
                // Only the port that has a GPS_ variable answers, so exactly one device is listed.
                GpsDeviceItem item = (GpsDeviceItem)Assert.Single(Program.Get<GpsDeviceComboBox>(main, "gpsDeviceComboBox1").Items.Cast<object>());
                Assert.Equal("COM5 (4800 baud)", item.Text);
                Assert.Equal("Device detection completed.", Text(main, "StatusBar"));
            }
        }

        [Fact]
        public void ConnectInAutomaticModeUsesTheChosenDetectedDevice()
        {
            ForgetEarlierForms();
            using (BCNavMain main = Program.Start())
            using (new StandIn("COM6"))
            {
                // Switches to automatic mode, whose button then shows "<"; the last click switches
                // back to ">".
                Program.Click(main, "buttonGPSX_Click");
                Assert.Equal("<", Text(main, "buttonGPSX"));
                Program.Click(main, "buttonDetect_Click");
                Assert.True(Program.Pump(() => Program.Get<Button>(main, "buttonDetect").Enabled));
                Program.Get<GpsDeviceComboBox>(main, "gpsDeviceComboBox1").SelectedIndex = 0;
                Program.Click(main, "buttonConnect_Click");
                Assert.True(Program.Pump(() => Text(main, "Latitude") != "..."));
                // Connecting through a detected device stores that device's port and baud rate as
                // the GPS settings.
                Assert.Equal("COM6", Settings.RetrieveSetting("GPSPort", ""));
                Assert.Equal("4800", Settings.RetrieveSetting("GPSBaudRate", ""));
                Program.Click(main, "buttonConnect_Click");
                Program.Click(main, "buttonGPSX_Click");
                Assert.Equal(">", Text(main, "buttonGPSX"));
            }
        }

        [Fact]
        public void GpsOptionsAreRememberedAtTheNextStart()
        {
            using (BCNavMain main = Program.Start())
            {
                main.ReadGlobalSettings();
                bool bypass = Program.Get<MenuItem>(main, "menuItemOptionsGPSByPass").Checked;
                bool warning = Program.Get<MenuItem>(main, "menuItemOptionsGPSTimeout").Checked;
                // Each click flips its option and stores it, so a second form started while the
                // first is still open already reads the new value.
                Program.Click(main, "menuItemOptionsGPSByPass_Click");
                Program.Click(main, "menuItemOptionsGPSTimeout_Click");
                using (BCNavMain next = Program.Start())
                {
                    next.ReadGlobalSettings();
                    Assert.Equal(!bypass, Program.Get<MenuItem>(next, "menuItemOptionsGPSByPass").Checked);
                    Assert.Equal(!warning, Program.Get<MenuItem>(next, "menuItemOptionsGPSTimeout").Checked);
                }
                // Flipped back so that later tests start with the options as they were.
                Program.Click(main, "menuItemOptionsGPSByPass_Click");
                Program.Click(main, "menuItemOptionsGPSTimeout_Click");
            }
        }
    }
}
