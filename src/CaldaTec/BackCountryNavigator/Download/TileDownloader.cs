/*
 * Downloads map tiles for chosen themes around or along a list of positions into a local database.
 * Download first calls CalculateTiles, which asks the tile service, for each enabled theme and
 * each scale, which tiles cover each area, and keeps only tile ids not yet stored in that scale's
 * table. It then walks those lists, fetches each tile's image over HTTP with retries and inserts
 * it with its grid bounds. The flag properties, Minscale, Surround and DataConnection are read
 * during Download, which runs on a BackgroundWorker, reports percent progress per theme and stops
 * when cancellation is requested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Data;
using System.Data.Common;
using OpenNETCF.ComponentModel;

using GeoFramework;
using GeoFramework.Gps;

using CaldaTec.BackCountryNavigator.Terraserver;
using TelbeVo.PocketTerra;

namespace CaldaTec.BackCountryNavigator.Download
{
    class TileDownloader
    {
        /// <summary>
        /// Theme flags read by CalculateTiles; each true flag adds one ThemeDownloadList to the
        /// result, in topo, aerial, urban order.
        /// </summary>
        private bool topo = false;
        private bool aero = false;
        private bool urban = false;
        /// <summary>
        /// Connection used for table creation, existence lookups and inserts; it is used without a
        /// null check, so it must be assigned before Download.
        /// </summary>
        private DbConnection conn;
        /// <summary>
        /// When true, areas are fixed-size boxes around each point and along each leg; when false,
        /// positions are read in pairs as rectangle corners.
        /// </summary>
        private bool surround;
        /// <summary>
        /// Scales that compare below this value are skipped and get an empty tile list, so they add
        /// nothing to totals.
        /// </summary>
        private Scale minscale = Scale.Scale4m;
        /// <summary>
        /// Spacing that sets how many interior boxes a long leg gets; see the ndivs calculation.
        /// </summary>
        const double diameter = 2400;
        public TileDownloader()
        {
            
        }

        public bool Topo
        {
            set { topo = value; }
            get { return topo; }
        }
        
        public bool Aero
        {
            set { aero = value; }
            get { return aero; }
        }
        public bool Urban
        {
            set { urban = value; }
            get { return urban; }
        }

        public Scale Minscale
        {
            set { minscale = value; }
            get { return minscale; }
        }
        
        /// <summary>
        /// Every command in this class is created from this connection.
        /// </summary>
        public DbConnection DataConnection
        {
            set { conn = value; }
            get { return conn; }
        }

        public bool Surround
        {
            set { surround = value; }
            get { return surround; }
        }

        /// <summary>
        /// Maps a theme constant to its download type; a theme matching none of the three constants
        /// reports nothing.
        /// </summary>
        private void ReportProgress(BackgroundWorker worker, int theme , long done, long needed)
        {           

            switch (theme)
            {
                case PocketTerraControl.THEMEPHOTO:
                    ReportProgress(worker,MapDownLoadType.Aerial, done, needed);
                    break;
                case PocketTerraControl.THEMETOPO:
                    ReportProgress(worker, MapDownLoadType.Topo, done, needed);
                    break;
                case PocketTerraControl.THEMEURBANAREA:
                    ReportProgress(worker, MapDownLoadType.Urban, done, needed);
                    break;
                default:
                    break;

            }
            
        }
        
        /// <summary>
        /// Sends a percentage plus a DownloadProgressData payload; done 30 and needed 120 give
        /// 3000/120 = 25, and needed 0 gives 0 rather than dividing by zero.
        /// </summary>
        private void ReportProgress(BackgroundWorker worker, MapDownLoadType dType, long done, long needed)
        {
            DownloadProgressData progData = new DownloadProgressData();
            progData.downloadType = dType;
            progData.tilesdone = done;
            progData.totaltiles = needed;

            worker.ReportProgress((int)(needed > 0 ? done * 100 / needed : 0), progData);
        }
        /// <summary>
        /// Per-theme work list: the scale tables, a total summed from their dictionaries and a
        /// completed count that the counting methods set to 0.
        /// </summary>
        private struct ThemeDownloadList
        {
            public MapDownLoadType dtype;

            public List<TableDownloadList> tableList;
            public long totalTilesNeeded;
            public long tilesCompleted;
        }

        /// <summary>
        /// Tiles still to fetch for one table and scale, keyed by the "Scene X Y" string built in
        /// CountTilesInBoundingBox, so overlapping areas add each tile once.
        /// </summary>
        private class TableDownloadList
        {
            public string tablename;
            public Scale scale;
            public MapDownLoadType dtype;

            public Dictionary<string, TileId> tileDictionary;

            public TableDownloadList()
            {
                tileDictionary = new Dictionary<string, TileId>();
                
            }
        }

        /// <summary>
        /// Runs the counting pass for each enabled theme with one service proxy, reporting each
        /// theme's total with zero done so progress shows the size before any download.
        /// </summary>
        private List<ThemeDownloadList> CalculateTiles(List<Position> Poslist, BackgroundWorker worker)
        {
            List<ThemeDownloadList> retList = new List<ThemeDownloadList>();
            using (TerraService ts = new TerraService())
            {
                

                if (Topo)
                {
                    ThemeDownloadList tdl = CountTilesForTopoTheme(ts, Poslist, worker);
                    ReportProgress(worker, MapDownLoadType.Topo, tdl.tilesCompleted, tdl.totalTilesNeeded);
                    retList.Add(tdl);
                }
                if (Aero)
                {
                    ThemeDownloadList tdl = CountTilesForAeroTheme(ts, Poslist, worker);
                    ReportProgress(worker, MapDownLoadType.Aerial, tdl.tilesCompleted, tdl.totalTilesNeeded);
                    retList.Add(tdl);
                }
                if (Urban)
                {
                    ThemeDownloadList tdl = CountTilesForUrbanTheme(ts, Poslist, worker);
                    ReportProgress(worker, MapDownLoadType.Urban, tdl.tilesCompleted, tdl.totalTilesNeeded);
                    retList.Add(tdl);
                }

            }
            return retList;
        }
        /// <summary>
        /// Builds the topo list from three scale tables, coarse to fine, and sums their dictionary
        /// sizes into totalTilesNeeded.
        /// </summary>
        private ThemeDownloadList CountTilesForTopoTheme(TerraService ts, List<Position> Poslist, BackgroundWorker worker)
        {
            ThemeDownloadList thisTheme = new ThemeDownloadList();
            thisTheme.totalTilesNeeded = 0;
            thisTheme.tilesCompleted = 0;
            thisTheme.tableList = new List<TableDownloadList>();
            thisTheme.dtype = MapDownLoadType.Topo;

            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_64MDRG",PocketTerraControl.THEMETOPO,Scale.Scale64m,Poslist,worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_16MDRG", PocketTerraControl.THEMETOPO, Scale.Scale16m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_4MDRG", PocketTerraControl.THEMETOPO, Scale.Scale4m, Poslist, worker));

            foreach (TableDownloadList tdl in thisTheme.tableList)
            {
                thisTheme.totalTilesNeeded += tdl.tileDictionary.Count;
            }
            return thisTheme;
        }

        /// <summary>
        /// Same pattern as the topo count, over four photo tables down to Scale1m.
        /// </summary>
        private ThemeDownloadList CountTilesForAeroTheme(TerraService ts, List<Position> Poslist, BackgroundWorker worker)
        {
            ThemeDownloadList thisTheme = new ThemeDownloadList();
            thisTheme.totalTilesNeeded = 0;
            thisTheme.tilesCompleted = 0;
            thisTheme.tableList = new List<TableDownloadList>();
            thisTheme.dtype = MapDownLoadType.Aerial;

            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_64MDOQ", PocketTerraControl.THEMEPHOTO, Scale.Scale64m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_16MDOQ", PocketTerraControl.THEMEPHOTO, Scale.Scale16m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_4MDOQ", PocketTerraControl.THEMEPHOTO, Scale.Scale4m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_1MDOQ", PocketTerraControl.THEMEPHOTO, Scale.Scale1m, Poslist, worker));

            foreach (TableDownloadList tdl in thisTheme.tableList)
            {
                thisTheme.totalTilesNeeded += tdl.tileDictionary.Count;
            }
            return thisTheme;
        }

        /// <summary>
        /// Same pattern over five urban tables, down to Scale250mm.
        /// </summary>
        private ThemeDownloadList CountTilesForUrbanTheme(TerraService ts, List<Position> Poslist, BackgroundWorker worker)
        {
            ThemeDownloadList thisTheme = new ThemeDownloadList();
            thisTheme.totalTilesNeeded = 0;
            thisTheme.tilesCompleted = 0;
            thisTheme.tableList = new List<TableDownloadList>();
            thisTheme.dtype = MapDownLoadType.Urban;

            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_64MURB", PocketTerraControl.THEMEURBANAREA, Scale.Scale64m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_16MURB", PocketTerraControl.THEMEURBANAREA, Scale.Scale16m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_4MURB", PocketTerraControl.THEMEURBANAREA, Scale.Scale4m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_1MURB", PocketTerraControl.THEMEURBANAREA, Scale.Scale1m, Poslist, worker));
            thisTheme.tableList.Add(CountTilesForThemeAndScale(ts, "RAS_250MMURB", PocketTerraControl.THEMEURBANAREA, Scale.Scale250mm, Poslist, worker));

            foreach (TableDownloadList tdl in thisTheme.tableList)
            {
                thisTheme.totalTilesNeeded += tdl.tileDictionary.Count;
            }
            return thisTheme;
        }

        private void CountTilesForTheme(TerraService ts, int theme, List<Position> Poslist, BackgroundWorker worker)
        {
            
        }
        /// <summary>
        /// Creates the table and indexes if needed, then fills the list with ids of tiles covering
        /// the positions that are not yet stored. It returns early with what it has collected when
        /// the scale is below Minscale or cancellation is pending.
        /// </summary>
        private TableDownloadList CountTilesForThemeAndScale(TerraService ts, string tableName, int theme, Scale scale, List<Position> Poslist, BackgroundWorker worker)
        {
            TableDownloadList tdl = new TableDownloadList();
            tdl.tablename = tableName;
            tdl.scale = scale;

            if (scale < Minscale)
            {
                return tdl;
            }
            if (worker.CancellationPending)
            {
                return tdl;
            }
            // The table exists after this block even when no tiles are found, so later inserts and
            // lookups always have a table.
            using (DbCommand cmd = conn.CreateCommand())
            {
                // One row per tile: grid bounds, image bytes in WKB_GEOMETRY, the tile key in TID
                // and the scene in UTMZONE; the TID index serves the COUNT lookups.
                string sql = "CREATE TABLE IF NOT EXISTS " + tableName + " (";
                sql += "GID INTEGER PRIMARY KEY AUTOINCREMENT,";
                sql += "XMIN float,";
                sql += "YMIN float,";
                sql += "XMAX float,";
                sql += "YMAX float,";
                sql += "WKB_GEOMETRY IMAGE,";
                sql += "TID nchar(15),";
                sql += "UTMZONE int)";

                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE INDEX IF NOT EXISTS " + tableName + "_XMAX_YMAX ON " + tableName + " (XMAX,YMAX)";
                cmd.ExecuteNonQuery();

                cmd.CommandText = "CREATE INDEX IF NOT EXISTS " + tableName + "_TID_IDX ON " + tableName + " (TID)";
                cmd.ExecuteNonQuery();
            }
            // Surround mode reads Poslist[0] unconditionally, so it needs at least one position.
            // It adds a box around the first point, then for each leg boxes at evenly spaced
            // interior points and at the leg's end.
            if (surround)
            {
                LonLatPt center = new LonLatPt();
                center.Lon = Poslist[0].Longitude.DecimalDegrees;
                center.Lat = Poslist[0].Latitude.DecimalDegrees;
                // Box width and height passed to GetAreaFromPt for this scale, growing about
                // fourfold per finer scale; an unlisted scale keeps 2400.
                int diametertile = 2400;
                switch(scale)
                {
                    case Scale.Scale64m:
                        diametertile = 37;
                        break;
                    case Scale.Scale16m:
                        diametertile = 150;
                        break;
                    case Scale.Scale4m:
                        diametertile = 600;
                        break;
                    case Scale.Scale1m:
                        diametertile = 2400;
                        break;
                    case Scale.Scale250mm:
                        diametertile = 9600;
                        break;
                }
                       
                
                AreaBoundingBox Abb = ts.GetAreaFromPt(center, theme, scale, diametertile, diametertile);
                CountTilesInBoundingBox(tableName, tdl, Abb);
                // i stops at Count-2, so Poslist[i+1] is always valid; a single position yields
                // only the first box.
                for(int i=0; i<Poslist.Count-1; ++i)
                {
                    if (worker.CancellationPending)
                    {
                        return tdl;
                    }
                    Distance d = Poslist[i].DistanceTo(Poslist[i + 1]);
                    double distatmeters = d.ToMeters().Value;
                    LonLatPt nextPt = new LonLatPt();
                    LonLatPt prevPt = new LonLatPt();
                    prevPt.Lat = Poslist[i].Latitude.DecimalDegrees;
                    prevPt.Lon = Poslist[i].Longitude.DecimalDegrees;
                    nextPt.Lat = Poslist[i + 1].Latitude.DecimalDegrees;
                    nextPt.Lon = Poslist[i + 1].Longitude.DecimalDegrees;

                    // Legs of 1200 m or less get no interior boxes. Otherwise ndivs = round(2 * d
                    // / 2400): a 6000 m leg gives 5 points at 1/6 to 5/6 of the way by linear
                    // interpolation of latitude and longitude, and a 1300 m leg gives round(1.08)
                    // = 1 point at the middle.
                    if (distatmeters > 1200.0)
                    {
                        LonLatPt midPt = new LonLatPt();
                        int ndivs = (int)Math.Round((distatmeters * 2.0) / diameter);
                        for (int j = 1; j <= ndivs; ++j)
                        {
                            midPt.Lon = prevPt.Lon + ((nextPt.Lon - prevPt.Lon) * ((double)j) / ((double)(ndivs + 1)));
                            midPt.Lat = prevPt.Lat + ((nextPt.Lat - prevPt.Lat) * ((double)j) / ((double)(ndivs + 1)));

                            AreaBoundingBox midBox = ts.GetAreaFromPt(midPt, theme, scale, diametertile, diametertile);
                            CountTilesInBoundingBox(tableName, tdl, midBox);
                        }

                    }
                    AreaBoundingBox NextBox = ts.GetAreaFromPt(nextPt, theme, scale, diametertile, diametertile);
                    CountTilesInBoundingBox(tableName, tdl, NextBox);

                    // Progress here carries zero done and the running count of new tiles for this
                    // table.
                    ReportProgress(worker, theme, 0, tdl.tileDictionary.Count);

                    
                }

            }
            else
            {

                // Positions are taken in pairs (0,1), (2,3) and so on, each pair giving opposite
                // corners; with an odd count the last position is not used.
                for (int i = 0; i < Poslist.Count - 1;i+=2)
                {
                    if (worker.CancellationPending)
                    {
                        return tdl;
                    }
                    if (Poslist[i].ZoneNumber != Poslist[i + 1].ZoneNumber)
                    {
                        // NW takes the larger latitude and smaller longitude of the pair and SE
                        // the opposite, so the corners may be given in either order.
                        LonLatPt NW = new LonLatPt();
                        NW.Lat = Math.Max(Poslist[i].Latitude.DecimalDegrees, Poslist[i + 1].Latitude.DecimalDegrees);
                        NW.Lon = Math.Min(Poslist[i].Longitude.DecimalDegrees, Poslist[i + 1].Longitude.DecimalDegrees);

                        LonLatPt SE = new LonLatPt();
                        SE.Lat = Math.Min(Poslist[i].Latitude.DecimalDegrees, Poslist[i + 1].Latitude.DecimalDegrees);
                        SE.Lon = Math.Max(Poslist[i].Longitude.DecimalDegrees, Poslist[i + 1].Longitude.DecimalDegrees);

                        AreaBoundingBox Abb1 = ts.GetAreaFromRect(NW, SE, theme, scale);
                        CountTilesInBoundingBox(tableName, tdl, Abb1);
                        ReportProgress(worker, theme, 0, tdl.tileDictionary.Count);
                    }
                    else
                    {
                        LonLatPt NW = new LonLatPt();
                        NW.Lat = Math.Max(Poslist[i].Latitude.DecimalDegrees, Poslist[i + 1].Latitude.DecimalDegrees);
                        NW.Lon = Math.Min(Poslist[i].Longitude.DecimalDegrees, Poslist[i + 1].Longitude.DecimalDegrees);

                        LonLatPt SE = new LonLatPt();
                        SE.Lat = Math.Min(Poslist[i].Latitude.DecimalDegrees, Poslist[i + 1].Latitude.DecimalDegrees);
                        SE.Lon = Math.Max(Poslist[i].Longitude.DecimalDegrees, Poslist[i + 1].Longitude.DecimalDegrees);

                        AreaBoundingBox Abb1 = ts.GetAreaFromRect(NW, SE, theme, scale);
                        CountTilesInBoundingBox(tableName, tdl, Abb1);
                        ReportProgress(worker, theme, 0, tdl.tileDictionary.Count);
                    }
                }

            }


            return tdl;
        }

        /// <summary>
        /// Enumerates every tile in the box, X from west to east and Y from north down to south,
        /// and adds ids found neither in the dictionary nor in the table. Theme, scale and scene
        /// for every id come from the box's north-west corner. One command is reused, running one
        /// query per candidate tile not yet in the dictionary.
        /// </summary>
        private void CountTilesInBoundingBox(string tableName, TableDownloadList tabList, AreaBoundingBox abb)
        {

            int westXtile = abb.NorthWest.TileMeta.Id.X;
            int northYtile = abb.NorthWest.TileMeta.Id.Y;

            int eastxTile = abb.NorthEast.TileMeta.Id.X;
            int southytile = abb.SouthWest.TileMeta.Id.Y;

            using (DbCommand cmd = conn.CreateCommand())
            {

                cmd.CommandText = "SELECT COUNT(*) FROM " + tableName + " WHERE TID=?";

                DbParameter tidparam = cmd.CreateParameter();
                tidparam.DbType = DbType.String;
                cmd.Parameters.Add(cmd.CreateParameter());
                
                for (int i = westXtile; i <= eastxTile; ++i)
                {
                    for (int j = northYtile; j >= southytile; --j)
                    {
                        TileId tid = new TileId();
                        tid.Scene = abb.NorthWest.TileMeta.Id.Scene;
                        tid.Theme = abb.NorthWest.TileMeta.Id.Theme;
                        tid.Scale = abb.NorthWest.TileMeta.Id.Scale;
                        tid.X = i;
                        tid.Y = j;
                        // Key is scene, X and Y joined by spaces: scene 12, X 300, Y 4100 gives
                        // "12 300 4100"; the same string is later stored in TID.
                        string strTileID = tid.Scene.ToString() + " " + tid.X.ToString() + " " + tid.Y.ToString();
                        if (!tabList.tileDictionary.ContainsKey(strTileID))
                        {
                            cmd.Parameters[0].Value = strTileID;
                            // A count of zero means the tile is not stored yet; the cast expects
                            // the provider to return COUNT(*) as a long.
                            long icount = (long)cmd.ExecuteScalar();

                            if (icount < 1)
                            {
                                tabList.tileDictionary.Add(strTileID, tid);
                            }
                        }
                    }
                }
            }
        }

        private void DownloadTiles(TableDownloadList tabList, BackgroundWorker worker)
        {
        }
        /// <summary>
        /// Fetches one tile image with theme, integer scale, X, Y and scene as query values and
        /// buffers the whole body in memory. Fewer bytes than ContentLength raise
        /// EndOfStreamException; when the length is unknown ContentLength is -1 and the check
        /// cannot fire.
        /// </summary>
        private byte[] GetTileFromStream(TileId tid)
        {
            string urlFormat = "http://www.terraserver-usa.com/tile.ashx?t={0}&s={1}&x={2}&y={3}&z={4}";

            string url = string.Format(urlFormat, tid.Theme, ((int)tid.Scale), tid.X, tid.Y, tid.Scene);
            WebRequest request = WebRequest.Create(url);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                MemoryStream data = new MemoryStream();
                Stream stream = response.GetResponseStream();

                stream.CopyTo(data);
                if (data.Length < response.ContentLength)
                {
                    throw new EndOfStreamException("The tile ended early.");
                }
                return data.ToArray();
            }
        }
        /// <summary>
        /// Calculates first, then downloads table by table within each theme; counters are per
        /// theme, so each theme's percentage runs separately.
        /// </summary>
        public void Download(List<Position> Poslist, BackgroundWorker worker)
        {
            List<ThemeDownloadList> Tlist = CalculateTiles(Poslist, worker);
            if (worker.CancellationPending)
            {
                return;
            }
            using (TerraService ts = new TerraService())
            {
                foreach (ThemeDownloadList tdl in Tlist)
                {
                    // Starts from tilesCompleted, which the counting pass leaves at 0.
                    long downloaded = tdl.tilesCompleted;
                    long totalTiles = tdl.totalTilesNeeded;
                    foreach (TableDownloadList tabList in tdl.tableList)
                    {
                        using (DbCommand cmd = conn.CreateCommand())
                        {
                            try
                            {
                                // Positional placeholders bind in the order parameters are added,
                                // so the Add calls must follow column order; the names are only
                                // used to look parameters up when filling them.
                                cmd.CommandText = "INSERT INTO " + tabList.tablename + " (XMIN, YMIN, XMAX, YMAX, WKB_GEOMETRY, TID, UTMZONE) VALUES (?,?,?,?,?,?,?)";
                                DbParameter sqlpXMIN = cmd.CreateParameter();
                                sqlpXMIN.ParameterName = "@XMIN";
                                sqlpXMIN.DbType = DbType.Double;
                                cmd.Parameters.Add(sqlpXMIN);

                                DbParameter sqlpYMIN = cmd.CreateParameter();
                                sqlpYMIN.ParameterName = "@YMIN";
                                sqlpYMIN.DbType = DbType.Double;
                                cmd.Parameters.Add(sqlpYMIN);

                                DbParameter sqlpXMAX = cmd.CreateParameter();
                                sqlpXMAX.ParameterName = "@XMAX";
                                sqlpXMAX.DbType = DbType.Double;
                                cmd.Parameters.Add(sqlpXMAX);

                                DbParameter sqlpYMAX = cmd.CreateParameter();
                                sqlpYMAX.ParameterName = "@YMAX";
                                sqlpYMAX.DbType = DbType.Double;
                                cmd.Parameters.Add(sqlpYMAX);

                                DbParameter sqlpBLOB = cmd.CreateParameter();
                                sqlpBLOB.ParameterName = "@WKB_GEOMETRY";
                                sqlpBLOB.DbType = DbType.Binary;
                                cmd.Parameters.Add(sqlpBLOB);

                                DbParameter sqlpTID = cmd.CreateParameter();
                                sqlpTID.ParameterName = "@TID";
                                sqlpTID.DbType = DbType.String;
                                sqlpTID.Size = 15;
                                cmd.Parameters.Add(sqlpTID);

                                DbParameter sqlpZONE = cmd.CreateParameter();
                                sqlpZONE.ParameterName = "@UTMZONE";
                                cmd.Parameters.Add(sqlpZONE);



                            }
                            catch (Exception)
                            {
                            }

                            // Side length of one tile in grid units for this scale, turning tile X
                            // and Y into bounds; Scale4m with X 10 gives XMIN 8000 and XMAX 8800.
                            // Unlisted scales keep 800.
                            int tileMetric = 800;
                            switch (tabList.scale)
                            {
                                case Scale.Scale64m:
                                    tileMetric = 12800;
                                    break;
                                case Scale.Scale16m:
                                    tileMetric = 3200;
                                    break;
                                case Scale.Scale4m:
                                    tileMetric = 800;
                                    break;
                                case Scale.Scale1m:
                                    tileMetric = 200;
                                    break;
                                case Scale.Scale250mm:
                                    tileMetric = 50;
                                    break;
                            }
                            foreach(string tileId in tabList.tileDictionary.Keys)
                            {
                                TileId tid = tabList.tileDictionary[tileId];
                                // Tiles the service reports as missing are not fetched and are
                                // taken off the total, so the percentage can still reach 100.
                                TileMeta tm = ts.GetTileMetaFromTileId(tid);
                                if (tm.TileExists)
                                {
                                    byte[] ImgData = null;
                                    int terraCount = 0;
                                    // Up to three attempts: failures sleep 100 ms then 200 ms, and
                                    // the third failure rethrows, ending the whole download.
                                    do
                                    {
                                        try
                                        {
                                            ImgData = GetTileFromStream(tid);
                                            break;
                                        }
                                        catch (Exception)
                                        {
                                            terraCount++;
                                            if (terraCount >= 3)
                                            {
                                                throw;
                                            }
                                            else
                                            {
                                                Thread.Sleep(100 * terraCount);
                                            }
                                        }
                                    } while (terraCount < 3);
                                    UtmPt up1 = new UtmPt();
                                    up1.X = tid.X * tileMetric;
                                    up1.Y = tid.Y * tileMetric;

                                    UtmPt up2 = new UtmPt();
                                    up2.X = (tid.X + 1) * tileMetric;
                                    up2.Y = (tid.Y + 1) * tileMetric;

                                    cmd.Parameters["@TID"].Value = tileId;
                                    cmd.Parameters["@WKB_GEOMETRY"].Value = ImgData;
                                    cmd.Parameters["@WKB_GEOMETRY"].Size = ImgData.Length;
                                    cmd.Parameters["@XMIN"].Value = up1.X;
                                    cmd.Parameters["@YMIN"].Value = up1.Y;
                                    
                                    cmd.Parameters["@XMAX"].Value = up2.X;
                                    cmd.Parameters["@YMAX"].Value = up2.Y;
                                    // The tile's scene number is stored in the UTMZONE column.
                                    cmd.Parameters["@UTMZONE"].Value = tid.Scene;
                                    try
                                    {
                                        // An insert failure is logged and rethrown, stopping the
                                        // download with earlier rows kept.
                                        cmd.ExecuteNonQuery();
                                    }
                                    catch (Exception exp)
                                    {
                                        CSPocketTerra.Logger.E(this.GetType(), "Inserting Tile", exp);
                                        throw;
                                    }
                                    downloaded++;
                                }
                                else
                                {
                                    totalTiles--;
                                }
                                // Runs whenever the downloaded count is a multiple of 20,
                                // including 0 and again after skipped tiles that leave the count
                                // unchanged.
                                if (downloaded % 20 == 0)
                                {
                                    GC.Collect();
                                }
                                ReportProgress(worker, tdl.dtype, downloaded, totalTiles);
                            
                                // Cancellation is checked after each tile; rows already inserted
                                // remain in the table.
                                if (worker.CancellationPending)
                                {
                                    return;
                                }
                            }
                        }
                     }
                }
            }
        }
        private struct TileToDownload
        {
            string UID;
            TileId tid;
        }
    }
}
