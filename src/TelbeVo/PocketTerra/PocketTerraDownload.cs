/*
 * Builds a local map-tile database for a rectangle around a latitude and longitude by pulling
 * raster tiles from a remote tile service. Callers set the public properties, optionally call
 * CreateOpenGISSchema to create the spatial metadata tables, then call DownloadPocketTerraData.
 * That method checks the service, derives the UTM zone and the metre extents, and calls
 * DownloadOneLayer once per selected topo or photo scale. Each layer goes to
 * ReallyDownloadPocketTerraLayer, which prepares the layer table and its GEOMETRY_COLUMNS row,
 * asks the service for the tile bounding box and stores each missing tile fetched through
 * GetTileFromStream. Progress goes out through one shared event-args object, and StopDownload sets
 * a flag that is checked between layers and tiles.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;

using CSPocketTerra;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.Terraserver;

namespace TelbeVo.PocketTerra
{
	/// <summary>
	/// Downloads a USGS terrain DataSet in the form of a local SQLite database
	/// suitable for loading into BCN.
	/// </summary>	
    public class PocketTerraDownload
    {
        // Local variables
        private DownloadProgressEventArgs DPEA = null;
        /// <summary>
        /// Set by StopDownload and cleared at the start of each DownloadPocketTerraData call; it is
        /// checked before each layer and before each tile.
        /// </summary>
        private bool StopDownloadFlag = false;
        // public properties from here down
        private string localPocketTerraDatabase = null;
        /// <summary>
        /// Set from the longitude in DownloadPocketTerraData, used for the layer's SRID when a
        /// table is created, then overwritten by the scene number of the area's centre tile.
        /// </summary>
        private int uTMZone = 0;
        private double latitude = 0.0;
        private double longitude = 0.0;
        /// <summary>
        /// Width and height are read in the unit named by Units and converted to metres before any
        /// layer is downloaded.
        /// </summary>
        private double width;
        private double height;
        private PocketTerraUnits units = PocketTerraUnits.Miles;
        private PocketTerraDownloadChoices pocketTerraDownloadChoice;
        private LayerCollection layers;
        /// <summary>
        /// When false, each layer table and its GEOMETRY_COLUMNS row are dropped and rebuilt before
        /// tiles are stored; when true, existing rows are kept and tiles already stored under the
        /// same TID are skipped.
        /// </summary>
        private bool appendToCurrentData = false;
        /// <summary>
        /// Adds a fourth photo layer at Scale1m; it is only used when photos are selected.
        /// </summary>
        private bool oneMeterRes;
        private Exception lastex;
        public event DownloadProgressEventHandler DownloadProgress;
        /// <summary>
        /// Constructor
        /// </summary>
        public PocketTerraDownload()
        {
            DPEA = new DownloadProgressEventArgs();
            StopDownloadFlag = false;
        }
        public string LocalPocketTerraDatabase
        {
            get { return localPocketTerraDatabase; }
            set { localPocketTerraDatabase = value; }
        }
        public int UTMZone
        {
            get { return uTMZone; }
            set { uTMZone = value; }
        }
        public double Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }
        public double Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }
        public double Width
        {
            get { return width; }
            set { width = value; }
        }
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
        public PocketTerraUnits Units
        {
            get { return units; }
            set { units = value; }
        }
        public PocketTerraDownloadChoices PocketTerraDownloadChoice
        {
            get { return pocketTerraDownloadChoice; }
            set { pocketTerraDownloadChoice = value; }
        }

        /// <summary>
        /// Only its Count is read here, for the progress total, so it must be set before a download
        /// starts or that read throws.
        /// </summary>
        public LayerCollection Layers
        {
            get { return layers; }
            set { layers = value; }
        }
        public bool AppendToCurrentData
        {
            get { return appendToCurrentData; }
            set { appendToCurrentData = value; }
        }
        public bool OneMeterRes
        {
            get { return oneMeterRes; }
            set { oneMeterRes = value; }
        }
        public Exception LastException
        {
            get { return lastex; }
        }

        /// <summary>
        /// Runs the whole download on the calling thread and returns when every selected layer is
        /// finished or the stop flag is seen. Service failures from the initial check, area queries
        /// and tile fetches propagate to the caller.
        /// </summary>
        public void  DownloadPocketTerraData()
        {
            StopDownloadFlag = false;
            // The 25000 ms timeout applies to each call on this service instance; layer downloads
            // create their own instances.
            TerraService terraService = new TerraService();
            terraService.Timeout = 25000;
            Place place = new Place();
            place.City = "Republic";
            place.State = "Washington";
            place.Country = "United States";
            // Retry rule: the first and second failures sleep 100 ms and 200 ms, and the third
            // failure rethrows, so a service that stays down ends the download before any layer
            // starts.
            int attempts = 0;
            do
            {
                try
                {
                    // just to let the server know we're here, doesn't return anything of interest
                    terraService.GetPlaceFacts(place);
                }
                catch (Exception)
                {
                    // If this isn't our last attempt - sleep for awhile, and stay in the loop.
                    attempts++;
                    if (attempts >= 3)
                        throw;
                    System.Threading.Thread.Sleep(100 * attempts);
                    continue;
                }
                break; // if we're here, no exception was thrown
            } while (attempts < 3);

            // Truncating zone formula, for example longitude -118.7 gives (61.3 / 6) + 1 = 11.2,
            // stored as zone 11.
            UTMZone = CalculateUTMZone(Longitude);
            
            double WidthInMeters = 0d;
            double HeightInMeters = 0d;

            // Conversions: 5 miles gives 1000 * 5 / 0.62, about 8064.5 m; 320 feet gives 320 / 3.2
            // = 100 m. A Units value outside these four leaves both extents at 0.
            if (Units == PocketTerraUnits.Miles)
            {
                WidthInMeters = 1000d * (Width / .62d);
                HeightInMeters = 1000d * (Height / .62d);
            }
            else
                if (Units == PocketTerraUnits.Kilometers)
            {
                WidthInMeters = 1000d * Width;
                HeightInMeters = 1000d * Height;
            }
            else
                if (Units == PocketTerraUnits.Feet)
            {
                WidthInMeters = Width / 3.2d;
                HeightInMeters = Height / 3.2d;
            }
            else
                if (Units == PocketTerraUnits.Meters)
            {
                WidthInMeters = Width;
                HeightInMeters = Height;
            }
            // This total comes from Layers.Count, while the percentage in DownloadOneLayer uses
            // its own count of the layers this choice selects.
            DPEA.NumberOfLayers = Layers.Count;

            // DLIndex is threaded through every DownloadOneLayer call so each layer gets the next
            // 1-based index for progress; a skipped layer returns it unchanged.
            int DLIndex = 0;
                {
                    // Topo layers are fetched first, coarsest to finest (64 m, 16 m, 4 m), then
                    // the photo layers in the same order.
                    if (this.PocketTerraDownloadChoice == PocketTerraDownloadChoices.AerialPhotosAndTopoMaps || this.PocketTerraDownloadChoice == PocketTerraDownloadChoices.TopoMapsOnly)
                    {
                        DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMETOPO, Scale.Scale64m, "RAS_64MDRG");
                        DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMETOPO, Scale.Scale16m, "RAS_16MDRG");
                        DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMETOPO, Scale.Scale4m, "RAS_4MDRG");
                    }
                    if (this.PocketTerraDownloadChoice == PocketTerraDownloadChoices.AerialPhotosAndTopoMaps || this.PocketTerraDownloadChoice == PocketTerraDownloadChoices.AerialPhotosOnly)
                    {
                        DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMEPHOTO, Scale.Scale64m, "RAS_64MDOQ");
                        DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMEPHOTO, Scale.Scale16m, "RAS_16MDOQ");
                        DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMEPHOTO, Scale.Scale4m, "RAS_4MDOQ");
                        if (this.OneMeterRes)
                            DLIndex = DownloadOneLayer(WidthInMeters, HeightInMeters, DLIndex, PocketTerraControl.THEMEPHOTO, Scale.Scale1m, "RAS_1MDOQ");
                    }
                }
        }

        /// <summary>
        /// Records the layer name and index in the progress object, computes the overall layer
        /// percentage, and downloads the layer unless a stop was requested. It returns the updated
        /// index for the next call.
        /// </summary>
        private int DownloadOneLayer(double WidthInMeters, double HeightInMeters, int DLIndex, int theme, Scale scale, string TableName)
        {
            if (this.StopDownloadFlag)
                return DLIndex;
            // Drops the first four characters of the table name, so "RAS_64MDRG" is reported as
            // "64MDRG".
            DPEA.CurrentLayerName = TableName.Substring(4);
            DPEA.CurrentLayerIndex = DLIndex = DLIndex + 1;
            double NumberOfLayers;
            // The divisor must match how many DownloadOneLayer calls the current choice makes: 6
            // or 7 for both themes, 3 or 4 for photos only, 3 for topo only.
            if (PocketTerraDownloadChoice == PocketTerraDownloadChoices.AerialPhotosAndTopoMaps)
            {
                NumberOfLayers = this.OneMeterRes ? 7 : 6;
            }
            else if (this.PocketTerraDownloadChoice == PocketTerraDownloadChoices.AerialPhotosOnly)
                NumberOfLayers = this.OneMeterRes ? 4 : 3;
            else
                NumberOfLayers = 3;
            // NumberOfLayers is a double, so this is not integer division: the second of six
            // layers gives 2 / 6 * 100 = 33.3, stored as 33.
            DPEA.PercentOfLayersDone = (int)((DLIndex / NumberOfLayers) * 100.0);
            ReallyDownloadPocketTerraLayer(this.Latitude, this.Longitude, WidthInMeters, HeightInMeters, TableName, theme, scale);
            if (true == this.StopDownloadFlag)
            {
                return DLIndex;
            }
            return DLIndex;
        }


        /// <summary>
        /// Asks the service for the facts of a city and state in the United States and returns the
        /// centre point. It uses a fresh service instance with its default timeout, and service
        /// exceptions reach the caller.
        /// </summary>
        public LonLatPt LatLonPtFromPlaceName(string PlaceName, string State)
        {
            Place oPlace = new Place();
            oPlace.City = PlaceName;
            oPlace.State = State;
            oPlace.Country = "United States";
            PlaceFacts oPlaceFacts;
            TerraService service = new TerraService();
            oPlaceFacts = service.GetPlaceFacts(oPlace);

            return oPlaceFacts.Center;
        }
        private int CalculateUTMZone(double Longitude)
        {
            // Six-degree bands counted from 180 degrees west, starting at zone 1; the cast
            // truncates toward zero.
            return (int)(((Longitude + 180.0f) / 6.0f) + 1);
        }

        /// <summary>
        /// Reads a USGS DRG or DOQ given location and size information
        /// and saves it into a SQLiteDB with the provided parameters
        /// </summary>
        /// <param name="Latitude"></param>
        /// <param name="Longitude"></param>
        /// <param name="WidthInMeters"></param>
        /// <param name="HeightInMeters"></param>
        /// <param name="GISTable"></param>
        /// <param name="Theme"></param>
        /// <param name="scale"></param>
        private void ReallyDownloadPocketTerraLayer(
            double Latitude,
            double Longitude,
            double WidthInMeters,
            double HeightInMeters,
            string GISTable,
            int Theme,
            Scale scale
            )
        {
            // The command is reused for every table-setup statement, so its parameter list must be
            // empty before the GEOMETRY_COLUMNS insert adds its two parameters.
            DbCommand cmd = null;
            using (DbConnection tc = DBConnect.Instance.CreateConnection())
            {
                try
                {
                    // On a fresh run the drop fails because the table is missing; that error is
                    // logged and ignored so setup can go on and create the table.
                    if (!appendToCurrentData)
                    {
                        try
                        {
                            using (DbCommand ccmd = tc.CreateCommand())
                            {
                                ccmd.CommandText = "DROP TABLE " + GISTable;
                                ccmd.ExecuteNonQuery();

                                // The ? placeholder is positional, so the single parameter added
                                // below binds to the table name.
                                ccmd.CommandText = "DELETE from GEOMETRY_COLUMNS where"
                                    + " F_TABLE_NAME = ?";
                                DbParameter tableParam = ccmd.CreateParameter();
                                tableParam.Value = GISTable;
                                ccmd.Parameters.Add(tableParam);
                                ccmd.ExecuteNonQuery();
                            }
                        }
                        catch (Exception delEx)
                        {
                            Logger.E(this.GetType(), "ReallyDownloadTerra Delete GISTable", delEx);
                        }
                    }
                    // if the Imagery or Topography table does not yet exist, create it
                    if (DBConnect.Instance.CountTables(GISTable) < 1)
                    {
                        // Each row holds one tile: its bounding box in UTM metres, the image
                        // bytes, a TID text key and the zone. The two indexes serve box lookups
                        // and the per-tile duplicate check below.
                        string strSQL = "CREATE TABLE " + GISTable + " (";
                        strSQL += "GID INTEGER PRIMARY KEY AUTOINCREMENT,";
                        strSQL += "XMIN float,";
                        strSQL += "YMIN float,";
                        strSQL += "XMAX float,";
                        strSQL += "YMAX float,";
                        strSQL += "WKB_GEOMETRY IMAGE,";
                        strSQL += "TID nchar(15),";
                        strSQL += "UTMZONE int)";
                        cmd = tc.CreateCommand();
                        cmd.CommandText = strSQL;
                        cmd.ExecuteNonQuery();
                        string idx1 = "CREATE INDEX "
                            + GISTable + "_XMAX_YMAX ON " + GISTable + " (XMAX,YMAX)";
                        cmd.CommandText = idx1;
                        cmd.ExecuteNonQuery();
                        string idx2 = "CREATE INDEX "
                            + GISTable + "_TID_IDX ON " + GISTable + " (TID)";
                        cmd.CommandText = idx2;
                        cmd.ExecuteNonQuery();

                        // SRIDs follow the 326xx pattern that CreateOpenGISSchema inserts, for
                        // example zone 11 gives 32611, so the GEOMETRY_COLUMNS row can reference
                        // SPATIAL_REF_SYS for zones 10 to 19.
                        int srid = 32600 + UTMZone;
                        string sridStr = srid.ToString();
                        cmd.CommandText = "INSERT INTO GEOMETRY_COLUMNS (F_TABLE_CATALOG, F_TABLE_SCHEMA, F_TABLE_NAME, F_GEOMETRY_COLUMN,"
                            + "G_TABLE_CATALOG, G_TABLE_SCHEMA, G_TABLE_NAME, STORAGE_TYPE, GEOMETRY_TYPE,"
                            + "COORD_DIMENSION, MAX_PPR, SRID) VALUES('PocketTerraCatalog', 'PocketTerraSchema',"
                            + "?,'GID','PocketTerraCatalog', 'PocketTerraSchema',?,1,20,2,0,"
                            + sridStr + ")";
                        // Both placeholders receive the table name, in the order F_TABLE_NAME and
                        // then G_TABLE_NAME.
                        DbParameter fTableParam = cmd.CreateParameter();
                        fTableParam.Value = GISTable;
                        cmd.Parameters.Add(fTableParam);
                        DbParameter gTableParam = cmd.CreateParameter();
                        gTableParam.Value = GISTable;
                        cmd.Parameters.Add(gTableParam);
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Setup failures are only logged, so tile download still goes ahead against
                    // whatever table state exists.
                    Logger.E(this.GetType(), "Setting up layer + + myTSLayer.GISTable", ex);
                }

                // The shift treats the scale enum value minus 10 as a power of two: an enum value
                // of 12 gives 1 << 2 = 4 metres per pixel.
                double MetersPerPixel = 1 << ((int)scale - 10);
                // The metre extent divided by metres per pixel, truncated, is what is passed as
                // the width and height to the area query.
                int WidthInTiles = (int)(WidthInMeters / MetersPerPixel);
                int HeightInTiles = (int)(HeightInMeters / MetersPerPixel);

                LonLatPt ll = new LonLatPt();
                ll.Lat = Latitude;
                ll.Lon = Longitude;
                TerraService ts = new TerraService();
                AreaBoundingBox abb = ts.GetAreaFromPt(ll,
                    Theme, scale, WidthInTiles, HeightInTiles);
                UtmPt utmC = ts.ConvertLonLatPtToUtmPt(ll);

                /* 
                Note the data set we get from TS - the tile count as well as the west/east and
                north/south extents we get are probably approximations.
                However, they are close approximations, suitable for our purposes.
                */
                UTMZone = abb.Center.TileMeta.Id.Scene;
                // The northwest corner fixes the starting column and row; columns increase
                // eastward and rows decrease southward.
                int westX = abb.NorthWest.TileMeta.Id.X;
                int northY = abb.NorthWest.TileMeta.Id.Y;
                // A first pass only counts tiles so percentages have a total; X from 100 to 102
                // and Y from 50 down to 48 gives 3 x 3 = 9.
                int tileCount = 0;
                for (int X = westX; X <= abb.NorthEast.TileMeta.Id.X; X++)
                    for (int Y = northY; Y >= abb.SouthWest.TileMeta.Id.Y; Y--)
                        tileCount++;
                int i = 0;

                for (int X = westX; X <= abb.NorthEast.TileMeta.Id.X; X++)
                {
                    for (int Y = northY; Y >= abb.SouthWest.TileMeta.Id.Y; Y--)
                    {
                        // Time to start working.
                        TileId tid = abb.NorthWest.TileMeta.Id;
                        tid.X = X;
                        tid.Y = Y;
                        // Tile size in metres comes from the tile's own scale, and the box below
                        // uses it.
                        MetersPerPixel = 1 << ((int)tid.Scale - 10);

                        // The TID key is scene, column and row separated by spaces; it is the
                        // duplicate-check key and is stored in the nchar(15) column.
                        string TID = tid.Scene + " " + tid.X + " " + tid.Y;
                        // Pumps the window message queue so a stop request made through the UI can
                        // set the flag before the next tile; the break only leaves the row loop,
                        // and the check after it leaves the column loop.
                        Application.DoEvents();
                        if (this.StopDownloadFlag) break;

                        long storedCount = 0;

                        cmd = tc.CreateCommand();

                        try
                        {
                            cmd.CommandText = "select COUNT(*) from " + GISTable + " where TID = ?";
                            DbParameter tidParam = cmd.CreateParameter();
                            tidParam.Value = TID;
                            cmd.Parameters.Add(tidParam);
                            // The cast expects the provider to return COUNT(*) as a 64-bit
                            // integer.
                            storedCount = (Int64)cmd.ExecuteScalar();
                        }
                        finally
                        {
                            if (cmd != null)
                                cmd.Dispose();
                        }

                        // check to see if this file is already in the DB
                        TileMeta tileMeta = ts.GetTileMetaFromTileId(tid);
                        // Tiles already stored under this TID, or missing on the server, only
                        // advance the progress counter and are not fetched.
                        if (storedCount > 0 || !tileMeta.TileExists)
                        {
                            DPEA.NumberOfTiles = tileCount;
                            // CurrentTile takes the count before the increment and the percentage
                            // the count after it: the first of 20 tiles reports tile 0 at 5
                            // percent.
                            DPEA.CurrentTile = i++;
                            DPEA.PercentOfTilesDone = (int)(((double)i / (double)tileCount) * 100.0);
                            try
                            {
                                // Errors thrown by progress handlers here are swallowed so a
                                // skipped tile never stops the layer.
                                DownloadProgress(this, DPEA);
                            }
                            catch { }
                            continue;
                        }
                        byte[] tileBuffer = null;
                        int attempts = 0;
                        // Same retry rule as the initial check: sleeps of 100 ms and 200 ms, then
                        // a third failure rethrows and ends the whole download. The loop only
                        // exits through break or throw, so tileBuffer is set afterwards.
                        do
                        {
                            try
                            {
                                tileBuffer = GetTileFromStream(tid);
                                break;
                            }
                            catch (Exception)
                            {
                                // If this isn't our last attempt - sleep for awhile, and stay in the loop.
                                attempts++;
                                if (attempts >= 3)
                                    throw;
                                System.Threading.Thread.Sleep(100 * attempts);
                                continue;
                            }
                        } while (attempts < 3);

                        DbCommand cmd2 = tc.CreateCommand();
                        try
                        {
                            try
                            {
                                // Adds the new tile to a database table.  
                                cmd2.CommandText = "INSERT INTO " + GISTable + " (XMIN, YMIN, XMAX, YMAX, WKB_GEOMETRY, TID, UTMZONE) VALUES (?,?,?,?,?,?,?)";
                                DbParameter p = cmd2.CreateParameter();
                                p.ParameterName = "@XMIN";
                                p.DbType = DbType.Double;
                                cmd2.Parameters.Add(p);
                                p = cmd2.CreateParameter();
                                p.ParameterName = "@YMIN";
                                p.DbType = DbType.Double;
                                cmd2.Parameters.Add(p);
                                p = cmd2.CreateParameter();
                                p.ParameterName = "@XMAX";
                                p.DbType = DbType.Double;
                                cmd2.Parameters.Add(p);
                                p = cmd2.CreateParameter();
                                p.ParameterName = "@YMAX";
                                p.DbType = DbType.Double;
                                cmd2.Parameters.Add(p);
                                p = cmd2.CreateParameter();
                                p.ParameterName = "@WKB_GEOMETRY";
                                p.DbType = DbType.Binary;
                                cmd2.Parameters.Add(p);
                                p = cmd2.CreateParameter();
                                p.ParameterName = "@TID";
                                p.DbType = DbType.AnsiString;
                                p.Size = 15;
                                cmd2.Parameters.Add(p);
                                p = cmd2.CreateParameter();
                                p.ParameterName = "@UTMZONE";
                                // This first value is replaced by the tile's scene number before
                                // the insert runs.
                                p.Value = UTMZone;
                                cmd2.Parameters.Add(p);
                            }
                            catch (Exception ex)
                            {
                                Logger.E(this.GetType(), "Preparing Insertion Query", ex);
                            }

                            UtmPt LowerLeftMapCoords = new UtmPt();
                            // Each tile covers 200 pixels per side, so at 4 m per pixel tile X
                            // 1500 spans 1500 * 800 = 1,200,000 to 1,200,800 metres.
                            LowerLeftMapCoords.X = tid.X * 200 * (int)(MetersPerPixel);
                            LowerLeftMapCoords.Y = tid.Y * 200 * (int)(MetersPerPixel);
                            UtmPt UpperRightMapCoords = new UtmPt();
                            UpperRightMapCoords.X = (tid.X + 1) * 200 * (int)(MetersPerPixel);
                            UpperRightMapCoords.Y = (tid.Y + 1) * 200 * (int)(MetersPerPixel);
                            cmd2.Parameters["@TID"].Value = TID;
                            cmd2.Parameters["@WKB_GEOMETRY"].Value = tileBuffer;
                            cmd2.Parameters["@WKB_GEOMETRY"].Size = tileBuffer.Length;
                            cmd2.Parameters["@XMIN"].Value = LowerLeftMapCoords.X;
                            cmd2.Parameters["@YMIN"].Value = LowerLeftMapCoords.Y;
                            cmd2.Parameters["@XMAX"].Value = UpperRightMapCoords.X;
                            cmd2.Parameters["@YMAX"].Value = UpperRightMapCoords.Y;
                            cmd2.Parameters["@UTMZONE"].Value = tid.Scene;
                            try
                            {
                                // A failed insert is logged and shown in a message box, then the
                                // loop goes on to the next tile.
                                cmd2.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                Logger.E(this.GetType(), "Inserting Tile", ex);
                                MessageBox.Show(ex.Message);
                            }
                        }
                        finally
                        {
                            if (cmd2 != null)
                                cmd2.Dispose();
                        }
                        // i counts every tile handled so far, skipped ones included, so a forced
                        // collection runs before the first stored tile and whenever the count
                        // reaches a multiple of 10.
                        if ((i % 10) == 0)
                            System.GC.Collect();

                        DPEA.NumberOfTiles = tileCount;
                        DPEA.CurrentTile = i++;
                        DPEA.PercentOfTilesDone = (int)(((double)i / (double)tileCount) * 100.0);
                        try
                        {
                            DownloadProgress(this, DPEA);
                        }
                        catch (Exception ex)
                        {
                            Logger.E(this.GetType(), "Download Progress Update", ex);
                        }
                    }
                    if (this.StopDownloadFlag) break;
                }
            }
        }

        // Creates Comprehensive Spatial Metadata for OpenGIS Conformance
        public void CreateOpenGISSchema(string LocalPocketTerraConnectionString)
        {
            string strSQL;

            strSQL = "CREATE TABLE SPATIAL_REF_SYS(SRID INTEGER NOT NULL PRIMARY KEY,AUTH_NAME NTEXT,AUTH_SRID INTEGER,SRTEXT NTEXT,PROJ4TEXT NTEXT)";
            using (DbConnection tc = DBConnect.Instance.CreateConnection())
            using (DbCommand cmd = tc.CreateCommand())
            {
                try
                {
                    cmd.CommandText = strSQL;
                    cmd.ExecuteNonQuery();

                    // Create SPATIAL_REF_SYS entries for all UTM Zones in the USA (10-19)
                    // This could be extended for the entire world
                    for (int i = 10; i <= 19; i++)
                    {
                        String ZoneStr = Convert.ToString(i, 10); // string format of zone #
                        // The central meridian is the middle of the zone's six-degree band: zone
                        // 10 gives -123 and zone 19 gives -69.
                        double Cent = ((i * 6) - 183); // Central Meridian, west of Greenwich...
                        String CentralMeridianStr = Convert.ToString(Cent);
                        // SRID and authority code are both "326" followed by the zone digits, for
                        // example 32610, matching the SRID the layer download computes as 32600
                        // plus the zone.
                        String strSQL2 = "INSERT INTO spatial_ref_sys (srid, auth_name, auth_srid, srtext, proj4text)"
                            + "VALUES ("
                            + "326" + ZoneStr + ",'EPSG'," + "326" + ZoneStr + ",'PROJCS[\""
                            + "WGS_1984_UTM_Zone_" + ZoneStr + "N\","
                            + "GEOGCS[\"GCS_WGS_1984\",DATUM[\"D_WGS_1984\",SPHEROID[\"WGS_1984\",6378137,298.257223563]],"
                            + "PRIMEM[\"Greenwich\",0],"
                            + "UNIT[\"Degree\",0.017453292519943295]],"
                            + "PROJECTION[\"Transverse_Mercator\"],"
                            + "PARAMETER[\"False_Easting\",500000],"
                            + "PARAMETER[\"False_Northing\",0],"
                            + "PARAMETER[\"Central_Meridian\"," + CentralMeridianStr + "],"
                            + "PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0],"
                            + "UNIT[\"Meter\",1]]', '"
                            + "+proj=utm +zone=" + ZoneStr
                            + " +ellps=WGS84 +datum=WGS84 +units=m')";
                        cmd.CommandText = strSQL2;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    Logger.E(this.GetType(), "Inserting Spatial Reference system", ex);
                }
                strSQL = "CREATE TABLE GEOMETRY_COLUMNS (";
                strSQL += "F_TABLE_CATALOG NVARCHAR(255) NOT NULL,";
                strSQL += "F_TABLE_SCHEMA NVARCHAR(255) NOT NULL,";
                strSQL += "F_TABLE_NAME NVARCHAR(255) NOT NULL,";
                strSQL += "F_GEOMETRY_COLUMN NVARCHAR(255) NOT NULL,";
                strSQL += "G_TABLE_CATALOG NVARCHAR(255) NOT NULL,";
                strSQL += "G_TABLE_SCHEMA NVARCHAR(255) NOT NULL,";
                strSQL += "G_TABLE_NAME NVARCHAR(255) NOT NULL,";
                strSQL += "STORAGE_TYPE INTEGER,";
                strSQL += "GEOMETRY_TYPE INTEGER,";
                strSQL += "COORD_DIMENSION INTEGER,";
                strSQL += "MAX_PPR INTEGER,";
                // SRID references SPATIAL_REF_SYS, so that table is created first in this method.
                strSQL += "SRID INTEGER REFERENCES SPATIAL_REF_SYS(SRID),";
                // The key is catalog, schema, table and geometry column, which allows one row per
                // layer table; the layer download deletes that row before recreating it.
                strSQL += "CONSTRAINT GC_PK PRIMARY KEY";
                strSQL += "(F_TABLE_CATALOG, F_TABLE_SCHEMA, F_TABLE_NAME, F_GEOMETRY_COLUMN)";
                strSQL += ")";

                try
                {
                    cmd.CommandText = strSQL;
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Logger.E(this.GetType(), "Create Geometry table", ex);
                }
            }
        }

        /// <summary>
        /// Fetches one tile image by theme, scale number, column, row and scene, reads the whole
        /// response into memory, and returns its bytes. Errors propagate to the retry loop in the
        /// layer download.
        /// </summary>
        private byte[] GetTileFromStream(TileId tid)
        {
            string url = "http://www.terraserver-usa.com/tile.ashx?t={0}&s={1}&x={2}&y={3}&z={4}";
            string u = string.Format(url, tid.Theme, (int)tid.Scale, tid.X, tid.Y, tid.Scene);
            System.Net.WebRequest req = System.Net.WebRequest.Create(u);
            System.Net.HttpWebResponse res = null;
            try
            {
                res = (System.Net.HttpWebResponse)req.GetResponse();
                System.IO.MemoryStream bArray = new System.IO.MemoryStream();
                System.IO.Stream sm = res.GetResponseStream();
                sm.CopyTo(bArray);
                sm.Close();
                // A body shorter than the declared Content-Length throws, so the caller's retry
                // loop fetches the tile again; when the length is unknown, ContentLength is -1 and
                // this check never fires.
                if (bArray.Length < res.ContentLength)
                    throw new System.IO.EndOfStreamException(u);
                return bArray.ToArray();
            }
            finally
            {
                if (res != null)
                    res.Close();
            }
        }

        public enum PocketTerraUnits
        {
            Miles,
            Kilometers,
            Feet,
            Meters
        }
        public enum PocketTerraDownloadChoices
        {
            AerialPhotosOnly,
            TopoMapsOnly,
            AerialPhotosAndTopoMaps
        }
        /// <summary>
        /// Only sets the flag; the running download sees it at the next layer start or the next
        /// tile, once the current tile has finished.
        /// </summary>
        public void StopDownload()
        {
            StopDownloadFlag = true;
        }
    }
}
