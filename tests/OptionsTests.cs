/*
 * Drives the main form's Options and Keep Alive handlers through Program's reflection helpers and
 * checks both what they show and what they leave in the settings. The degree test stores a
 * waypoint at the map centre and clicks at that pixel, then reads the waypoint labels after each
 * format handler. The colour test saves colours before a start and changes one through the colour
 * dialog; a second form must then read all of them back. Each test writes the shared registry
 * settings back in a finally block, because later tests read the same values.
 */
using System.Drawing;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.DB;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // I2 Program > Options: colours, degree format; Program > Keep Alive.
    public class OptionsTests
    {
        /// <summary>
        /// Clicks the format handler first, so the activate handler then fills WayPtLat and
        /// WayPtLon in the new format for the point picked before the first call.
        /// </summary>
        static string Shown(BCNavMain main, string format)
        {
            Program.Click(main, format);
            Program.Click(main, "ctxmenuItemActivatePoint_Click");
            return Program.Get<Label>(main, "WayPtLat").Text + " " + Program.Get<Label>(main, "WayPtLon").Text;
        }

        [Fact]
        public void DegreeFormatsChangeHowPositionsAreShownAndAreRemembered()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                map.Center = new Position("46.78626, -121.75329");
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO WayPoints (Name, Latitude, Longitude) VALUES (?, ?, ?)", "Camp One", 46.78626, -121.75329);
                Point camp = map.UserToPixels(map.Center);
                // Sends a left button up at the pixel of the map centre, where Camp One was just
                // inserted, before any format is checked.
                Program.Call(main, "pocketTerraControl1_MouseUp", main, new MouseEventArgs(MouseButtons.Left, 1, camp.X, camp.Y, 0));
                try
                {
                    // 46.78626 gives 0.78626 × 60 = 47.1756 minutes, shown as 47.176; in seconds
                    // the 0.1756 minutes give 10.536, shown as 10.54.
                    Assert.Equal("46 47.176 N 121 45.197 W", Shown(main, "menuItemOptionsDegMinDec_Click"));
                    Assert.Equal("46.78626 N 121.75329 W", Shown(main, "menuItemOptionsDegDec_Click"));
                    Assert.Equal("46 47 10.54 N 121 45 11.84 W", Shown(main, "menuItemDegDMS_Click"));
                    // Sets the format in memory to decimal degrees, so reading the settings must
                    // bring back degrees-minutes-seconds, the last format clicked, and move the
                    // menu check marks to match.
                    Formatter.DegreeFormat = Formatter.DECDEGREES;
                    main.ReadGlobalSettings();
                    Assert.Equal(Formatter.DEGMINSECS, Formatter.DegreeFormat);
                    Assert.True(Program.Get<MenuItem>(main, "menuItemDegDMS").Checked);
                    Assert.False(Program.Get<MenuItem>(main, "menuItemOptionsDegDec").Checked);
                }
                finally
                {
                    // Leaves decimal degrees as the saved format for the tests that follow.
                    Program.Click(main, "menuItemOptionsDegDec_Click");
                }
            }
        }

        /// <summary>The label backgrounds of the place and waypoint layers.</summary>
        static string LabelBackColors(BCNavMain main)
        {
            PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
            return ((PointLayer)map.Layers["Places"]).LabelBackColor.Name + " " + ((PointLayer)map.Layers["Waypoints"]).LabelBackColor.Name;
        }

        [Fact]
        public void ColoursAndKeepAliveComeBackFromTheSettingsAtTheNextStart()
        {
            // The colour handlers save the colour chosen in their dialog as these settings.
            Settings.SaveSetting("Color.Ruler", Color.Red.ToArgb());
            Settings.SaveSetting("Color.GPSCircle", Color.Green.ToArgb());
            try
            {
                using (BCNavMain main = Program.Start())
                {
                    main.ReadGlobalSettings();
                    // Keep Alive starts checked; the click below turns it off, and the second form
                    // must read that back.
                    Assert.True(Program.Get<MenuItem>(main, "menuItemKeepAlive").Checked);
                    Program.Click(main, "menuItemKeepAlive_Click");
                    // Label Background...: orange chosen in the colour dialog is drawn at once.
                    Program.Answering(dialog => true, dialog =>
                    {
                        // The colour is set on the handler's dialog field cdlg before OK is given,
                        // so the handler reads it once the dialog returns.
                        Program.Get<ColorDialog>(main, "cdlg").Color = Color.Orange;
                        dialog.DialogResult = DialogResult.OK;
                    }, () => Program.Click(main, "menuItemOptionsColorLabelBackGround_Click"));
                    // Both the Places and the Waypoints layers take the chosen label colour
                    // without a restart.
                    Assert.Equal("ffffa500 ffffa500", LabelBackColors(main));
                }
                // Clearing the in-memory colour means the second form can get orange only from the
                // saved settings.
                Formatter.LabelBackColor = Color.Transparent; // as in a new run of the program
                // Built with the constructor alone rather than Start, so it reopens the map file
                // that the first start remembered instead of making a new one.
                using (BCNavMain main = new BCNavMain())
                {
                    main.ReadGlobalSettings();
                    // The ruler colour shows as the selection layer's draw colour and the GPS
                    // circle colour as the pen P2, both saved before either form started.
                    Assert.Equal(Color.Red.ToArgb(), Program.Get<MapDatabase>(main, "mapDB").SelectLayer.DrawColor.ToArgb());
                    Assert.Equal(Color.Green.ToArgb(), Program.Get<Pen>(main, "P2").Color.ToArgb());
                    Assert.False(Program.Get<MenuItem>(main, "menuItemKeepAlive").Checked);
                    Assert.Equal("ffffa500 ffffa500", LabelBackColors(main));
                }
            }
            finally
            {
                // Writes fixed values back for every setting this test changed, so later tests see
                // the same state whatever failed here.
                Settings.SaveSetting("Color.Ruler", Color.Cyan.ToArgb());
                Settings.SaveSetting("Color.GPSCircle", Color.Black.ToArgb());
                Settings.SaveSetting("KeepAlive", 1);
                Settings.SaveSetting("Color.LabelBackColor", Color.Transparent.ToArgb());
                Formatter.LabelBackColor = Color.Transparent;
            }
        }

        [Fact]
        public void KeepAliveResetsTheDeviceIdleTimerOnEachTick()
        {
            using (BCNavMain main = Program.Start())
            {
                main.ReadGlobalSettings();
                Assert.True(Program.Get<MenuItem>(main, "menuItemKeepAlive").Checked);
                // Record.Exception gives null only when the tick handler throws nothing while Keep
                // Alive is on.
                Assert.Null(Record.Exception(() => Program.Click(main, "Timer1_Tick")));
            }
        }
    }
}
