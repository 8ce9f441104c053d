/*
 * Binds a map control to a database file of places, waypoints and tracks, and answers the map's
 * data questions from it. The constructor reads the last used file path from the current user's
 * registry settings and opens it. OpenDataBase and NewDataBase both follow the same order: save
 * the outgoing map's view settings, ensure the tables exist, stack the map layers, record the file
 * in the registry and restore that file's settings. The layer toggle properties look layers up by
 * name, so they work only after a successful open has added them. All queries, deletions and the
 * GPX and LOC imports go through the shared DBConnect instance, whose file name decides which
 * database every new connection uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.IO;
using GeoFramework;
using TelbeVo.PocketTerra;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator.NControl;

namespace CSPocketTerra
{
	/// <summary>
	/// Holds no connection of its own. Each query opens one from DBConnect.Instance, which carries
	/// the current file name, so switching files means setting that name and rebuilding the layers.
	/// </summary>
	public class MapDatabase
	{
		/// <summary>
		/// Every layer is added to this control. It is disabled at construction and enabled only
		/// when an open or create runs through.
		/// </summary>
		private TelbeVo.PocketTerra.PocketTerraControl pocketTerraControl1;
		private System.Windows.Forms.ImageList PlaceSymbols;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ImageList Compass;
		private System.Windows.Forms.ImageList WaypointSymbols;

		/// <summary>
		/// TracksChanged replaces this with a fresh Tracker read from the active track, so
		/// ActiveTrack returns whichever instance was built last.
		/// </summary>
		private Tracker _track = new Tracker();
		/// <summary>
		/// One instance for the object's whole life. It is cleared on each open and re-added to the
		/// layer stack by AddUserLayers, and FeatureQuery adds marked positions to it.
		/// </summary>
		protected SelectionLayer sLayer = new SelectionLayer();

		/// <summary>
		/// True only after an open or create reaches the end of its try block. SaveOptions checks
		/// it, so settings are written only for a file whose layers were built.
		/// </summary>
		private bool bOk;
		/// <summary>
		/// Set when CheckForTables finds or creates the Places table, and by GetPlacesData. It
		/// decides the Places layer's visibility and whether FeatureQuery falls back to places.
		/// </summary>
		private bool m_bHasPlaces;


		/// <summary>
		/// Cut-over point for FormatDistance. 0.16 statute miles is 844.8 feet, so distances up to
		/// that are shown in feet and longer ones in miles.
		/// </summary>
		GeoFramework.Distance threshDistance = new GeoFramework.Distance(0.16, DistanceUnit.StatuteMiles);

		/// <summary>
		/// The order matters here. bOk must be false and the control disabled before
		/// FindInitDatabase runs, because OpenDataBase first calls SaveOptions, which does nothing
		/// while bOk is false. A missing file also leaves bOk as it was.
		/// </summary>
		public MapDatabase(TelbeVo.PocketTerra.PocketTerraControl mapControl, BCNavMain bcm)
		{
			// Create the "canvas"
			pocketTerraControl1 = mapControl;
			PlaceSymbols = bcm.PlaceSymbols;
			imageList1 = bcm.imageList1;
			Compass  = bcm.Compass;
			WaypointSymbols = bcm.WaypointSymbols;

			// Attempt to initialize the map
			bOk = false;
			pocketTerraControl1.Enabled = false;
			
			FindInitDatabase();

		}

		public bool OK
		{
			get { return bOk; }
		}

		public string DataSourceString
		{
			get
			{
				return DBConnect.Instance.DataSourceString;
			}
		}
		public Tracker ActiveTrack
		{
			get
			{
				return _track;
			}
		}

		public string DatabaseFileName 
		{
			get 
			{ 
				return DBConnect.Instance.DatabaseFileName; 
			}
		}

		public bool HasPlaces
		{
			get { return m_bHasPlaces; }
		}


		#region Database Open Close

		/// <summary>
		/// Reads the last used path from the DataBase value; CreateSubKey opens the key, or creates
		/// it if absent. Registry errors are swallowed so startup continues with no database. An
		/// empty or absent value opens nothing, and a failed open removes the stored value so the
		/// next start does not retry that file.
		/// </summary>
		private void FindInitDatabase()
		{
			Microsoft.Win32.RegistryKey key = null;
			string inifile = "";
			try
			{
				key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\CaldaTec\\BackCountryNavigator\\Settings2X");
				if (key != null)
				{
					inifile = (string)key.GetValue("DataBase", "");
					key.Close();
				}

			}
			catch {}

			if (inifile == "")
				return;

			OpenDataBase(inifile);
			if (!bOk)
				ClearInitDatabase();
		}

		/// <summary>
		/// Runs after each successful open or create, so FindInitDatabase reopens this file next
		/// time. Registry errors are not caught here; they reach the caller's catch, which then
		/// marks the open as failed.
		/// </summary>
		private void WriteInitDatabase()
		{
			Microsoft.Win32.RegistryKey key = null;

			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\CaldaTec\\BackCountryNavigator\\Settings2X");
			if (key != null)
			{
                key.SetValue("DataBase", DatabaseFileName);
				key.Close();
			}
		}

		/// <summary>
		/// DeleteValue throws if the value is absent. On the FindInitDatabase path it was just read
		/// as non-empty, so it exists.
		/// </summary>
		private void ClearInitDatabase()
		{
			Microsoft.Win32.RegistryKey key = null;

			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\CaldaTec\\BackCountryNavigator\\Settings2X");
			if (key != null)
			{
				key.DeleteValue("DataBase");
				key.Close();
			}
		}


		// OpenDatabase -- open the SQl File for this object - performing any houskeeping
		public bool OpenDataBase(string database)
		{
			// save options before we switch
			SaveOptions();

			// SaveOptions above stores the outgoing map's settings under the old file name before
			// DatabaseFileName changes. If the file does not exist, the whole block is skipped:
			// nothing is switched, and bOk keeps its previous value.
			try
			{
 				if (System.IO.File.Exists(database))
				{
					// Setting the name on the shared DBConnect switches every later connection to
					// this file. CheckForTables must follow before the layers are added, because
					// the layers read those tables.
					DBConnect.Instance.DatabaseFileName = database;
					CheckForTables();
					AddUserLayers();
					bOk = true;
					pocketTerraControl1.Enabled =true;
					WriteInitDatabase();
					// Selected positions belong to the previous map, so they are dropped.
					sLayer.Clear();

				}
			}
			catch (Exception e)
			{
				// Any failure in the sequence marks the database unusable and disables the map,
				// even if bOk was set true a line earlier. This includes the rethrow from
				// CheckForTables and a registry error from WriteInitDatabase.
				Logger.E(this.GetType(), "Opening DataBase", e);
				bOk = false;
				pocketTerraControl1.Enabled =false;
				MessageBox.Show("Error opening file :" + DatabaseFileName + ". " + e.Message, "Error Opening Datafile");
			}

			// load the appropriate options and settings from the map 
			if (bOk)
				RestoreOptions();

			// Notify the GPS manager of change as it uses the database to record track details.
            TrackFactory.Instance.OnDatabaseChanged();
			return bOk;
		}



		// NewDataBase -- close (if needed) and creates a new database file to use in this control
		public bool NewDataBase(string database)
		{
			// save options before we switch
			SaveOptions();

			// Disconnects before deleting, so the current file is not held open. An existing file
			// at the path is deleted and replaced. If it still exists after Delete, the user is
			// told and false is returned before any schema or layers are built.
			try
			{
				DBConnect.Instance.Disconnect();
				DBConnect.Instance.DatabaseFileName = database;
				string filename = DatabaseFileName;
				if (System.IO.File.Exists(filename))
				{
					System.IO.File.Delete(filename);
				}
				if (!System.IO.File.Exists(filename))
				{
					DBConnect.CreateDatabase(filename);
				}
				else
				{
					bOk = false;
					MessageBox.Show(database, "File Exists - unable to delete");
					return bOk;
				}
				// The GIS schema from PocketTerraDownload goes in first, then CheckForTables adds
				// the application tables. ZonesFilled is written as Yes, the same marker
				// FillInUtmZone writes when it finishes.
				PocketTerraDownload gis = new PocketTerraDownload();
				gis.CreateOpenGISSchema(DataSourceString);
				CheckForTables();
				SetDBProperty("ZonesFilled", "Yes");

				AddUserLayers();
				bOk = true;
				pocketTerraControl1.Enabled = true;
				WriteInitDatabase();
				sLayer.Clear();
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(),"Setting up new Data File " + DatabaseFileName, e);
				bOk = false;
				pocketTerraControl1.Enabled = false;
				MessageBox.Show("Error creating file :" + DatabaseFileName + ". " + e.Message, "Error Opening Datafile");
			}

			// Notify the GPS manager of change as it uses the database to record track details.
            TrackFactory.Instance.OnDatabaseChanged();

			return bOk;
		}

		/// <summary>
		/// Backfills UTMZONE in every table whose name starts with RAS_, then records ZonesFilled
		/// as Yes. For each table it ensures an index on UTMZONE and reads the GID and TID of rows
		/// with no zone into two index-aligned lists. Only after that reader closes does it run the
		/// updates, one per row, on the same connection.
		/// </summary>
		private void FillInUtmZone()
		{
			// Fill this in in batch, much faster.
			MessageBox.Show("Please wait while data format is updated for greater performance. This may take a few minutes.", "Data Update", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

			using (DbConnection conn = DBConnect.Instance.CreateConnection())
			{
				// Load all missing UTM zones into memory, then update them all at once.
				using (DbCommand cmd = conn.CreateCommand())
				{
					List<string> rasTables = DBConnect.Instance.TablesStartingWith("RAS_");
					foreach (string tableName in rasTables)
					{
						cmd.CommandText = "CREATE INDEX IF NOT EXISTS [IDX_" + tableName + "_UTMZONE] ON [" + tableName + "](\r\n[UTMZONE]  ASC )";
						cmd.ExecuteNonQuery();
						cmd.CommandText = "SELECT GID, TID FROM " + tableName + " WHERE UTMZONE IS NULL";
						List<long> gids = new List<long>();
						List<int> utmzones = new List<int>();
						using (DbDataReader r = cmd.ExecuteReader())
						{
							while (r.Read())
							{
								// The zone is the first space-separated token of TID, so a TID of
								// "12 345" gives zone 12. A TID that does not start with an
								// integer makes Convert.ToInt32 throw, and nothing in this method
								// catches it.
								string TID = (string)r["TID"];
								string[] parts = TID.Split(' ');
								Int32 newzone = Convert.ToInt32(parts[0]);
								long gid = (long)r["GID"];
								gids.Add(gid);
								utmzones.Add(newzone);
							}
						}
						// Prepared once, with an Int32 zone parameter and an Int64 GID parameter
						// in the order of the ? placeholders. It is reused for each row by
						// resetting the two values.
						using(DbCommand updateCmd = conn.CreateCommand())
						{
							updateCmd.CommandText = "UPDATE " + tableName + " SET UTMZONE=? WHERE GID =?";

							DbParameter dbp = updateCmd.CreateParameter();
							dbp.DbType = System.Data.DbType.Int32;
							updateCmd.Parameters.Add(dbp);
							dbp = updateCmd.CreateParameter();
							dbp.DbType = System.Data.DbType.Int64;
							updateCmd.Parameters.Add(dbp);
							for (int i = 0; i < gids.Count; ++i)
							{
								updateCmd.Parameters[0].Value = utmzones[i];
								updateCmd.Parameters[1].Value = gids[i];
								updateCmd.ExecuteNonQuery();
							}
						}
					}

				}
			}
			SetDBProperty("ZonesFilled", "Yes");
		}

		/// <summary>
		/// Upserts a name/value pair. Name is the primary key of Properties, so INSERT OR REPLACE
		/// overwrites an existing entry instead of failing on the duplicate. The Properties table
		/// comes from CheckForTables.
		/// </summary>
		private void SetDBProperty(string name, string value)
		{
			using (DbConnection conn = DBConnect.Instance.CreateConnection())
			{
				using (DbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "INSERT OR REPLACE INTO Properties (Name,Value) VALUES (?,?)";
					DbParameter dbp = cmd.CreateParameter();
					dbp.DbType = System.Data.DbType.String;
					dbp.Value = name;
					cmd.Parameters.Add(dbp);
					dbp = cmd.CreateParameter();
					dbp.DbType = System.Data.DbType.String;
					dbp.Value = value;
					cmd.Parameters.Add(dbp);
					cmd.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Returns the stored value, or an empty string when no row matches, since ExecuteScalar
		/// then returns null. The default-view methods treat that empty string as "not set".
		/// </summary>
		private string GetDBProperty(string name)
		{
			using (DbConnection conn = DBConnect.Instance.CreateConnection())
			{
				using (DbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = "SELECT Value FROM Properties WHERE Name=?";
					DbParameter dbp = cmd.CreateParameter();
					dbp.DbType = System.Data.DbType.String;
					dbp.Value = name;
					cmd.Parameters.Add(dbp);
					Object returnValue = cmd.ExecuteScalar();
					if(returnValue != null)
						return(string)returnValue;
				}
			}
			return(string.Empty);
		}



		/// <summary>
		/// Brings any opened file up to the schema this class queries. Places, WayPoints,
		/// Properties, Paths and TrackPoints are each created only when CountTables reports none.
		/// The TrackPoints indexes use IF NOT EXISTS, so they are ensured on every open. Errors are
		/// logged and rethrown so the caller's catch marks the open as failed.
		/// </summary>
		private void CheckForTables()
		{
			try
			{
				using(DbConnection conn = DBConnect.Instance.CreateConnection())
				{
					// Does database have points and text attributes we need for waypoints?
					long hasTable = DBConnect.Instance.CountTables("Places");
					// An existing Places table counts as places being present; its row count is
					// not checked.
					if (hasTable >= 1)
					{
						m_bHasPlaces = true;
					}
					else
					{
						// Add Points table - this is just one way to do it.

						using (DbCommand cmd1 = conn.CreateCommand())
						{
							cmd1.CommandText = "CREATE TABLE Places(PlaceID INTEGER PRIMARY KEY, NM NVARCHAR(255),"
								+ "TF NVARCHAR(100),EL FLOAT,Y1 FLOAT,X1 FLOAT,X2 FLOAT,Y2 FLOAT,State NVARCHAR(5)," 
								+ "County NVARCHAR(255),StateFips NVARCHAR(2),CountyFips NVARCHAR(2),Population INTEGER,"
								+ "QuadName NVARCHAR(255),Comment NTEXT)";

							cmd1.ExecuteNonQuery();
						}
						using (DbCommand cmd2 = conn.CreateCommand())
						{
							// Indexes the Y1 and X1 columns that the bounding-box filter in
							// FeatureQuery tests.
							cmd2.CommandText = "CREATE INDEX places_x1y1 ON Places (Y1 DESC, X1 DESC)";
							cmd2.ExecuteNonQuery();
						}
						m_bHasPlaces = true;
					}
					{
						// Add WayPoints table - this is just one way to do it.
						long hasTableWayPoints = DBConnect.Instance.CountTables("WayPoints");
						// The column names here are the ones the imports, the waypoint layer and
						// the queries below address by name. PointID autoincrements, so imported
						// rows get new IDs.
						if (hasTableWayPoints < 1)
						{
							using (DbCommand cmd = conn.CreateCommand())
							{
								cmd.CommandText = "CREATE TABLE WayPoints(" +
									"PointID INTEGER PRIMARY KEY AUTOINCREMENT, " +
									"Latitude float, Longitude float, Elevation float," +
									"LinkName NVARCHAR(255), LinkUrl NVARCHAR(255)," +
									"HasGeocache BOOLEAN,WayPointType NVARCHAR(255), " +
									"Comment NTEXT, Name NVARCHAR(255),Description NTEXT," +
									"SymbolName NVARCHAR(255),CacheName NVARCHAR(255)," +
									"IsHtmlShortDescription BOOLEAN,ShortDescription NTEXT, " +
									"IsHtmlLongDescription BOOLEAN, LongDescription NTEXT," +
									"EncodedHint NTEXT,CacheType NVARCHAR(255))";
									cmd.ExecuteNonQuery();
							}
							// Add Index - this is just one way to do it.
							using (DbCommand cmd = conn.CreateCommand())
							{
								cmd.CommandText = "CREATE INDEX waypoints_x1y1 ON WayPoints (Latitude DESC, Longitude DESC)";
								cmd.ExecuteNonQuery();
							}
						}

						// Create properties table
						long hasPropertiesTable = DBConnect.Instance.CountTables("Properties");
						if (hasPropertiesTable < 1)
						{
							using (DbCommand cmd = conn.CreateCommand())
							{
								cmd.CommandText = "CREATE TABLE Properties(Name NVarChar(255) PRIMARY KEY, Value NVarChar(255))";
								cmd.ExecuteNonQuery();
							}
						}
						// Create Tracks tables

						// Tracks use a single root ("Paths") and all actual data points are contained in the TrackPoints
						// table referencing the path. A track point may also reference a waypoint through its WayPointID column.

						long hasTableTracks = DBConnect.Instance.CountTables("Paths");
						// Paths and TrackPoints are checked separately, so a file holding only one
						// of them gets the other added.
						if (hasTableTracks < 1)
						{
							using (DbCommand cmd = conn.CreateCommand())
							{
								cmd.CommandText = "CREATE TABLE Paths" +
									" (PathID INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL" + ",name NVARCHAR(255)  NULL"
									+ ",PathType NVARCHAR(20)  NOT NULL" + ",cmt NTEXT  NULL" + ", desc NTEXT  NULL" + ",src NVARCHAR(255)  NULL"
									+ ",ptype NVARCHAR(255)  NULL" + ",link NVARCHAR(255)  NULL" + ",linktext NTEXT  NULL" + ",linktype NVARCHAR(255)  NULL"
									+ ",color INTEGER DEFAULT '255' NOT NULL" + ",active INTEGER DEFAULT '1' NOT NULL" + ",Points NTEXT NULL)";

								cmd.ExecuteNonQuery();
							}
						}

						long hasTableTrackPoints = DBConnect.Instance.CountTables("TrackPoints");
						if (hasTableTrackPoints < 1)
						{
							using (DbCommand cmd = conn.CreateCommand())
							{
								// ttime defaults to CURRENT_TIMESTAMP, so a point inserted without
								// a time gets the insert time.
								cmd.CommandText = "CREATE TABLE [TrackPoints] (\r\n" +
									"[TrackPointID] INTEGER  PRIMARY KEY AUTOINCREMENT NOT NULL,\r\n" +
									"[PathID] INTEGER  NOT NULL,\r\n" +
									"[PredecessorID] INTEGER  NULL,\r\n" +
									"[lon] FLOAT  NOT NULL,\r\n" +
									"[lat] FLOAT  NOT NULL,\r\n" +
									"[ele] FLOAT  NULL,\r\n" +
									"[ttime] TIMESTAMP DEFAULT CURRENT_TIMESTAMP NULL,\r\n" +
									"[fixtype] NVARCHAR(20)  NULL,\r\n" +
									"[WayPointID] INTEGER  NULL\r\n" +
									")";

								cmd.ExecuteNonQuery();
							}
						}

						// Index the track point columns used for lookups.
						using (DbCommand cmd = conn.CreateCommand())
						{
							// With IF NOT EXISTS these three statements are safe to repeat, and
							// they add the indexes to an existing TrackPoints table that lacks
							// them.
							cmd.CommandText = "CREATE INDEX IF NOT EXISTS [IDX_TRACKPOINTS_LON_LAT] ON [TrackPoints](\r\n" +
								"[lon]  ASC,\r\n" +
								"[lat]  ASC\r\n" +
								");";
							cmd.ExecuteNonQuery();

						}

						using (DbCommand cmd = conn.CreateCommand())
						{
							cmd.CommandText = "CREATE INDEX IF NOT EXISTS [IDX_TRACKPOINTS_PREDECESSOR] ON [TrackPoints](\r\n" +
								"[PredecessorID]  ASC\r\n" +
								");";
							cmd.ExecuteNonQuery();

						}
						using (DbCommand cmd = conn.CreateCommand())
						{
							cmd.CommandText = "CREATE INDEX IF NOT EXISTS [IDX_TRACKPOINTS_PATHID] ON [TrackPoints](\r\n" +
								"[PathID]  ASC\r\n" +
								");";
							cmd.ExecuteNonQuery();

						}
					}
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(),"CheckForTables " + DataSourceString, e);
				throw;
			}

		}

		/// <summary>
		/// Notifies the track factory, then adds two layers on top of the current stack. One shows
		/// stored tracks and refreshes itself; the other follows the active track and is redrawn as
		/// the map moves. The Tracker is rebuilt each time, so an earlier ActiveTrack reference
		/// keeps the old points.
		/// </summary>
		public void TracksChanged()
		{
			TrackFactory.Instance.OnDatabaseChanged();

			// Add the tracks. These guys update themselves whenever they change:
			TrackLayer visible = new VisibleTracksLayer("trail");
			visible.Visible = true;
			visible.Name = "Trails";
			visible.MovingLayer = false;	// We update automatically
			pocketTerraControl1.Layers.Add(visible);

			// We read all the points out of the database
			_track = new Tracker();
            _track.ReadFromActiveTrack();

			TrackLayer track = new TrackLayer(_track);
			track.MovingLayer = true;
			track.Visible = true;
			track.Name = "Track";
			pocketTerraControl1.Layers.Add(track);

		}

		/// <summary>
		/// Fixes the drawing order from the bottom up: Topo, Aerial, tracks, places, waypoints,
		/// then selection marks on top of all points. The names given here are the keys the
		/// visibility properties and LabelBackColorChanged look up.
		/// </summary>
		private void AddUserLayers()
		{
			// Topo first, then everything else added on top.
			pocketTerraControl1.Layers.Add(new TopoLayer("Topo"));

			pocketTerraControl1.Layers.Add(new AerialLayer("Aerial"));


			TracksChanged();

			
			AddPlaceLayer();
			AddWaypointLayers();

			// Finally this user selection stuff drawn on top of the points to show their selected status
			sLayer.Name = "Selection";
			sLayer.Visible = true;
			sLayer.MovingLayer = true;
			pocketTerraControl1.Layers.Add(sLayer);

		}
		public SelectionLayer SelectLayer
		{	

			get { return sLayer; }
		}
		/// <summary>
		/// Places are drawn from the Places table, with X1 as longitude and Y1 as latitude, and
		/// each symbol is chosen by the TF value. The final Visible assignment overrides the
		/// earlier true, so the layer shows only when places are present.
		/// </summary>
		private void AddPlaceLayer()
		{
			PointLayer player  = new TelbeVo.PocketTerra.PointLayer();
			LayerCollection layers = pocketTerraControl1.Layers;

			// Place layer
			player.ConnectionString   = DataSourceString;
			player.Name               = "Places";
			player.Visible            = true;
			player.GISTable          = "Places";
			player.ProjectFromLatLong = true;
			player.EnableGeoQuery     = true;
			player.PointXCoordField   = "X1";
			player.PointYCoordField   = "Y1";
			player.UniqueIDField      = "PlaceID";
			player.SymbolLinkField    = "TF";

			player.Symbols = NamedSymbolResolver.GetInstance().SymbolList;
			player.Visible = m_bHasPlaces;
			layers.Add(player);
		}


		/// <summary>
		/// Waypoints use the Longitude and Latitude columns with PointID as key. Symbols are picked
		/// by WayPointType and labels come from Name. The display scale range is limited to 0
		/// through 15000.
		/// </summary>
		private void AddWaypointLayers()
		{
			PointLayer ptlayer  = new TelbeVo.PocketTerra.PointLayer();
			LayerCollection layers = pocketTerraControl1.Layers;

			// Waypoint layer
			ptlayer.ConnectionString   = DataSourceString;
			ptlayer.GISTable          = "Waypoints";
			ptlayer.Name               = "Waypoints";
			ptlayer.Visible            = true;
			ptlayer.EnableGeoQuery     = true;
			ptlayer.ProjectFromLatLong = true;
			ptlayer.DisplayMinimumScale = 0;
			ptlayer.DisplayMaximumScale = 15000;
			ptlayer.PointXCoordField   = "Longitude";
			ptlayer.PointYCoordField   = "Latitude";
			ptlayer.UniqueIDField      = "PointID";
			ptlayer.SymbolLinkField = "WayPointType";
			ptlayer.MovingLayer = false;
			ptlayer.LabelField = "Name";
			ptlayer.LabelBackColor = Formatter.LabelBackColor;

			ptlayer.Symbols = NamedSymbolResolver.GetInstance().SymbolList;

			layers.Add(ptlayer);
			
		}


		/// <summary>
		/// Stores the layer toggles, map center and scale under a key from
		/// DatabaseFileName.GetHashCode(), so each file keeps its own view. It runs only while bOk
		/// is true, because the properties it reads need the layers an open adds. Errors are logged
		/// and ignored.
		/// </summary>
		public void SaveOptions()
		{
			try
			{
				if(bOk)
				{
					int setId = DatabaseFileName.GetHashCode();

					Settings.SaveMapSetting(setId,"Topo",Topo.ToString());
					Settings.SaveMapSetting(setId,"Aero",Aero.ToString());
					Settings.SaveMapSetting(setId,"Places",Places.ToString());
					Settings.SaveMapSetting(setId,"PlacesLabels",PlacesLabels.ToString());
					Settings.SaveMapSetting(setId,"Waypoints",WayPoints.ToString());
					Settings.SaveMapSetting(setId,"WayPointLabels",WaypointsLabels.ToString());

					Settings.SaveMapSetting(setId,"CenterPosition",pocketTerraControl1.Center.ToString());
					Settings.SaveMapSetting(setId,"MapZoom",pocketTerraControl1.MapScale.ToString());
                }
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Map SaveOptions", e);
			}
		}

		/// <summary>
		/// Each setting is read back with the current layer state as its default, so a file with no
		/// saved settings keeps what the layers were built with. The scale is restored only
		/// together with a saved center. Without a saved center, the view falls back to the
		/// View.Default property stored in the file itself.
		/// </summary>
		private void RestoreOptions()
		{
			try
			{
				int setId = DatabaseFileName.GetHashCode();

				Topo = Convert.ToBoolean(Settings.RetrieveMapSetting(setId,"Topo",Topo));
				Aero = Convert.ToBoolean(Settings.RetrieveMapSetting(setId,"Aero",Aero));
				Places = Convert.ToBoolean(Settings.RetrieveMapSetting(setId,"Places",Places));
				PlacesLabels = Convert.ToBoolean(Settings.RetrieveMapSetting(setId,"PlacesLabels",PlacesLabels));
				WayPoints = Convert.ToBoolean(Settings.RetrieveMapSetting(setId,"Waypoints",WayPoints));
				WaypointsLabels = Convert.ToBoolean(Settings.RetrieveMapSetting(setId,"WayPointLabels",WaypointsLabels));
				
				object defaultCenter = Settings.RetrieveMapSetting(setId,"CenterPosition",null);
				if (defaultCenter != null)
				{
					pocketTerraControl1.Center = GeoFramework.Position.Parse(defaultCenter.ToString());
					pocketTerraControl1.MapScale = Convert.ToDouble(Settings.RetrieveMapSetting(setId,"MapZoom",pocketTerraControl1.MapScale.ToString()));
				}
				else
					SetViewToDefault();
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Map RestoreOptions", e);
			}
		}
		#endregion

		#region File IO (Import/Export)
		/// <summary>
		/// Fetches places inside the visible extent, from MinPos to MaxPos, into the Places table
		/// through PlaceGrabber. Longitudes are passed as minimum then maximum, followed by
		/// latitudes. On success it shows the Places layer and marks places present; a failure is
		/// shown as a download problem and leaves m_bHasPlaces unchanged.
		/// </summary>
		public void GetPlacesData()
		{
			try
			{
				GeoFramework.Position pos_max = pocketTerraControl1.MaxPos;
				GeoFramework.Position pos_min = pocketTerraControl1.MinPos;

				using (DbConnection conn = DBConnect.Instance.CreateConnection())
				{
					PlaceGrabber.GetBoundedPlaces(conn, "Places",
						pos_min.Longitude.DecimalDegrees, pos_max.Longitude.DecimalDegrees,
						pos_min.Latitude.DecimalDegrees, pos_max.Latitude.DecimalDegrees);
				}
				Layer l = (Layer) pocketTerraControl1.Layers["Places"];
				l.Visible = true;
				m_bHasPlaces = true;

			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Downloading Places", e);
				MessageBox.Show("Server may be busy. Verify stable internet connectivity and try again.", "Places Download Failed");

			}
		}

		/// <summary>
		/// Keeps at most len characters: "abcdef" with 4 gives "abcd", and shorter strings come
		/// back whole. Used to fit the 255-character columns.
		/// </summary>
		private string Truncate(string s, int len) { return s.Substring(0, Math.Min(len,s.Length));}

		// ImportWaypoints -- generic GPS import tool that copies from a file into the waypoint table
		public void ImportGPX(string GPXFileName)
		{
			// FillSchema loads only the WayPoints columns, not the rows, and the command builder
			// gives the adapter its INSERT command. The file is then streamed: once the gpx
			// element is reached, the inner loop walks the rest of the document and turns each wpt
			// element into one row.
			try
			{
				using DbDataAdapter wpdl = DBConnect.Instance.CreateDataAdapter("Select * FROM WAYPOINTS");
				DataSet wpds = new DataSet();
				wpdl.MissingMappingAction = MissingMappingAction.Passthrough;
				DBConnect.Instance.CreateCommandBuilder(wpdl);
				wpdl.FillSchema(wpds, SchemaType.Mapped);
				DataTable dt = wpds.Tables["Table"];

				using TextReader tr = new StreamReader(GPXFileName, true);
				System.Xml.XmlTextReader xml = new System.Xml.XmlTextReader(tr);
				xml.XmlResolver = null;
				xml.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;

				System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();

				while(xml.Read())
				{
					if (xml.NodeType != System.Xml.XmlNodeType.Element)
						continue;
					switch(xml.LocalName )
					{
						case "gpx":
							// ReadNode consumes the whole wpt element and leaves the reader on the
							// next node, so that branch must not also call Read. Every other node
							// is stepped past with Read, and the loop stops at end of file.
							while(!xml.EOF)
							{
								if (xml.NodeType == System.Xml.XmlNodeType.Element && xml.LocalName == "wpt")
								{
									System.Xml.XmlElement wpt = (System.Xml.XmlElement)xdoc.ReadNode(xml);
									DataRow dr = dt.NewRow();
									dr["HasGeocache"] = false;
									// Coordinates are taken from the attributes as text and left
									// to the column type to convert.
									dr["Longitude"] = wpt.GetAttribute("lon");
									dr["Latitude"] = wpt.GetAttribute("lat");
									foreach(System.Xml.XmlElement e in wpt.ChildNodes)
									{
										switch(e.LocalName)
										{
											case "name":
												dr["Name"] = Truncate(e.InnerText, 255);
												break;
											// desc and descr both fill Description, so whichever
											// appears later in the element wins.
											case "desc":
												dr["Description"] = e.InnerText;
												break;
											case "url":
												dr["LinkUrl"] = Truncate(e.InnerText, 255);
												break;
											case "urlname":
												dr["LinkName"] = Truncate(e.InnerText, 255);
												break;
											case "type":
												dr["WayPointType"] =  e.InnerText;
												break;
											case "ele":
												// GPX elevation is read as metres and stored in
												// feet, so 100 becomes about 328.08.
												dr["Elevation"] =
													Distance.Parse(e.InnerText + " m").ToFeet().Value;
												break;
											case "descr":
												dr["Description"] = e.InnerText;
												break;
											case "sym":
												dr["SymbolName"] = Truncate(e.InnerText, 255);
												break;
											// A cache child marks the waypoint as a geocache. It
											// also builds one HTML long description from the
											// cache's parts in document order.
											case "cache":
												dr["HasGeocache"] = true;
                                                StringBuilder desc = new StringBuilder();
												foreach(System.Xml.XmlElement ce in e.ChildNodes)
												{
												 switch (ce.LocalName)
												 {
													 case "name":
														 dr["CacheName"] = Truncate(ce.InnerText, 255);
														 break;
													 case "type":
														dr["CacheType"] = Truncate(ce.InnerText, 255);
														break;
													 case "short_description":
														 // GetAttribute returns an empty string when html is
														 // absent. Only an exact "True" keeps the text as
														 // HTML; anything else is wrapped in pre tags.
														 if (ce.GetAttribute("html").Equals("True"))										 
															 desc.Append(ce.InnerText);
														else
															desc.Append("<pre>"+ce.InnerText+"</pre>");
														break;
													 case "long_description":
														if (ce.GetAttribute("html").Equals("True"))
															desc.Append(ce.InnerText);
														else
															desc.Append("<pre>"+ce.InnerText+"</pre>");
														break;
													 case "encoded_hints":
														 dr["EncodedHint"] = ce.InnerText;
														 break;
													 // Each log element becomes a list item, and fields
													 // missing from a log stay empty. A log by A on D of
													 // type T with text X gives <li><b>A on D:
													 // T</b><br/>X</li>.
													 case "logs":
														desc.Append("<ul>");
														foreach(System.Xml.XmlElement log in ce.ChildNodes)
														{
														 if (log.LocalName.Equals("log"))
														 {
                                                            string date = "";
                                                            string type = "";
                                                            string finder = "";
                                                            string text = "";
                                                            foreach(System.Xml.XmlElement logField in log.ChildNodes)
                                                            {
                                                                switch (logField.LocalName)
                                                                {
                                                                    case "date":
                                                                        date = logField.InnerText;
                                                                        break;
                                                                    case "type":
                                                                        type = logField.InnerText;
                                                                        break;
                                                                    case "finder":
                                                                        finder = logField.InnerText;
                                                                        break;
                                                                    case "text":
                                                                        text = logField.InnerText;
                                                                        break;
                                                                    default:
                                                                        break;
                                                                }
                                                            }
															 desc.Append("<li><b>"+finder+" on "+date+": "+type+"</b><br/>"+text+"</li>");
                                                        }
														}
														desc.Append("</ul>");
														break;

                                                    default:
														break;
												 }
												}
												dr["LongDescription"] = desc;
												dr["IsHtmlLongDescription"] = true;
												break;
										}
									}
									// Each row is written as soon as it is complete, then the
									// DataSet is cleared so memory does not grow with the file. A
									// failure part way through leaves the earlier waypoints
									// stored.
									dt.Rows.Add(dr);
									wpdl.Update(new DataRow[] {dr});
									wpds.Clear();
								}
								else
									if (!xml.Read())
										break;
							}
							break;
						default:
							break;
					}
				}
				xml.Close();
				wpdl.Dispose();
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Importing GPX: " + GPXFileName, e);
				MessageBox.Show(e.Message,"Exception Importing File");
			}
		}
		public void ImportLOC(string LOCFileName)
		{
			// Unlike ImportGPX, this loads the whole file into an XmlDocument and takes every
			// waypoint element at any depth. All rows are sent in a single Update at the end, so
			// an error before that stores none of them.
			try
			{
				using (DbDataAdapter wpdl = DBConnect.Instance.CreateDataAdapter("Select * FROM WAYPOINTS"))
				{
					DataSet wpds = new DataSet();
					wpdl.MissingMappingAction = MissingMappingAction.Passthrough;
					using (DBConnect.Instance.CreateCommandBuilder(wpdl))
					{
						wpdl.FillSchema(wpds, SchemaType.Mapped);
						DataTable dt = wpds.Tables["Table"];

						using TextReader tr = new StreamReader(LOCFileName, true);
						System.Xml.XmlTextReader xml = new System.Xml.XmlTextReader(tr);
						xml.XmlResolver = null;

						System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
						xdoc.Load(xml);

						System.Xml.XmlElement xroot = xdoc.DocumentElement;
						System.Xml.XmlNodeList xnl = xroot.GetElementsByTagName("waypoint");

						foreach(System.Xml.XmlElement wpt in xnl)
						{
							DataRow dr = dt.NewRow();
							dr["HasGeocache"] = false;
							foreach(System.Xml.XmlElement e in wpt.ChildNodes)
							{
								switch(e.LocalName)
								{
									case "name":
										// The name element's id attribute becomes Name, and its
										// text becomes Description.
										dr["Name"] = Truncate(e.GetAttribute("id"), 255);
										dr["Description"] = e.InnerText;
										break;
									case "link":
										dr["LinkUrl"] = Truncate(e.InnerText, 255);
										dr["LinkName"] = Truncate(e.GetAttribute("text"), 255);
										break;
									case "type":
										dr["WayPointType"] =  e.InnerText;
										break;
									case "coord":
										dr["Longitude"] = e.GetAttribute("lon");
										dr["Latitude"] = e.GetAttribute("lat");
										break;
									case "ele":
										// The elevation text is parsed as given, without the " m"
										// that ImportGPX appends.
										dr["Elevation"] = Distance.Parse(e.InnerText).ToFeet().Value;
										break;
									default:
										break;
								}
							}
							dt.Rows.Add(dr);
						}
						wpdl.Update(wpds);
						xml.Close();
					}
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Importing LOC: " + LOCFileName, e);
				MessageBox.Show(e.Message,"Exception Importing File");
			}
		}
		#endregion

		/// <summary>
		/// Result of FeatureQuery: the first matching waypoint or place, or only the clicked
		/// coordinates when HasFeatures is false. FeatureQuery fills the fields directly; X is
		/// longitude and Y is latitude.
		/// </summary>
		public class FeaturesFound
		{
			const int TITLELENGTH = 30;
			internal bool m_HasFeatures;
			internal long m_Id;
			internal FeatureTypeEnum m_Type;
			internal double m_x;
			internal double m_y;
			/// <summary>
			/// Replaced by the feature's text when one is found; the placeholder remains when none
			/// is.
			/// </summary>
			internal string m_topline = "Name Here...";

			public FeaturesFound()
			{
			}

			public bool HasFeatures
			{
				get { return m_HasFeatures; }
			}
			public long ID
			{
				get { return m_Id; }
			}
			public FeatureTypeEnum FeatureType
			{
				get { return m_Type; }
			}
            public string NameLine 
            {
                // Caps the display line at 30 characters, so a 45-character line shows its first
                // 30 and a shorter one shows whole.
                get { return m_topline.Substring (0,Math.Min (m_topline.Length,TITLELENGTH));}
            }
            public string DeleteLine 
            {
                // Menu text for deletion, worded by feature type; any other type gets the generic
                // text.
                get {switch (m_Type)
                    {
                        case FeatureTypeEnum.Place:
                            return "Delete Place...";
                        case FeatureTypeEnum.WayPoint:
                            return "Delete WayPt...";
                        default:
                            return  "Delete...";     
                    };
                }
            }
            public string ActivateLine 
            {
                get { return  "Goto";}
            }

			public double X
			{
				get { return m_x; }
			}

			public double Y
			{
				get { return m_y; }
			}
		}

		/// <summary>
		/// Hit-tests a box 6 pixels either side of the point, so a click at (100,100) searches
		/// between (94,94) and (106,106) in map coordinates. Waypoints are searched first. Places
		/// are searched only if no waypoint matched and the file has places. The first row returned
		/// wins.
		/// </summary>
		public FeaturesFound FeatureQuery(System.Drawing.Point p, bool mark)
		{

			FeaturesFound ff = new FeaturesFound();

			System.Drawing.Point p1 = new System.Drawing.Point(p.X - 6, p.Y - 6);
			System.Drawing.Point p2 = new System.Drawing.Point(p.X + 6, p.Y + 6);

			GeoFramework.Position loc_p1, loc_p2;
			// The SQL treats loc_p1 as the north-west corner and loc_p2 as the south-east one.
			// Longitude must lie between p1 and p2, and latitude between p2 and p1.
			loc_p1 = pocketTerraControl1.PixelsToUser(p1);
			loc_p2 = pocketTerraControl1.PixelsToUser(p2);

			// Invariant culture keeps the decimal separator a point in the SQL text whatever the
			// device's locale.
			string sSql = "SELECT PointId, Name, Description, "
					+ "Longitude,Latitude"
					+ " FROM WayPoints "
					+ "WHERE ( Longitude <= " + loc_p2.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ " AND Latitude >= " + loc_p2.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ ") AND "
					+ " ( Latitude <= " + loc_p1.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ " AND Longitude >= " + loc_p1.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ ")";
			// This is to handle calls that have errors. If no Feature is set, default to mouse location
			try
			{
				DataSet ds  = new DataSet("PointSet");
				using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(sSql))
				{
					da.Fill(ds);
					DataTable dt = ds.Tables[0];
					if (dt.Rows.Count > 0)
					{
						ff.m_HasFeatures = true;
						ff.m_Type = FeatureTypeEnum.WayPoint;
						ff.m_Id = (Int64) dt.Rows[0]["PointID"];
						ff.m_topline = "";
						if (dt.Rows[0].IsNull("Name") == false)
							ff.m_topline += (string)dt.Rows[0]["Name"] + ": ";
						if (dt.Rows[0].IsNull("Description") == false)
							ff.m_topline += (string) dt.Rows[0]["Description"];
						ff.m_x = (double) dt.Rows[0]["Longitude"];
						ff.m_y = (double) dt.Rows[0]["Latitude"];
						ff.m_HasFeatures = true;
					}
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Feature query of Waypoints", e);
				ff.m_Type = FeatureTypeEnum.None;
			}
			
			// Runs only when the type is still None, which includes the case where the waypoint
			// query threw.
			if (ff.m_Type == FeatureTypeEnum.None && HasPlaces)
			{
				sSql = "SELECT PlaceID,NM,X1,Y1"
					+ " FROM Places "
					+ "WHERE ( X1 <= " + loc_p2.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ " AND  Y1 >= " + loc_p2.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ ") AND "
					+ " ( Y1 <= " + loc_p1.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ " AND X1 >= " + loc_p1.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture)
					+ ")";

				try
				{
					DataSet ds  = new DataSet("PointSet");
					using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(sSql))
					{
						da.Fill(ds);
						DataTable dt = ds.Tables[0];
						if (dt.Rows.Count > 0)
						{
							ff.m_HasFeatures = true;
							ff.m_Type = FeatureTypeEnum.Place;
							ff.m_Id = (Int64) dt.Rows[0]["PlaceID"];
							ff.m_topline = "";
							if (dt.Rows[0].IsNull("NM") == false)
								ff.m_topline += (string)dt.Rows[0]["NM"] + ": ";
							ff.m_x = (double) dt.Rows[0]["X1"];
							ff.m_y = (double) dt.Rows[0]["Y1"];
							ff.m_HasFeatures = true;
						}
					}
				}
				catch (Exception e)
				{
					Logger.E(this.GetType(), "Feature Query of Places", e);
					ff.m_Type = FeatureTypeEnum.None;
				}
			}
			// With nothing found, the clicked point itself is returned, so callers still get X and
			// Y they can use.
			if (ff.m_Type == FeatureTypeEnum.None)
			{ 
                // Nope, no features, so default to a mouse point location
				GeoFramework.Position loc = pocketTerraControl1.PixelsToUser(p);
				ff.m_x = (double)loc.Longitude;
				ff.m_y = (double)loc.Latitude;
			}

			if (mark) // If marked, add the feature to the marked list of selected features
			{
				// The marked position is the feature's coordinates, or the click location when
				// nothing was found.
				SelectLayer.Add(new GeoFramework.Position(new Longitude(ff.m_x), new Latitude(ff.m_y)));
			}

			return(ff);

		}

		/// <summary>
		/// A result with no feature is ignored, so a plain map click deletes nothing.
		/// </summary>
		public void DeleteFeature(FeaturesFound f)
		{
			if (f.HasFeatures == true)
			{	
				// Delete the feature from the database and then update the feature we're looking at
                DeletePoint(f.FeatureType, f.ID);
			}
		}
		
		/// <summary>
		/// Deletes one row by key from the table matching the type; Track removes the Paths row by
		/// PathID. Errors are logged, not raised, so the caller gets no sign of failure.
		/// </summary>
		public void DeletePoint(FeatureTypeEnum ftype, long ID)
		{
			try
			{
				using (DbConnection conn = DBConnect.Instance.CreateConnection())
				{
					using (DbCommand cmd = conn.CreateCommand())
					{
						if (ftype == FeatureTypeEnum.Place)
							cmd.CommandText = "DELETE FROM Places WHERE PlaceID = " + ID;
						else if (ftype == FeatureTypeEnum.WayPoint)
							cmd.CommandText = "DELETE FROM Waypoints WHERE PointID = " + ID;
						else if (ftype == FeatureTypeEnum.Track)
							cmd.CommandText = "DELETE FROM Paths WHERE PathID = " + ID;
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Deleting Feature " + ftype.ToString() + " " + ID, e);
			}
		}

		#region Layers
		/// <summary>
		/// The visibility properties read and write the named layer directly, so they depend on the
		/// layers added by AddUserLayers.
		/// </summary>
		public bool Topo
		{
			get
			{
				Layer l = (Layer) pocketTerraControl1.Layers["Topo"];
				return l.Visible;
			}
			set
			{
				Layer l = (Layer) pocketTerraControl1.Layers["Topo"];
				l.Visible = value;
			}
		}

		public bool Aero
		{
			get
			{
				Layer l = (Layer) pocketTerraControl1.Layers["Aerial"];
				return l.Visible;
			}
			set
			{
				Layer l = (Layer) pocketTerraControl1.Layers["Aerial"];
				l.Visible = value;
			}
		}

		/// <summary>
		/// Without places, this reads as false and ignores writes.
		/// </summary>
		public bool Places
		{
			get
			{
				if ( !HasPlaces )
					return false;

				Layer l = (Layer) pocketTerraControl1.Layers["Places"];
				return l.Visible;
			}
			set
			{
				if (!HasPlaces)
					return; 

				Layer l = (Layer) pocketTerraControl1.Layers["Places"];
				l.Visible = value;
			}
		}
		/// <summary>
		/// Labels count as on when LabelField is non-empty. Turning them on labels by NM and sets
		/// colours and bottom-centre alignment; turning them off only clears the field.
		/// </summary>
		public bool PlacesLabels
		{
			get
			{
				PointLayer l = (PointLayer) pocketTerraControl1.Layers["Places"];
				return l.LabelField != "";
			}
			set
			{
				if (value == false)
				{
					PointLayer l = (PointLayer) pocketTerraControl1.Layers["Places"];
					l.LabelField = "";
				}
				else
				{
					PointLayer l = (PointLayer) pocketTerraControl1.Layers["Places"];
					l.LabelField = "NM";
					l.LabelBackColor = Formatter.LabelBackColor;
					l.LabelColor = System.Drawing.Color.Black;
					l.LabelAlignment = VectorLayer.LabelAlignmentEnum.BottomCenter;
				}
			}
		}
		
		public bool WayPoints
		{
			get
			{
				Layer l = (Layer) pocketTerraControl1.Layers["Waypoints"];
				return l.Visible;
			}
			set
			{
				Layer l = (Layer) pocketTerraControl1.Layers["Waypoints"];
				l.Visible = value;
			}
		}
		/// <summary>
		/// As for places, a non-empty LabelField means labels are shown. Turning them on labels by
		/// Name in black.
		/// </summary>
		public bool WaypointsLabels
		{
			get
			{
				PointLayer l = (PointLayer) pocketTerraControl1.Layers["Waypoints"];
				return l.LabelField != "";
			}
			set
			{
				PointLayer l = (PointLayer) pocketTerraControl1.Layers["Waypoints"];
				if (value == false)
				{
					l.LabelField = "";
				}
				else
				{
					l.LabelField = "Name";
					l.LabelColor = System.Drawing.Color.Black;
				}
			}
		}

		// Gives the point layers of an open map file the label background chosen (Formatter.LabelBackColor).
		public void LabelBackColorChanged()
		{
			// Skips any name the lookup returns as null, so calling this before a file's layers
			// exist does nothing.
			foreach (string name in new string[] { "Places", "Waypoints" })
			{
				PointLayer l = (PointLayer) pocketTerraControl1.Layers[name];
				if (l != null)
					l.LabelBackColor = Formatter.LabelBackColor;
			}
		}
		#endregion
		#region Global Data View Requests

		/// <summary>
		/// Fills the caller's table with every waypoint, sorted by name, with PointId aliased as
		/// ID. Errors are logged and leave whatever rows were filled.
		/// </summary>
		public void GetAllWaypoints(DataTable table)
		{
			try
			{
				string CommandString = "SELECT PointId AS ID, Name, Description, "
					+ "Longitude, Latitude, Elevation FROM WayPoints ORDER BY Name ASC";

				using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(CommandString))
				{
					da.Fill(table);
				}
				table.TableName = "WayPoints";				
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Retrieving all Waypoints", e);
			}
		}

		/// <summary>
		/// Chooses the 30 closest candidates in SQL with a flat-earth score, then computes true
		/// distances in code and sorts by them. Longitude differences are scaled by cos² of the
		/// current latitude. At 60°, cos is 0.5, so a degree of longitude scores 0.25 against 1 for
		/// a degree of latitude.
		/// </summary>
		public void GetNearestWayPoints(GeoFramework.Position pos, DataTable table)
		{
            // Return Distance to current position in meters
			try
			{
				// NOTE: Sorting will look improper because it is not distance ( which is sqrt of this term) but the 
				// square of that term. IF we wanted to be more correct, we could use Math.Sqrt(theterm), but its not the 
				// actual value that matters, only the distance over another so we have shaved off processing time
				// by removing those extra terms.
				string hcos		= Math.Pow(Math.Cos(pos.Latitude.ToRadians()),2).ToString(CultureInfo.InvariantCulture);
				string pos_long = pos.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture);
				string pos_lat	= pos.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture);

				string CommandString = "SELECT PointID AS ID, Name, Description, "
					+ "Longitude, Latitude, Elevation FROM WayPoints ORDER BY " + hcos 
					+ "*(" + pos_long + "-Longitude)*(" 
					+ pos_long + "-Longitude) + (" + pos_lat + "-Latitude)*(" + pos_lat + "-Latitude) LIMIT 30";

				table.TableName = "WayPoints";
				using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(CommandString))
				{
					da.Fill(table);
				}
				// Distance holds metres for sorting, and DistanceString holds the text
				// FormatDistance builds for display.
				table.Columns.Add("Distance", typeof(double));
				table.Columns.Add("DistanceString", typeof(string));

				foreach(DataRow row in table.Rows)
				{
					GeoFramework.Position rpos = new Position(new Longitude((double)row["Longitude"]), new Latitude((double) row["Latitude"]));
					GeoFramework.Distance dist = (rpos.DistanceTo(pos));
					row["Distance"] = dist.ToMeters().Value;
					row["DistanceString"] = FormatDistance(dist);
				}

				// Only the DefaultView is sorted; the rows themselves stay in the order of the SQL
				// score.
				table.DefaultView.Sort = "Distance ASC";
				
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Retrieving Nearest Waypoints", e);
			}
		}
		/// <summary>
		/// Fills the caller's table with every place, ordered by NM, with PlaceID aliased as ID.
		/// Errors are only logged.
		/// </summary>
		public void GetAllPlaces( DataTable table)
		{
			try
			{
				string CommandString = "SELECT PlaceID AS ID, NM, TF, X1, Y1, EL, State FROM Places ORDER BY NM ASC";
					
				table.TableName = "Places";
				using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(CommandString))
				{
					da.Fill(table);
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Retrieving all Places", e);
			}
		}
		/// <summary>
		/// 500 feet is under the 844.8-foot threshold and shows in feet as a whole number. 0.5
		/// miles is over it and shows in miles with up to two decimals.
		/// </summary>
		private string FormatDistance(GeoFramework.Distance d)
		{
			string dist;

			if (d.IsLessThanOrEqualTo( threshDistance))
			{
				dist = d.ToFeet().ToString("##0uu");
			}
			else
			{
				dist = d.ToStatuteMiles().ToString("###0.##uu");
			}
			return dist;
		}
		/// <summary>
		/// Same method as GetNearestWayPoints, over X1 and Y1. The distance columns are added only
		/// when absent, so the same table can be filled again.
		/// </summary>
		public void GetNearestPlaces(GeoFramework.Position pos, DataTable table)
		{
			// Return Distance to current position in meters
			try
			{
				// NOTE: Sorting will look improper because it is not distance ( which is sqrt of this term) but the 
				// square of that term. IF we wanted to be more correct, we could use Math.Sqrt(theterm), but its not the 
				// actual value that matters, only the distance over another so we have shaved off processing time
				// by removing those extra terms.
				string hcos		= Math.Pow(Math.Cos(pos.Latitude.ToRadians()),2).ToString(CultureInfo.InvariantCulture);
				string pos_long = pos.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture);
				string pos_lat	= pos.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture);

				string CommandString = "SELECT PlaceID AS ID, NM, TF, X1, Y1,"
					+ " EL, State FROM Places ORDER BY " + hcos 
					+ "*(" + pos_long + "-X1)*(" 
					+ pos_long + "-X1) + (" + pos_lat + "-Y1)*("
					+ pos_lat + "-Y1) LIMIT 30";
				table.TableName = "Places";
				using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(CommandString))
				{
					da.Fill(table);
				}
				if (table.Columns.Contains("Distance") == false)
					table.Columns.Add("Distance", typeof(double));
				if (table.Columns.Contains("DistanceString") == false)
					table.Columns.Add("DistanceString", typeof(string));

				foreach(DataRow row in table.Rows)
				{
					GeoFramework.Position rpos = new Position(new Longitude((double)row["X1"]), new Latitude((double) row["Y1"]));
					GeoFramework.Distance dist = (rpos.DistanceTo(pos));
					row["Distance"] = dist.ToMeters().Value;
					row["DistanceString"] = FormatDistance(dist);
				}

				table.DefaultView.Sort = "Distance ASC";
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Retrieving Nearest Places", e);
			}
		}
		/// <summary>
		/// Lists every Paths row in PathID order, with PathID aliased as ID; errors are only
		/// logged.
		/// </summary>
		public void GetAllTracks(DataTable table)
		{
			try
			{
				string CommandString = "Select PathID AS ID,name,desc,color,active from Paths ORDER by PathID";
					
				table.TableName = "Paths";
				using (DbDataAdapter da = DBConnect.Instance.CreateDataAdapter(CommandString))
				{
					da.Fill(table);
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Retrieving all Tracks", e);
			}
		}
		#endregion
		#region Global Object Actions

		/// <summary>
		/// Empties the whole table for the given type; errors are logged, not raised.
		/// </summary>
		public void DeleteAll(FeatureTypeEnum ftype)
		{
			try
			{
				using (DbConnection conn = DBConnect.Instance.CreateConnection())
				{
					using (DbCommand cmd = conn.CreateCommand())
					{
						if (ftype == FeatureTypeEnum.Place)
							cmd.CommandText = "DELETE FROM Places";
						else if (ftype == FeatureTypeEnum.WayPoint)
							cmd.CommandText = "DELETE FROM Waypoints";
						else if (ftype == FeatureTypeEnum.Track)
							cmd.CommandText = "DELETE FROM Paths";
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch (Exception e)
			{
				Logger.E(this.GetType(), "Deleting All " + ftype.ToString() , e);
			}

		}

		/// <summary>
		/// Stores the view as the center text and zoom index joined by '|' in the View.Default
		/// property. With overwrite false, an existing default is kept.
		/// </summary>
		public void SetCurrentAsDefaultView(bool overwrite)
		{
			if (!overwrite)
			{
				string propVal = GetDBProperty("View.Default");
				if (propVal != string.Empty)
					return;
			}
			// Base it on the current scale level and position
			SetDBProperty("View.Default", pocketTerraControl1.Center.ToString() + "|" 
					+ pocketTerraControl1.ZoomControl.Index);
		}
		/// <summary>
		/// Splits the stored value at '|': the first part is parsed as the center and the second as
		/// the zoom index. A missing property leaves the view unchanged, and any parse error is
		/// silently ignored.
		/// </summary>
		public void SetViewToDefault()
		{
			try
			{
				string propVal = GetDBProperty("View.Default");
				if (propVal == null || propVal == string.Empty)
					return;
				// Unpack into center and scalelevel
				string[] values = propVal.Split('|');
				pocketTerraControl1.Center = new GeoFramework.Position(values[0]);
				pocketTerraControl1.ZoomControl.Index = Convert.ToInt32 (values[1]);
			}
			catch 
			{}
		}

		#endregion
	}
}
