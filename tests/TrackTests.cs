/*
 * Records tracks from the GPS positions that Program.Fix feeds to the main form's receiver. It
 * checks which of them the Track options keep and what Save, Clear and Create Path leave, both in
 * memory and in the TrackPoints table. It also checks what the track edit form stores.
 * StartTracking saves the Track options before the form starts and then turns tracking on; each
 * test reads the active track from the form's mapDB and counts stored points through a connection
 * of its own. Positions are spaced north along one meridian in multiples of Metre, so distances in
 * metres and feet follow from the offsets.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.NControl;
using TelbeVo.PocketTerra;
using Xunit;

namespace CSPocketTerra.Tests
{
    // The track jobs on GPS fixes read by the main form's receiver (Program.Fix).
    public class TrackTests
    {
        /// <summary>
        /// 100 * Metre moves a position about 100 m north, and 20 * Metre about 20 m, which is 66
        /// ft.
        /// </summary>
        const double Lat = 45.3730, Lon = -121.6960, Metre = 1 / 111000.0; // a metre in degrees of latitude

        /// <summary>
        /// A main form recording a track, with these Track options; a minimum time of 0 s (the Track
        /// options form offers 1 s at least) records fixes that come milliseconds apart.
        /// </summary>
        static BCNavMain StartTracking(string minTime, string minDistFeet)
        {
            // Saved before Start, so the form has them when tracking begins; the later change of
            // Track.MinTime during a run also takes effect, so at least that one is read as
            // positions arrive.
            Settings.SaveSetting("Track.MinTime", minTime);
            Settings.SaveSetting("Track.MinDist", minDistFeet);
            Settings.SaveSetting("Track.MaxDop", "6");
            BCNavMain main = Program.Start();
            // Turns tracking on, after which the menu item reads "Stop".
            Program.Click(main, "menuItemGPSTrackOn_Click");
            return main;
        }

        static MapDatabase MapDB(BCNavMain main)
        {
            return Program.Get<MapDatabase>(main, "mapDB");
        }

        static long StoredPoints(long pathId)
        {
            // Opens a connection of its own from DBConnect and disposes it together with the
            // command.
            using (DbConnection c = DBConnect.Instance.CreateConnection())
            using (DbCommand cmd = c.CreateCommand())
            {
                // The ? parameter is bound by position to the path id added below.
                cmd.CommandText = "SELECT COUNT(*) FROM TrackPoints WHERE PathID=?";
                DbParameter p = cmd.CreateParameter();
                p.Value = pathId;
                cmd.Parameters.Add(p);
                return (long)cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void TrackingRecordsTheMovingFixes()
        {
            using (BCNavMain main = StartTracking("0", "10"))
            {
                Assert.Equal("Stop", Program.Get<MenuItem>(main, "menuItemGPSTrackOn").Text);
                // Three positions 100 m apart, each past the 10 ft minimum, so every one is kept
                // in memory and stored.
                for (int i = 0; i < 3; i++)
                    Program.Fix(main, Lat + i * 100 * Metre, Lon);
                Tracker track = MapDB(main).ActiveTrack;
                Assert.Equal(3, track.PointList.Count);
                Assert.Equal(3, StoredPoints(track.TrackID));
                // The last position is the third one, 200 m north of the first, compared to 5
                // decimal places.
                Assert.Equal(Lat + 200 * Metre, track.LastPosition.Latitude.DecimalDegrees, 5);
            }
        }

        [Fact]
        public void TrackOptionsLeaveOutFixesTooCloseTooImpreciseOrTooSoon()
        {
            using (BCNavMain main = StartTracking("0", "100"))
            {
                Tracker track = MapDB(main).ActiveTrack;
                // Kept as the first point; measured from it, the 20 m position falls short of 100
                // ft, the dilution-8 position is dropped, and the one at 210 m is kept, giving 2
                // points.
                Program.Fix(main, Lat, Lon);
                Program.Fix(main, Lat + 20 * Metre, Lon);           // 66 ft: under the 100 ft minimum
                Program.Fix(main, Lat + 200 * Metre, Lon, 8);       // dilution 8 over the maximum 6
                Program.Fix(main, Lat + 210 * Metre, Lon);
                Assert.Equal(2, track.PointList.Count);
                // Raising the minimum time during the run drops the next position, although it
                // lies 190 m beyond the last point.
                Settings.SaveSetting("Track.MinTime", "60");
                Program.Fix(main, Lat + 400 * Metre, Lon);          // within 60 s of the last point
                Assert.Equal(2, track.PointList.Count);
            }
        }

        [Fact]
        public void SaveKeepsTheTrackAsADrawnTrailAndRecordsOnInANewOne()
        {
            long saved;
            using (BCNavMain main = StartTracking("0", "10"))
            {
                Program.Fix(main, Lat, Lon);
                Program.Fix(main, Lat + 100 * Metre, Lon);
                saved = MapDB(main).ActiveTrack.TrackID;
                // Save keeps the recorded track as an active trail of 100 m and starts a new
                // active track with a new id, which stores only the position that follows.
                Program.Click(main, "menuItemGpsTrackSave_Click");
                Tracker trail = TrackFactory.Instance.GetActiveTracks().Single(t => t.TrackID == saved);
                Assert.Equal(100, trail.GetTotalDistance().ToMeters().Value, 0);
                Assert.NotEqual(saved, MapDB(main).ActiveTrack.TrackID);
                Program.Fix(main, Lat + 200 * Metre, Lon);
                Assert.Equal(1, StoredPoints(MapDB(main).ActiveTrack.TrackID));
                // saved now names the new track, whose single point is still left over when this
                // form is disposed.
                saved = MapDB(main).ActiveTrack.TrackID;
            }
            // At the next start, Start saves the points left over as a trail and redraws the map with it.
            using (BCNavMain main = new BCNavMain())
            {
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                // Cleared first, so that true after the click shows that the track-on handler
                // asked for a redraw.
                map.RegenFlag = false;
                Program.Click(main, "menuItemGPSTrackOn_Click");
                Assert.Contains(TrackFactory.Instance.GetActiveTracks(), t => t.TrackID == saved);
                Assert.True(map.RegenFlag);
            }
        }

        [Fact]
        public void ClearDropsTheRecordedPoints()
        {
            using (BCNavMain main = StartTracking("0", "10"))
            {
                Program.Fix(main, Lat, Lon);
                Program.Fix(main, Lat + 100 * Metre, Lon);
                // Clear empties the point list, drops the last position and deletes the track's
                // stored points, while the track keeps its id.
                Program.Click(main, "menuItemGPSTrackClear_Click");
                Tracker track = MapDB(main).ActiveTrack;
                Assert.Empty(track.PointList);
                Assert.Null(track.LastPosition);
                Assert.Equal(0, StoredPoints(track.TrackID));
            }
        }

        [Fact]
        public void TrackOptionsShowTheStoredValuesAndStoreTheChangedOnes()
        {
            Settings.SaveSetting("Track.MinDist", "25");
            Settings.SaveSetting("Track.MinTime", "10");
            Settings.SaveSetting("Track.MaxDop", "6");
            using (BCNavMain main = Program.Start())
            using (TrackOptionsForm options = new TrackOptionsForm(main))
            {
                // Activated loads the stored values into the form's controls.
                Program.Call(options, "TrackOptionsForm_Activated", options, EventArgs.Empty);
                NumericUpDown distance = Program.Get<NumericUpDown>(options, "numericUpDownMinDistance");
                Assert.Equal(25, distance.Value);
                distance.Value = 40;
                Program.Get<NumericUpDown>(options, "numericUpDownMinSec").Value = 5;
                // Closing with Cancel false saves the changed values as text: 40 ft and 5 s.
                Program.Call(options, "TrackOptionsForm_Closing", options, new CancelEventArgs());
                Assert.Equal("40", Settings.RetrieveSetting("Track.MinDist", ""));
                Assert.Equal("5", Settings.RetrieveSetting("Track.MinTime", ""));
            }
        }

        [Fact]
        public void CreatePathSavesTheTappedPointsAsATrailTheTrailsLayerDraws()
        {
            using (BCNavMain main = Program.Start())
            {
                PocketTerraControl map = Program.Get<PocketTerraControl>(main, "pocketTerraControl1");
                // Switches to multi-line selection; the three taps below then go through the same
                // MouseUp handler that a tap on the map calls.
                Program.Click(main, "menuItemViewSelectMultiLine_Click");
                foreach (Point p in new[] { new Point(20, 20), new Point(60, 80), new Point(120, 40) })
                    Program.Call(main, "pocketTerraControl1_MouseUp", map, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                // Create Path clears the selection and saves the three points as the only active
                // track.
                Program.Click(main, "menuItemSelectCreatePath_Click");
                Assert.Empty(MapDB(main).SelectLayer.SelectionList);
                Tracker path = TrackFactory.Instance.GetActiveTracks().Single();
                Assert.Equal(3, StoredPoints(path.TrackID));

                using (Bitmap b = new Bitmap(map.Width, map.Height))
                using (Graphics g = Graphics.FromImage(b))
                {
                    ((Layer)map.Layers["Trails"]).Draw(g, g, map, false, 0, 0, null, false);
                    // Pixel (40, 50) is the midpoint of the first segment, from (20, 20) to (60,
                    // 80), so it must be drawn in the trail's DarkViolet.
                    Assert.Equal(Color.DarkViolet.ToArgb(), b.GetPixel(40, 50).ToArgb());
                    // The layer of the active paths of a type draws it the same.
                    g.Clear(Color.White);
                    // PathLayer is reached by its name through reflection and built for the path
                    // type "trail".
                    Type pathLayer = typeof(TrackLayer).Assembly.GetType("CaldaTec.BackCountryNavigator.NControl.PathLayer");
                    ((Layer)Activator.CreateInstance(pathLayer, "trail")).Draw(g, g, map, false, 0, 0, null, false);
                    Assert.Equal(Color.DarkViolet.ToArgb(), b.GetPixel(40, 50).ToArgb());
                }
            }
        }

        [Fact]
        public void EditedTrackKeepsItsNameDescriptionColourAndDisplay()
        {
            using (BCNavMain main = StartTracking("0", "10"))
            {
                Program.Fix(main, Lat, Lon);
                Program.Fix(main, Lat + 100 * Metre, Lon);
                long id = MapDB(main).ActiveTrack.TrackID;
                TrackFactory.Instance.GetTrackbyId(id); // opened from the Tracks list before the save
                Program.Click(main, "menuItemGpsTrackSave_Click");
                Tracker trail = TrackFactory.Instance.GetTrackbyId(id);
                // Looked up by id again after the save, the trail must come back in DarkViolet
                // with a description set.
                Assert.Equal(Color.DarkViolet.ToArgb(), trail.Color.ToArgb());
                Assert.NotEmpty(trail.Description);
                using (TrackEditForm edit = new TrackEditForm(main, trail))
                {
                    Program.Get<TextBox>(edit, "textBoxName").Text = "Lake walk";
                    Program.Get<TextBox>(edit, "textBoxDescription").Text = "Loop by the lake";
                    Program.Get<CheckBox>(edit, "checkBoxActive").Checked = false;
                    trail.Color = Color.Green; // as the colour dialog sets it
                    // The closing handler writes the name, description, colour and active flag of
                    // the track.
                    Program.Call(edit, "TrackEditForm_Closing", edit, new CancelEventArgs());
                }
                // A new Tracker read from the database by id shows what was stored, rather than
                // the object the form edited.
                Tracker read = new Tracker();
                read.ReadFrom(id);
                Assert.Equal("Lake walk", read.Name);
                Assert.Equal("Loop by the lake", read.Description);
                Assert.Equal(Color.Green.ToArgb(), read.Color.ToArgb());
                Assert.False(read.Active);
                // An inactive track is left out of the active tracks.
                Assert.DoesNotContain(TrackFactory.Instance.GetActiveTracks(), t => t.TrackID == id);
            }
        }
    }
}
