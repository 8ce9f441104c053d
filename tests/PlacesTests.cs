/*
 * Checks PlaceGrabber's downloads and name search, which write either into a map file's Places
 * table or into a DataSet, together with the main form's place command and place forms. MapFile
 * gives each test its own SQLite file containing the Places table. The form tests read the
 * program's open map file through Program.Rows. Serve answers a single request itself and returns
 * the URL that was asked for, which lets a test check the query string that was sent.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.NControl;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // The places jobs against the stand-in places server (the README's test command sets it as http_proxy),
    // and the place forms as the main form opens them; closing a form runs its Closing handler.
    public class PlacesTests
    {
        // The Places table as MapDatabase makes it in a new map file.
        const string PlacesTable = "CREATE TABLE Places(PlaceID INTEGER PRIMARY KEY, NM NVARCHAR(255),"
            + "TF NVARCHAR(100),EL FLOAT,Y1 FLOAT,X1 FLOAT,X2 FLOAT,Y2 FLOAT,State NVARCHAR(5),"
            + "County NVARCHAR(255),StateFips NVARCHAR(2),CountyFips NVARCHAR(2),Population INTEGER,"
            + "QuadName NVARCHAR(255),Comment NTEXT)";

        /// <summary>
        /// Makes a new temporary file named by a GUID, so no two calls share rows, and creates the
        /// Places table in it; the caller receives the open connection and must dispose it.
        /// </summary>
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
                // The second box widens the first eastward from -121.70 to -121.60; places already
                // stored by the first call are not inserted again, so each of the seven names
                // appears once.
                PlaceGrabber.GetBoundedPlaces(conn, "Places", -121.80, -121.70, 46.75, 46.81);
                PlaceGrabber.GetBoundedPlaces(conn, "Places", -121.80, -121.60, 46.75, 46.81);
                DataTable places = new DataTable();
                new SQLiteDataAdapter("SELECT NM, X1 FROM Places ORDER BY PlaceID", conn).Fill(places);
                Assert.Equal(new[] { "Greywater Lodge", "Larkspur Meadows", "Flint Knob", "Saddleback Ridge",
                    "Stillglass Tarn", "Bobcat Rock Camp", "Icefall Overlook" },
                    places.Rows.Cast<DataRow>().Select(r => (string)r["NM"]));
                // Row 3, Saddleback Ridge, lies at -121.64, east of the first box, so only the
                // second call can have added it.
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
                // Answering No to the one "Download Places Data" box must store nothing for the
                // view centred on 46.78, -121.74 at scale 16.
                Assert.Equal(new[] { "Download Places Data" }, Program.Answer(main, "buttonDownloadPlaces_Click", DialogResult.No));
                mapDB.GetAllPlaces(places);
                Assert.Empty(places.Rows);

                // Answering Yes stores the three places in that view and turns on both the Places
                // layer and its menu check.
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
                // FillSchema gives an empty Places table with the columns of the file's table,
                // which FindPlaces then fills.
                dbda.FillSchema(dsetDB, SchemaType.Mapped, "Places");
                // Asks for places in WA whose names start with "Mount A"; the single match is
                // Mount Adair at 46.202.
                PlaceGrabber.FindPlaces(dsetDB, "Places", "WA", "Mount A");
                DataRow found = Assert.Single(dsetDB.Tables["Places"].Rows.Cast<DataRow>());
                Assert.Equal("Mount Adair", found["NM"]);
                Assert.Equal(46.202, (double)found["Y1"]);
            }
        }

        [Fact]
        public void DownloadInViewSendsAndReadsDecimalPointsInACommaCulture()
        {
            // de-DE writes numbers with a decimal comma, so this fails if a coordinate is written
            // into the URL or read from the reply with the thread's culture.
            Program.InCulture("de-DE", () =>
            {
                using (SQLiteConnection conn = MapFile())
                using (SQLiteDataAdapter dbda = new SQLiteDataAdapter("Select * FROM Places", conn))
                {
                    DataSet dsetDB = new DataSet("Choices");
                    dbda.FillSchema(dsetDB, SchemaType.Mapped, "Places");
                    // The query the URL must end with; through a proxy the request line names the
                    // absolute URL, so only its end is compared.
                    const string box = "?query=box&minlon=-121.8&maxlon=-121.7&minlat=46.75&maxlat=46.81";
                    // The reply is a header line of column names followed by rows of values split
                    // by '|'; Y1 must read as 46.786, not as 46786.
                    Assert.EndsWith(box, Program.Serve("PlaceID|NM|Y1\n1002|Greywater Lodge|46.786\n",
                        () => PlaceGrabber.GetBoundedPlaces(dsetDB, "Places", -121.8, -121.7, 46.75, 46.81)));
                    Assert.Equal(46.786, (double)dsetDB.Tables["Places"].Rows[0]["Y1"]);
                    // The connection overload must send the same query; a reply with only a header
                    // adds no rows.
                    Assert.EndsWith(box, Program.Serve("PlaceID|NM\n",
                        () => PlaceGrabber.GetBoundedPlaces(conn, "Places", -121.8, -121.7, 46.75, 46.81)));
                }
            });
        }

        [Fact]
        public void FindStoresTheChosenPlaceAndTheMapCentresOnIt()
        {
            using (BCNavMain main = Program.Start())
            using (PlaceFinder pf = new PlaceFinder(main))                // Data > Find...
            {
                pf.Insertion = true;
                pf.Show();
                pf.PlaceName.Text = "Grey";
                pf.State.Text = "WA";
                Program.Click(pf, "FindButton_Click");
                // Row 1 of the "Grey" results in WA is Greywater Lodge, the only place stored
                // after the close.
                Program.Get<DataGrid>(pf, "PlaceDataGrid").CurrentRowIndex = 1;
                // A close with Cancel false stores the place of the current grid row and fills the
                // finder's Latitude and Longitude boxes read below.
                Program.Call(pf, "PlaceFinder_Closing", pf, new CancelEventArgs());  // OK
                Assert.Equal(new[] { "1002|Greywater Lodge|Greywater Peak|46.786" }, Program.Rows("SELECT PlaceID, NM, QuadName, Y1 FROM Places"));
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                // This Position constructor takes longitude, then latitude; the map centre then
                // lies on the stored place.
                map.Center = new Position(new Longitude(pf.Longitude.Text), new Latitude(pf.Latitude.Text));
                // Querying the centre pixel must find the place that was just stored and centred
                // on.
                MapDatabase.FeaturesFound found = Program.Get<MapDatabase>(main, "mapDB").FeatureQuery(new Point(map.Width / 2, map.Height / 2), false);
                Assert.Equal(FeatureTypeEnum.Place, found.FeatureType);
                Assert.Equal("Greywater Lodge: ", found.NameLine);
            }
        }

        [Fact]
        public void ASearchWithoutPlacesLeavesNoRowToPickAndCancelStoresNoPlace()
        {
            using (BCNavMain main = Program.Start())
            using (PlaceFinder pf = new PlaceFinder(new Control()))      // closing shows its parent: not the unshown main form
            {
                pf.Insertion = true;
                pf.Show();
                pf.PlaceName.Text = "Grey";
                pf.State.Text = "WA";
                Program.Click(pf, "FindButton_Click");
                // A second search with no match shows one "No Places Found" box and must leave the
                // grid with no rows, not the rows of the search before.
                pf.PlaceName.Text = "Zzz";
                Assert.Equal(new[] { "No Places Found" }, Program.Answer(pf, "FindButton_Click", DialogResult.OK));
                DataGrid grid = Program.Get<DataGrid>(pf, "PlaceDataGrid");
                // The binding context's count for the grid's source and member is the number of
                // rows the grid offers for picking.
                Assert.Equal(0, grid.BindingContext[grid.DataSource, grid.DataMember].Count);
                pf.PlaceName.Text = "Grey";
                Program.Click(pf, "FindButton_Click");
                // Cancel after a search that found rows stores no place.
                Program.Click(pf, "buttonCancel_Click");
                Assert.Empty(Program.Rows("SELECT PlaceID FROM Places"));
            }
        }

        [Fact]
        public void EditingAPlaceSavesElevationAndCommentOnceTheyAreValid()
        {
            using (BCNavMain main = Program.Start())
            {
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO Places (PlaceID, NM, TF, County, QuadName, State, X1, Y1, EL)"
                    + " VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", 1001, "Greywater Peak", "summit", "Pierce", "Greywater Peak", "WA", -121.76, 46.853, 11900.0);
                using (PlaceID pid = new PlaceID(main))                      // Select > Description on a place
                {
                    // Loads place 1001 into the form; the stored EL of 11900.0 shows as "11900".
                    pid.EditPlace(Program.Get<MapDatabase>(main, "mapDB"), 1001);
                    pid.Show();
                    TextBox elevation = Program.Get<TextBox>(pid, "GNISElevation"), comment = Program.Get<TextBox>(pid, "GNISComment");
                    Assert.Equal("11900", elevation.Text);
                    Program.Call(pid, "PlaceID_Closing", pid, new CancelEventArgs(true));  // a field failed validation
                    elevation.Text = "11910";
                    comment.Text = "Register replaced";
                    // ValidateChildren runs each field's validation, as leaving the field does,
                    // before the close that saves.
                    pid.ValidateChildren();                                  // leaving each field
                    Program.Call(pid, "PlaceID_Closing", pid, new CancelEventArgs());
                }
                // The stored EL of 11910 joins as "11910", followed by the comment as typed.
                Assert.Equal(new[] { "11910|Register replaced" }, Program.Rows("SELECT EL, Comment FROM Places"));
            }
        }
    }
}
