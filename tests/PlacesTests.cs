using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using GeoFramework;
using TelbeVo.PocketTerra;
using CaldaTec.BackCountryNavigator.NControl;
using Xunit;

namespace CSPocketTerra.Tests
{
    // The places jobs against the stand-in places server (the README's test command sets it as http_proxy).
    public class PlacesTests
    {
        // The Places table as MapDatabase makes it in a new map file.
        const string PlacesTable = "CREATE TABLE Places(PlaceID INTEGER PRIMARY KEY, NM NVARCHAR(255),"
            + "TF NVARCHAR(100),EL FLOAT,Y1 FLOAT,X1 FLOAT,X2 FLOAT,Y2 FLOAT,State NVARCHAR(5),"
            + "County NVARCHAR(255),StateFips NVARCHAR(2),CountyFips NVARCHAR(2),Population INTEGER,"
            + "QuadName NVARCHAR(255),Comment NTEXT)";

        static SQLiteConnection MapFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            SQLiteConnection.CreateFile(file);
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + file);
            conn.Open();
            using (SQLiteCommand cmd = new SQLiteCommand(PlacesTable, conn))
            {
                cmd.ExecuteNonQuery();
            }
            return conn;
        }

        [Fact]
        public void DownloadInViewStoresEachPlaceOfTheViewOnce()
        {
            using (SQLiteConnection conn = MapFile())
            {
                PlaceGrabber.GetBoundedPlaces(conn, "Places", -121.80, -121.70, 46.75, 46.81);
                PlaceGrabber.GetBoundedPlaces(conn, "Places", -121.80, -121.60, 46.75, 46.81);
                DataTable places = new DataTable();
                new SQLiteDataAdapter("SELECT NM, X1 FROM Places ORDER BY PlaceID", conn).Fill(places);
                Assert.Equal(new[] { "Greywater Lodge", "Larkspur Meadows", "Flint Knob", "Saddleback Ridge",
                    "Stillglass Tarn", "Bobcat Rock Camp", "Icefall Overlook" },
                    places.Rows.Cast<DataRow>().Select(r => (string)r["NM"]));
                Assert.Equal(-121.64, (double)places.Rows[3]["X1"]);
            }
        }

        [Fact]
        public void DownloadPlacesStoresThePlacesInViewOnceAskedAndShowsThem()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                map.Center = new Position(new Latitude(46.78), new Longitude(-121.74));
                map.MapScale = 16;
                MapDatabase mapDB = Program.Get<MapDatabase>(main, "mapDB");
                var places = new DataTable();
                Assert.Equal(new[] { "Download Places Data" }, Program.Answer(main, "buttonDownloadPlaces_Click", DialogResult.No));
                mapDB.GetAllPlaces(places);
                Assert.Empty(places.Rows);

                Program.Answer(main, "buttonDownloadPlaces_Click", DialogResult.Yes);
                mapDB.GetAllPlaces(places);
                Assert.Equal(new[] { "Greywater Lodge", "Larkspur Meadows", "Stillglass Tarn" },
                    places.Rows.Cast<DataRow>().Select(r => (string)r["NM"]));
                Assert.True(mapDB.Places);
                Assert.True(Program.Get<MenuItem>(main, "menuItemPlaces").Checked);
            }
        }

        [Fact]
        public void FindGivesThePlacesOfTheStateThatStartWithTheName()
        {
            using (SQLiteConnection conn = MapFile())
            using (SQLiteDataAdapter dbda = new SQLiteDataAdapter("Select * FROM Places", conn))
            {
                DataSet dsetDB = new DataSet("Choices");
                dbda.MissingMappingAction = MissingMappingAction.Passthrough;
                dbda.FillSchema(dsetDB, SchemaType.Mapped, "Places");
                PlaceGrabber.FindPlaces(dsetDB, "Places", "WA", "Mount A");
                DataRow found = Assert.Single(dsetDB.Tables["Places"].Rows.Cast<DataRow>());
                Assert.Equal("Mount Adair", found["NM"]);
                Assert.Equal(46.202, (double)found["Y1"]);
            }
        }
    }
}
