/*
 * Creates, edits, checks and deletes waypoints through WaypointForm and MapDatabase on a started
 * main form. Results are read back from the WayPoints table with Program.Rows, one pipe-joined
 * string per row. Close calls WaypointForm_Closing with fresh CancelEventArgs and returns them, so
 * a test can see whether the form refused to close; saving happens in that handler. MapAt centres
 * the map on a coordinate and returns the control's middle pixel, where FeatureQuery and taps then
 * look.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // The waypoint jobs (D1-D5) through the main form, MapDatabase and WaypointForm; the form's OK (closing it)
    // runs WaypointForm_Closing, as ShowDialog would.
    public class WaypointTests
    {
        static CancelEventArgs Close(WaypointForm wf)
        {
            CancelEventArgs e = new CancelEventArgs();
            Program.Call(wf, "WaypointForm_Closing", wf, e);
            return e;
        }

        static MapDatabase MapAt(BCNavMain main, double lat, double lon, out Point centre)
        {
            PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
            map.Center = new Position(new Latitude(lat), new Longitude(lon));
            // The map was just centred there, so the middle pixel is the given latitude and
            // longitude.
            centre = new Point(map.Width / 2, map.Height / 2);
            return Program.Get<MapDatabase>(main, "mapDB");
        }

        [Fact]
        public void MarkAtAMapPointStoresAWaypointThatTheMapThenFinds()
        {
            using (BCNavMain main = Program.Start())
            {
                Point pixel;
                MapDatabase mapDB = MapAt(main, 46.79, -121.73, out pixel);
                // An empty spot gives no features, but the result still carries the X and Y for a
                // new point.
                MapDatabase.FeaturesFound found = mapDB.FeatureQuery(pixel, false);  // the long press
                Assert.False(found.HasFeatures);
                using (WaypointForm wf = new WaypointForm(main))                      // "Mark Wpt..."
                {
                    wf.NewPoint(mapDB, found.X, found.Y);
                    // Cancel followed by closing stores nothing.
                    Program.Click(wf, "buttonCancel_Click");
                    Close(wf);
                }
                Assert.False(mapDB.FeatureQuery(pixel, false).HasFeatures);
                using (WaypointForm wf = new WaypointForm(main))
                {
                    wf.NewPoint(mapDB, found.X, found.Y);
                    Program.Get<TextBox>(wf, "WaypointName").Text = "Camp";
                    // Named and closed without Cancel, the point is saved, and FeatureQuery then
                    // reads "Camp: " in both cultures.
                    Close(wf);
                }
                found = mapDB.FeatureQuery(pixel, false);
                Assert.Equal(FeatureTypeEnum.WayPoint, found.FeatureType);
                Assert.Equal("Camp: ", found.NameLine);
                Program.InCulture("de-DE", () => Assert.Equal("Camp: ", mapDB.FeatureQuery(pixel, false).NameLine));
            }
        }

        [Fact]
        public void MarkAtTheGpsPositionKeepsTheGpsElevation()
        {
            using (BCNavMain main = Program.Start())
            using (WaypointForm wf = new WaypointForm(main))
            {
                // NewPoint takes the longitude first, then the latitude, then an optional
                // elevation, which is stored as 3937.
                wf.NewPoint(Program.Get<MapDatabase>(main, "mapDB"), -121.73733, 46.78678, 3937.0);
                Close(wf);
                Assert.Equal(new[] { "WayPt|46.78678|-121.73733|3937" },
                    Program.Rows("SELECT Name, Latitude, Longitude, Elevation FROM WayPoints"));
            }
        }

        [Fact]
        public void AnUnreadableLatitudeKeepsTheFormOpenAndStoresNothing()
        {
            using (BCNavMain main = Program.Start())
            using (WaypointForm wf = new WaypointForm(main))
            {
                wf.NewPoint(Program.Get<MapDatabase>(main, "mapDB"), -121.7, 46.8);
                TextBox latitude = Program.Get<TextBox>(wf, "Latitude");
                latitude.Text = "46.81 Q";
                // "46.81 Q" cannot be read, so closing is cancelled, the box is shaded LightSalmon
                // and no row is written.
                Assert.True(Close(wf).Cancel);
                Assert.Equal(Color.LightSalmon, latitude.BackColor);
                Assert.Empty(Program.Rows("SELECT * FROM WayPoints"));
            }
        }

        [Fact]
        public void EditingAGeocacheWithoutLogsShowsItsClueAndSavesTheChange()
        {
            using (BCNavMain main = Program.Start())
            {
                // As the GPX import stores a geocache without logs: IsHtmlLongDescription stays NULL.
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO WayPoints (Name, Latitude, Longitude, HasGeocache, CacheName, EncodedHint)"
                    + " VALUES (?, ?, ?, 1, ?, ?)", "GCJ10B", 46.81, -121.71, "Ridge Tin", "In the split log");
                using (WaypointForm wf = new WaypointForm(main))                      // Select > Description
                {
                    // 1 is the id expected for the only row inserted.
                    wf.EditPoint(Program.Get<MapDatabase>(main, "mapDB"), 1);
                    Assert.Equal("Ridge Tin", Program.Get<Label>(wf, "labelCacheTitle").Text);
                    Assert.Equal("In the split log", Program.Get<string>(wf, "hint"));  // what Reveal Clue shows
                    // "46.8150 N" is stored as 46.815, and HasGeocache stays True after the save.
                    Program.Get<TextBox>(wf, "Latitude").Text = "46.8150 N";
                    Program.Get<TextBox>(wf, "Comment").Text = "Found it";
                    Close(wf);
                }
                Assert.Equal(new[] { "GCJ10B|46.815|-121.71|Found it|True" },
                    Program.Rows("SELECT Name, Latitude, Longitude, Comment, HasGeocache FROM WayPoints"));
            }
        }

        [Fact]
        public void EstimateFillsTheElevationFromTheElevationService()
        {
            using (BCNavMain main = Program.Start())
            using (WaypointForm wf = new WaypointForm(main))
            {
                wf.NewPoint(Program.Get<MapDatabase>(main, "mapDB"), -121.73, 46.79);
                // The elevation service answers 8525.4 for this point, and closing stores that
                // value.
                Program.Click(wf, "buttonElevQuery_Click_1");
                Assert.Equal("8525.4", Program.Get<TextBox>(wf, "GNISElevation").Text);
                Close(wf);
                Assert.Equal(new[] { "8525.4" }, Program.Rows("SELECT Elevation FROM WayPoints"));
            }
        }

        [Fact]
        public void EstimateWhereTheServiceHasNoDataSaysSoAndKeepsTheElevation()
        {
            using (BCNavMain main = Program.Start())
            using (WaypointForm wf = new WaypointForm(main))
            {
                wf.NewPoint(Program.Get<MapDatabase>(main, "mapDB"), -100.0, 40.0, 1234.0);
                Program.Click(wf, "buttonElevQuery_Click_1");
                // Where the service has no data, the box keeps 1234 and the status label shows the
                // message.
                Assert.Equal("1234", Program.Get<TextBox>(wf, "GNISElevation").Text);
                Assert.Equal("Unable to retrieve elevation at this time", Program.Get<Label>(wf, "labelStatusElevation").Text);
            }
        }

        [Fact]
        public void DeleteRemovesTheTappedWaypoint()
        {
            using (BCNavMain main = Program.Start())
            {
                Point pixel;
                MapDatabase mapDB = MapAt(main, 46.79, -121.73, out pixel);
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO WayPoints (Name, Latitude, Longitude, HasGeocache) VALUES (?, ?, ?, 0)",
                    "Camp", 46.79, -121.73);
                // A tap on the waypoint's pixel fills the form's found field and renames the
                // delete item to "Delete WayPt...".
                Program.Call(main, "pocketTerraControl1_MouseUp", main, new MouseEventArgs(MouseButtons.Left, 1, pixel.X, pixel.Y, 0));
                Assert.Equal("Delete WayPt...", Program.Get<MenuItem>(main, "menuItemPointDelete").Text);
                // DeleteFeature is given the tapped result and removes the waypoint's row.
                mapDB.DeleteFeature(Program.Get<MapDatabase.FeaturesFound>(main, "found"));  // Select > Delete..., OK
                Assert.Empty(Program.Rows("SELECT * FROM WayPoints"));
            }
        }
    }
}
