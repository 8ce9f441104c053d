/*
 * Copies GPX data into the database and writes it back out again. ImportGPX streams the file
 * through an XmlTextReader and inserts wpt elements as Waypoints rows, turning geocache details
 * into an HTML long description. It hands each trk and rte to ReadTrack or ReadRoute and returns
 * the center of the bounds element. Points go into TrackPoints as a chain in which each row's
 * PredecessorID holds the key of the row inserted just before it. The owning Paths row is inserted
 * only after its points, so the points carry a PathID predicted from sqlite_sequence. Elevations
 * are kept in feet in the database and in meters in GPX, and ExportGPX writes all waypoints and
 * all track or trail paths.
 */
using System;
using System.Xml;
using GeoFramework;
using System.Text;
using System.Data.Common;
using System.Drawing;
using CaldaTec.BackCountryNavigator.NControl;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.ComponentModel;
using CSPocketTerra;
using System.Data;
using System.Globalization;

namespace CaldaTec.BackCountryNavigator.DB {
    /// <summary>
    /// Has only static members and no fields, so calls share no state; each import or export opens
    /// its own connection and passes it down to the helpers.
    /// </summary>
    class GPXFile {
        /// <summary>
        /// Cuts s to at most len characters for columns limited to 255; a shorter string comes back
        /// whole, e.g. Truncate("abc",255) gives "abc", and a null s throws.
        /// </summary>
        static string Truncate(string s,int len) {
            return  s.Substring(0,Math.Min(len,s.Length));
        }
        /// <summary>
        /// Expects the reader just past a &lt;trk&gt; start tag. Fills a clone of the Paths insert
        /// command from the track's child elements and sends each trkseg to the point-inserting
        /// ReadTrkSeg. It inserts the Paths row when it reaches the closing tag and leaves the
        /// reader on the node after it.
        /// </summary>
        static void ReadTrack(XmlDocument doc, DbCommand pathCmd, XmlTextReader reader, DbConnection cn) {
            // Setting values only on a clone keeps the shared template unchanged, so the next
            // track starts from the template's values and not from this track's.
            using (DbCommand cmd=(DbCommand)(pathCmd as ICloneable).Clone()) {
                // nextID will be the PathID of the row inserted at the end; the points are written
                // first and must already carry it.
                long nextID=1;
                using (DbCommand seqCmd = cn.CreateCommand()) {
                    // SQLite keeps the largest AUTOINCREMENT key handed out per table in
                    // sqlite_sequence, so seq+1 is the key the coming Paths insert receives, e.g.
                    // seq 7 gives 8; with no row the table has never had an insert and the default
                    // 1 stays.
                    seqCmd.CommandText = "SELECT seq From sqlite_sequence WHERE name='Paths'";
                    object objID = seqCmd.ExecuteScalar();
                    if (objID != null && objID!=DBNull.Value)
                        nextID = (long)objID + 1;
                }
                StringBuilder sb = new StringBuilder();
                DbParameterCollection parms = cmd.Parameters;
                // Defaults for tags the file may leave out; a color or name found later overwrites
                // them.
                parms["@PathType"].Value = "trail";
                parms["@active"].Value=1; // visible
                parms["@color"].Value = 0xffff00ff;
                parms["@Points"].Value = DBNull.Value;
                while (!reader.EOF) {
                    // A route end tag also ends this loop. Reading past the end tag before the
                    // insert leaves the caller on the next sibling, so ImportGPX needs no Read of
                    // its own.
                    if (reader.NodeType == XmlNodeType.EndElement && (reader.LocalName == "trk" || reader.LocalName == "rte")) {
                        reader.Read();
                        // Nothing is ever appended to sb, so Points gets an empty builder; the
                        // points themselves already sit in TrackPoints under nextID.
                        parms["@Points"].Value = sb;
                        // Inserted only now, after every segment's points, which is why the key
                        // was predicted from the sequence at the start.
                        cmd.ExecuteNonQuery();
                        break;
                    }
                    else if (reader.NodeType == XmlNodeType.Element) {
                        switch (reader.LocalName) {
                            case "rtept":
                                break;
                            case "name": {
                                    // ReadNode consumes the whole element, end tag included, and
                                    // leaves the reader on the following node, so these cases need
                                    // no extra Read.
                                    XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                                    // Name, type and src are cut to 255 characters; cmt and desc
                                    // are stored whole.
                                    parms["@name"].Value = Truncate(xmlChild.InnerText,255);
                                }
                                break;
                            case "cmt": {
                                    XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@cmt"].Value = xmlChild.InnerText;
                                }
                                break;
                            case "type": {
                                    XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@ptype"].Value = Truncate(xmlChild.InnerText, 255);
                                }
                                break;
                            case "desc": {
                                    XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@desc"].Value = xmlChild.InnerText;
                                }
                                break;
                            case "src": {
                                    XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@src"].Value = Truncate(xmlChild.InnerText, 255);
                                }
                                break;
                            case "color": {
                                    XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                                    // Violet stays as the color when neither parse below succeeds.
                                    uint clrVal = (uint)Color.Violet.ToArgb();
                                    string strColor = xmlChild.InnerText;
                                    try {
                                        // The text is tried as hex first. Any string of decimal
                                        // digits is also valid hex, so "255" becomes 0x255 (597),
                                        // and the decimal parse runs only when the hex parse
                                        // throws.
                                        clrVal = UInt32.Parse(strColor, System.Globalization.NumberStyles.HexNumber);
                                    }
                                    catch (Exception) {
                                        try {
                                            clrVal = uint.Parse(strColor);
                                        }
                                        catch (Exception) {
                                        }
                                    }
                                    // The alpha byte is forced to ff, so 0x255 becomes 0xff000255,
                                    // while a full value such as the "ffff0000" written by
                                    // ExportGPX comes back unchanged.
                                    clrVal |= 0xff000000;
                                    parms["@color"].Value = clrVal;
                                }
                                break;

                            case "trkseg":
                                // Steps past <trkseg> so ReadTrkSeg starts on its first child.
                                // ReadTrkSeg returns past </trkseg> and begins every segment with
                                // a null PredecessorID, so each segment is a separate chain under
                                // the same nextID.
                                reader.Read();
                                ReadTrkSeg(doc,reader, nextID, cn);
                                break;
                            default:
                                // Unknown elements are stepped into, not skipped, so their
                                // children are visited too; this is how a color nested in
                                // <extensions> reaches the color case.
                                reader.Read();
                                break;
                        }
                    }
                    else if (!reader.Read())
                        break;
                }

            }

        }
        /// <summary>
        /// Expects the reader just past a &lt;rte&gt; start tag. Unlike ReadTrack it inserts the
        /// rtept points itself, as one chain for the whole route, and inserts the Paths row with
        /// PathType trail when it reaches &lt;/rte&gt;.
        /// </summary>
        static void ReadRoute(XmlDocument doc,DbCommand pathCmd, XmlTextReader reader,DbConnection cn){
            using (DbCommand cmd = (DbCommand)(pathCmd as ICloneable).Clone()) {
                long pathID = 1;
                long nextPointID = 1;
                // Both sequences are read before any insert: pathID is the key the Paths row at
                // the end should get, and nextPointID is the key of the next point row, e.g.
                // TrackPoints seq 41 gives 42.
                using (DbCommand seqCmd = cn.CreateCommand()) {
                    seqCmd.CommandText = "SELECT seq From sqlite_sequence WHERE name='Paths'";
                    object objID = seqCmd.ExecuteScalar();
                    if (objID != null && objID!=DBNull.Value)
                        pathID = (long)objID + 1;
                    seqCmd.CommandText = "SELECT seq FROM sqlite_sequence WHERE name='TrackPoints'";
                    objID = seqCmd.ExecuteScalar();
                    if (objID != null && objID != DBNull.Value)
                        nextPointID = (long)objID + 1;
                }
                XmlElement xmlChild;
                using (DbCommand pointCmd = cn.CreateCommand()) {
                    // The SQL uses positional ? placeholders, so the parameters must be added in
                    // the same order as the column list; their names serve only to look them up in
                    // this method.
                    pointCmd.CommandText = "INSERT INTO TrackPoints (PredecessorID,PathID,lon,lat,ele,ttime)  VALUES(?,?,?,?,?,?)";
                    DbParameter parm = pointCmd.CreateParameter();
                    parm.ParameterName = "@PredecessorID";
                    parm.DbType = DbType.Int64;
                    pointCmd.Parameters.Add(parm);
                    parm = pointCmd.CreateParameter();
                    parm.ParameterName = "@PathID";
                    parm.DbType = DbType.Int64;
                    pointCmd.Parameters.Add(parm);
                    parm = pointCmd.CreateParameter();
                    parm.ParameterName = "@lon";
                    parm.DbType = DbType.Double;
                    pointCmd.Parameters.Add(parm);
                    parm = pointCmd.CreateParameter();
                    parm.ParameterName = "@lat";
                    parm.DbType = DbType.Double;
                    pointCmd.Parameters.Add(parm);
                    parm = pointCmd.CreateParameter();
                    parm.ParameterName = "@ele";
                    parm.DbType = DbType.Double;
                    pointCmd.Parameters.Add(parm);
                    parm = pointCmd.CreateParameter();
                    parm.ParameterName = "@ttime";
                    parm.DbType = DbType.DateTime;
                    pointCmd.Parameters.Add(parm);
                    // The first point has no predecessor; after each insert the template is
                    // pointed at the row just written.
                    pointCmd.Parameters["@PredecessorID"].Value = DBNull.Value;
                    pointCmd.Parameters["@PathID"].Value = pathID;
                    StringBuilder sb = new StringBuilder();
                    DbParameterCollection parms = cmd.Parameters;
                    parms["@PathType"].Value = "trail";
                    parms["@active"].Value=1; // visible
                    // Routes default to 0xffffffff instead of the track default; a color element
                    // overrides it.
                    parms["@color"].Value = 0xffffffff;
                    parms["@Points"].Value = DBNull.Value;
                    while (!reader.EOF) {
                        // Only </rte> ends a route, and the reader is moved past it before the
                        // Paths insert.
                        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "rte") {
                            reader.Read();
                            parms["@Points"].Value = sb;
                            cmd.ExecuteNonQuery();
                            break;
                        }
                        else if (reader.NodeType == XmlNodeType.Element) {
                            switch (reader.LocalName) {
                                case "name":
                                    xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@name"].Value = Truncate(xmlChild.InnerText, 255);
                                    break;
                                case "cmt":
                                    xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@cmt"].Value = xmlChild.InnerText;
                                    break;
                                case "type":
                                    xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@ptype"].Value = Truncate(xmlChild.InnerText, 255);
                                    break;
                                case "desc":
                                    xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@desc"].Value = xmlChild.InnerText;
                                    break;
                                case "src":
                                    xmlChild = (XmlElement)doc.ReadNode(reader);
                                    parms["@src"].Value = Truncate(xmlChild.InnerText, 255);
                                    break;
                                case "color":{
                                    xmlChild = (XmlElement)doc.ReadNode(reader);
                                    uint clrVal = (uint)Color.Violet.ToArgb();
                                    string strColor = xmlChild.InnerText;
                                    try {
                                        clrVal = UInt32.Parse(strColor, System.Globalization.NumberStyles.HexNumber);
                                    }
                                    catch (Exception) {
                                        try {
                                            clrVal = UInt32.Parse(strColor);
                                        }
                                        catch (Exception) {
                                        }
                                    }
                                    clrVal |= 0xff000000;
                                    parms["@color"].Value = clrVal;
                                    break;
                                }
                                case "rtept":
                                    // Each point works on a clone of the template, so an ele or
                                    // time set for one point is not carried to the next, while the
                                    // PredecessorID kept on the template is.
                                    using (DbCommand pcmd = (DbCommand)(pointCmd as ICloneable).Clone()) {
                                        xmlChild = (XmlElement)doc.ReadNode(reader);
                                        // The invariant culture reads '.' as the decimal point
                                        // whatever the device locale. A missing attribute gives an
                                        // empty string, double.Parse throws, and the exception
                                        // ends the whole import in ImportGPX's catch.
                                        pcmd.Parameters["@lon"].Value = double.Parse(xmlChild.GetAttribute("lon"), CultureInfo.InvariantCulture);
                                        pcmd.Parameters["@lat"].Value = double.Parse(xmlChild.GetAttribute("lat"), CultureInfo.InvariantCulture);
                                        foreach (XmlNode childNode in xmlChild.ChildNodes) {
                                            if (childNode.NodeType == XmlNodeType.Element) {
                                                XmlElement ele = (XmlElement)childNode;
                                                switch (ele.LocalName) {
                                                    case "ele":
                                                        // GPX elevation is in meters and is stored in feet,
                                                        // e.g. 100 m becomes about 328.08 ft.
                                                        pcmd.Parameters["@ele"].Value = new Distance(double.Parse(ele.InnerText, CultureInfo.InvariantCulture), DistanceUnit.Meters).ToFeet().Value;
                                                        break;
                                                    case "time":
                                                        // This parse is not guarded, so an unreadable time
                                                        // throws out to ImportGPX like a bad coordinate
                                                        // does.
                                                        pcmd.Parameters["@ttime"].Value = DateTime.Parse(ele.InnerText);
                                                        break;
                                                }
                                            }
                                        }
                                        pcmd.ExecuteNonQuery();
                                        // nextPointID is the key the insert just received, so the
                                        // next point links back to it. With nextPointID 42, the
                                        // first point gets key 42 and PredecessorID null, and the
                                        // second gets 43 with PredecessorID 42.
                                        pointCmd.Parameters["@PredecessorID"].Value = nextPointID;
                                        ++nextPointID;
                                    }
                                    break;
                                default:
                                    // Unknown elements are stepped into so that name, color and
                                    // the rest are found even when nested.
                                    reader.Read();
                                    break;
                                }
                            }

                            else if (!reader.Read())
                            break;
                    }

                }
            }

        }
        /// <summary>
        /// Inserts each trkpt of one segment into TrackPoints under PathID pkPath, chained through
        /// PredecessorID, and returns with the reader past &lt;/trkseg&gt;. It rereads the
        /// TrackPoints sequence on every call because earlier segments and routes have advanced it.
        /// </summary>
        static void ReadTrkSeg(XmlDocument doc,XmlTextReader reader,long pkPath, DbConnection cn) {
            long nextPointID = 1;
            using (DbCommand seqCmd = cn.CreateCommand()) {
                seqCmd.CommandText = "SELECT seq FROM sqlite_sequence WHERE name='TrackPoints'";
                object objID = seqCmd.ExecuteScalar();
                // No sequence row means no point was ever inserted, so the first key is 1.
                if (objID != null && objID != DBNull.Value)
                    nextPointID = (long)objID + 1;
            }

            using (DbCommand pointCmd = cn.CreateCommand()) {
                pointCmd.CommandText = "INSERT INTO TrackPoints (PredecessorID,PathID,lon,lat,ele,ttime)  VALUES(?,?,?,?,?,?)";
                DbParameter parm = pointCmd.CreateParameter();
                parm.ParameterName = "@PredecessorID";
                parm.DbType = DbType.Int64;
                pointCmd.Parameters.Add(parm);
                parm = pointCmd.CreateParameter();
                parm.ParameterName = "@PathID";
                parm.DbType = DbType.Int64;
                pointCmd.Parameters.Add(parm);
                parm = pointCmd.CreateParameter();
                parm.ParameterName = "@lon";
                parm.DbType = DbType.Double;
                pointCmd.Parameters.Add(parm);
                parm = pointCmd.CreateParameter();
                parm.ParameterName = "@lat";
                parm.DbType = DbType.Double;
                pointCmd.Parameters.Add(parm);
                parm = pointCmd.CreateParameter();
                parm.ParameterName = "@ele";
                parm.DbType = DbType.Double;
                pointCmd.Parameters.Add(parm);
                parm = pointCmd.CreateParameter();
                parm.ParameterName = "@ttime";
                parm.DbType = DbType.DateTime;
                pointCmd.Parameters.Add(parm);
                pointCmd.Parameters["@PredecessorID"].Value = DBNull.Value;
                // pkPath is the caller's predicted Paths key; the Paths row itself is inserted
                // only after the caller finishes the track.
                pointCmd.Parameters["@PathID"].Value = pkPath;
                while (!reader.EOF) {
                    // Only an end tag stops the segment, so a self-closing <trkseg/> yields none
                    // and the loop runs on into later elements until some other </trkseg> or the
                    // end of input.
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "trkseg") {
                        reader.Read();
                        return;
                    }
                    else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "trkpt") {
                        // A fresh clone per point keeps ele and ttime from leaking into the next
                        // point; a point without them is inserted with the template's values for
                        // those columns.
                        using(DbCommand cmd=(DbCommand)(pointCmd as ICloneable).Clone()){
                            XmlElement xmlChild = (XmlElement)doc.ReadNode(reader);
                            // Coordinates are parsed with the invariant culture; a missing lat or
                            // lon throws to ImportGPX.
                            cmd.Parameters["@lon"].Value = double.Parse(xmlChild.GetAttribute("lon"), CultureInfo.InvariantCulture);
                            cmd.Parameters["@lat"].Value = double.Parse(xmlChild.GetAttribute("lat"), CultureInfo.InvariantCulture);
                            foreach (XmlNode childNode in xmlChild.ChildNodes) {
                                if (childNode.NodeType == XmlNodeType.Element) {
                                    XmlElement ele = (XmlElement)childNode;
                                    switch (ele.LocalName) {
                                        case "ele":
                                            // Meters in the file, feet in the table, as in
                                            // ReadRoute.
                                            cmd.Parameters["@ele"].Value = new Distance(double.Parse(ele.InnerText, CultureInfo.InvariantCulture), DistanceUnit.Meters).ToFeet().Value;
                                            break;
                                        case "time":
                                            cmd.Parameters["@ttime"].Value = DateTime.Parse(ele.InnerText);
                                            break;

                                    }
                                }
                            }

                            cmd.ExecuteNonQuery();
                            // The template now names the row just inserted, so the next point of
                            // this segment chains to it.
                            pointCmd.Parameters["@PredecessorID"].Value = nextPointID;
                            ++nextPointID;
                        }
                    }
                    else if (!reader.Read())
                        break;
                }
            }
        }
        /// <summary>
        /// Builds an in-memory Tracker from one segment instead of writing rows, and returns its
        /// point buffer either at &lt;/trkseg&gt; or when the input runs out.
        /// </summary>
        static string ReadTrkSeg(XmlDocument doc,XmlTextReader reader) {
            Tracker tracker = new Tracker();
            while (!reader.EOF) {
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "trkseg") {
                    reader.Read();
                    return tracker.ToTrackPointBuffer();
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "trkpt") {
                    XmlElement xmlChild = (System.Xml.XmlElement)doc.ReadNode(reader);
                    string lon = xmlChild.GetAttribute("lon");
                    string lat = xmlChild.GetAttribute("lat");
                    // Distance.Maximum and DateTime.MinValue mark a point whose ele or time
                    // element is absent.
                    Distance ele = Distance.Maximum;
                    DateTime ttime = DateTime.MinValue;
                    foreach (XmlNode childNode in xmlChild.ChildNodes) {
                        if (childNode.NodeType == XmlNodeType.Element) {
                            XmlElement child = (XmlElement)childNode;
                            switch (child.LocalName) {
                                case "ele": {
                                        // Elevation is converted from meters to feet before it
                                        // goes into the Tracker.
                                        ele = new Distance(double.Parse(child.InnerText, CultureInfo.InvariantCulture), DistanceUnit.Meters).ToFeet();
                                        break;
                                    }
                                case "time": {
                                        try {
                                            // An unreadable time is swallowed here, so the point
                                            // is kept with DateTime.MinValue instead of ending the
                                            // read.
                                            ttime = DateTime.Parse(child.InnerText);
                                        }
                                        catch (Exception) {
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                    // Position receives the raw attribute strings, latitude first.
                    TrackPosition tp = new TrackPosition(new Position(lat, lon), ele, ttime, 0);
				    tracker.Add(tp);
                }
                else if (!reader.Read())
                    break;
            }
            return tracker.ToTrackPointBuffer();
        }
        /// <summary>
        /// Returns the center of the last &lt;bounds&gt; element read, or Position.Empty when none
        /// was reached. Any exception is logged and shown in a message box, and the position found
        /// so far is still returned.
        /// </summary>
        public static Position ImportGPX(string GPXFileName) {
            Position position = Position.Empty;
            try {
                using (DbConnection cn = DBConnect.Instance.CreateConnection()) {
                    using DbDataAdapter adWayPoints = DBConnect.Instance.CreateDataAdapter("Select * FROM WAYPOINTS");
                    DbCommandBuilder wpCmdBldr = DBConnect.Instance.CreateCommandBuilder(adWayPoints);
                    using DbCommand wayPointCmd = wpCmdBldr.GetInsertCommand(true);
                    wayPointCmd.Prepare();
                    using DbDataAdapter adPath = DBConnect.Instance.CreateDataAdapter("Select * FROM Paths");
                    DbCommandBuilder pathCmdBldr = DBConnect.Instance.CreateCommandBuilder(adPath);
                    using DbCommand pathCmd = pathCmdBldr.GetInsertCommand(true);
                    pathCmd.Prepare();
                    // Every clone taken from this template starts with no packed points.
                    pathCmd.Parameters["@Points"].Value = DBNull.Value;
                    using System.IO.TextReader tr = new StreamReader(GPXFileName, true);//the true causes the encoding to be figured out
                    XmlTextReader reader = new XmlTextReader(tr);
                    // With no resolver, DTDs or external entities referenced by the file are not
                    // fetched.
                    reader.XmlResolver = null;
                    // Insignificant whitespace between elements is dropped, so the loops below
                    // meet fewer text nodes.
                    reader.WhitespaceHandling = WhitespaceHandling.Significant;
                    XmlDocument doc = new XmlDocument();
                    while (reader.Read()) {

                        // Nothing is imported before the gpx root is found; the inner loop then
                        // walks everything after it until end of input, after which the outer Read
                        // returns false.
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "gpx") {
                            while (!reader.EOF) {
                                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "wpt") {
                                    // ReadNode consumes the whole wpt and leaves the reader on the
                                    // following node.
                                    XmlElement xmlNode = (XmlElement)doc.ReadNode(reader);
                                    // A clone per waypoint means a field set for one waypoint,
                                    // such as @Elevation, is not inherited by the next.
                                    using (DbCommand cmd=(DbCommand)(wayPointCmd as ICloneable).Clone()) {
                                            DbParameterCollection parms = cmd.Parameters;
                                            // False unless a cache child appears below.
                                            parms["@HasGeocache"].Value = false;
                                            parms["@Longitude"].Value = double.Parse(xmlNode.GetAttribute("lon"), CultureInfo.InvariantCulture);
                                            parms["@Latitude"].Value = double.Parse(xmlNode.GetAttribute("lat"), CultureInfo.InvariantCulture);
                                            // SelectNodes("*") yields only child elements, so the
                                            // cast in the foreach holds.
                                            foreach (XmlElement xmlChild in xmlNode.SelectNodes("*")) {
                                                switch (xmlChild.LocalName) {
                                                    case "name":
                                                        parms["@Name"].Value = Truncate(xmlChild.InnerText, 255);
                                                        break;
                                                    // desc and descr both feed @Description; whichever
                                                    // comes later in the file wins.
                                                    case "desc":
                                                        parms["@Description"].Value = xmlChild.InnerText;
                                                        break;
                                                    case "url":
                                                        parms["@LinkUrl"].Value = Truncate(xmlChild.InnerText, 255);
                                                        break;
                                                    case "urlname":
                                                        parms["@LinkName"].Value = Truncate(xmlChild.InnerText, 255);
                                                        break;
                                                    case "type":
                                                        parms["@WayPointType"].Value = xmlChild.InnerText;
                                                        break;
                                                    case "ele":
                                                        // Meters in the file become feet in the table, e.g.
                                                        // 100 m gives about 328.08 ft.
                                                        parms["@Elevation"].Value = new Distance(double.Parse(xmlChild.InnerText, CultureInfo.InvariantCulture), DistanceUnit.Meters).ToFeet().Value;
                                                        break;
                                                    case "descr":
                                                        parms["@Description"].Value = xmlChild.InnerText;
                                                        break;
                                                    case "sym":
                                                        parms["@SymbolName"].Value = Truncate(xmlChild.InnerText, 255);
                                                        break;
                                                    // Geocache details become one HTML fragment in
                                                    // document order: difficulty, container, terrain and
                                                    // type as bold labeled lines, then descriptions and
                                                    // logs. The cache name, type and hints also go to
                                                    // their own columns.
                                                    case "cache": {
                                                            parms["@HasGeocache"].Value = true;
                                                            StringBuilder sb = new StringBuilder();
                                                            foreach (XmlElement xmlCacheElement in xmlChild.SelectNodes("*")) {
                                                                string cacheElementName = xmlCacheElement.LocalName;
                                                                switch (cacheElementName) {
                                                                    case "difficulty":
                                                                        sb.Append("<b>Difficulty:</b>" + WebUtility.HtmlEncode(xmlCacheElement.InnerText) + "<br/>");
                                                                        break;
                                                                    case "container":
                                                                        sb.Append("<b>Container:</b>" + WebUtility.HtmlEncode(xmlCacheElement.InnerText) + "<br/>");
                                                                        break;
                                                                    case "terrain":
                                                                        sb.Append("<b>Terrain:</b>" + WebUtility.HtmlEncode(xmlCacheElement.InnerText) + "<br/>");
                                                                        break;
                                                                    case "name":
                                                                        parms["@CacheName"].Value = Truncate(xmlCacheElement.InnerText,255);
                                                                        break;
                                                                    case "type":
                                                                        parms["@CacheType"].Value = Truncate(xmlCacheElement.InnerText,255);
                                                                        sb.Append("<b>Type:</b>" + WebUtility.HtmlEncode(xmlCacheElement.InnerText) + "<br/>");
                                                                        break;
                                                                    case "short_description":
                                                                        // Text marked html="True" is appended as it stands;
                                                                        // anything else, including a missing attribute, is
                                                                        // HTML-encoded and wrapped in <pre> so its line
                                                                        // breaks survive.
                                                                        if (xmlCacheElement.GetAttribute("html").Equals("True")) {
                                                                            sb.Append(xmlCacheElement.InnerText);
                                                                        }
                                                                        else {
                                                                            sb.Append("<pre>" + WebUtility.HtmlEncode(xmlCacheElement.InnerText) + "</pre>");
                                                                        }
                                                                        break;
                                                                    case "long_description":
                                                                        if (xmlCacheElement.GetAttribute("html").Equals("True")) {
                                                                            sb.Append(xmlCacheElement.InnerText);
                                                                        }
                                                                        else {
                                                                            sb.Append("<pre>" + WebUtility.HtmlEncode(xmlCacheElement.InnerText) + "</pre>");

                                                                        }
                                                                        break;
                                                                    // The hint is stored as given, with no change to its
                                                                    // text.
                                                                    case "encoded_hints":
                                                                        parms["@EncodedHint"].Value = xmlCacheElement.InnerText;
                                                                        break;
                                                                    // Each log becomes one list item, "finder on date:
                                                                    // type" in bold followed by the text, all encoded;
                                                                    // parts the log lacks stay empty strings.
                                                                    case "logs": {
                                                                            sb.Append("<ul>");
                                                                            foreach (XmlElement logEntry in xmlCacheElement.SelectNodes("*")) {
                                                                                if (logEntry.LocalName.Equals("log")) {
                                                                                    string date="",type="",finder="",text="";
                                                                                    foreach (XmlElement logDetail in logEntry.SelectNodes("*")) {
                                                                                        switch (logDetail.LocalName) {
                                                                                            case "date":
                                                                                                date = logDetail.InnerText;
                                                                                                break;
                                                                                            case "type":
                                                                                                type = logDetail.InnerText;
                                                                                                break;
                                                                                            case "finder":
                                                                                                finder = logDetail.InnerText;
                                                                                                break;
                                                                                            case "text":
                                                                                                text = logDetail.InnerText;
                                                                                                break;
                                                                                        }
                                                                                    }
                                                                                    sb.Append("<li><b>" + WebUtility.HtmlEncode(finder) + " on " + WebUtility.HtmlEncode(date) + ": " + WebUtility.HtmlEncode(type) + "</b><br/>" + WebUtility.HtmlEncode(text) + "</li>");
                                                                                }
                                                                            }
                                                                            sb.Append("</ul>");
                                                                        }
                                                                        break;

                                                                }
                                                            }
                                                            // The builder itself is assigned, and the row is
                                                            // flagged as HTML only when a cache element was
                                                            // present.
                                                            parms[ "@LongDescription"].Value = sb;
                                                            parms[ "@IsHtmlLongDescription"].Value = true;
                                                        }
                                                        break;
                                                }
                                            }
                                            // One insert per waypoint; nothing is written for a
                                            // waypoint until all its children are read.
                                            cmd.ExecuteNonQuery();

                                        }
                                    
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "trk") {
                                    // Steps past <trk> so ReadTrack starts on its first child;
                                    // ReadTrack returns past the end tag, so the loop continues
                                    // without a Read of its own.
                                    reader.Read();
                                    ReadTrack(doc,pathCmd, reader,cn);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "rte") {
                                    // Same handoff for routes; ReadRoute stops on </rte>.
                                    reader.Read();
                                    ReadRoute(doc,pathCmd, reader,cn);
                                }
                                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "bounds") {
                                    // ReadNode consumes the bounds element, so the loop resumes on
                                    // the following node.
                                    XmlElement xmlNode = (XmlElement)doc.ReadNode(reader);
                                    Position p1 = new Position(new Latitude(xmlNode.GetAttribute("maxlat")), new Longitude(xmlNode.GetAttribute("maxlon")));
                                    Position p2 = new Position(new Latitude(xmlNode.GetAttribute("minlat")), new Longitude(xmlNode.GetAttribute("minlon")));
                                    // The center is the plain average of the two corners, e.g.
                                    // minlat 40 and maxlat 42 give 41 and minlon -106 and maxlon
                                    // -104 give -105; this Position is built longitude first.
                                    position = new Position(new Longitude(0.5*(p1.Longitude.DecimalDegrees+p2.Longitude.DecimalDegrees)),
                                        new Latitude(0.5*(p1.Latitude.DecimalDegrees+p2.Latitude.DecimalDegrees)));

                                }
                                else if (!reader.Read()) // end of file?
                                    break;
                            }
                        }

                    }
                    reader.Close();
                    adWayPoints.Dispose();
                    adPath.Dispose();
                    pathCmd.Dispose();
                    wayPointCmd.Dispose();
                }
            }
            catch (Exception ex) {
                // The failure is logged with the file name, then shown to the user; the method
                // still returns normally.
                Logger.E(typeof(GPXFile),"Importing GPX: "+GPXFileName,ex);
                MessageBox.Show(ex.Message,"Exception Importing File");
            }
            return position;
        }
        /// <summary>
        /// Writes the file as a GPX 1.1 document with every waypoint and every track or trail path,
        /// converting elevations from feet back to meters; exceptions are logged and shown in a
        /// message box.
        /// </summary>
        public static void ExportGPX(string filename) {
            try {
                using (DbConnection cn = DBConnect.Instance.CreateConnection()) {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // UTF-8 without a byte order mark, indented for reading.
                    settings.Encoding = new System.Text.UTF8Encoding(false);
                    settings.Indent = true;
                    using (XmlWriter w = XmlWriter.Create(filename, settings)) {
                        w.WriteStartDocument();
                        w.WriteStartElement("gpx", "http://www.topografix.com/GPX/1/1");
                        w.WriteAttributeString("creator", "BackCountry Navigator 2.0 for Pocket PC");
                        w.WriteAttributeString("version", "1.1");
                        // Declares the gpx_style prefix on the root so the color elements written
                        // later can use it.
                        w.WriteAttributeString("xmlns", "gpx_style", null, "http://www.topografix.com/GPX/gpx_style/0/2");
                        using (DbCommand wayPointCmd = cn.CreateCommand()) {
                            wayPointCmd.CommandText = "Select Latitude, Longitude, Longitude,Elevation,WayPointType,Comment,Name,Description,SymbolName FROM Waypoints";
                            using (DbDataReader r = wayPointCmd.ExecuteReader()) {
                                while (r.Read()) {
                                    w.WriteStartElement("wpt");
                                    // Invariant culture keeps '.' as the decimal point in the
                                    // coordinates.
                                    w.WriteAttributeString("lat", Convert.ToString(r["Latitude"], CultureInfo.InvariantCulture));
                                    w.WriteAttributeString("lon", Convert.ToString(r["Longitude"], CultureInfo.InvariantCulture));
                                    // Feet in the table become meters in GPX; a null elevation
                                    // writes no ele element.
                                    if (r["Elevation"] != DBNull.Value) w.WriteElementString("ele", new Distance((double)r["Elevation"], DistanceUnit.Feet).ToMeters().Value.ToString(CultureInfo.InvariantCulture));
                                    // DBNull.ToString() gives an empty string, so a missing name,
                                    // comment or description still writes an empty element.
                                    w.WriteElementString("name", r["Name"].ToString());
                                    w.WriteElementString("cmt", r["Comment"].ToString());
                                    w.WriteElementString("desc", r["Description"].ToString());
                                    w.WriteEndElement();
                                }
                            }
                        }
                        using (DbCommand trackCmd = cn.CreateCommand()) {
                            // Routes are imported with PathType trail, so they come back out as
                            // trk elements.
                            trackCmd.CommandText = "SELECT PathID,name,cmt,desc,color FROM Paths WHERE PathType='track' OR PathType='trail'";
                            using (DbDataReader r = trackCmd.ExecuteReader()) {
                                while (r.Read()) {
                                    Tracker t = new Tracker();
                                    // t supplies the color and, when it has parsed its points, the
                                    // points themselves.
                                    t.ReadFrom((long)r["PathID"]);
                                    w.WriteStartElement("trk");
                                    w.WriteElementString("name", r["name"].ToString());
                                    w.WriteElementString("desc", r["desc"].ToString());
                                    w.WriteStartElement("extensions");
                                    // ToArgb on an opaque color is negative, and formatting an int
                                    // with "x" gives its two's-complement digits, e.g. ffff0000,
                                    // which ImportGPX reads back as the same value.
                                    w.WriteElementString("color", "http://www.topografix.com/GPX/gpx_style/0/2", t.Color.ToArgb().ToString("x"));
                                    w.WriteEndElement();
                                    w.WriteStartElement("trkseg");
                                    if (t.Parsed) {
                                        foreach (TrackPosition tp in t.PointList) {
                                            tp.ToXml(w);
                                        }
                                    }
                                    else {
                                        using (DbCommand cmd = cn.CreateCommand()) {
                                            // Ordering by key returns the points in insertion
                                            // order, which matches the predecessor chain the
                                            // import writes.
                                            cmd.CommandText = "SELECT *\r\n                            FROM TrackPoints \r\n                            WHERE PathID = ? ORDER BY TrackPointID";
                                            DbParameter idParm = cmd.CreateParameter();
                                            idParm.ParameterName = "@PathID";
                                            idParm.Value = t.TrackID;
                                            cmd.Parameters.Add(idParm);
                                            using (DbDataReader pr = cmd.ExecuteReader()) {
                                                while (pr.Read()) {
                                                    double lon = (double)pr["lon"];
                                                    double lat = (double)pr["lat"];
                                                    w.WriteStartElement("trkpt");
                                                    w.WriteAttributeString("lat", lat.ToString(CultureInfo.InvariantCulture));
                                                    w.WriteAttributeString("lon", lon.ToString(CultureInfo.InvariantCulture));
                                                    object val = pr["ele"];
                                                    // A null ele or ttime column writes no element, so
                                                    // the point keeps only lat and lon.
                                                    if (val != null && val != DBNull.Value) {
                                                        double ele = (double)(val);
                                                        w.WriteElementString("ele", new Distance(ele, DistanceUnit.Feet).ToMeters().Value.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                    val = pr["ttime"];
                                                    if (val != null && val != DBNull.Value) {
                                                        DateTime ttime = (System.DateTime)val;
                                                        // The "s" format writes yyyy-MM-ddTHH:mm:ss with no
                                                        // zone suffix.
                                                        w.WriteElementString("time", ttime.ToString("s"));
                                                    }
                                                    w.WriteEndElement();

                                                }
                                            }
                                        }
                                    }
                                    // ReadTrkSeg stops only on a trkseg end tag, so the end tag
                                    // must be written even when no points were found.
                                    w.WriteFullEndElement(); // an empty <trkseg /> would hide the next track from the import
                                    w.WriteEndElement();
                                }
                            }
                        }
                        // Closes the gpx root once all waypoints and tracks are written.
                        w.WriteEndElement();
                        w.Flush();
                    }
                }
            }
            catch (Exception ex) {
                Logger.E(typeof(GPXFile),"Exporting GPX: "+filename,ex);
                MessageBox.Show(ex.Message,"Exception Exporting File");
            }
        }
    }
}
