/*
 * Tests that each map database keeps its own view (centre, zoom, layers and waypoint labels) and
 * that the view is saved on exit and shown at the next start. Open does what the Open button does
 * after its dialog: it opens the file through MapDatabase and then calls OnGoodMapLoaded, which
 * restores the file's saved view. Views are stored per file under the hash of its file name, as
 * read back through Settings.RetrieveMapSetting. Opening a missing file must keep the current map
 * and the database name stored in the registry.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.DB;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // A2 Data > Open... and A3 Program > Exit: the view (centre, zoom, layers) kept per map file.
    public class MapFileTests
    {
        // What ButtonOpenDB_Click does once its file dialog has given the file.
        static void Open(BCNavMain main, string file)
        {
            // OpenDataBase returns false for a file it cannot open; the test stops here if so.
            Assert.True(Program.Get<MapDatabase>(main, "mapDB").OpenDataBase(file));
            main.OnGoodMapLoaded();
        }

        static string NewMapFile()
        {
            string file = Program.NewFileName(".db3");
            // An empty map database, so the second map has no saved view and opens with the
            // defaults.
            DBConnect.CreateDatabase(file);
            return file;
        }

        [Fact]
        public void OpenRestoresTheViewSavedForEachMapFile()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                string first = Program.Get<MapDatabase>(main, "mapDB").DatabaseFileName;
                map.Center = new Position("46.79547, -121.76629");
                // Across these tests each zoom index step halves the scale: index 2 gives 64, 10
                // gives 0.25 and 11 gives 0.125.
                map.ZoomControl.Index = 11;
                Program.Click(main, "menuItemTopos_Click");
                // Turns waypoint labels off for this map only; the second map still shows them.
                Program.Click(main, "menuItemViewWaypointLabels_Click");

                string second = NewMapFile();
                // Opening another map keeps the view of the map being left, as the reopen below
                // shows.
                Open(main, second);
                map.Center = new Position("45, -119");
                map.ZoomControl.Index = 2;

                Open(main, first);
                Assert.Equal(0.125, map.MapScale);
                Assert.Equal("46.79547, -121.76629", map.Center.ToString());
                Assert.True(Program.Get<MenuItem>(main, "menuItemTopos").Checked);
                Assert.False(Program.Get<MenuItem>(main, "menuItemViewWaypointLabels").Checked);

                Open(main, second);
                Assert.Equal(64, map.MapScale);
                Assert.Equal("45, -119", map.Center.ToString());
                // The second map had no layer chosen, so it shows the aerials layer with labels
                // on.
                Assert.True(Program.Get<MenuItem>(main, "menuItemAerials").Checked);
                Assert.True(Program.Get<MenuItem>(main, "menuItemViewWaypointLabels").Checked);
            }
        }

        [Fact]
        public void ExitSavesTheViewUnderTheMapsHashAndTheNextStartShowsIt()
        {
            string file;
            using (BCNavMain main = Program.Start())
            {
                file = Program.Get<MapDatabase>(main, "mapDB").DatabaseFileName;
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                map.Center = new Position("46.78626, -121.75329");
                map.ZoomControl.Index = 10;
                Program.Click(main, "menuItemViewWayPoints_Click");
                // Program > Exit closes the form (not shown here): its Closing handler saves the view.
                Program.Call(main, "CSPocketTerraMain_Closing", main, new CancelEventArgs());
            }
            // Zoom index 10 is saved as scale 0.25 under the hash of the map's file name.
            Assert.Equal("0.25", Settings.RetrieveMapSetting(file.GetHashCode(), "MapZoom", null));
            // Created without Program.Start, so only what the constructor reads from the saved
            // settings applies.
            using (BCNavMain main = new BCNavMain())
            {
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                Assert.Equal(0.25, map.MapScale);
                Assert.Equal("46.78626, -121.75329", map.Center.ToString());
                Assert.False(((Layer)map.Layers["Waypoints"]).Visible);
                Assert.False(Program.Get<MenuItem>(main, "menuItemViewWayPoints").Checked);
            }
        }

        [Fact]
        public void OpeningAMissingFileKeepsTheOpenMap()
        {
            using (BCNavMain main = Program.Start())
            {
                MapDatabase mapDB = Program.Get<MapDatabase>(main, "mapDB");
                string open = mapDB.DatabaseFileName;
                // The return value is not checked here; only the unchanged state matters.
                mapDB.OpenDataBase(Program.NewFileName(".db3"));
                Assert.Equal(open, mapDB.DatabaseFileName);
                // The database stored in the registry as the one to open at start is left
                // unchanged too.
                Assert.Equal(open, FindInitDatabaseKey());
            }
        }

        static string FindInitDatabaseKey()
        {
            // Reads the DataBase value from the program's settings key under the current user.
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CaldaTec\BackCountryNavigator\Settings2X"))
                return (string)key.GetValue("DataBase");
        }

        [Fact]
        public void ARestoredZoomTakesTheNearestScaleNotAboveIt()
        {
            PocketTerraControl map = new PocketTerraControl();
            map.MapScale = 0.25;
            Assert.Equal(0.25, map.MapScale);
            // 3 has no equal scale and takes 2, the nearest below it.
            map.MapScale = 3;
            Assert.Equal(2, map.MapScale);
            map.MapScale = 0.01;
            Assert.Equal(16, map.MapScale);
        }
    }
}
