/*
 * Checks that the main form reopens the map file remembered in the registry, and that a new map
 * file gets its tables, layers and spatial references and is remembered in turn. Both tests build
 * a later form with the constructor alone, so it starts on whatever file the registry names.
 */
using System.Linq;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReopensTheRememberedMapFile()
        {
            string mapFile = Program.NewFileName(".db3");
            DBConnect.CreateDatabase(mapFile);
            Program.Remember(mapFile);
            // Built without Start, which would first make and remember a new file of its own.
            using (BCNavMain main = new BCNavMain())
            {
                Assert.True(Program.Get<MapDatabase>(main, "mapDB").OK);
                Assert.Equal(mapFile, Program.Get<Label>(main, "LocalPocketTerraDatabase").Text);
                // DBConnect now works on the reopened file, where the WayPoints table exists.
                Assert.Equal(1, DBConnect.Instance.CountTables("WayPoints"));
            }
        }

        [Fact]
        public void NewMapFileGetsItsTablesAndLayersAndIsReopenedAtTheNextStart()
        {
            string mapFile = Program.NewFileName(".db3");
            using (BCNavMain main = Program.Start())
            {
                MapDatabase mapDB = Program.Get<MapDatabase>(main, "mapDB");
                // Moves the form from Start's file to a new one; true means the file was made.
                Assert.True(mapDB.NewDataBase(mapFile));
                foreach (string table in new[] { "Places", "WayPoints", "Properties", "Paths", "TrackPoints", "GEOMETRY_COLUMNS" })
                    Assert.Equal(1, DBConnect.Instance.CountTables(table));
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                foreach (string layer in new[] { "Topo", "Aerial", "Places", "Waypoints", "Selection" })
                    Assert.True(map.Layers.ContainsKey(layer), layer);
                // The new file's spatial reference table holds SRID 32610 with the central
                // meridian given.
                Assert.Contains("PARAMETER[\"Central_Meridian\",-123]", Program.Rows("SELECT SRTEXT FROM SPATIAL_REF_SYS WHERE SRID = 32610")[0]);
                // the raster layers give way to those the file registers (none yet); the others stay
                map.SetupLayersFromDatabase(true);
                Assert.Equal(new[] { "Places", "Selection", "Waypoints" }, new[] { "Topo", "Aerial", "Places", "Waypoints", "Selection" }
                    .Where(map.Layers.ContainsKey).OrderBy(name => name));
            }
            // The next form shows the new file, not Start's, so NewDataBase remembered it.
            using (BCNavMain main = new BCNavMain())
                Assert.Equal(mapFile, Program.Get<Label>(main, "LocalPocketTerraDatabase").Text);
        }
    }
}
