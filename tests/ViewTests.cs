/*
 * Drives the main form's View, Zoom and Select menus and the map control's own mouse modes. The
 * tests check layer visibility, label fields, the zoom index and scale, the stored default view,
 * the map centre and the selection lists. Main-form tests start the program with Program.Start and
 * reach private handlers and fields by name. Two tests instead build a bare PocketTerraControl of
 * 320 by 240. Taps go through the form's pocketTerraControl1_MouseUp with the left button.
 * Feedback paints the control into a bitmap and counts pure red pixels, which is how the zoom box
 * outline is checked.
 */
using System.Drawing;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.NControl;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // I1 View toggles and zoom, F5 Select > Center, F6 the selection types.
    public class ViewTests
    {
        static PocketTerraControl Map(BCNavMain main)
        {
            return Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
        }

        // A tap on the map: pocketTerraControl1_MouseUp finds what is there and marks it.
        static void Tap(BCNavMain main, int x, int y)
        {
            // The form is passed as sender with one click, as a real tap would arrive.
            Program.Call(main, "pocketTerraControl1_MouseUp", main, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        [Fact]
        public void ViewTogglesChangeWhatTheMapDraws()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Map(main);
                // Topos and Aerials exclude each other: choosing one hides the other layer.
                Program.Click(main, "menuItemTopos_Click");
                Assert.True(((Layer)map.Layers["Topo"]).Visible);
                Assert.False(((Layer)map.Layers["Aerial"]).Visible);
                Program.Click(main, "menuItemAerials_Click");
                Assert.False(((Layer)map.Layers["Topo"]).Visible);
                Assert.True(((Layer)map.Layers["Aerial"]).Visible);
                // Labels on set the Places layer to label by its NM field.
                Program.Click(main, "menuItemLabels_Click");
                Assert.Equal("NM", ((PointLayer)map.Layers["Places"]).LabelField);
                // One click from the starting state turns waypoints and their labels off (an empty
                // LabelField) and large icons on.
                Program.Click(main, "menuItemViewWayPoints_Click");
                Assert.False(((Layer)map.Layers["Waypoints"]).Visible);
                Program.Click(main, "menuItemViewWaypointLabels_Click");
                Assert.Equal("", ((PointLayer)map.Layers["Waypoints"]).LabelField);
                Program.Click(main, "menuItemOptionsLargeIcons_Click");
                Assert.True(map.LargeIcons);
                // MultiResolution is static and shared with other tests, so it is clicked twice to
                // leave it as it began.
                Program.Click(main, "menuItemViewMultiResolution_Click");
                Assert.False(CompositeRasterLayer.MultiResolution);
                Program.Click(main, "menuItemViewMultiResolution_Click");
                Program.Click(main, "menuItemViewNavLine_Click");
                Assert.False(Program.Get<Control>(main, "navLine1").Visible);
                // The nav line is toggled back too; RegenFlag shows the toggles asked the map to
                // redraw.
                Program.Click(main, "menuItemViewNavLine_Click");
                Assert.True(map.RegenFlag);
            }
        }

        [Fact]
        public void ZoomFromTheMenuAndTheUpDownKeysOnTheMapTabStopsAtTheLastScale()
        {
            using (BCNavMain main = Program.Start())
            {
                ScaleControl1 zoom = Map(main).ZoomControl;
                // Trace from 4: ZoomIn and the Down key each add 1, giving 6; the Up key and
                // ZoomOut each take 1 off, giving 4.
                zoom.Index = 4;
                Program.Click(main, "menuItemZoomIn_Click");
                Program.Call(main, "CSPocketTerraMain_KeyDown", main, new KeyEventArgs(Keys.Down));
                Assert.Equal(6, zoom.Index);
                Program.Call(main, "CSPocketTerraMain_KeyDown", main, new KeyEventArgs(Keys.Up));
                Program.Click(main, "menuItemZoomOut_Click");
                Assert.Equal(4, zoom.Index);
                // On tab 4 the Up key does not zoom, so the index stays 4.
                Program.Get<TabControl>(main, "tabControl1").SelectedIndex = 4;
                Program.Call(main, "CSPocketTerraMain_KeyDown", main, new KeyEventArgs(Keys.Up));
                Assert.Equal(4, zoom.Index);
                // At 11, the last scale, ZoomIn leaves the index at 11 and the map scale is 0.125.
                zoom.Index = 11;
                Program.Click(main, "menuItemZoomIn_Click");
                Assert.Equal(11, zoom.Index);
                Assert.Equal(0.125, Map(main).MapScale);
            }
        }

        [Fact]
        public void SetDefaultStoresCentreAndZoomInTheMapFileAndZoomToDefaultGoesBack()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Map(main);
                map.Center = new Position("46.79547, -121.76629");
                map.ZoomControl.Index = 6;
                // Set default stores "latitude, longitude|zoom index" as the View.Default property
                // of the map database.
                Program.Click(main, "menuItemZoomSetDefault_Click");
                Assert.Equal("46.79547, -121.76629|6", Program.Call(Program.Get<MapDatabase>(main, "mapDB"), "GetDBProperty", "View.Default"));
                map.Center = new Position("45, -119");
                map.ZoomControl.Index = 2;
                // After moving and zooming away, Zoom to default reads that property back into the
                // centre and the index.
                Program.Click(main, "menuItemViewZoomToDefault_Click");
                Assert.Equal("46.79547, -121.76629", map.Center.ToString());
                Assert.Equal(6, map.ZoomControl.Index);
            }
        }

        [Fact]
        public void CenterMovesTheMapToTheTappedWaypointAndDoesNothingBeforeATap()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Map(main);
                map.Center = new Position("46.79, -121.75");
                // No feature has been tapped yet, so Center leaves the map where it is.
                Program.Click(main, "menuItemCenter_Click");
                Assert.Equal("46.79, -121.75", map.Center.ToString());
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO WayPoints (Name, Latitude, Longitude) VALUES (?, ?, ?)", "Camp One", 46.78626, -121.75329);
                Point camp = map.UserToPixels(new Position("46.78626, -121.75329"));
                // A tap 2 pixels right of and 2 pixels above the waypoint still selects it, so
                // MouseUp finds features within a few pixels.
                Tap(main, camp.X + 2, camp.Y - 2);
                Program.Click(main, "menuItemCenter_Click");
                Assert.Equal("46.78626, -121.75329", map.Center.ToString());
            }
        }

        static void Mouse(PocketTerraControl map, string handler, int x, int y)
        {
            // These are the control's own overrides, called with only the event arguments, not the
            // form's handlers.
            Program.Call(map, handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        // The pixels of the map's colour for feedback (red) once it has painted itself.
        static int Feedback(PocketTerraControl map)
        {
            // An offscreen bitmap and its Graphics let OnPaint draw with no window shown.
            using (var screen = new Bitmap(map.Width, map.Height))
            using (Graphics g = Graphics.FromImage(screen))
            {
                Program.Call(map, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, map.Width, map.Height)));
                int red = 0;
                for (int x = 0; x < map.Width; x++)
                    for (int y = 0; y < map.Height; y++)
                        red += screen.GetPixel(x, y).ToArgb() == Color.Red.ToArgb() ? 1 : 0;
                return red;
            }
        }

        // The map's own zoom box and query modes on a map of 320 by 240 with no query handler attached.
        [Fact]
        public void ZoomBoxDraggedUpLeftZoomsAndQueriesNeedNoHandler()
        {
            using (var map = new PocketTerraControl { Width = 320, Height = 240 })
            {
                map.MapScale = 16;
                // One paint before the drag gives the control its first drawn state.
                Feedback(map);
                map.UIMode = PocketTerraControl.UIModeEnum.ZoomBox;
                Mouse(map, "OnMouseDown", 100, 100);
                // The drag from (100,100) to (20,40) goes up and left and makes a box 80 wide and
                // 60 tall, whose outline gives at least 2 × (80 + 60) = 280 red pixels.
                Mouse(map, "OnMouseMove", 20, 40);
                Assert.True(Feedback(map) >= 2 * (80 + 60));
                Mouse(map, "OnMouseUp", 20, 40);
                // 80 by 60 is a quarter of 320 by 240 on each side, so the scale drops from 16 to
                // 16 / 4 = 4.
                Assert.Equal(4, map.MapScale);
                // Info, CircleInfo and PolygonInfo clicks with no EntityInfo handler attached pass
                // as long as none throws.
                map.UIMode = PocketTerraControl.UIModeEnum.Info;
                Mouse(map, "OnMouseDown", 50, 50);
                map.UIMode = PocketTerraControl.UIModeEnum.CircleInfo;
                Mouse(map, "OnMouseDown", 160, 120);
                Mouse(map, "OnMouseMove", 200, 120);
                Mouse(map, "OnMouseUp", 200, 120);
                map.UIMode = PocketTerraControl.UIModeEnum.PolygonInfo;
                Mouse(map, "OnMouseDown", 60, 60);
                Mouse(map, "OnMouseUp", 60, 60);
            }
        }

        // A circle query on a map wider than tall finds a waypoint nine tenths of the radius away, and
        // an info query at the waypoint names it and its longitude, with a comma as decimal separator.
        [Fact]
        public void CircleQueryOnAWideMapReachesItsRadiusAndInfoFindsTheWaypoint()
        {
            using (BCNavMain main = Program.Start())
            using (var map = new PocketTerraControl { Width = 320, Height = 240 })
            {
                // The bare map shares the program's Waypoints layer, so its queries read the
                // program's database.
                map.Layers.Add((Layer)Map(main).Layers["Waypoints"]);
                Position centre = new Position("46.78, -121.74");
                // 240 pixels at 16 m give 3840 m across the height, so the radius is half of that,
                // 1920 m.
                double radius = 8 * map.Height; // 16 m a pixel across the height
                // The camp is 0.9 × 1920 = 1728 m east, inside the radius along the map's wider
                // axis.
                Position camp = centre.TranslateTo(Azimuth.East, new Distance(0.9 * radius, DistanceUnit.Meters));
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO WayPoints (Name, Latitude, Longitude) VALUES (?, ?, ?)",
                    "Camp One", camp.Latitude.DecimalDegrees, camp.Longitude.DecimalDegrees);
                map.CircleQuery(radius, centre);
                Assert.Single(((Layer)map.Layers["Waypoints"]).FoundDataTable.Rows);
                EntityInfoEventArgs found = null;
                map.EntityInfo += (sender, e) => found = e;
                map.Center = camp;
                // German culture writes a comma as the decimal separator, and the longitude must
                // still match to 5 places.
                Program.InCulture("de-DE", () => map.EntityInfoQuery(camp));
                Assert.Equal("Waypoints", found.LayerName);
                Assert.Equal(camp.Longitude.DecimalDegrees, found.LONLATLocation.Lon, 5);
            }
        }

        [Fact]
        public void SelectionTypesKeepTheirPointsClearEmptiesAndANewMapGoesBackToPoint()
        {
            using (BCNavMain main = Program.Start())
            {
                SelectionLayer selection = Program.Get<MapDatabase>(main, "mapDB").SelectLayer;
                Program.Click(main, "menuItemViewSelectLine_Click");
                // In Line mode three taps leave two points.
                Tap(main, 20, 20); Tap(main, 60, 90); Tap(main, 120, 40);
                Assert.Equal(2, selection.SelectionList.Count);
                // MultiLine keeps the points already there, and one more tap makes 3.
                Program.Click(main, "menuItemViewSelectMultiLine_Click");
                Tap(main, 150, 150);
                Assert.Equal(3, selection.SelectionList.Count);
                Program.Click(main, "menuItemViewSelectRectangle_Click");
                // Switching to Rectangle cuts the list back to 2; in Rectangles mode two more taps
                // make 4.
                Assert.Equal(2, selection.SelectionList.Count);
                Program.Click(main, "menuItemViewSelectRectangles_Click");
                Tap(main, 30, 160); Tap(main, 90, 200);
                Assert.Equal(4, selection.SelectionList.Count);
                Program.Click(main, "menuItemPointClearSelection_Click");
                Assert.Empty(selection.SelectionList);

                // As after New... or Open...: the menu and the layer both back on Point.
                main.OnGoodMapLoaded();
                Assert.Equal(SelectionDisplayType.SinglePoint, selection.DisplayType);
                Assert.True(Program.Get<MenuItem>(main, "menuItemViewSelectPoint").Checked);
                Tap(main, 20, 20); Tap(main, 60, 90);
                Assert.Single(selection.SelectionList);
            }
        }
    }
}
