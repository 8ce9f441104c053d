/*
 * The main window of the navigator. The constructor builds the designer controls, creates the
 * trial checker, and sets up an NMEA interpreter with precision limits, device-detection handlers
 * and receiver event handlers. It then creates the map control at runtime, docks it on the map tab
 * beneath the nav line, and wraps it in a MapDatabase. If that database is not usable, the user is
 * asked to create a new map file or open an existing one. Fields hold the drawing tools, the
 * current position and heading, dirty flags and the list table that the event handlers share.
 * Dispose stops the timers and tears down the GPS objects before the base form cleans up the rest.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;
using CaldaTec.BackCountryNavigator;
using TelbeVo.PocketTerra;
using OpenNETCF.Windows.Forms;
using GeoFramework;
using GeoFramework.IO;
using GeoFramework.Gps;
using GeoFramework.Threading;

using TrialVersionDotNet;

namespace CSPocketTerra
{
	public partial class BCNavMain : System.Windows.Forms.Form
	{
		private const string HELP = "Peghelp.exe";

		//++++++++++++++++++++++++++ Designer Controls ++++++++++++++++++++
		internal System.Windows.Forms.MainMenu MainMenu1;
		internal System.Windows.Forms.ImageList imageList1;
		internal System.Windows.Forms.OpenFileDialog OpenFileDialog1;
		internal System.Windows.Forms.SaveFileDialog SaveFileDialog1;
		internal System.Windows.Forms.ImageList PlaceSymbols;
		internal System.Windows.Forms.ImageList Compass;
		internal System.Windows.Forms.ImageList WaypointSymbols;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItemView;
		private System.Windows.Forms.MenuItem menuItemTopos;
		private System.Windows.Forms.MenuItem menuItemAerials;
		private System.Windows.Forms.MenuItem menuItemPlaces;
		private System.Windows.Forms.MenuItem menuItemLabels;
		private System.Windows.Forms.MenuItem menuItemGPS;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItemCenterGPS;
		private System.Windows.Forms.MenuItem menuItemMarkWaypoint;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Timer timerPopup;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Label labelTitle;
		internal System.Windows.Forms.Button ButtonOpenDB;
		internal System.Windows.Forms.Label LabelLocation;
		private System.Windows.Forms.Button buttonNewDB;
		private System.Windows.Forms.Button buttonDownLoadTerraServer;
		private System.Windows.Forms.Button buttonDownloadPlaces;
		private System.Windows.Forms.Label labelMapImages;
		private System.Windows.Forms.Label labelPOI;
		private System.Windows.Forms.Label labelTerraServer;
		private System.Windows.Forms.Label labelImport;
		private System.Windows.Forms.Label labelExport;
		private System.Windows.Forms.TabPage tabPageMap;
		private System.Windows.Forms.TabPage tabPageGPS;
		private System.Windows.Forms.TabPage tabPageNav;
		private System.Windows.Forms.TabPage tabPageData;
		private System.Windows.Forms.Button buttonExportFile;
		private System.Windows.Forms.Button buttonImportFile;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.ContextMenu contextMenuPoint;
		private System.Windows.Forms.ContextMenu contextMenuNoPoint;
		private System.Windows.Forms.MenuItem ctxmenuItemPointDescription;
		private System.Windows.Forms.MenuItem ctxmenuItemDeletePoint;
		private System.Windows.Forms.MenuItem ctxmenuItemActivatePoint;
		internal System.Windows.Forms.Label FixedSatellites;
		internal System.Windows.Forms.Label TrackedSatellites;
		internal System.Windows.Forms.Label FixedSatelliteCountLabel;
		internal System.Windows.Forms.Label TrackedSatelliteCountLabel;
		internal System.Windows.Forms.Label MagneticVariation;
		internal System.Windows.Forms.Label MagneticVariationLabel;
		internal System.Windows.Forms.Label Longitude;
		internal System.Windows.Forms.Label Latitude;
		internal System.Windows.Forms.Label Bearing;
		internal System.Windows.Forms.Label Speed;
		internal System.Windows.Forms.Label LongitudeLabel;
		internal System.Windows.Forms.Label LatitudeLabel;
		internal System.Windows.Forms.Label SpeedLabel;
		internal System.Windows.Forms.Label Altitude;
		internal System.Windows.Forms.Label AltitudeLabel;
		internal System.Windows.Forms.StatusBar StatusBar2;
		private System.Windows.Forms.StatusBar StatusBar;
		internal System.Windows.Forms.Label UtcDateTime;
		internal System.Windows.Forms.Label GPSTimeLabel;
		private System.Windows.Forms.Label labelSats;
		internal System.Windows.Forms.Label VerticalError;
		internal System.Windows.Forms.Label HorizontalError;
		internal System.Windows.Forms.Label HorizontalErrorLabel;
		private System.Windows.Forms.Button buttonConnect;
		private System.Windows.Forms.Label labelWaypoint;
		internal System.Windows.Forms.Label labelDistanceWpt;
		private System.Windows.Forms.Label labelCourse;
		internal System.Windows.Forms.Label BearingLabel;
		internal System.Windows.Forms.Label labelWptBearing;
		internal System.Windows.Forms.Label BearingWpt;
		internal System.Windows.Forms.Label RangeWpt;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.MenuItem ctxmenuItemPointBearing;
		private System.Windows.Forms.MenuItem ctxmenuMarkWpt;
		private System.Windows.Forms.MenuItem ctxmenuGoto;
		private System.Windows.Forms.MenuItem ctxmenuItemPtRange;
		private System.Windows.Forms.MenuItem menuItemGpsStopGoto;
		private System.Windows.Forms.MenuItem menuItemViewWayPoints;
		private System.Windows.Forms.MenuItem menuItemViewWaypointLabels;
		private System.Windows.Forms.MenuItem menuItemViewZoom;
		private System.Windows.Forms.MenuItem menuItemOptionsExit;
		private System.Windows.Forms.MenuItem menuItemKeepOnScreen;
		internal System.Windows.Forms.Label WayPtLon;
		internal System.Windows.Forms.Label WayPtLat;
		internal System.Windows.Forms.Label WayPtLonLabel;
		internal System.Windows.Forms.Label WayPtLatLabel;
		private System.Windows.Forms.MenuItem menuItemProgram;
		private System.Windows.Forms.Label labelPlaces;
		private System.Windows.Forms.Label LocalPocketTerraDatabase;
		private System.Windows.Forms.MenuItem menuItemPointEdit;
		private System.Windows.Forms.MenuItem menuItemPointBearing;
		private System.Windows.Forms.MenuItem menuItemPoint;
		private System.Windows.Forms.MenuItem menuItemPointDelete;
		private System.Windows.Forms.MenuItem menuItemRegistration;
		private System.Windows.Forms.MenuItem menuItemZoomIn;
		private System.Windows.Forms.MenuItem menuItemZoomOut;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItemPointGoto;
		private System.Windows.Forms.MenuItem menuItemCenter;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.ComboBox comboBoxImport;
		private System.Windows.Forms.ImageList imageList2;
		private System.Windows.Forms.TabPage tabPageList;
		private System.Windows.Forms.MenuItem menuItemColorGPSCircle;
		private System.Windows.Forms.MenuItem menuItemColorGPSArrow;
		private System.Windows.Forms.MenuItem menuItemColorGPSOutline;
		private System.Windows.Forms.MenuItem menuItemColorGotoArrow;
		private System.Windows.Forms.MenuItem menuItemColorRuler;
		/// <summary>
		/// These GeoFramework display controls are disposed explicitly in Dispose, before
		/// base.Dispose runs.
		/// </summary>
		private GeoFramework.Controls.SatelliteViewer satelliteViewer1;
		private GeoFramework.Controls.Compass compass1;
		private GeoFramework.Controls.GpsDeviceComboBox gpsDeviceComboBox1;
		private System.Windows.Forms.MenuItem menuItemColors;
		private System.Windows.Forms.Button buttonDetect;
		private System.Windows.Forms.Button buttonCompact;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItemDegDMS;
		private System.Windows.Forms.MenuItem menuItemOptionsDegMinDec;
		private System.Windows.Forms.MenuItem menuItemOptionsDegDec;
		private System.Windows.Forms.MenuItem menuItemOptionsColorLabelBackGround;
		private System.Windows.Forms.MenuItem menuItemOptionsLargeIcons;
		private System.Windows.Forms.UserControl panelNavPage;
		private System.Windows.Forms.UserControl panelGpsPage;
		private System.Windows.Forms.UserControl panelDataPage;
		private System.Windows.Forms.Button buttonGpsConfig;
		private System.Windows.Forms.MenuItem menuItemTrack;
		private System.Windows.Forms.MenuItem menuItemGPSTrackOn;
		private System.Windows.Forms.MenuItem menuItemGpsTrackSave;
		private System.Windows.Forms.MenuItem menuItemGPSTrackClear;
		private System.Windows.Forms.MenuItem menuItemGPSTrackOptions;
		private System.Windows.Forms.DomainUpDown domainUpDownPort;
		private System.Windows.Forms.Button buttonGPSX;
		private System.Windows.Forms.DomainUpDown domainUpDownBaudRate;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItemPointClearSelection;
		/// <summary>
		/// Receives GpsReceiver in the constructor and is brought in front of the map control, so
		/// it draws over the map.
		/// </summary>
		private CaldaTec.BackCountryNavigator.NControl.NavLine navLine1;
		private System.Windows.Forms.MenuItem menuItemViewNavLine;
		private System.Windows.Forms.MenuItem menuItemDownloadMaps;
		private System.Windows.Forms.MenuItem menuItemOptionsColorTrack;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItemViewSelectPoint;
		private System.Windows.Forms.MenuItem menuItemViewSelectLine;
		private System.Windows.Forms.MenuItem menuItemViewSelectMultiLine;
		private System.Windows.Forms.MenuItem menuItemViewSelectRectangle;
		private System.Windows.Forms.MenuItem menuItemViewSelectRectangles;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.Button buttonPlacesFind;
		private System.Windows.Forms.MenuItem menuItemKeepAlive;
		private System.Windows.Forms.MenuItem menuItemViewZoomToDefault;
		private System.Windows.Forms.MenuItem menuItemZoomSetDefault;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItemViewZoomDefault;
		/// <summary>
		/// Disabled and disposed in Dispose together with timer1 and timerPopup, so no tick can
		/// fire while the form is torn down.
		/// </summary>
		private System.Windows.Forms.Timer timerGpsTimeout;
		private System.Windows.Forms.Label labelNoFile;
		private System.Windows.Forms.MenuItem menuItemOptionsGPS;
		private System.Windows.Forms.MenuItem menuItemOptionsGPSTimeout;
		private System.Windows.Forms.MenuItem menuItemOptionsGPSByPass;
		private System.Windows.Forms.MenuItem menuItemSelectCreatePath;
		private System.Windows.Forms.MenuItem menuItemProgramOptions;
		private System.Windows.Forms.MenuItem menuItemAction;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItemActionList;
		private System.Windows.Forms.MenuItem menuItemListNearestWayPoints;
		private System.Windows.Forms.MenuItem menuItemListNearestPlaces;
		private System.Windows.Forms.MenuItem menuItemListWayPoints;
		private System.Windows.Forms.MenuItem menuItemListPlaces;
		private System.Windows.Forms.MenuItem menuItemListTracks;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItemViewMultiResolution;
		private System.Windows.Forms.ContextMenu contextMenuList;
		private System.Windows.Forms.MenuItem menuItemCtxListGoto;
		private System.Windows.Forms.MenuItem menuItemCtxListCenter;
		private System.Windows.Forms.MenuItem menuItemCtxListEdit;
		private System.Windows.Forms.MenuItem menuItemCtxListDelete;
		private System.Windows.Forms.UserControl panelListPage;
		private System.Windows.Forms.DataGrid dataGrid1;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStylePlaces;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnDistance;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPlacesNM;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPlacesType;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPlacesState;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyleWayPoints;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnWDistance;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnWayPointsName;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnWayPointsDescription;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyleTracks;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTracksColumnName;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyleEmpty;
		private System.Windows.Forms.UserControl panelListButtons;
		private System.Windows.Forms.Button buttonDelAll;
		private System.Windows.Forms.Button buttonListActivate;
		private System.Windows.Forms.Button buttonListCenter;
		private System.Windows.Forms.Button buttonListDel;
		private System.Windows.Forms.Button buttonListEdit;
		private System.Windows.Forms.MenuItem menuItem11;
		/// <summary>
		/// Created in the constructor after InitializeComponent and added to tabPageMap by hand, so
		/// it is null until that point; code that runs earlier must not touch it.
		/// </summary>
		private TelbeVo.PocketTerra.PocketTerraControl pocketTerraControl1;
		
		//++++++++++++++++++++++++++ Graphics Stuff ++++++++++++++++++++
        protected Pen P = new Pen(Color.Red);
        protected SolidBrush sBrush = new SolidBrush(Color.Red);
		protected Font ruleFont = new Font ("Arial", 10, FontStyle.Bold);
        internal Point pCtx;

		private string GotoDescription = "";

		SolidBrush B1 = new SolidBrush(Color.DarkBlue);
		SolidBrush B2 = new SolidBrush(Color.Magenta);
		Pen P1 = new Pen(Color.Yellow);
		Pen P2 = new Pen(Color.Black);
		SolidBrush wBrush = new SolidBrush(Color.White);

		
		//+++++++++++++++++++++++ Saved event args from pocket terra +++++++
		protected MapDatabase mapDB;

		/// <summary>
		/// new DateTime() is DateTime.MinValue, so any elapsed-time test against these stamps finds
		/// the first redraw or list update long overdue.
		/// </summary>
		private DateTime m_TimeLastRedrawComplete = new DateTime();
		private DateTime m_TimeLastListUpdateComplete = new DateTime();

		/// <summary>
		/// One color dialog is created with the form and kept for reuse, instead of building one
		/// for each color choice.
		/// </summary>
		private OpenNETCF.Windows.Forms.ColorDialog cdlg = new OpenNETCF.Windows.Forms.ColorDialog();

        /// <summary>
        /// This Windows CE shell call resets the system idle timer so the device does not drop into
        /// its idle state. SetLastError lets Marshal.GetLastWin32Error report a failure after the
        /// call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SystemIdleTimerReset", SetLastError = true)]
        private static extern void SystemIdleTimerReset();

		/// <summary>
		/// Created and wired in the constructor and disposed in Dispose; all position, fix,
		/// satellite and error data reaches the form through its events.
		/// </summary>
		private GeoFramework.Gps.Nmea.NmeaInterpreter GpsReceiver;

		/// <summary>
		/// Each show flag has a matching hide flag, and every value is a distinct power of two, so
		/// several can be OR-ed into one mask.
		/// </summary>
		private const uint SHFS_SHOWTASKBAR           = 0x00000001;
		private const uint SHFS_HIDETASKBAR           = 0x00000002;
		private const uint SHFS_SHOWSIPBUTTON         = 0x00000004;
		private const uint SHFS_HIDESIPBUTTON         = 0x00000008;
		private const uint SHFS_SHOWSTARTICON         = 0x00000010;
		private const uint SHFS_HIDESTARTICON         = 0x00000020;
		
		private BCUIStates curState;

		/// <summary>
		/// Stays null until the constructor builds it right after InitializeComponent.
		/// </summary>
		private TrialChecker trialChecker = null;

		private WaypointForm wf;

		private EntityInfoEventArgs eSavedArgs;

		private bool bGPSManualMode = true;
		/// <summary>
		/// Starts as Position.Empty, so anything reading it before a fix arrives must handle the
		/// no-position case.
		/// </summary>
		private Position curPosition = Position.Empty;
		private Azimuth curDirection = new Azimuth(0.0);
		private Distance threshDistance = new Distance (0.5, DistanceUnit.Miles);
		/// <summary>
		/// All three dirty flags start false, so nothing is marked for refresh until some handler
		/// sets them.
		/// </summary>
		private bool bBearingDirty = false;
		private bool bPositionDirty = false;
		private bool bListDirty = false;

		/// <summary>
		/// Both tick counters start at zero at construction.
		/// </summary>
		private int ticksList = 0;
		private int ticksGPSTimeout = 0;

		private bool bTrackingOn = false;

		/// <summary>
		/// Named "Empty" and bound to dataGrid1 in the constructor; the table name decides which
		/// grid table style the list uses.
		/// </summary>
		private System.Data.DataTable dtableList = new DataTable();
		private string listLoaded = "";

		private MapDatabase.FeaturesFound found;

		public string CurrentStatus;
		private GeoFramework.IO.Device CurrentDevice;
		private System.Exception CurrentException;
		private bool bCtxListShown;

		//_-+-_+-_+-_+_-+_- Constructor _+-+_-+_-+_+_-+_+

		public BCNavMain()
		{
			//
			// Required for Windows Form Designer support
			//
			KeyPreview = true;

			// Must run before anything below, which reaches designer controls such as navLine1,
			// tabPageMap, menuItemOptionsLargeIcons and dataGrid1; KeyPreview is set first so the
			// form sees key presses before its child controls.
			InitializeComponent();

			// Built before the GPS and map setup so the licence state exists early; its literal
			// arguments are used only by TrialChecker.
			trialChecker = new TrialChecker( true, 21, "Files\\Identifiers\\{5A7EC660-D3BE-446d-8101-E32F7DB7B73F}|CLSID\\{6AB37869-AD65-4039-89CB-B1A55A69364C}", "" , @"Software\CaldaTec\BackCountryNavigator", "TRIAL_KEY_FORMULA_PLACEHOLDER" );

			GpsReceiver = new GeoFramework.Gps.Nmea.NmeaInterpreter();
			// The horizontal dilution limit (Moderate) is stricter than the vertical one (High),
			// so altitude is allowed poorer precision than position.
			GpsReceiver.MaximumHorizontalDilutionOfPrecision = DilutionOfPrecision.Moderate;
			GpsReceiver.MaximumVerticalDilutionOfPrecision = DilutionOfPrecision.High;
			// Detection events are on the static Devices class; these handlers cover the whole
			// detection run: start, each attempt, each device found, completion, exceptions and
			// device failures.
			Devices.DeviceDetectionStarted += new EventHandler(Devices_DeviceDetectionStarted);
			Devices.DeviceDetected += new DeviceEventHandler(Devices_DeviceDetected);
			Devices.DeviceDetectionAttempted += new DeviceEventHandler(Devices_DeviceDetectionAttempted);
			Devices.DeviceDetectionCompleted += new EventHandler(Devices_DeviceDetectionCompleted);
			Devices.DeviceDetectionExceptionOccurred += new ExceptionEventHandler(Devices_DeviceDetectionExceptionOccurred);
			Devices.DeviceFailure += new DeviceEventHandler(Devices_DeviceFailure);
			// Adds 57600 to the serial baud rates that detection tries; the integer is cast to the
			// BaudRate enum.
			Devices.SerialBaudRates.Add((GeoFramework.IO.Serial.BaudRate)57600);

			// Every value the receiver reports is pushed to the form through these handlers; none
			// of it is polled.
			GpsReceiver.AltitudeChanged +=new DistanceEventHandler(GpsReceiver_AltitudeChanged);
			GpsReceiver.BearingChanged +=new AzimuthEventHandler(GpsReceiver_BearingChanged);
			GpsReceiver.FixLost +=new EventHandler(GpsReceiver_FixLost);
			GpsReceiver.FixMethodChanged +=new FixMethodEventHandler(GpsReceiver_FixMethodChanged);
			GpsReceiver.FixModeChanged +=new FixModeEventHandler(GpsReceiver_FixModeChanged);
			GpsReceiver.FixObtained +=new EventHandler(GpsReceiver_FixObtained);
			GpsReceiver.FixQualityChanged +=new FixQualityEventHandler(GpsReceiver_FixQualityChanged);
			GpsReceiver.HorizontalPositionErrorChanged +=new DistanceEventHandler(GpsReceiver_HorizontalErrorChanged);
			GpsReceiver.HorizontalDilutionOfPrecisionChanged +=new DilutionOfPrecisionEventHandler(GpsReceiver_HorizontalDilutionOfPrecisionChanged);
			GpsReceiver.MagneticVariationAvailable +=new LongitudeEventHandler(GpsReceiver_MagneticVariationChanged);
			GpsReceiver.PositionChanged +=new PositionEventHandler(GpsReceiver_PositionChanged);
			// Gaining and losing a satellite fix both go to one handler, which can recount
			// satellites whichever way the count moved.
			GpsReceiver.SatelliteFixObtained +=new SatelliteEventHandler(GpsReceiver_SatelliteCountChanged);
			GpsReceiver.SatelliteFixLost +=new SatelliteEventHandler(GpsReceiver_SatelliteCountChanged);
			GpsReceiver.SpeedChanged +=new SpeedEventHandler(GpsReceiver_SpeedChanged);
			GpsReceiver.UtcDateTimeChanged +=new DateTimeEventHandler(GpsReceiver_UtcDateTimeChanged);
			GpsReceiver.VerticalPositionErrorChanged +=new DistanceEventHandler(GpsReceiver_VerticalErrorChanged);
			GpsReceiver.VerticalDilutionOfPrecisionChanged +=new DilutionOfPrecisionEventHandler(GpsReceiver_VerticalDilutionOfPrecisionChanged); ;

			// hand the receiver to the nav line control
			navLine1.Receiver = GpsReceiver;

			// The map control is kept hidden when it is made. Nothing in this constructor shows it
			// again, so its visibility is left to the map-loading path.
			pocketTerraControl1 = new PocketTerraControl();
			pocketTerraControl1.Visible = false;
			pocketTerraControl1.LicenseKey = "{POCKETTERRA-LICENSE-KEY-PLACEHOLDER}"; 
			// Needs both the control and the form, so it can only be built after the control
			// exists; its OK flag drives the dialogs below.
			mapDB = new MapDatabase(pocketTerraControl1, this);

			// Sized to the map tab's client area first; the Fill docking set later keeps it
			// matched when the tab resizes.
			pocketTerraControl1.Height = tabPageMap.ClientSize.Height;
			pocketTerraControl1.Width = tabPageMap.ClientSize.Width;
			pocketTerraControl1.Left = 0; pocketTerraControl1.Top = 0;
			// Pan mode with no scroll bars, so the map is moved by dragging with the stylus.
			pocketTerraControl1.UIMode = PocketTerraControl.UIModeEnum.Pan;
			pocketTerraControl1.ScrollBars = false;

			// These handlers receive the map's stylus events before they are used for marking
			// points, rulers or context menus.
			pocketTerraControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(pocketTerraControl1_MouseDown);
			pocketTerraControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(pocketTerraControl1_MouseMove);
			pocketTerraControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(pocketTerraControl1_MouseUp);
			// The control is added first and brought to the front, then navLine1 is raised above
			// it; swapping the two BringToFront calls would put the map over the nav line if both
			// share a parent.
			tabPageMap.Controls.Add(pocketTerraControl1);
			pocketTerraControl1.BringToFront();
			navLine1.BringToFront();
			pocketTerraControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			// EntityInfo and GeoQuery are the map's callbacks for queries about features and
			// geographic points.
			pocketTerraControl1.EntityInfo += new PocketTerraControl.EntityInfoEventHandler(pocketTerraControl1_EntityInfo);
			pocketTerraControl1.GeoQuery += new PocketTerraControl.GeoQueryEventHandler(pocketTerraControl1_GeoQuery);

			pocketTerraControl1.Paint +=new System.Windows.Forms.PaintEventHandler(pocketTerraControl1_Paint);
			// The width test picks the icon size, and the menu check mirrors it. For example, a
			// 480-pixel-wide map turns large icons on and checks the menu item, while a 240-pixel
			// map turns them off.
			if (pocketTerraControl1.Width > 400)
			{
				pocketTerraControl1.LargeIcons = true;
				menuItemOptionsLargeIcons.Checked = true;
			}
			else
			{
				pocketTerraControl1.LargeIcons = false;
				menuItemOptionsLargeIcons.Checked = false;
			}
			// Binds an empty table so the grid has a valid source before any list is loaded.
			dtableList.TableName = "Empty";
			dataGrid1.DataSource = dtableList;

			DialogResult dr;
			// When the database is not usable, OK starts creating a new map file and Cancel starts
			// opening an existing one; both calls reuse the Data tab's button handlers.
			if (!mapDB.OK) 
			{	
				dr = MessageBox.Show("Choose OK to choose a name and location for a map file that can be used by BackCountry Navigator. Choose Cancel to load an existing file.", "Choose Map Filename", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
				if (dr == DialogResult.OK)
				{
					buttonNewDB_Click(this, new EventArgs());
				}
				else if (dr == DialogResult.Cancel)
				{
					ButtonOpenDB_Click(this, new EventArgs());
				}
			}
			else
			{
				// A usable database skips the prompt, finishes map setup and then shows the file
				// name on the Data tab.
				OnGoodMapLoaded();
				LocalPocketTerraDatabase.Text = mapDB.DatabaseFileName;
			}
			if (!mapDB.OK) // Either map was bad, or both dialogs were cancelled
			{
				// Runs after the prompt as well, so a failed or abandoned create or open still
				// leaves the form in its no-map state.
				OnNoGoodMapLoaded();
			}
		}
	
		#region Dispose
		/// <summary>
		/// Runs the same cleanup whatever the disposing argument is. Timers go first, then the GPS
		/// objects, and the base class last.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// get rid of as much as we can
			if (timer1 != null)
			{
				// Each timer is disabled before it is disposed so that no tick handler starts
				// during teardown.
				timer1.Enabled = false;
				timer1.Dispose();
			}
			if (timerPopup != null)
			{
				timerPopup.Enabled = false;
				timerPopup.Dispose();
			}
			if (timerGpsTimeout != null)
			{
				timerGpsTimeout.Enabled = false;
				timerGpsTimeout.Dispose();
			}
			// GpsReceiver is always assigned in the constructor, so it is disposed here without a
			// null check.
			GpsReceiver.Dispose();
			// Cancels any detection run still in progress so that no device event fires after the
			// form goes away.
			GeoFramework.IO.Devices.CancelDetection();
			satelliteViewer1.Dispose();
			compass1.Dispose();
			gpsDeviceComboBox1.Dispose();
			// The GeoFramework thread pool is static, so disposing it stops background work for
			// every GeoFramework user in the process, not only this form.
			GeoFramework.Threading.ThreadPool.Dispose();

			// call the base class to take care of the rest
			base.Dispose( disposing );
		}
		#endregion
	}
}
