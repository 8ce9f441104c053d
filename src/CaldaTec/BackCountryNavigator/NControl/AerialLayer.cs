/*
 * Paints aerial photo tiles stored as images in database tables onto a map control, taking tables
 * in the order added and skipping any whose maxScale is below the map's current meters per pixel.
 * For each usable table Draw works out which grid cells cover the view, first in the center's UTM
 * zone and then in the adjacent zone on the center's side, looks each cell up by a 'zone col row'
 * key, and draws the image into g. Each drawn tile is cut out of a shared clip region, so later
 * and coarser tables fill only the gaps, and drawing stops once the clip is empty. DrawBBOX and
 * DrawO with RenderTiles select tiles by stored bounding columns instead of keys, and GetUTMExtent
 * reads one key back to build an extent. AerialLayer only fills the table list.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;

using GeoFramework;
using TelbeVo.PocketTerra;
using CSPocketTerra;

namespace CaldaTec.BackCountryNavigator.NControl {
    /// <summary>
    /// Tables go finest first, and within each resolution the URB table precedes the DOQ one, so it
    /// is drawn first and the DOQ tile only fills what it left uncovered. Arguments are the most
    /// meters per pixel at which the table is used and the meters per tile edge; for RAS_1MDOQ at a
    /// map scale of 1, a 200 m tile spans 200 / 1 = 200 pixels.
    /// </summary>
    class AerialLayer : CompositeRasterLayer {

        public AerialLayer(String name) {
            Name = name;
            GISTable = "RAS_16MDOQ";
            AddRasterTable("RAS_250MMURB", 0.25, 50);
            AddRasterTable("RAS_1MURB", 1.0, 200);
            AddRasterTable("RAS_1MDOQ", 1.0, 200);
            AddRasterTable("RAS_4MURB", 4.0, 800);
            AddRasterTable("RAS_4MDOQ", 4.0, 800);
            AddRasterTable("RAS_16MURB", 16.0, 3200);
            AddRasterTable("RAS_16MDOQ", 16.0, 3200);
            AddRasterTable("RAS_64MURB", 256.0, 12800);
            AddRasterTable("RAS_64MDOQ", 256.0, 12800);
        }
    }

    /// <summary>
    /// Keeps an ordered list of raster tables and one image buffer, and paints tiles from them
    /// under a shrinking clip region.
    /// </summary>
    public class CompositeRasterLayer : RasterLayer {

        /// <summary>
        /// Order of insertion is drawing priority: every draw method walks this list front to back.
        /// </summary>
        private List<RasterTable> tables=new List<RasterTable>();

        /// <summary>
        /// One buffer per instance, refilled for every tile read; GetBytes copies at most 40000
        /// bytes of an image into it before it is decoded.
        /// </summary>
        byte[] ImageBuf=new byte[40000];

        public CompositeRasterLayer() {}

        /// <summary>
        /// Static, so it applies to every instance; when false, Draw stops before the next usable
        /// table once any tile has been drawn.
        /// </summary>
        private static Boolean _multiResolution = true;
        public static Boolean MultiResolution {
            get { return _multiResolution; }
            set { _multiResolution = value; }
        }


        /// <summary>
        /// maxScale is compared against MapScale in meters per pixel, and mpt is the tile edge
        /// length in meters used to turn coordinates into grid indices.
        /// </summary>
        public void AddRasterTable(String tablename, Double maxScale, long mpt) {
            tables.Add(new RasterTable(tablename, maxScale, mpt));
        }

        /// <summary>
        /// Reports the layer as present without looking; the draw methods and GetUTMExtent check
        /// each table with CountTables instead.
        /// </summary>
        public override Boolean CheckforExistence() {
            return true;
        }

        private void FindAvailable() {
            using (DbConnection conn = DB.DBConnect.Instance.CreateConnection()) {
                using(DbCommand tables = conn.CreateCommand()) {
                    DataTable schemaTable = conn.GetSchema("Tables");
                }
            }
        }


        /// <summary>
        /// Draw the tile sets suited to the map scale, finest first, until the display is covered
        /// </summary>
        /// <param name="Screen">The visible graphics</param>
        /// <param name="g">An invisible Graphics</param>
        /// <param name="MainMap">the PocketTerraControl</param>
        /// <param name="GeoQuery">Whether this is a GeoQuery</param>
        /// <param name="X">The x position of the geoquery if it's made</param>
        /// <param name="Y">The y position of the geoquery if it's made
        /// </param>
        public override Boolean Draw(Graphics Screen, Graphics g, PocketTerraControl MainMap, Boolean GeoQuery, int X, int Y, Bitmap QBitmap,Boolean EntityInfo) {
            // Set once any tile is painted and read only when MultiResolution is false; the method
            // returns true whether or not anything was drawn.
            Boolean someDrawn = false;
            using (DbConnection conn = DB.DBConnect.Instance.CreateConnection()) {
                // origClip is put back on g at the end; clip is narrowed and cut as tiles are
                // drawn, and is assigned back to g after each tile.
                Region origClip = g.Clip;
                Region clip = g.Clip;
                // Limits the working region to the control's pixel area, so tiles off screen never
                // count as visible.
                clip.Intersect(new Rectangle(0, 0, MainMap.Width, MainMap.Height));
                clip.GetBounds(g);

                foreach (RasterTable table in tables) {
                    // MapScale is meters per pixel: at MapScale 2 the 0.25 and 1.0 tables are
                    // skipped and the first table tried is RAS_4MURB.
                    if (MainMap.MapScale > table.maxScale) continue;
                    if (MultiResolution == false) {
                        if (someDrawn == true)
                            break;
                    }

                    // Tables for which CountTables reports none are passed over.
                    if (DB.DBConnect.Instance.CountTables(table.TableName) > 0) {
                        Logger.S("Draw Raster Layer " + table.TableName);

                        Double Xmin = MainMap.UTMXMin;
                        Double Xmax = MainMap.UTMXMax;
                        Double Ymin = MainMap.UTMYMin;
                        Double Ymax = MainMap.UTMYMax;

                        // Grid indices come from integer truncation of the view's UTM bounds: with
                        // Xmin 501234 and 200 m tiles, ILOWC = (long)2506.17 = 2506.
                        long ILOWC = (long)(Xmin / table.metersPerTile);
                        long IHIGHC = (long)(Xmax / table.metersPerTile);
                        long ILOWR = (long)(Ymin / table.metersPerTile);
                        long IHIGHR = (long)(Ymax / table.metersPerTile);

                        // Keys for this pass use the zone of the map center.
                        int UTMZone = MainMap.Center.ZoneNumber;

                        List<String> keylist = new List<string>();
                        List<Rectangle> insertlist = new List<Rectangle>();
                        long COL;
                        long ROW;
                        // Bounds are inclusive, so partly visible tiles at every edge are
                        // included.
                        for (COL = ILOWC; COL <= IHIGHC; COL++){
                            for (ROW = ILOWR; ROW <= IHIGHR; ROW++){
                                Double recx1 = COL * table.metersPerTile;
                                Double recx2 = (COL + 1) * table.metersPerTile;
                                Double recy1 = ROW * table.metersPerTile;
                                Double recy2 = (ROW + 1) * table.metersPerTile;

                                // Screen x grows east from Xmin and screen y grows downward from
                                // Ymax, hence the tile top recy2. With recx1 501200, Xmin 501234
                                // and scale 2, targx = Round(-17) = -17, so the tile starts just
                                // off the left edge.
                                int targx = (int)Math.Round((recx1 - Xmin) / MainMap.MapScale);
                                int targy = (int)Math.Round((Ymax - recy2) / MainMap.MapScale);
                                // Width and height are truncated: a 200 m tile is 100 pixels at
                                // scale 2 and 66 at scale 3.
                                int targw = (int)((recx2 - recx1) / MainMap.MapScale);
                                int targh = (int)((recy2 - recy1) / MainMap.MapScale);

                                Rectangle targetRect = new Rectangle(targx, targy, targw, targh);

                                // Only cells touching the clip are queued, and keylist and
                                // insertlist gain entries together, so index i matches in both.
                                if (clip.IsVisible(targetRect)) {
                                    insertlist.Add(targetRect);
                                    // The 'zone col row' key is what the TID column is matched
                                    // against and what GetUTMExtent splits apart.
                                    keylist.Add(String.Format("{0} {1} {2}", UTMZone, COL, ROW));
                                }
                            }
                        }

                        // Second pass: the view is re-expressed in the adjacent zone on the
                        // center's side of the central meridian at easting 500000, going east when
                        // the center is east of it and west otherwise, wrapping between zones 60
                        // and 1.
                        Double Center_Easting = MainMap.Center.Easting.ToMeters().Value;
                        Double Center_Northing = MainMap.Center.Northing.ToMeters().Value;
                        if (Center_Easting > 500000) {
                            if (UTMZone == 60)
                                UTMZone = 1;
                            else
                                UTMZone ++;

                            // pos is the neighbour zone's central meridian at the center's
                            // northing; the distance from it to the center becomes the offset from
                            // 500000, subtracted here because the center lies west of that
                            // meridian.
                            Position pos = new Position(MainMap.Center.ZoneLetter, UTMZone, new Distance(500000, DistanceUnit.Meter), MainMap.Center.Northing);
                            Center_Easting = 500000 - pos.DistanceTo(MainMap.Center).ToMeters().Value;
                            Center_Northing = MainMap.Center.Northing.ToMeters().Value; 
                        }
                        else {
                            if (UTMZone == 1) 
                                UTMZone = 60;
                            else 
                                UTMZone--;

                            Position pos = new Position(MainMap.Center.ZoneLetter, UTMZone, new Distance(500000, DistanceUnit.Meter), MainMap.Center.Northing);
                            // The center lies east of the western neighbour's meridian, so the
                            // distance is added.
                            Center_Easting = 500000 + pos.DistanceTo(MainMap.Center).ToMeters().Value; 
                            
                            Center_Northing = MainMap.Center.Northing.ToMeters().Value;
                        }

                        // Half the control size times the scale gives the extent around the new
                        // center: width 240 at scale 2 reaches 240 m each way, rounded to whole
                        // meters.
                        Xmin = Math.Round(Center_Easting - MainMap.Width / 2.0 *MainMap.MapScale);
                        Xmax = Math.Round(Center_Easting + MainMap.Width / 2.0 *MainMap.MapScale);
                        Ymin = Math.Round(Center_Northing - MainMap.Height / 2.0 *MainMap.MapScale);
                        Ymax = Math.Round(Center_Northing + MainMap.Height / 2.0 *MainMap.MapScale);

                        ILOWC = (long)(Xmin / table.metersPerTile);
                        IHIGHC = (long)(Xmax / table.metersPerTile);
                        ILOWR = (long)(Ymin / table.metersPerTile);
                        IHIGHR = (long)(Ymax / table.metersPerTile);

                        for (COL = ILOWC; COL <= IHIGHC; COL++) {
                            for (ROW = ILOWR; ROW <= IHIGHR; ROW++) {
                                // Cells with a negative column or row are skipped in this pass
                                // only.
                                if (COL < 0 || ROW < 0)
                                    continue;

                                Double recx1 = COL * table.metersPerTile;
                                Double recx2 = (COL + 1) * table.metersPerTile;
                                Double recy1 = ROW * table.metersPerTile;
                                Double recy2 = (ROW + 1) * table.metersPerTile;

                                // Position is truncated here instead of rounded as in the first
                                // pass.
                                int targx = (int)((recx1 - Xmin) / MainMap.MapScale);
                                int targy = (int)((Ymax - recy2) / MainMap.MapScale);
                                int targw = (int)((recx2 - recx1) / MainMap.MapScale);
                                int targh = (int)((recy2 - recy1) / MainMap.MapScale);

                                Rectangle targetRect = new Rectangle(targx, targy, targw, targh);

                                if (clip.IsVisible(targetRect)) {
                                    insertlist.Add(targetRect);
                                    // These keys carry the neighbour zone number, so the same
                                    // table is searched for that zone's tiles.
                                    keylist.Add(String.Format("{0} {1} {2}", UTMZone, COL, ROW));
                                }
                            }
                        }

                        // One command is built per table and rerun for each key; only the TID
                        // value changes between runs.
                        using (DbCommand keycmd = conn.CreateCommand()) {
                            keycmd.CommandText = "SELECT WKB_GEOMETRY FROM " + table.TableName + " WHERE TID=?";
                            DbParameter DP;
                            DP = keycmd.CreateParameter();
                            DP.DbType = DbType.String;
                            DP.ParameterName = "@TID";
                            keycmd.Parameters.Add(DP);

                            // Keys run in queued order, so every center-zone tile is tried before
                            // any neighbour-zone tile.
                            for (int i = 0; i < keylist.Count; i++) {
                                keycmd.Parameters["@TID"].Value = keylist[i];
                                using (DbDataReader dtr = keycmd.ExecuteReader()) {
                                    Logger.T("Executed tilereader");
                                    // A key with no row in the table draws nothing, and the loop
                                    // moves on.
                                    if (dtr.HasRows) {
                                        if (dtr.Read() == false)
                                            break;
                                        Logger.T("Read: " + keylist[i]);

                                        Rectangle targetRect = insertlist[i];
                                        // Rechecked because tiles drawn since queuing may already
                                        // cover this rectangle.
                                        if (clip.IsVisible(targetRect)) {
                                            dtr.GetBytes(dtr.GetOrdinal("WKB_GEOMETRY"), 0, ImageBuf, 0, ImageBuf.Length);
                                            using (MemoryStream inStrm = new MemoryStream(ImageBuf)) {
                                                using (Bitmap SmallBMP = new Bitmap(inStrm)) {
                                                    Logger.T("Bitmap Constructed");
                                                    Rectangle sourceRect = new Rectangle(0, 0, SmallBMP.Width, SmallBMP.Height);
                                                    // The whole image is scaled into targetRect, so its
                                                    // pixel size need not match the target.
                                                    g.DrawImage(SmallBMP, targetRect, sourceRect, GraphicsUnit.Pixel);
                                                    Logger.T("Image Drawn");
                                                    someDrawn = true;
                                                    // Cutting the painted rectangle from clip and
                                                    // reapplying it keeps later tiles, including coarser
                                                    // ones, from drawing over it.
                                                    clip.Exclude(targetRect);
                                                    g.Clip = clip;
                                                }
                                            }
                                        }
                                        Logger.T("Image Disposed");
                                        clip.GetBounds(g);
                                        // Stops reading keys once nothing of the view is left
                                        // uncovered.
                                        if (clip.IsEmpty(g)) break;
                                    }
                                }
                                Logger.T("Done with dtr");
                                if (clip.IsEmpty(g)) break;
                            }
                            Logger.T("All tiles");
                        }
                       
                        Logger.T("Done Using Command");
                        Logger.D("Draw Raster Layer " + table.TableName);
                    }
                    // Once the view is covered, the remaining coarser tables are not queried at
                    // all.
                    if (clip.IsEmpty(g)) break;
                }
                // Restores the clip the caller had before drawing.
                g.Clip = origClip;
                origClip.Dispose();
                clip.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Draws only the center zone, picking tiles whose stored XMIN, XMAX, YMIN and YMAX box
        /// overlaps the view rather than building keys; MultiResolution is not consulted and the
        /// return is always true.
        /// </summary>
        public Boolean DrawBBOX(Graphics Screen, Graphics g, PocketTerraControl MainMap, Boolean GeoQuery, int X, int Y, Bitmap QBitmap, Boolean EntityInfo) {
            using (DbConnection conn = DB.DBConnect.Instance.CreateConnection()) {
                
                // The copy taken before any cutting is what g gets back at the end.
                Region origClip = g.Clip.Clone();
                Region clip = g.Clip;
                clip.Intersect(new Rectangle(0, 0, MainMap.Width, MainMap.Height));
                clip.GetBounds(g);

                foreach (RasterTable table in tables) {
                    if (MainMap.MapScale > table.maxScale) continue;

                    if (DB.DBConnect.Instance.CountTables(table.TableName) > 0) {
                        Logger.S("Draw Raster Layer " + table.TableName);
                        // A row overlaps the view when its box ends past the view's lower bounds
                        // and starts before its upper bounds, so the bind order is Xmin, Ymin,
                        // Xmax, Ymax.
                        String keystatement = "SELECT * FROM " + table.TableName + " WHERE " +
                            " (" + 
                            " XMAX > ? AND YMAX > ?" +
                            ") AND " +
                            " ( " +
                            " XMIN < ? " +
                            " AND YMIN < ? " +
                            ")";

                        using (DbCommand keycmd = conn.CreateCommand()) {
                            keycmd.CommandText = keystatement;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[0].DbType = System.Data.DbType.Double;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[1].DbType = System.Data.DbType.Double;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[2].DbType = System.Data.DbType.Double;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[3].DbType = System.Data.DbType.Double;

                            Logger.T("Statements Formed");

                            Double Xmin = MainMap.UTMXMin;
                            Double Xmax = MainMap.UTMXMax;
                            Double Ymin = MainMap.UTMYMin;
                            Double Ymax = MainMap.UTMYMax;

                            keycmd.Parameters[0].Value = Xmin;
                            keycmd.Parameters[1].Value = Ymin;
                            keycmd.Parameters[2].Value = Xmax;
                            keycmd.Parameters[3].Value = Ymax;
                            using (DbDataReader dtr = keycmd.ExecuteReader()) {
                                while (dtr.HasRows) {
                                    if (dtr.Read() == false)
                                        break;
                                    Logger.T("dtr.Read()");
                                    // Tile bounds are truncated to whole meters before being
                                    // turned into pixels.
                                    int recx1 = (int)dtr.GetDouble(dtr.GetOrdinal("XMIN"));
                                    int recx2 = (int)dtr.GetDouble(dtr.GetOrdinal("XMAX"));
                                    int recy1 = (int)dtr.GetDouble(dtr.GetOrdinal("YMIN"));
                                    int recy2 = (int)dtr.GetDouble(dtr.GetOrdinal("YMAX"));

                                    // Placed relative to the control center: with width 240,
                                    // center easting 501000, recx1 500800 and scale 2, targx = 120
                                    // - 100 = 20; y likewise measures down from the middle to the
                                    // tile top recy2.
                                    int targx = (MainMap.Width / 2) - (int)((MainMap.Center.Easting.ToMeters().Value - recx1) / MainMap.MapScale);
                                    int targy = (MainMap.Height / 2) + (int)((MainMap.Center.Northing.ToMeters().Value - recy2) / MainMap.MapScale);
                                    int targw = (int)((recx2 - recx1) / MainMap.MapScale);
                                    int targh = (int)((recy2 - recy1) / MainMap.MapScale);

                                    Rectangle targetRect = new Rectangle(targx, targy, targw, targh);
                                    if (clip.IsVisible(targetRect)){
                                        dtr.GetBytes(dtr.GetOrdinal("WKB_GEOMETRY"), 0, ImageBuf, 0, ImageBuf.Length);
                                        using (MemoryStream inStrm = new MemoryStream(ImageBuf)) {
                                            using (Bitmap SmallBMP = new Bitmap(inStrm)) {
                                                Logger.T("Bitmap Constructed");
                                                Rectangle sourceRect = new Rectangle(0, 0, SmallBMP.Width, SmallBMP.Height);
                                                g.DrawImage(SmallBMP, targetRect, sourceRect, GraphicsUnit.Pixel);
                                                Logger.T("Image Drawn");
                                                clip.Exclude(targetRect);
                                                g.Clip = clip;
                                            }
                                        }
                                    }
                                    Logger.T("Image Disposed");
                                    clip.GetBounds(g);
                                    // Leaves the row loop once the view is covered; the table loop
                                    // then stops too.
                                    if (clip.IsEmpty(g)) break;
                                }
                                Logger.T("Last Read");
                            }
                            Logger.T("dtr closed");
                        }
                        Logger.D("Draw Raster Layer " + Name);
                    }
                    if (clip.IsEmpty(g)) break;
                }
                g.Clip = origClip;
            }
            return true;
        }

        /// <summary>
        /// Draw all the tilesets
        /// </summary>
        /// <param name="Screen">The visible graphics</param>
        /// <param name="g">An invisible Graphics</param>
        /// <param name="MainMap">the PocketTerraControl</param>
        /// <param name="GeoQuery">Whether this is a GeoQuery</param>
        /// <param name="X">The x position of the geoquery if it's made</param>
        /// <param name="Y">The y position of the geoquery if it's made
        /// </param>
        public Boolean DrawO(Graphics Screen, Graphics g, PocketTerraControl MainMap, Boolean GeoQuery, int X, int Y, Bitmap QBitmap, Boolean EntityInfo) {
            using (DbConnection conn = DB.DBConnect.Instance.CreateConnection()) {
                conn.GetSchema();
                Region origClip = g.Clip.Clone();
                Region clip = g.Clip;
                clip.Intersect(new Rectangle(0, 0, MainMap.Width, MainMap.Height));
                clip.GetBounds(g);

                foreach (RasterTable table in tables) {
                    if (MainMap.MapScale > table.maxScale) continue;

                    if (DB.DBConnect.Instance.CountTables(table.TableName) > 0) {
                        Logger.S("Draw Raster Layer " + table.TableName);
                        String keystatement = "SELECT * FROM " + table.TableName + " WHERE " +
                            " (" +
                            " XMAX > ? AND YMAX > ?" +
                            ") AND " +
                            " ( " +
                            " XMIN < ? " +
                            " AND YMIN < ? " +
                            ")";


                        using (DbCommand keycmd = conn.CreateCommand()) {
                            keycmd.CommandText = keystatement;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[0].DbType = System.Data.DbType.Double;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[1].DbType = System.Data.DbType.Double;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[2].DbType = System.Data.DbType.Double;
                            keycmd.Parameters.Add(keycmd.CreateParameter());
                            keycmd.Parameters[3].DbType = System.Data.DbType.Double;

                            Int32 utmzone = MainMap.Center.ZoneNumber;
                            Double northing = MainMap.Center.Northing.ToMeters().Value;
                            Double easting = MainMap.Center.Easting.ToMeters().Value;

                            // The center-zone pass comes first; the neighbour-zone pass below uses
                            // the same clip, so it only fills what is still uncovered.
                            RenderTiles(g, MainMap, clip, keycmd, utmzone, easting, northing);

                            // Same zone switch as in Draw: an easting over 500000 picks the next
                            // zone east, wrapping 60 to 1, otherwise the next zone west, wrapping
                            // 1 to 60.
                            if (easting > 500000) {
                                if (utmzone == 60)
                                    utmzone = 1;
                                else
                                    utmzone++;

                                Position pos = new Position(MainMap.Center.ZoneLetter, utmzone, new Distance(500000, DistanceUnit.Meter), MainMap.Center.Northing);
                                easting = 500000 - pos.DistanceTo(MainMap.Center).ToMeters().Value;
                                northing = MainMap.Center.Northing.ToMeters().Value; 
                            } else {
                                if (utmzone == 1)
                                    utmzone = 60;
                                else
                                    utmzone--;

                                Position pos = new Position(MainMap.Center.ZoneLetter, utmzone, new Distance(500000, DistanceUnit.Meter), MainMap.Center.Northing);
                                easting = 500000 + pos.DistanceTo(MainMap.Center).ToMeters().Value;

                                northing = MainMap.Center.Northing.ToMeters().Value;
                            }
                            RenderTiles(g, MainMap, clip, keycmd, utmzone, easting, northing);
                        }
                        Logger.T("Command used");
                        Logger.D("Draw Raster Layer " + table.TableName);
                    }
                    if (clip.IsEmpty(g)) break;
                }
                g.Clip = origClip;
            }
            return true;
        }

        /// <summary>
        /// Builds the view extent around the given easting and northing, binds it to keycmd's four
        /// placeholders, and paints each overlapping row; the caller's clip region and g.Clip are
        /// both narrowed as tiles are drawn, and reading stops as soon as the clip is empty.
        /// </summary>
        private void RenderTiles(Graphics g, PocketTerraControl MainMap, Region clip, DbCommand keycmd, int UTMZone, double Easting, double Northing) {

            // Width 240 at scale 2 with easting 501000 gives Xmin 500760 and Xmax 501240.
            double Xmin = Easting - MainMap.Width / 2.0 * MainMap.MapScale;
            double Xmax = Easting + MainMap.Width / 2.0 * MainMap.MapScale;
            double Ymin = Northing - MainMap.Height / 2.0 * MainMap.MapScale;
            double Ymax = Northing + MainMap.Height / 2.0 * MainMap.MapScale;

            // Parameter order must match the placeholders in the query: Xmin, Ymin, Xmax, Ymax.
            keycmd.Parameters[0].Value = Xmin;
            keycmd.Parameters[1].Value = Ymin;
            keycmd.Parameters[2].Value = Xmax;
            keycmd.Parameters[3].Value = Ymax;

            Logger.T("Keycmd formed");

            using (DbDataReader dtr = keycmd.ExecuteReader()) {
                Logger.T("Executed keyreader");
                while (dtr.HasRows) {
                    if (dtr.Read() == false)
                        break;

                    int recx1 = (int)dtr.GetDouble(dtr.GetOrdinal("XMIN"));
                    int recx2 = (int)dtr.GetDouble(dtr.GetOrdinal("XMAX"));
                    int recy1 = (int)dtr.GetDouble(dtr.GetOrdinal("YMIN"));
                    int recy2 = (int)dtr.GetDouble(dtr.GetOrdinal("YMAX"));

                    // Positions are taken from the Easting and Northing passed in, so in the
                    // neighbour pass tiles are placed using that zone's coordinates for the
                    // center.
                    int targx = (MainMap.Width / 2) - (int)((Easting - recx1) / MainMap.MapScale);
                    int targy = (MainMap.Height / 2) + (int)((Northing - recy2) / MainMap.MapScale);
                    int targw = (int)((recx2 - recx1) / MainMap.MapScale);
                    int targh = (int)((recy2 - recy1) / MainMap.MapScale);

                    Rectangle targetRect = new Rectangle(targx, targy, targw, targh);
                    if (clip.IsVisible(targetRect)) {
                        dtr.GetBytes(dtr.GetOrdinal("WKB_GEOMETRY"), 0, ImageBuf, 0, ImageBuf.Length);
                        Logger.T("Got bytes");
                        using (MemoryStream inStrm = new MemoryStream(ImageBuf)) {
                            using (Bitmap SmallBMP = new Bitmap(inStrm)) {
                                Logger.T("Bitmap Constructed");
                                Rectangle sourceRect = new Rectangle(0, 0, SmallBMP.Width, SmallBMP.Height);
                                g.DrawImage(SmallBMP, targetRect, sourceRect, GraphicsUnit.Pixel);
                                Logger.T("Image Drawn");

                                // Same cut-and-reapply as in Draw.
                                clip.Exclude(targetRect);
                                g.Clip = clip;
                            }
                        }
                    }
                    clip.GetBounds(g);

                    if (clip.IsEmpty(g))
                        break;
                }
                Logger.T("Last Read");
            }
            Logger.T("DataReader done");
        }

        /// <summary>
        /// Looks only at the last two tables in the list, the coarsest ones for AerialLayer, and
        /// needs at least two entries for GetRange. The first one present that yields a TID gives
        /// the extent; otherwise Empty is returned.
        /// </summary>
        public override GeographicRectangle GetUTMExtent() {
            foreach (RasterTable table in tables.GetRange(tables.Count - 2, 2)) {
                if (DB.DBConnect.Instance.CountTables(table.TableName) > 0) {
                    using (DbConnection conn = DB.DBConnect.Instance.CreateConnection()) {
                        using(DbCommand tidCmd = conn.CreateCommand()) {
                            // Any single row is enough, since one key fixes the zone and a grid
                            // cell.
                            tidCmd.CommandText = "SELECT TID FROM " + table.TableName + " LIMIT 1";
                            Object TID = tidCmd.ExecuteScalar();
                            // A table with no rows or a null TID moves on to the next table.
                            if (TID == null || TID == DBNull.Value)
                                continue;

                            // Parsing expects the 'zone col row' key format that Draw builds.
                            string strTid = (String)TID;

                            string[] tidParts = strTid.Split(' ');

                            Int32 UtmZone = Convert.ToInt32(tidParts[0]);

                            // Column and row times the tile size give the cell's south-west
                            // corner: key '10 40 410' in a 12800 m table gives 512000 and 5248000.
                            Double minx = Convert.ToDouble(tidParts[1]) * table.metersPerTile;
                            Double miny = Convert.ToDouble(tidParts[2]) * table.metersPerTile;

                            // The zone letter is fixed at C, and the second corner is 30 km
                            // southeast of the first.
                            Position New1 = new Position(ZoneLetter.C, UtmZone, new Distance(minx, DistanceUnit.Meter), new Distance(miny, DistanceUnit.Meter));
                            Position New2 = New1.TranslateTo(Azimuth.Southeast, new Distance(30, DistanceUnit.Kilometer));

                            return new GeographicRectangle(New1, New2);
                        }
                    }
                }
            }
            return GeographicRectangle.Empty;
        }
    }
}
