/*
 * Tests the List tab: each menu command fills the form's dtableList, whose default view the grid
 * shows, and the row buttons act on the grid's current row. Waypoints and places are put straight
 * into the database with DBConnect beforehand, and the map centre is set before a "nearest" list.
 * Names reads a column of the view in its shown order, so the asserts check both content and sort
 * order. The last test edits a place in a PlaceID form and saves it through its closing handler.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.NControl;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // The List tab: Action > List fills it, its row buttons act on the chosen row.
    public class ListTests
    {
        static void AddWayPoint(string name, double lon, double lat)
        {
            // The values are bound in column order, longitude before latitude, which is why the
            // helper takes lon before lat.
            DBConnect.Instance.ExecuteNonQuery("INSERT INTO WayPoints (Name, Longitude, Latitude) VALUES (?, ?, ?)", name, lon, lat);
        }

        // A place with the fields the places download fills.
        static void AddPlace(long id, string name, double lon, double lat)
        {
            // X1 holds the longitude and Y1 the latitude.
            DBConnect.Instance.ExecuteNonQuery("INSERT INTO Places (PlaceID, NM, TF, County, QuadName, State, X1, Y1, EL)"
                + " VALUES (?, ?, 'summit', 'Pierce', 'Greywater Peak', 'WA', ?, ?, 8000)", id, name, lon, lat);
        }

        static string[] Names(BCNavMain main, string column)
        {
            // Reads the view, not the table, so the view's sort order is what the asserts compare.
            return Program.Get<DataTable>(main, "dtableList").DefaultView.Cast<DataRowView>().Select(r => (string)r[column]).ToArray();
        }

        [Fact]
        public void NearestWaypointsAreTheThirtyNearestTheMapCentreNearestFirst()
        {
            using (BCNavMain main = Program.Start())
            {
                // W0 to W31 lie due north of one another at 46.70 to 47.01, 0.01° apart.
                for (int i = 0; i < 32; i++)
                    AddWayPoint("W" + i, -121.74, 46.70 + i * 0.01);
                Program.Get<PocketTerraControl>(main, "pocketTerraControl1").Center = new Position(new Latitude(47.01), new Longitude(-121.74));
                Program.Click(main, "menuItemListNearestWayPoints_Click");
                // With the centre at 47.01, W31 is 0 away and W0 0.31° away; the 30 nearest are
                // W31 down to W2, so W0 and W1 are left out.
                Assert.Equal(Enumerable.Range(2, 30).Reverse().Select(i => "W" + i), Names(main, "Name"));
                // Listing switches to the List tab, at index 1.
                Assert.Equal(1, Program.Get<TabControl>(main, "tabControl1").SelectedIndex);
            }
        }

        [Fact]
        public void NearestListsWeighLongitudeByTheCosineOfTheLatitudeInAnyCulture()
        {
            using (BCNavMain main = Program.Start())
            {
                // At 60.5 N a degree of longitude is about half as long as one of latitude: "East" is the nearest.
                for (int i = 0; i < 30; i++)
                {
                    // Each N point is 0.006° to 0.00832° north of the centre.
                    AddWayPoint("N" + i, -150.5, 60.506 + i * 0.00008);
                    AddPlace(i + 1, "N" + i, -150.5, 60.506 + i * 0.00008);
                }
                // East is 0.01° of longitude from the centre; times cos 60.5° (0.492) that is
                // about 0.0049°, nearer than any N point. Unweighted, 0.01° would put it behind
                // all 30 N points and out of the list.
                AddWayPoint("East", -150.49, 60.5);
                AddPlace(100, "East", -150.49, 60.5);
                Program.Get<PocketTerraControl>(main, "pocketTerraControl1").Center = new Position(new Latitude(60.5), new Longitude(-150.5));
                // Each list is made in both cultures, as the comma culture must order the list the
                // same way.
                foreach (string name in new[] { "en-US", "de-DE" })
                    Program.InCulture(name, () =>
                    {
                        Program.Click(main, "menuItemListNearestWayPoints_Click");
                        Assert.Equal("East", Names(main, "Name").FirstOrDefault());
                        Program.Click(main, "menuItemListNearestPlaces_Click");
                        Assert.Equal("East", Names(main, "NM").FirstOrDefault());
                    });
            }
        }

        [Fact]
        public void RowButtonsCentreGoToAndDeleteTheChosenPlace()
        {
            using (BCNavMain main = Program.Start())
            {
                AddPlace(1, "Near", -121.74, 46.78);
                AddPlace(2, "Far", -121.68, 46.82);
                AddPlace(3, "Mid", -121.72, 46.79);
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                map.Center = new Position(new Latitude(46.78), new Longitude(-121.74));
                Program.Click(main, "menuItemListNearestPlaces_Click");
                // From 46.78,-121.74 with longitude weighted by cos 46.78° (0.685): Near is 0
                // away, Mid about 0.017° (0.01 north, 0.0137 east) and Far about 0.057°.
                Assert.Equal(new[] { "Near", "Mid", "Far" }, Names(main, "NM"));

                DataGrid grid = Program.Get<DataGrid>(main, "dataGrid1");
                System.IntPtr window = grid.Handle; // Mono's grid takes a current row once it has its window
                // Row 1 is Mid, so Centre and Goto below both use Mid's position.
                grid.CurrentRowIndex = 1;
                Program.Click(main, "buttonListCenter_Click");
                Assert.Equal(46.79, map.Center.Latitude.DecimalDegrees, 6);
                Assert.Equal(-121.72, map.Center.Longitude.DecimalDegrees, 6);
                Program.Click(main, "buttonListActivate_Click");
                Assert.Equal(46.79, Program.Get<NavLine>(main, "navLine1").GotoPosition.Latitude.DecimalDegrees, 6);

                // Deletion asks once for confirmation; answered OK, the row leaves both the
                // database and the list.
                Assert.Equal(new[] { "Confirm Deletion" }, Program.Answer(main, "buttonListDel_Click", DialogResult.OK));
                Assert.Equal(new[] { "Near", "Far" }, Names(main, "NM"));

                // Mono's grid edits its current cell; an edit box up (by its own flag, as the form is
                // not shown) shows that cell, not one of an earlier list.
                AddWayPoint("Camp", -121.74, 46.78);
                Program.Click(main, "menuItemListWayPoints_Click");
                Assert.All(grid.Controls.OfType<TextBox>().Where(t => Program.Get<bool>(t, "is_visible")),
                    t => Assert.Equal("Camp", t.Text));
            }
        }

        [Fact]
        public void DelAllDeletesOnlyOnceConfirmedAndLeavesNoRowToActOn()
        {
            using (BCNavMain main = Program.Start())
            {
                AddWayPoint("Camp", -121.74, 46.78);
                AddWayPoint("Cairn", -121.73, 46.79);
                Program.Click(main, "menuItemListWayPoints_Click");
                // The waypoint list comes back sorted by name.
                Assert.Equal(new[] { "Cairn", "Camp" }, Names(main, "Name"));
                // Cancel deletes nothing.
                Assert.Equal(new[] { "Confirm Deletion" }, Program.Answer(main, "buttonDelAll_Click", DialogResult.Cancel));
                Assert.Equal(2, Names(main, "Name").Length);

                Program.Answer(main, "buttonDelAll_Click", DialogResult.OK);
                var left = new DataTable();
                Program.Get<MapDatabase>(main, "mapDB").GetAllWaypoints(left);
                Assert.Empty(left.Rows);
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                Position centre = map.Center;
                Program.Click(main, "buttonListCenter_Click");
                // Assert.Same: with no row left, Centre must not assign a new centre at all, not
                // merely an equal one.
                Assert.Same(centre, map.Center);
            }
        }

        [Fact]
        public void PlaceEditedFromTheListKeepsItsComment()
        {
            using (BCNavMain main = Program.Start())
            {
                AddPlace(7, "Greywater Lodge", -121.735, 46.786);
                using (PlaceID form = new PlaceID(main))
                {
                    // EditPlace loads place 7 into the form's "tab" table, whose first row is the
                    // place being edited.
                    form.EditPlace(Program.Get<MapDatabase>(main, "mapDB"), 7);
                    Program.Get<DataTable>(form, "tab").Rows[0]["Comment"] = "Closed in winter";
                    // The closing handler is what writes the edited row back to the database.
                    Program.Call(form, "PlaceID_Closing", form, new CancelEventArgs());
                }
                var places = new DataTable();
                DBConnect.Instance.CreateDataAdapter("SELECT Comment FROM Places WHERE PlaceID = 7").Fill(places);
                Assert.Equal("Closed in winter", places.Rows[0]["Comment"]);
            }
        }
    }
}
