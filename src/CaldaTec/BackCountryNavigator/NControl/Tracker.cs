/*
 * Represents one path row in Paths together with its points in TrackPoints, where each point links
 * to the one before it through PredecessorID. When parsed is true the points live in the in-memory
 * collection; when it is false, AlignmentPoint, GetTotalDistance and Clear query the database by
 * PathID instead. ReadFrom or ReadFromActiveTrack must run first to set trackID, because Add, Save
 * and every query key on it and it starts at -1. Add always writes to the database and then
 * mirrors the point in memory, while Save and SaveAsNew update the Paths row.
 */
using System;
using System.Text;
using GeoFramework;
using System.Windows.Forms;
using System.Data.Common;
using CaldaTec.BackCountryNavigator.DB;
using CSPocketTerra;
using SystemData = System.Data;
using System.Drawing;
using System.IO;

namespace CaldaTec.BackCountryNavigator.NControl
{
    public class Tracker
    {
        /// <summary>
        /// In-memory points, filled by Add and by parsing the Points text of the Paths row.
        /// </summary>
        PositionCollection TrackPoints = new PositionCollection();
        TrackPosition lastPosition;
        /// <summary>
        /// Zero ticks, returned by LastTime until a point is added or loaded.
        /// </summary>
        DateTime _lasttime = new DateTime(0);
        long lastid = -1;
        bool parsed;
        private string _name;
        private string _description;
        private bool _active;
        /// <summary>
        /// Static initializers run before any instance is built, so each new tracker takes the
        /// DefaultColor current at its creation.
        /// </summary>
        private Color _color = _defaultColor;
        private static Color _defaultColor = Color.Blue;
        private long trackID = -1;

        public Tracker()
        {
            // A new tracker works from memory until ReadFrom finds no Points text.
            parsed = true; //dont start out in fake mode.
        }

        public PositionCollection PointList
        {
            get { return TrackPoints; }
        }

        public Position AlignmentPoint
        {
            get
            {
                // In memory mode this is the first point, or Position.Empty when there are none.
                // In database mode it is one row of the path, and Position.Empty when the path has
                // no rows.
                if (parsed)
                {
                    if (TrackPoints.Count >= 1)
                    {
                        return TrackPoints.First;
                    }
                    else
                    {
                        return Position.Empty;
                    }
                }
                else
                {
                    using (DbConnection conn = DBConnect.Instance.CreateConnection())
                    {
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            cmd.CommandText = "SELECT lon,lat FROM TRACKPOINTS WHERE PathID = ? LIMIT 1";
                            AddParameter(cmd, SystemData.DbType.Int64, TrackID);
                            using (DbDataReader dr = cmd.ExecuteReader())
                            {
                                if (dr.Read())
                                {
                                    return new Position(new Longitude((double)dr["lon"]), new Latitude((double)dr["lat"]));
                                }
                            }
                        }
                    }
                }
                return Position.Empty;
            }
        }

