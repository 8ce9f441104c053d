/*
 * A single shared instance hands out Tracker objects by path id, reading each from the database
 * once and keeping it in a dictionary. Both listing methods query Paths for ids and pass each
 * through that cache, so repeated listings return the same Tracker instances. Saving a drawn
 * position list inserts one Paths row and a chain of TrackPoints rows, predicting their new ids
 * from sqlite_sequence. It then empties the cache so later lookups reload from the database.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data.Common;
using GeoFramework;
using CaldaTec.BackCountryNavigator.DB;

namespace CaldaTec.BackCountryNavigator.NControl
{
    public class TrackFactory
    {

        /// <summary>
        /// Cache keyed by path id; OnDatabaseChanged empties it, after which every Tracker is read
        /// again on demand.
        /// </summary>
        private Dictionary<long, Tracker> trackdictionary = new Dictionary<long, Tracker>();
        private static TrackFactory _instance;

        private TrackFactory()
            : base()
        {

        }

        /// <summary>
        /// The instance is created on first access and reused for every later call.
        /// </summary>
        public static TrackFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TrackFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A hit returns the stored object, so two calls with one id give the same Tracker until
        /// the cache is cleared; a miss reads the track and stores it before returning.
        /// </summary>
        public Tracker GetTrackbyId(long TrackId)
        {
            
            if (trackdictionary.ContainsKey(TrackId))
            {
                return trackdictionary[TrackId];
            }
            Tracker t = new Tracker();
            t.ReadFrom(TrackId);
            trackdictionary.Add(TrackId, t);
            return t;
        }

        public List<Tracker> GetActiveTracks()
        {
          List<Tracker> al=new List<Tracker>();
            using (DbConnection c = DBConnect.Instance.CreateConnection())
            using (DbCommand cmd = c.CreateCommand())
            {
                // Keeps only active paths whose PathType is not 'track', so trails saved by
                // CreateTrackFrom with type 'trail' and active 1 are listed here.
                cmd.CommandText = "SELECT PathId from Paths WHERE active=1 AND PathType!='track'"; 
                

                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        long PathId = (long)r["PathId"];
                        Tracker track = GetTrackbyId(PathId);
                        al.Add(track);

                    }
                }
            }
            return al;
            
        }


        public List<Tracker> GetAllTracks()
        {
            List<Tracker> al = new List<Tracker>();
            using (DbConnection c = DBConnect.Instance.CreateConnection())
            using (DbCommand cmd = c.CreateCommand())
            {
                cmd.CommandText = "SELECT PathId from Paths";


                using (DbDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        long PathId = (long)r["PathId"];
                        Tracker track = GetTrackbyId(PathId);
                        al.Add(track);

                    }
                }
            }
            return al;

        }



        public Tracker CreateTrackFrom(List<Position> posList)
        {
            long PathId=1;
            using (DbConnection c = DBConnect.Instance.CreateConnection())
            {
                // Without a Paths row in sqlite_sequence, nothing has been inserted yet and the
                // first id will be 1; otherwise the next id is the last issued plus one, e.g. seq
                // 7 gives 8.
                using (DbCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = "SELECT seq From sqlite_sequence WHERE name='Paths'";

                    object o = cmd.ExecuteScalar();
                    if (o != null && o != DBNull.Value)
                    {
                        PathId = (long)o + 1;
                    }

                }

                // The name uses the predicted id, e.g. "Drawing8". An empty posList still creates
                // this row, just with no points.
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO Paths (name,PathType,active,color) VALUES (?,?,?,?)", 
                    new object[] { "Drawing" + PathId,"trail",1,Color.DarkViolet.ToArgb() });

                // Predicts the id the first inserted point will receive, the same way as PathId
                // above.
                long predecessorid = 1;
                using (DbCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = "SELECT seq FROM sqlite_sequence WHERE name='TrackPoints'";

                    object o = cmd.ExecuteScalar();
                    if (o != null && o != DBNull.Value)
                    {
                        predecessorid = (long)o+1;
                    }
                }


                    using (DbCommand cmd = c.CreateCommand())
                {
                    cmd.CommandText = "INSERT INTO TrackPoints (PredecessorID,PathID,lon,lat)  VALUES(?,?,?,?)";

                    DbParameter p;
                    p = cmd.CreateParameter(); p.ParameterName = "@PredecessorID"; p.DbType = System.Data.DbType.Int64; cmd.Parameters.Add(p);
                    p = cmd.CreateParameter(); p.ParameterName = "@PathID"; p.DbType = System.Data.DbType.Int64; cmd.Parameters.Add(p);
                    p = cmd.CreateParameter(); p.ParameterName = "@lon"; p.DbType = System.Data.DbType.Double; cmd.Parameters.Add(p);
                    p = cmd.CreateParameter(); p.ParameterName = "@lat"; p.DbType = System.Data.DbType.Double; cmd.Parameters.Add(p);


                    cmd.Parameters["@PathID"].Value = PathId;
                    // The first point has no predecessor; after each insert the id just written
                    // becomes the next point's PredecessorID. With seq 20: point id 21 gets null,
                    // id 22 gets 21, id 23 gets 22.
                    cmd.Parameters["@PredecessorID"].Value = DBNull.Value;
                    

                    foreach (Position pos in posList)
                    {
                        cmd.Parameters["@lon"].Value = pos.Longitude.DecimalDegrees;
                        cmd.Parameters["@lat"].Value = pos.Latitude.DecimalDegrees;

                        cmd.ExecuteNonQuery();

                        cmd.Parameters["@PredecessorID"].Value = predecessorid;
                        predecessorid++;

                    }

                }

            }

            // Clears every cached Tracker, not only the new one, so the next listing reads all
            // paths again and includes the new trail.
            OnDatabaseChanged();
            return GetTrackbyId(PathId);
        }

        public void OnDatabaseChanged()
        {
            trackdictionary.Clear();
        }


    }

}
