/*
 * Checks GPX and LOC import and GPX export by calling the import and export methods directly,
 * without a file dialog. GpxFile reaches the GPXFile class by reflection and rethrows the inner
 * exception of a failed call, so a test sees the importer's own error. Results are read back from
 * the database through Program.Rows, whose rows come back as columns joined by "|", an SQL null
 * giving an empty field. The round-trip test takes both query results after an import, exports,
 * and compares them with a second import made under a new Program.Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator.DB;
using GeoFramework;
using Xunit;

namespace CSPocketTerra.Tests
{
    // Data tab Import... and Export... (D6, D7, D8), as buttonImportFile_Click and buttonExportFile_Click
    // run them once their file dialog has given the file name.
    public class GpxTests
    {
        /// <summary>
        /// Calls the named public static method of GPXFile with the file path as its only argument
        /// and returns its result: ImportGPX returns a Position, ExportGPX's result is ignored.
        /// </summary>
        static object GpxFile(string method, string file)
        {
            Type gpx = typeof(MapDatabase).Assembly.GetType("CaldaTec.BackCountryNavigator.DB.GPXFile");
            try { return gpx.GetMethod(method).Invoke(null, new object[] { file }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>
        /// PointID order is insertion order, so the rows follow the order of the file.
        /// </summary>
        const string Waypoints = "SELECT Name, Latitude, Longitude, Elevation, Description FROM WayPoints ORDER BY PointID";
        /// <summary>
        /// Only trails are listed; the last column counts each path's track points.
        /// </summary>
        const string Tracks = "SELECT name, desc, color, (SELECT count(*) FROM TrackPoints t WHERE t.PathID = p.PathID)"
            + " FROM Paths p WHERE PathType = 'trail' ORDER BY PathID";

        [Fact]
        public void ImportBringsWaypointsTracksAndRoutesAndCentresOnTheBounds()
        {
            using (BCNavMain main = Program.Start())
            {
                Position centre = (Position)GpxFile("ImportGPX", Program.Data("trip.gpx"));
                Assert.Equal(46.79, centre.Latitude.DecimalDegrees, 9);
                Assert.Equal(-121.74, centre.Longitude.DecimalDegrees, 9);
                // Elevations are stored in feet: 8458.98950131234 ft × 0.3048 ≈ 2578.3 m and
                // 8530.18372703412 ft × 0.3048 ≈ 2600.0 m. A waypoint with no elevation has an
                // empty field.
                Assert.Equal(new[] { "Lodge|46.786|-121.735|8458.98950131234|Front steps of the lodge",
                    "Spring|46.8|-121.72||Water below the trail", "GCJ10A|46.79|-121.73|8530.18372703412|Meadow Box",
                    "GCJ10B|46.81|-121.71||Ridge Tin" }, Program.Rows(Waypoints));
                // A geocache's description is kept (as HTML) with or without logs.
                Assert.Equal(new[] { "GCJ10A|Meadow Box|Under the flat stone|True", "GCJ10B|Ridge Tin|In the split log|True" },
                    Program.Rows("SELECT Name, CacheName, EncodedHint, IsHtmlLongDescription FROM WayPoints WHERE HasGeocache"));
                // Only the description's HTML is stored here, not any logs.
                Assert.Equal(new[] { "<b>Type:</b>Traditional Cache<br/>" }, Program.Rows("SELECT LongDescription FROM WayPoints WHERE Name = 'GCJ10B'"));
                // "not a colour" gives the importer's violet; a route has no colour of its own: opaque white.
                Assert.Equal(new[] { "Meadow loop|Lodge to the spring|4293821166|3", "To the ridge||4294967295|2" }, Program.Rows(Tracks));
            }
        }

        [Fact]
        public void ExportWritesAFileThatTheImportReadsBackTheSame()
        {
            string file = Program.NewFileName(".gpx");
            string[] waypoints, tracks;
            using (BCNavMain main = Program.Start())
            {
                GpxFile("ImportGPX", Program.Data("trip.gpx"));
                waypoints = Program.Rows(Waypoints);
                tracks = Program.Rows(Tracks);
                GpxFile("ExportGPX", file);
            }
            string gpx = File.ReadAllText(file);
            // 8458.98950131234 ft from the import comes back out as 2578.3 m.
            Assert.Contains("<ele>2578.3</ele>", gpx);      // metres, as the GPX import reads them
            Assert.DoesNotContain("<ele />", gpx);          // the import refuses an empty elevation
            using (BCNavMain main = Program.Start())
            {
                GpxFile("ImportGPX", file);
                Assert.Equal(waypoints, Program.Rows(Waypoints));
                // The export writes the map's own (empty) current track first, then the trails; colours come back opaque.
                Assert.Equal(new[] { "Track1||4278190335|0", "Meadow loop|Lodge to the spring|4293821166|3", "To the ridge||4294967295|2" },
                    Program.Rows(Tracks));
            }
        }

        [Fact]
        public void ImportAndExportReadAndWriteDecimalPointsInACommaCulture()
        {
            string file = Program.NewFileName(".gpx");
            var boxes = new List<string>();
            // Under de-DE the decimal separator is a comma, which the file's numbers must not
            // take.
            Program.InCulture("de-DE", () =>
            {
                // Program.Answering records the text of every message box and answers OK; the
                // Assert.Empty below requires that import and export show none.
                using (BCNavMain main = Program.Start())
                    Program.Answering(box => true, box => { boxes.Add(box.Text); box.DialogResult = DialogResult.OK; },
                        () => { GpxFile("ImportGPX", Program.Data("trip.gpx")); GpxFile("ExportGPX", file); });
            });
            Assert.Empty(boxes);
            string gpx = File.ReadAllText(file);
            // Coordinates and elevation are written with decimal points even in the comma culture.
            Assert.Contains("<wpt lat=\"46.786\" lon=\"-121.735\">", gpx);
            Assert.Contains("<ele>2578.3</ele>", gpx);
            Assert.Contains("<trkpt lat=\"46.79\" lon=\"-121.73\">", gpx);
        }

        [Fact]
        public void LocImportBringsEachWaypointWithItsLinkAndElevation()
        {
            using (BCNavMain main = Program.Start())
            {
                // The LOC importer is called on MapDatabase directly, not through GPXFile.
                Program.Get<MapDatabase>(main, "mapDB").ImportLOC(Program.Data("caches.loc"));
                // A waypoint without a link gets empty LinkUrl and LinkName; without an elevation,
                // an empty Elevation.
                Assert.Equal(new[] {
                    "GCJ10C|Tarn Stash by Tester|46.7725|-121.7405||http://www.example.com/cache?wp=GCJ10C|Cache Details|Geocache",
                    "GCJ10D|Knob Cache by Tester|46.779|-121.695|1500|||Geocache" },
                    Program.Rows("SELECT Name, Description, Latitude, Longitude, Elevation, LinkUrl, LinkName, WayPointType FROM WayPoints"));
            }
        }
    }
}
