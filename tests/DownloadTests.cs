/*
 * Tests the map-download paths against tiles stored in the map database. Several tests build
 * TileDownloader by reflection, looking its type up by name in DownloadControl's assembly, set its
 * properties and run its Download. They then count rows per tile table with Tiles and check by
 * pixel colour, through Drawn, that the map draws each layer. Select drives the main form's
 * selection handlers and map taps to build the corner lists Download takes. Most tests open the
 * main form with Program.Start and dispose it at the end, while the PocketTerraDownload test
 * points DBConnect at a new database file itself.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.Download;
using CaldaTec.BackCountryNavigator.Terraserver;
using GeoFramework;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // Map tiles from the stand-in imagery server (the README's test command sets it as http_proxy).
    public class DownloadTests
    {
        /// <summary>
        /// The downloads and map views are centred here, and the tile counts asserted below depend
        /// on where squares around this point fall.
        /// </summary>
        static readonly Position Centre = new Position(new Latitude(46.78), new Longitude(-121.74));

        // TileDownloader as DownloadControl's Start sets it up (Topo and Aerial boxes, detail) and its
        // worker runs it on a connection of the map file.
        static void Download(List<Position> corners, bool aerial, Scale detail)
        {
            // GetType gives null if the type name stops matching, and CreateInstance then throws
            // ArgumentNullException.
            Type type = typeof(DownloadControl).Assembly.GetType("CaldaTec.BackCountryNavigator.Download.TileDownloader");
            object downloader = Activator.CreateInstance(type);
            // Topo is on in every call. In the first test, Minscale acts as the finest scale
            // fetched: with Scale16m the 64 m and 16 m tables fill, but no 4 m table is made.
            type.GetProperty("Topo").SetValue(downloader, true);
            type.GetProperty("Aero").SetValue(downloader, aerial);
            type.GetProperty("Minscale").SetValue(downloader, detail);
            type.GetProperty("Surround").SetValue(downloader, false);
            // System.ComponentModel's ReportProgress throws InvalidOperationException unless
            // WorkerReportsProgress is true. This method never calls RunWorkerAsync; the worker is
            // only handed to Download.
            var worker = new OpenNETCF.ComponentModel.BackgroundWorker { WorkerReportsProgress = true };
            // The using block disposes the connection as soon as Download returns or throws.
            using (DbConnection conn = DBConnect.Instance.CreateConnection())
            {
                type.GetProperty("DataConnection").SetValue(downloader, conn);
                Program.Call(downloader, "Download", corners, worker);
            }
        }

        static long Tiles(string table)
        {
            using (DbConnection conn = DBConnect.Instance.CreateConnection())
            using (DbCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT COUNT(*) FROM " + table;
                // The unboxing cast only works if the provider returns COUNT(*) as a long. Tables
                // expected to be absent are checked with CountTables instead.
                return (long)cmd.ExecuteScalar();
            }
        }

        // The share of the map's pixels (a sample) of a kind, once the map has drawn its layers.
        static double Drawn(PocketTerraControl map, Func<Color, bool> kind)
        {
            map.RegenFlag = true;
            // Painting goes to a throwaway bitmap, and the sample is read afterwards from
            // OffScreenBitmap.
            using (var screen = new Bitmap(map.Width, map.Height))
            using (Graphics g = Graphics.FromImage(screen))
                Program.Call(map, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, map.Width, map.Height)));
            // Every eighth pixel in each direction is sampled: a 240 by 320 map gives 30 × 40 =
            // 1200 samples, and 1000 matches give about 0.83. A side under 8 pixels leaves no
            // samples, so 0/0 is NaN and any "> 0.8" check fails.
            var sample = Enumerable.Range(0, map.Width / 8).SelectMany(x => Enumerable.Range(0, map.Height / 8)
                .Select(y => map.OffScreenBitmap.GetPixel(x * 8, y * 8))).ToList();
            return sample.Count(kind) / (double)sample.Count;
        }

        /// <summary>
        /// For example, (230, 210, 180) passes, while white fails because its red does not exceed
        /// its green.
        /// </summary>
        static bool Topo(Color c) { return c.R > 150 && c.R > c.G && c.G > c.B && c.B < 230; }
        /// <summary>
        /// For example, (60, 90, 50) passes, while (100, 200, 80) fails because its green is not
        /// under 160.
        /// </summary>
        static bool Aerial(Color c) { return c.G > c.R && c.G > c.B && c.G < 160; }

        [Fact]
        public void DownloadAroundACentreStoresTilesThatTheTopoAndAerialLayersDraw()
        {
            using (BCNavMain main = Program.Start())
            {
                // the corners Data > Download... makes for a centre and a size of 1 by 1 mile
                Position ul = Centre.TranslateTo(Azimuth.West, new Distance(0.5, DistanceUnit.StatuteMiles))
                    .TranslateTo(Azimuth.North, new Distance(0.5, DistanceUnit.StatuteMiles));
                Position lr = Centre.TranslateTo(Azimuth.East, new Distance(0.5, DistanceUnit.StatuteMiles))
                    .TranslateTo(Azimuth.South, new Distance(0.5, DistanceUnit.StatuteMiles));
                Download(new List<Position> { ul, lr }, true, Scale.Scale16m);
                // Counts pair with the table names in order: one 64 m tile and two 16 m tiles, for
                // the topo tables and then for the aerial ones.
                Assert.Equal(new[] { 1L, 2L, 1L, 2L },
                    new[] { "RAS_64MDRG", "RAS_16MDRG", "RAS_64MDOQ", "RAS_16MDOQ" }.Select(Tiles));
                // Tiles would query a table that is expected not to exist, so CountTables checks
                // it instead.
                Assert.Equal(0, DBConnect.Instance.CountTables("RAS_4MDRG"));

                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                MapDatabase mapDB = Program.Get<MapDatabase>(main, "mapDB");
                map.Center = Centre;
                // The scale matches the downloaded 16 m tiles.
                map.MapScale = 16;
                // Only one layer is on for each Drawn call, so each colour test measures a single
                // layer, and more than 80% of its samples must match.
                mapDB.Topo = true;
                mapDB.Aero = false;
                Assert.True(Drawn(map, Topo) > 0.8);
                mapDB.Topo = false;
                mapDB.Aero = true;
                Assert.True(Drawn(map, Aerial) > 0.8);
            }
        }

        [Fact]
        public void StopAnsweredYesEndsTheDownloadAsCancelled()
        {
            using (BCNavMain main = Program.Start())
            using (var control = new DownloadControl { PositionList = new List<Position> { Centre,
                Centre.TranslateTo(Azimuth.Southeast, new Distance(3, DistanceUnit.StatuteMiles)) } })
            {
                // The first click starts the download, and the second, answered Yes, stops it.
                Program.Click(control, "buttonStartStop_Click");
                List<string> captions = Program.Answer(control, "buttonStartStop_Click", DialogResult.Yes);
                // Every further box is recorded and closed with OK while Pump runs until two
                // captions are held, which must read Cancel and then Cancelled.
                Program.Answering(box => true, box => { captions.Add(box.Text); box.DialogResult = DialogResult.OK; },
                    () => Program.Pump(() => captions.Count == 2));
                Assert.Equal(new[] { "Cancel", "Cancelled" }, captions);
            }
        }

        [Fact]
        public void ATileSentWithoutItsLengthIsReadWhole()
        {
            // The downloader gets no DataConnection or worker, because GetTileFromStream is called
            // on its own.
            object downloader = Activator.CreateInstance(typeof(DownloadControl).Assembly.GetType("CaldaTec.BackCountryNavigator.Download.TileDownloader"));
            byte[] tile = null;
            // Serve answers with the bytes of "tile image" while the call runs. The asserted text
            // shows that the reader took the whole body without a stated length.
            Program.Serve("tile image", () => tile = (byte[])Program.Call(downloader, "GetTileFromStream",
                new TileId { Theme = 2, Scale = Scale.Scale4m, Scene = 10, X = 1460, Y = 12990 }));
            Assert.Equal("tile image", Encoding.UTF8.GetString(tile));
            // The map control's downloader reads it whole too.
            Program.Serve("tile image", () => tile = (byte[])Program.Call(new PocketTerraDownload(), "GetTileFromStream",
                new TileId { Theme = 2, Scale = Scale.Scale64m, Scene = 10, X = 9, Y = 80 }));
            Assert.Equal("tile image", Encoding.UTF8.GetString(tile));
        }

        // Taps on the map at 16 m a pixel; each tap marks a selection point.
        static List<Position> Select(BCNavMain main, string type, params int[] xy)
        {
            PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
            map.Center = Centre;
            map.MapScale = 16;
            Program.Click(main, type);
            // xy holds x, y pairs, so an odd count reads past the end and throws
            // IndexOutOfRangeException.
            for (int i = 0; i < xy.Length; i += 2)
                Program.Call(main, "pocketTerraControl1_MouseUp", map, new MouseEventArgs(MouseButtons.Left, 1, xy[i], xy[i + 1], 0));
            return Program.Get<MapDatabase>(main, "mapDB").SelectLayer.SelectionList;
        }

        [Fact]
        public void DownloadMapsOfTwoRectanglesStoresTheTilesOfBoth()
        {
            using (BCNavMain main = Program.Start())
            {
                // Four taps in rectangles mode give two rectangles, (10,10)-(40,40) and
                // (190,190)-(220,220), so four positions.
                List<Position> selection = Select(main, "menuItemViewSelectRectangles_Click", 10, 10, 40, 40, 190, 190, 220, 220);
                Assert.Equal(4, selection.Count);
                Download(selection, false, Scale.Scale4m);
                // Each rectangle adds 4 m tiles, yet both fall in a single 64 m tile. With aerial
                // off, no 4 m aerial table is made.
                Assert.True(Tiles("RAS_4MDRG") >= 2);
                Assert.Equal(1, Tiles("RAS_64MDRG"));
                Assert.Equal(0, DBConnect.Instance.CountTables("RAS_4MDOQ"));
            }
        }

        // PocketTerraDownload: topo maps 1 km square about a point; a stop at the first tile ends the download.
        [Fact]
        public void PocketTerraDownloadStoppedInItsFirstLayerGoesOnToNoOtherLayer()
        {
            // No main form is started here, so the test makes and selects its own database file.
            DBConnect.Instance.DatabaseFileName = Program.NewFileName(".db3");
            DBConnect.CreateDatabase(DBConnect.Instance.DatabaseFileName);
            var download = new PocketTerraDownload { Latitude = 46.78, Longitude = -121.74, Width = 1, Height = 1,
                Units = PocketTerraDownload.PocketTerraUnits.Kilometers, Layers = new LayerCollection(),
                PocketTerraDownloadChoice = PocketTerraDownload.PocketTerraDownloadChoices.TopoMapsOnly };
            // The first DownloadProgress raise calls StopDownload. At least one 64 m tile is
            // stored, but no 16 m or 4 m table is created.
            download.DownloadProgress += delegate { download.StopDownload(); };
            download.DownloadPocketTerraData();
            Assert.True(Tiles("RAS_64MDRG") >= 1);
            Assert.Equal(0, DBConnect.Instance.CountTables("RAS_16MDRG") + DBConnect.Instance.CountTables("RAS_4MDRG"));
        }

        [Fact]
        public void DownloadMapsAsksForRectanglesUntilTheSelectionIsOne()
        {
            using (BCNavMain main = Program.Start())
            {
                // A two-point line is tried first, and then, after clearing, a single rectangle
                // point. Download Maps shows a Download Region box for each, answered OK.
                Select(main, "menuItemViewSelectLine_Click", 10, 10, 40, 40);
                Assert.Equal(new[] { "Download Region" }, Program.Answer(main, "menuItemDownloadMaps_Click", DialogResult.OK));
                // Clearing leaves the rectangle tap as the selection's only position, which
                // Assert.Single checks.
                Program.Click(main, "menuItemPointClearSelection_Click");
                Assert.Single(Select(main, "menuItemViewSelectRectangle_Click", 10, 10));
                Assert.Equal(new[] { "Download Region" }, Program.Answer(main, "menuItemDownloadMaps_Click", DialogResult.OK));
            }
        }
    }
}