        public Distance GetTotalDistance()
        {
            if (parsed)
            {
                return TrackPoints.Perimeter;
            }
            else
            {
                Distance d = new Distance();
                using (DbConnection conn = DBConnect.Instance.CreateConnection())
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // The self-join pairs each point of the path with its successor, the row
                        // whose PredecessorID is that point's id. Example: points chained 1-2-3
                        // give the rows (1,2) and (2,3), summed as d(1,2)+d(2,3). A path with one
                        // point or none returns the freshly constructed Distance.
                        cmd.CommandText = @"SELECT T1.lon as X1,T1.lat as Y1,T2.lat as Y2,T2.lon as X2
                            FROM TrackPoints as T1, TrackPoints as T2 
                            WHERE T1.PathID = ? AND 
                            T1.TrackPointID = T2.PredecessorID";
                        DbParameter p = cmd.CreateParameter();
                        p.DbType = SystemData.DbType.Int64;
                        p.ParameterName = "@PathID";
                        p.Value = trackID;
                        cmd.Parameters.Add(p);
                        using (DbDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                double lon1 = (double)dr["X1"];
                                double lon2 = (double)dr["X2"];
                                double lat1 = (double)dr["Y1"];
                                double lat2 = (double)dr["Y2"];

                                Position p1 = new Position(new Latitude(lat1), new Longitude(lon1));
                                Position p2 = new Position(new Latitude(lat2), new Longitude(lon2));
                                d = d.Add(p1.DistanceTo(p2));
                            }
                        }
                    }
                }
                return d;
            }
        }

        public DateTime LastTime
        {
            get
            {
                // The last in-memory point wins; otherwise the time kept by Add or
                // ReadFromActiveTrack is used.
                if (TrackPoints.Count > 0)
                {
                    return ((TrackPosition)TrackPoints.Last).Time;
                }
                return _lasttime;
            }
        }
        public TrackPosition LastPosition
        {
            get { return lastPosition; }
        }

        public void Clear()
        {
            // In memory mode only the collection is emptied and the stored rows stay. In database
            // mode the path's rows are deleted as well.
            if (parsed)
            {
                TrackPoints.Clear();
            }
            else
            {
                DBConnect.Instance.ExecuteNonQuery("DELETE FROM TrackPoints WHERE PathID=?", trackID);
                TrackPoints.Clear();
            }
            lastPosition = null;
        }

        public void Add(TrackPosition pos)
        {
            long pid = -1;
            try
            {
                using (DbConnection conn = DBConnect.Instance.CreateConnection())
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // The path's highest point id becomes the new point's predecessor, so
                        // points must be added in order. Example: with points 7 and 8 stored, the
                        // new row gets PredecessorID 8, while a path's first point gets NULL. This
                        // chain is what GetTotalDistance walks.
                        cmd.CommandText = "SELECT MAX(TrackPointID) FROM Trackpoints WHERE PathID=?";
                        AddParameter(cmd, SystemData.DbType.Int64, trackID);
                        object o = cmd.ExecuteScalar();
                        if (o != null && o != DBNull.Value)
                        {
                            pid = (long)o;
                        }
                    }
                }
                object predecessor = pid == -1 ? DBNull.Value : (object)pid;
                // Positions are stored in decimal degrees and elevation in feet;
                // ReadFromActiveTrack reads ele back as feet.
                DBConnect.Instance.ExecuteNonQuery("INSERT INTO TrackPoints (PredecessorID,PathID,lon,lat,ele,ttime) "
                    + " VALUES(?,?,?,?,?,?)", predecessor, trackID,
                    pos.Longitude.DecimalDegrees, pos.Latitude.DecimalDegrees, pos.Altitude.ToFeet().Value, pos.Time);
                // Memory is updated only after the insert returns, so a failed insert leaves the
                // list, lastPosition and the time as they were.
                PointList.Add(pos);
                lastPosition = pos;
                _lasttime = pos.Time;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so callers get no signal that a point was lost.
                Logger.E(GetType(), "Adding Trackpoint", ex);
            }
        }

        /// <summary>
        /// Adds an unnamed parameter. Parameters bind to the ? placeholders in the order they are
        /// added, so calls must follow the order of the query.
        /// </summary>
        private static void AddParameter(DbCommand cmd, SystemData.DbType type, object value)
        {
            DbParameter dp = cmd.CreateParameter();
            dp.DbType = type;
            dp.Value = value;
            cmd.Parameters.Add(dp);
        }

        #region persistence properties

        /// <summary>
        /// Color for trackers created afterwards and for the Paths row that ReadFromActiveTrack
        /// inserts.
        /// </summary>
        public static Color DefaultColor
        {
            get { return _defaultColor; }
            set { _defaultColor = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public bool Parsed
        {
            get { return parsed; }
            set { parsed = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public long TrackID
        {
            get { return trackID; }
            set { trackID = value; }
        }
        #endregion
        #region persistence api
        public virtual void SaveAsNew()
        {
            // Turns the current track row into a trail, with the current time as its description
            // and a fixed dark violet color. After this, ReadFromActiveTrack finds no 'track' row
            // and creates a new one.
            DBConnect.Instance.ExecuteNonQuery("UPDATE Paths SET PathType=?,desc=?,color=? WHERE PathID=?", "trail", DateTime.Now.ToString(), Color.DarkViolet.ToArgb(), trackID);
            lastPosition = null;
        }

        public void Save()
        {
            using (DbConnection conn = DBConnect.Instance.CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // Parameters below follow the placeholders: name, desc, active as 1 or 0,
                    // color as ARGB, then PathID.
                    cmd.CommandText = "UPDATE Paths SET name=?,desc=?,active=?,color=? WHERE PathID=?";
                    DbParameter dp = cmd.CreateParameter();
                    dp.DbType = SystemData.DbType.String;
                    dp.Value = Name;
                    cmd.Parameters.Add(dp);

                    dp = cmd.CreateParameter();
                    dp.DbType = SystemData.DbType.String;
                    dp.Value = Description;
                    cmd.Parameters.Add(dp);

                    dp = cmd.CreateParameter();
                    dp.DbType = SystemData.DbType.Int64;
                    dp.Value = Active ? 1 : 0;
                    cmd.Parameters.Add(dp);

                    dp = cmd.CreateParameter();
                    dp.DbType = SystemData.DbType.Int64;
                    dp.Value = Color.ToArgb();
                    cmd.Parameters.Add(dp);

                    dp = cmd.CreateParameter();
                    dp.DbType = SystemData.DbType.Int64;
                    dp.Value = trackID;
                    cmd.Parameters.Add(dp);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public virtual void ReadFrom(long trackId)
        {
            using (DbConnection conn = DBConnect.Instance.CreateConnection())
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT name,desc,color,active,Points FROM Paths WHERE PathId = ?";
                    AddParameter(cmd, SystemData.DbType.Int64, trackId);
                    using (DbDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.Read())
                        {
                            object blob = dr["Points"];
                            // A Points value that is missing, not a string or blank leaves the
                            // tracker in database mode. Non-blank text is parsed into memory and
                            // appended to whatever TrackPoints already holds.
                            parsed = false; //assume we can fake it ... 
                            if (blob != null && blob != DBNull.Value)
                            {
                                string s = blob as string;
                                if (s != null && s.Trim() != string.Empty)
                                {
                                    string points = (string)dr["Points"];
                                    FromTrackPointBuffer(points);
                                    parsed = true;
                                }
                            }
                            _name = dr["name"].ToString();
                            _description = dr["desc"].ToString();
                            // Color is stored as a 64-bit ARGB value and narrowed back to int
                            // here.
                            _color = Color.FromArgb((int)(Int64)dr["color"]);
                            _active = (Int64)dr["active"] > 0;
                        }
                    }
                }
            }
            // Set even when no row was found; in that case name, description, color, active and
            // parsed keep their earlier values.
            trackID = trackId;
        }

        public virtual void ReadFromActiveTrack()
        {
            using (DbConnection conn = DBConnect.Instance.CreateConnection())
            {
                object o;
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // Takes the first row of type 'track'. SaveAsNew changes the current row's
                    // type so that a fresh one gets created here.
                    cmd.CommandText = "SELECT PathId FROM Paths WHERE PathType='track' LIMIT 1";
                    o = cmd.ExecuteScalar(); //Fastest..
                }

                if (o != null && !o.Equals(DBNull.Value))
                {
                    long trackId = (long)o;
                    ReadFrom(trackId);
                }
                else
                {
                    long trackId = 1;
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        // Predicts the id the insert below will get from SQLite's AUTOINCREMENT
                        // counter for Paths: one more than the last used id, or 1 when none has
                        // been used. Example: seq 5 gives the name Track6 and ReadFrom(6).
                        cmd.CommandText = "SELECT seq From sqlite_sequence WHERE name='Paths'";
                        object seq = cmd.ExecuteScalar();
                        if (seq != null && seq != DBNull.Value)
                        {
                            trackId = (long)seq + 1;
                        }
                    }
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "INSERT INTO Paths (name,PathType,active,color) VALUES (?,'track',1,?)";
                        AddParameter(cmd, SystemData.DbType.String, "Track" + trackId);
                        AddParameter(cmd, SystemData.DbType.Int64, DefaultColor.ToArgb());
                        cmd.ExecuteNonQuery();
                    }
                    // The new row has no Points text, so ReadFrom switches the tracker to database
                    // mode.
                    ReadFrom(trackId); //get our name, color, etc.
                }

                long id = -1;
                using (DbCommand cmd = conn.CreateCommand())
                {
                    // Finds the newest point of the path, so that lastPosition and the time resume
                    // where recording stopped.
                    cmd.CommandText = "SELECT MAX(TrackPointID) FROM Trackpoints WHERE PathID=?";
                    AddParameter(cmd, SystemData.DbType.Int64, trackID);
                    object trackPoint = cmd.ExecuteScalar();
                    if (trackPoint != null && trackPoint != DBNull.Value)
                    {
                        id = (long)trackPoint;
                    }
                }
                if (id != -1) //we had some points, too...
                {
                    using (DbCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT lon,lat,ele,ttime FROM Trackpoints WHERE TrackPointID=?";
                        AddParameter(cmd, SystemData.DbType.Int64, id);
                        using (DbDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                double lon = (double)dr["lon"];
                                double lat = (double)dr["lat"];
                                double ele = (double)dr["ele"];

                                DateTime ttime;
                                object tt = dr["ttime"];
                                // A point stored without a time gets the current time.
                                if (tt != null && tt != DBNull.Value)
                                {
                                    ttime = System.Convert.ToDateTime(dr["ttime"]);
                                    lastPosition = new TrackPosition(new Position(new Longitude(lon), new Latitude(lat)), new Distance(ele, DistanceUnit.Foot), ttime, 0);
                                }
                                else
                                {
                                    //The track had no recorded time information, so we construct some decent times
                                    lastPosition = new TrackPosition(new Position(new Longitude(lon), new Latitude(lat)), new Distance(ele, DistanceUnit.Foot), System.DateTime.Now, 0);
                                }
                                lastid = id;
                                _lasttime = lastPosition.Time;
                            }
                        }
                    }
                }
            }
        }

        public string ToTrackPointBuffer()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TrackPosition p in TrackPoints)
            {
                // Writes one line per point in TrackPosition's own text form, each ending in CRLF;
                // FromTrackPointBuffer reads the same form back.
                sb.Append(p + "\r\n");
            }
            return sb.ToString();
        }

        public void FromTrackPointBuffer(string buffer)
        {
            using (StringReader strr = new StringReader(buffer))
            {
                string oneline;
                // ReadLine accepts both CRLF and LF endings. Each line goes to
                // TrackPosition.FromString and is appended without clearing the existing points.
                while ((oneline = strr.ReadLine()) != null)
                {
                    TrackPosition tp = TrackPosition.FromString(oneline);
                    TrackPoints.Add(tp);
                }
            }
        }
        #endregion
    }
}
