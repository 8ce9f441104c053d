/*
 * Tests navigation from GPS fixes: Program.Fix hands a position to the main form's receiver, and
 * the tests check the map centre, Keep On Screen, and the bearing and range readings of a Goto
 * point. A Goto point is chosen as a user would: a map tap through the MouseUp handler, then the
 * context menu's Goto. AssertAt compares positions to 4 decimal places, about 11 m of latitude.
 */
using System;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.NControl;
using GeoFramework;
using GeoFramework.Controls;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // Navigation on GPS fixes read by the main form's receiver (Program.Fix).
    public class NavigationTests
    {
        static PocketTerraControl Map(BCNavMain main)
        {
            return Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
        }

        static void AssertAt(double lat, double lon, Position p)
        {
            Assert.Equal(lat, p.Latitude.DecimalDegrees, 4);
            Assert.Equal(lon, p.Longitude.DecimalDegrees, 4);
        }

        /// <summary>A tap on the map at pixels right and up of its centre, then Select > Goto.</summary>
        static void GotoTapped(BCNavMain main, int right, int up)
        {
            PocketTerraControl map = Map(main);
            Program.Call(main, "pocketTerraControl1_MouseUp", map,
                new MouseEventArgs(MouseButtons.Left, 1, map.Width / 2 + right, map.Height / 2 - up, 0));
            Program.Click(main, "ctxmenuItemActivatePoint_Click");
        }

        [Fact]
        public void CenterGpsPutsTheFixInTheMiddleOfTheMap()
        {
            using (BCNavMain main = Program.Start())
            {
                Program.Fix(main, 45.3730, -121.6960);
                Program.Click(main, "menuItemCenterGPS_Click");
                AssertAt(45.3730, -121.6960, Map(main).Center);
            }
        }

        [Fact]
        public void KeepOnScreenFollowsAFixThatLeavesTheMiddleUntilItIsTurnedOff()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Map(main);
                Program.Get<MenuItem>(main, "menuItemKeepAlive").Checked = false; // the device's idle timer: not here
                Program.Fix(main, 45.3730, -121.6960);
                Program.Click(main, "menuItemCenterGPS_Click");
                // UserWidth is divided by about 111000 m per degree of latitude, so a move of
                // "away" puts the fix one map width north, off the map.
                double away = map.UserWidth / 111000.0; // degrees of latitude in a map width
                Program.Fix(main, 45.3730 + away, -121.6960);
                map.RegenFlag = false; // as the map's redraw leaves it
                // The timer tick is what brings the map back to the fix.
                Program.Click(main, "Timer1_Tick");
                AssertAt(45.3730 + away, -121.6960, map.Center);

                // This click turns Keep On Screen off, so the next fix off the map leaves the
                // centre where it was.
                Program.Click(main, "menuItemKeepOnScreen_Click");
                Program.Fix(main, 45.3730 + 2 * away, -121.6960);
                map.RegenFlag = false;
                Program.Click(main, "Timer1_Tick");
                AssertAt(45.3730 + away, -121.6960, map.Center);
            }
        }

        [Fact]
        public void GotoShowsBearingAndRangeToThePointAsTheFixMoves()
        {
            using (BCNavMain main = Program.Start())
            {
                Program.Fix(main, 45.3730, -121.6960);
                Program.Click(main, "menuItemCenterGPS_Click");
                // Equal pixels right and up from the fix put the point about 45° away.
                GotoTapped(main, 40, 40);
                Position target = Program.Get<NavLine>(main, "navLine1").GotoPosition;
                Assert.NotNull(target);
                Assert.InRange(double.Parse(Program.Get<Label>(main, "BearingWpt").Text), 44, 46);
                Assert.InRange((double)Program.Get<Compass>(main, "compass1").Value, 44, 46);
                string range = Program.Get<Label>(main, "RangeWpt").Text;
                Assert.NotEqual("...", range);

                // At the point's latitude and on the same longitude, the point lies due east:
                // bearing about 90°, and a different range.
                Program.Fix(main, target.Latitude.DecimalDegrees, -121.6960); // west of the point now
                Assert.NotEqual(range, Program.Get<Label>(main, "RangeWpt").Text);
                Assert.InRange(double.Parse(Program.Get<Label>(main, "BearingWpt").Text), 89, 91);
                Assert.True(Program.Get<MenuItem>(main, "menuItemGpsStopGoto").Enabled);
            }
        }

        [Fact]
        public void StopGotoClearsThePointAndItsReadings()
        {
            using (BCNavMain main = Program.Start())
            {
                Program.Fix(main, 45.3730, -121.6960);
                GotoTapped(main, 40, 0);
                Program.Click(main, "menuItemGpsStopGoto_Click");
                // A fix after Stop Goto shows that the readings stay "..." instead of being worked
                // out again.
                Program.Fix(main, 45.3740, -121.6960);
                Assert.Null(Program.Get<NavLine>(main, "navLine1").GotoPosition);
                Assert.Equal("...", Program.Get<Label>(main, "RangeWpt").Text);
                Assert.Equal("...", Program.Get<Label>(main, "BearingWpt").Text);
                Assert.False(Program.Get<MenuItem>(main, "menuItemGpsStopGoto").Enabled);
            }
        }
    }
}
