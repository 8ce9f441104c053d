using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Runtime.InteropServices;

using GeoFramework;

using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.NControl;

using Microsoft.WindowsCE.Forms;

namespace CSPocketTerra
{
	public partial class BCNavMain : System.Windows.Forms.Form
	{
		private void InitializeComponent() {
			System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumnPathDescription;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BCNavMain));
			this.MainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemProgram = new System.Windows.Forms.MenuItem();
			this.menuItemView = new System.Windows.Forms.MenuItem();
			this.menuItemTopos = new System.Windows.Forms.MenuItem();
			this.menuItemAerials = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItemViewMultiResolution = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemPlaces = new System.Windows.Forms.MenuItem();
			this.menuItemLabels = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuItemViewWayPoints = new System.Windows.Forms.MenuItem();
			this.menuItemViewWaypointLabels = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItemViewNavLine = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoom = new System.Windows.Forms.MenuItem();
			this.menuItemZoomOut = new System.Windows.Forms.MenuItem();
			this.menuItemZoomIn = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoomToDefault = new System.Windows.Forms.MenuItem();
			this.menuItemZoomSetDefault = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsLargeIcons = new System.Windows.Forms.MenuItem();
			this.menuItemProgramOptions = new System.Windows.Forms.MenuItem();
			this.menuItemColors = new System.Windows.Forms.MenuItem();
			this.menuItemColorGPSCircle = new System.Windows.Forms.MenuItem();
			this.menuItemColorGPSArrow = new System.Windows.Forms.MenuItem();
			this.menuItemColorGPSOutline = new System.Windows.Forms.MenuItem();
			this.menuItemColorGotoArrow = new System.Windows.Forms.MenuItem();
			this.menuItemColorRuler = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsColorLabelBackGround = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsColorTrack = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsGPS = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsGPSTimeout = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsGPSByPass = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsDegDec = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsDegMinDec = new System.Windows.Forms.MenuItem();
			this.menuItemDegDMS = new System.Windows.Forms.MenuItem();
			this.menuItemKeepAlive = new System.Windows.Forms.MenuItem();
			this.menuItemRegistration = new System.Windows.Forms.MenuItem();
			this.menuItemOptionsExit = new System.Windows.Forms.MenuItem();
			this.menuItemAction = new System.Windows.Forms.MenuItem();
			this.menuItemActionList = new System.Windows.Forms.MenuItem();
			this.menuItemListNearestWayPoints = new System.Windows.Forms.MenuItem();
			this.menuItemListNearestPlaces = new System.Windows.Forms.MenuItem();
			this.menuItemListWayPoints = new System.Windows.Forms.MenuItem();
			this.menuItemListPlaces = new System.Windows.Forms.MenuItem();
			this.menuItemListTracks = new System.Windows.Forms.MenuItem();
			this.menuItemGPS = new System.Windows.Forms.MenuItem();
			this.menuItemCenterGPS = new System.Windows.Forms.MenuItem();
			this.menuItemKeepOnScreen = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuItemTrack = new System.Windows.Forms.MenuItem();
			this.menuItemGPSTrackOn = new System.Windows.Forms.MenuItem();
			this.menuItemGpsTrackSave = new System.Windows.Forms.MenuItem();
			this.menuItemGPSTrackClear = new System.Windows.Forms.MenuItem();
			this.menuItemGPSTrackOptions = new System.Windows.Forms.MenuItem();
			this.menuItemMarkWaypoint = new System.Windows.Forms.MenuItem();
			this.menuItemGpsStopGoto = new System.Windows.Forms.MenuItem();
			this.menuItemPoint = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItemViewSelectPoint = new System.Windows.Forms.MenuItem();
			this.menuItemViewSelectLine = new System.Windows.Forms.MenuItem();
			this.menuItemViewSelectMultiLine = new System.Windows.Forms.MenuItem();
			this.menuItemViewSelectRectangle = new System.Windows.Forms.MenuItem();
			this.menuItemViewSelectRectangles = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItemPointEdit = new System.Windows.Forms.MenuItem();
			this.menuItemPointBearing = new System.Windows.Forms.MenuItem();
			this.menuItemCenter = new System.Windows.Forms.MenuItem();
			this.menuItemPointGoto = new System.Windows.Forms.MenuItem();
			this.menuItemPointDelete = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItemPointClearSelection = new System.Windows.Forms.MenuItem();
			this.menuItemDownloadMaps = new System.Windows.Forms.MenuItem();
			this.menuItemSelectCreatePath = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.PlaceSymbols = new System.Windows.Forms.ImageList();
			this.Compass = new System.Windows.Forms.ImageList();
			this.WaypointSymbols = new System.Windows.Forms.ImageList();
			this.contextMenuPoint = new System.Windows.Forms.ContextMenu();
			this.ctxmenuItemPointDescription = new System.Windows.Forms.MenuItem();
			this.ctxmenuItemPointBearing = new System.Windows.Forms.MenuItem();
			this.ctxmenuItemDeletePoint = new System.Windows.Forms.MenuItem();
			this.ctxmenuItemActivatePoint = new System.Windows.Forms.MenuItem();
			this.timerPopup = new System.Windows.Forms.Timer();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageMap = new System.Windows.Forms.TabPage();
			this.navLine1 = new CaldaTec.BackCountryNavigator.NControl.NavLine();
			this.labelNoFile = new System.Windows.Forms.Label();
			this.tabPageList = new System.Windows.Forms.TabPage();
			this.panelListPage = new System.Windows.Forms.UserControl();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.contextMenuList = new System.Windows.Forms.ContextMenu();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuItemCtxListGoto = new System.Windows.Forms.MenuItem();
			this.menuItemCtxListCenter = new System.Windows.Forms.MenuItem();
			this.menuItemCtxListEdit = new System.Windows.Forms.MenuItem();
			this.menuItemCtxListDelete = new System.Windows.Forms.MenuItem();
			this.dataGridTableStylePlaces = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumnDistance = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumnPlacesNM = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumnPlacesType = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumnPlacesState = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTableStyleWayPoints = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumnWDistance = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumnWayPointsName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumnWayPointsDescription = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTableStyleTracks = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTracksColumnName = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTableStyleEmpty = new System.Windows.Forms.DataGridTableStyle();
			this.panelListButtons = new System.Windows.Forms.UserControl();
			this.buttonDelAll = new System.Windows.Forms.Button();
			this.buttonListActivate = new System.Windows.Forms.Button();
			this.buttonListCenter = new System.Windows.Forms.Button();
			this.buttonListDel = new System.Windows.Forms.Button();
			this.buttonListEdit = new System.Windows.Forms.Button();
			this.tabPageNav = new System.Windows.Forms.TabPage();
			this.panelNavPage = new System.Windows.Forms.UserControl();
			this.compass1 = new GeoFramework.Controls.Compass();
			this.AltitudeLabel = new System.Windows.Forms.Label();
			this.WayPtLon = new System.Windows.Forms.Label();
			this.Altitude = new System.Windows.Forms.Label();
			this.WayPtLat = new System.Windows.Forms.Label();
			this.SpeedLabel = new System.Windows.Forms.Label();
			this.WayPtLonLabel = new System.Windows.Forms.Label();
			this.LatitudeLabel = new System.Windows.Forms.Label();
			this.WayPtLatLabel = new System.Windows.Forms.Label();
			this.LongitudeLabel = new System.Windows.Forms.Label();
			this.BearingWpt = new System.Windows.Forms.Label();
			this.BearingLabel = new System.Windows.Forms.Label();
			this.RangeWpt = new System.Windows.Forms.Label();
			this.Speed = new System.Windows.Forms.Label();
			this.labelWptBearing = new System.Windows.Forms.Label();
			this.Bearing = new System.Windows.Forms.Label();
			this.labelDistanceWpt = new System.Windows.Forms.Label();
			this.Latitude = new System.Windows.Forms.Label();
			this.labelWaypoint = new System.Windows.Forms.Label();
			this.Longitude = new System.Windows.Forms.Label();
			this.labelCourse = new System.Windows.Forms.Label();
			this.MagneticVariationLabel = new System.Windows.Forms.Label();
			this.MagneticVariation = new System.Windows.Forms.Label();
			this.tabPageGPS = new System.Windows.Forms.TabPage();
			this.panelGpsPage = new System.Windows.Forms.UserControl();
			this.buttonGPSX = new System.Windows.Forms.Button();
			this.domainUpDownPort = new System.Windows.Forms.DomainUpDown();
			this.domainUpDownBaudRate = new System.Windows.Forms.DomainUpDown();
			this.StatusBar = new System.Windows.Forms.StatusBar();
			this.satelliteViewer1 = new GeoFramework.Controls.SatelliteViewer();
			this.UtcDateTime = new System.Windows.Forms.Label();
			this.TrackedSatellites = new System.Windows.Forms.Label();
			this.FixedSatelliteCountLabel = new System.Windows.Forms.Label();
			this.FixedSatellites = new System.Windows.Forms.Label();
			this.TrackedSatelliteCountLabel = new System.Windows.Forms.Label();
			this.HorizontalErrorLabel = new System.Windows.Forms.Label();
			this.GPSTimeLabel = new System.Windows.Forms.Label();
			this.labelSats = new System.Windows.Forms.Label();
			this.HorizontalError = new System.Windows.Forms.Label();
			this.VerticalError = new System.Windows.Forms.Label();
			this.buttonConnect = new System.Windows.Forms.Button();
			this.buttonDetect = new System.Windows.Forms.Button();
			this.gpsDeviceComboBox1 = new GeoFramework.Controls.GpsDeviceComboBox();
			this.tabPageData = new System.Windows.Forms.TabPage();
			this.panelDataPage = new System.Windows.Forms.UserControl();
			this.buttonPlacesFind = new System.Windows.Forms.Button();
			this.buttonNewDB = new System.Windows.Forms.Button();
			this.buttonCompact = new System.Windows.Forms.Button();
			this.labelTitle = new System.Windows.Forms.Label();
			this.comboBoxImport = new System.Windows.Forms.ComboBox();
			this.LabelLocation = new System.Windows.Forms.Label();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.ButtonOpenDB = new System.Windows.Forms.Button();
			this.LocalPocketTerraDatabase = new System.Windows.Forms.Label();
			this.buttonDownLoadTerraServer = new System.Windows.Forms.Button();
			this.buttonExportFile = new System.Windows.Forms.Button();
			this.labelImport = new System.Windows.Forms.Label();
			this.labelExport = new System.Windows.Forms.Label();
			this.buttonDownloadPlaces = new System.Windows.Forms.Button();
			this.buttonImportFile = new System.Windows.Forms.Button();
			this.labelMapImages = new System.Windows.Forms.Label();
			this.labelPlaces = new System.Windows.Forms.Label();
			this.labelPOI = new System.Windows.Forms.Label();
			this.labelTerraServer = new System.Windows.Forms.Label();
			this.contextMenuNoPoint = new System.Windows.Forms.ContextMenu();
			this.ctxmenuMarkWpt = new System.Windows.Forms.MenuItem();
			this.ctxmenuItemPtRange = new System.Windows.Forms.MenuItem();
			this.ctxmenuGoto = new System.Windows.Forms.MenuItem();
			this.StatusBar2 = new System.Windows.Forms.StatusBar();
			this.timer1 = new System.Windows.Forms.Timer();
			this.imageList2 = new System.Windows.Forms.ImageList();
			this.buttonGpsConfig = new System.Windows.Forms.Button();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItemViewZoomDefault = new System.Windows.Forms.MenuItem();
			this.timerGpsTimeout = new System.Windows.Forms.Timer();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			dataGridTextBoxColumnPathDescription = new System.Windows.Forms.DataGridTextBoxColumn();
			this.tabControl1.SuspendLayout();
			this.tabPageMap.SuspendLayout();
			this.tabPageList.SuspendLayout();
			this.panelListPage.SuspendLayout();
			this.panelListButtons.SuspendLayout();
			this.tabPageNav.SuspendLayout();
			this.panelNavPage.SuspendLayout();
			this.tabPageGPS.SuspendLayout();
			this.panelGpsPage.SuspendLayout();
			this.tabPageData.SuspendLayout();
			this.panelDataPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridTextBoxColumnPathDescription
			// 
			dataGridTextBoxColumnPathDescription.Format = "";
			dataGridTextBoxColumnPathDescription.HeaderText = "Description";
			dataGridTextBoxColumnPathDescription.MappingName = "desc";
			dataGridTextBoxColumnPathDescription.Width = 240;
			// 
			// MainMenu1
			// 
			this.MainMenu1.MenuItems.Add(this.menuItemProgram);
			this.MainMenu1.MenuItems.Add(this.menuItemAction);
			// 
			// menuItemProgram
			// 
			this.menuItemProgram.MenuItems.Add(this.menuItemView);
			this.menuItemProgram.MenuItems.Add(this.menuItemProgramOptions);
			this.menuItemProgram.MenuItems.Add(this.menuItemKeepAlive);
			this.menuItemProgram.MenuItems.Add(this.menuItemRegistration);
			this.menuItemProgram.MenuItems.Add(this.menuItemOptionsExit);
			this.menuItemProgram.Text = "Program";
			this.menuItemProgram.Click += new System.EventHandler(this.menuItemOptions_Click);
			// 
			// menuItemView
			// 
			this.menuItemView.MenuItems.Add(this.menuItemTopos);
			this.menuItemView.MenuItems.Add(this.menuItemAerials);
			this.menuItemView.MenuItems.Add(this.menuItem12);
			this.menuItemView.MenuItems.Add(this.menuItemViewMultiResolution);
			this.menuItemView.MenuItems.Add(this.menuItem1);
			this.menuItemView.MenuItems.Add(this.menuItemPlaces);
			this.menuItemView.MenuItems.Add(this.menuItemLabels);
			this.menuItemView.MenuItems.Add(this.menuItem16);
			this.menuItemView.MenuItems.Add(this.menuItemViewWayPoints);
			this.menuItemView.MenuItems.Add(this.menuItemViewWaypointLabels);
			this.menuItemView.MenuItems.Add(this.menuItem4);
			this.menuItemView.MenuItems.Add(this.menuItemViewNavLine);
			this.menuItemView.MenuItems.Add(this.menuItemViewZoom);
			this.menuItemView.MenuItems.Add(this.menuItemOptionsLargeIcons);
			this.menuItemView.Text = "View";
			// 
			// menuItemTopos
			// 
			this.menuItemTopos.Checked = true;
			this.menuItemTopos.Text = "Topo";
			this.menuItemTopos.Click += new System.EventHandler(this.menuItemTopos_Click);
			// 
			// menuItemAerials
			// 
			this.menuItemAerials.Text = "Aerials";
			this.menuItemAerials.Click += new System.EventHandler(this.menuItemAerials_Click);
			// 
			// menuItem12
			// 
			this.menuItem12.Text = "-";
			// 
			// menuItemViewMultiResolution
			// 
			this.menuItemViewMultiResolution.Checked = true;
			this.menuItemViewMultiResolution.Text = "MultiResolution";
			this.menuItemViewMultiResolution.Click += new System.EventHandler(this.menuItemViewMultiResolution_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// menuItemPlaces
			// 
			this.menuItemPlaces.Checked = true;
			this.menuItemPlaces.Text = "Places";
			this.menuItemPlaces.Click += new System.EventHandler(this.menuItemPlaces_Click);
			// 
			// menuItemLabels
			// 
			this.menuItemLabels.Checked = true;
			this.menuItemLabels.Text = "Labels";
			this.menuItemLabels.Click += new System.EventHandler(this.menuItemLabels_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Text = "-";
			// 
			// menuItemViewWayPoints
			// 
			this.menuItemViewWayPoints.Checked = true;
			this.menuItemViewWayPoints.Text = "Waypoints";
			this.menuItemViewWayPoints.Click += new System.EventHandler(this.menuItemViewWayPoints_Click);
			// 
			// menuItemViewWaypointLabels
			// 
			this.menuItemViewWaypointLabels.Checked = true;
			this.menuItemViewWaypointLabels.Text = "Labels";
			this.menuItemViewWaypointLabels.Click += new System.EventHandler(this.menuItemViewWaypointLabels_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "-";
			// 
			// menuItemViewNavLine
			// 
			this.menuItemViewNavLine.Text = "NavLine";
			this.menuItemViewNavLine.Click += new System.EventHandler(this.menuItemViewNavLine_Click);
			// 
			// menuItemViewZoom
			// 
			this.menuItemViewZoom.MenuItems.Add(this.menuItemZoomOut);
			this.menuItemViewZoom.MenuItems.Add(this.menuItemZoomIn);
			this.menuItemViewZoom.MenuItems.Add(this.menuItem2);
			this.menuItemViewZoom.MenuItems.Add(this.menuItemViewZoomToDefault);
			this.menuItemViewZoom.MenuItems.Add(this.menuItemZoomSetDefault);
			this.menuItemViewZoom.Text = "Zoom";
			// 
			// menuItemZoomOut
			// 
			this.menuItemZoomOut.Text = "Out (Up Key)";
			this.menuItemZoomOut.Click += new System.EventHandler(this.menuItemZoomOut_Click);
			// 
			// menuItemZoomIn
			// 
			this.menuItemZoomIn.Text = "In (Down Key)";
			this.menuItemZoomIn.Click += new System.EventHandler(this.menuItemZoomIn_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "-";
			// 
			// menuItemViewZoomToDefault
			// 
			this.menuItemViewZoomToDefault.Text = "Zoom to Default";
			this.menuItemViewZoomToDefault.Click += new System.EventHandler(this.menuItemViewZoomToDefault_Click);
			// 
			// menuItemZoomSetDefault
			// 
			this.menuItemZoomSetDefault.Text = "Set Default";
			this.menuItemZoomSetDefault.Click += new System.EventHandler(this.menuItemZoomSetDefault_Click);
			// 
			// menuItemOptionsLargeIcons
			// 
			this.menuItemOptionsLargeIcons.Text = "Large Icons";
			this.menuItemOptionsLargeIcons.Click += new System.EventHandler(this.menuItemOptionsLargeIcons_Click);
			// 
			// menuItemProgramOptions
			// 
			this.menuItemProgramOptions.MenuItems.Add(this.menuItemColors);
			this.menuItemProgramOptions.MenuItems.Add(this.menuItemOptionsGPS);
			this.menuItemProgramOptions.MenuItems.Add(this.menuItem5);
			this.menuItemProgramOptions.Text = "Options";
			// 
			// menuItemColors
			// 
			this.menuItemColors.MenuItems.Add(this.menuItemColorGPSCircle);
			this.menuItemColors.MenuItems.Add(this.menuItemColorGPSArrow);
			this.menuItemColors.MenuItems.Add(this.menuItemColorGPSOutline);
			this.menuItemColors.MenuItems.Add(this.menuItemColorGotoArrow);
			this.menuItemColors.MenuItems.Add(this.menuItemColorRuler);
			this.menuItemColors.MenuItems.Add(this.menuItemOptionsColorLabelBackGround);
			this.menuItemColors.MenuItems.Add(this.menuItemOptionsColorTrack);
			this.menuItemColors.Text = "Colors";
			// 
			// menuItemColorGPSCircle
			// 
			this.menuItemColorGPSCircle.Text = "GPS Circle...";
			this.menuItemColorGPSCircle.Click += new System.EventHandler(this.menuItemColorGPSCircle_Click);
			// 
			// menuItemColorGPSArrow
			// 
			this.menuItemColorGPSArrow.Text = "GPS Arrow...";
			this.menuItemColorGPSArrow.Click += new System.EventHandler(this.menuItemColorGPSArrow_Click);
			// 
			// menuItemColorGPSOutline
			// 
			this.menuItemColorGPSOutline.Text = "GPS Outline...";
			this.menuItemColorGPSOutline.Click += new System.EventHandler(this.menuItemColorGPSOutline_Click);
			// 
			// menuItemColorGotoArrow
			// 
			this.menuItemColorGotoArrow.Text = "Goto Arrow...";
			this.menuItemColorGotoArrow.Click += new System.EventHandler(this.menuItemColorGotoArrow_Click);
			// 
			// menuItemColorRuler
			// 
			this.menuItemColorRuler.Text = "Ruler...";
			this.menuItemColorRuler.Click += new System.EventHandler(this.menuItemColorRuler_Click);
			// 
			// menuItemOptionsColorLabelBackGround
			// 
			this.menuItemOptionsColorLabelBackGround.Text = "Label Background...";
			this.menuItemOptionsColorLabelBackGround.Click += new System.EventHandler(this.menuItemOptionsColorLabelBackGround_Click);
			// 
			// menuItemOptionsColorTrack
			// 
			this.menuItemOptionsColorTrack.Text = "Track...";
			this.menuItemOptionsColorTrack.Click += new System.EventHandler(this.menuItemOptionsColorTrack_Click);
			// 
			// menuItemOptionsGPS
			// 
			this.menuItemOptionsGPS.MenuItems.Add(this.menuItemOptionsGPSTimeout);
			this.menuItemOptionsGPS.MenuItems.Add(this.menuItemOptionsGPSByPass);
			this.menuItemOptionsGPS.Text = "GPS";
			// 
			// menuItemOptionsGPSTimeout
			// 
			this.menuItemOptionsGPSTimeout.Checked = true;
			this.menuItemOptionsGPSTimeout.Text = "Timeout warning";
			this.menuItemOptionsGPSTimeout.Click += new System.EventHandler(this.menuItemOptionsGPSTimeout_Click);
			// 
			// menuItemOptionsGPSByPass
			// 
			this.menuItemOptionsGPSByPass.Text = "Bypass GPID";
			this.menuItemOptionsGPSByPass.Click += new System.EventHandler(this.menuItemOptionsGPSByPass_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.MenuItems.Add(this.menuItemOptionsDegDec);
			this.menuItem5.MenuItems.Add(this.menuItemOptionsDegMinDec);
			this.menuItem5.MenuItems.Add(this.menuItemDegDMS);
			this.menuItem5.Text = "Degree Format";
			// 
			// menuItemOptionsDegDec
			// 
			this.menuItemOptionsDegDec.Checked = true;
			this.menuItemOptionsDegDec.Text = "122.4067 W";
			this.menuItemOptionsDegDec.Click += new System.EventHandler(this.menuItemOptionsDegDec_Click);
			// 
			// menuItemOptionsDegMinDec
			// 
			this.menuItemOptionsDegMinDec.Text = "122 24.402 W";
			this.menuItemOptionsDegMinDec.Click += new System.EventHandler(this.menuItemOptionsDegMinDec_Click);
			// 
			// menuItemDegDMS
			// 
			this.menuItemDegDMS.Text = "122 36 14.1 W";
			this.menuItemDegDMS.Click += new System.EventHandler(this.menuItemDegDMS_Click);
			// 
			// menuItemKeepAlive
			// 
			this.menuItemKeepAlive.Text = "Keep Alive";
			this.menuItemKeepAlive.Click += new System.EventHandler(this.menuItemKeepAlive_Click);
			// 
			// menuItemRegistration
			// 
			this.menuItemRegistration.Text = "Registration...";
			this.menuItemRegistration.Click += new System.EventHandler(this.menuItemRegistration_Click);
			// 
			// menuItemOptionsExit
			// 
			this.menuItemOptionsExit.Text = "Exit";
			this.menuItemOptionsExit.Click += new System.EventHandler(this.menuItemOptionsExit_Click);
			// 
			// menuItemAction
			// 
			this.menuItemAction.MenuItems.Add(this.menuItemActionList);
			this.menuItemAction.MenuItems.Add(this.menuItemGPS);
			this.menuItemAction.MenuItems.Add(this.menuItemPoint);
			this.menuItemAction.Text = "Action";
			// 
			// menuItemActionList
			// 
			this.menuItemActionList.MenuItems.Add(this.menuItemListNearestWayPoints);
			this.menuItemActionList.MenuItems.Add(this.menuItemListNearestPlaces);
			this.menuItemActionList.MenuItems.Add(this.menuItemListWayPoints);
			this.menuItemActionList.MenuItems.Add(this.menuItemListPlaces);
			this.menuItemActionList.MenuItems.Add(this.menuItemListTracks);
			this.menuItemActionList.Text = "List";
			// 
			// menuItemListNearestWayPoints
			// 
			this.menuItemListNearestWayPoints.Text = "Nearest WayPoints";
			this.menuItemListNearestWayPoints.Click += new System.EventHandler(this.menuItemListNearestWayPoints_Click);
			// 
			// menuItemListNearestPlaces
			// 
			this.menuItemListNearestPlaces.Text = "Nearest Places";
			this.menuItemListNearestPlaces.Click += new System.EventHandler(this.menuItemListNearestPlaces_Click);
			// 
			// menuItemListWayPoints
			// 
			this.menuItemListWayPoints.Text = "Waypoints";
			this.menuItemListWayPoints.Click += new System.EventHandler(this.menuItemListWayPoints_Click);
			// 
			// menuItemListPlaces
			// 
			this.menuItemListPlaces.Text = "Places";
			this.menuItemListPlaces.Click += new System.EventHandler(this.menuItemListPlaces_Click);
			// 
			// menuItemListTracks
			// 
			this.menuItemListTracks.Text = "Tracks";
			this.menuItemListTracks.Click += new System.EventHandler(this.menuItemListTracks_Click);
			// 
			// menuItemGPS
			// 
			this.menuItemGPS.MenuItems.Add(this.menuItemCenterGPS);
			this.menuItemGPS.MenuItems.Add(this.menuItemKeepOnScreen);
			this.menuItemGPS.MenuItems.Add(this.menuItem10);
			this.menuItemGPS.MenuItems.Add(this.menuItemTrack);
			this.menuItemGPS.MenuItems.Add(this.menuItemMarkWaypoint);
			this.menuItemGPS.MenuItems.Add(this.menuItemGpsStopGoto);
			this.menuItemGPS.Text = "GPS";
			// 
			// menuItemCenterGPS
			// 
			this.menuItemCenterGPS.Text = "Center GPS";
			this.menuItemCenterGPS.Click += new System.EventHandler(this.menuItemCenterGPS_Click);
			// 
			// menuItemKeepOnScreen
			// 
			this.menuItemKeepOnScreen.Text = "Keep On Screen";
			this.menuItemKeepOnScreen.Click += new System.EventHandler(this.menuItemKeepOnScreen_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Text = "-";
			// 
			// menuItemTrack
			// 
			this.menuItemTrack.MenuItems.Add(this.menuItemGPSTrackOn);
			this.menuItemTrack.MenuItems.Add(this.menuItemGpsTrackSave);
			this.menuItemTrack.MenuItems.Add(this.menuItemGPSTrackClear);
			this.menuItemTrack.MenuItems.Add(this.menuItemGPSTrackOptions);
			this.menuItemTrack.Text = "Tracking";
			// 
			// menuItemGPSTrackOn
			// 
			this.menuItemGPSTrackOn.Text = "Start";
			this.menuItemGPSTrackOn.Click += new System.EventHandler(this.menuItemGPSTrackOn_Click);
			// 
			// menuItemGpsTrackSave
			// 
			this.menuItemGpsTrackSave.Text = "Save...";
			this.menuItemGpsTrackSave.Click += new System.EventHandler(this.menuItemGpsTrackSave_Click);
			// 
			// menuItemGPSTrackClear
			// 
			this.menuItemGPSTrackClear.Text = "Clear...";
			this.menuItemGPSTrackClear.Click += new System.EventHandler(this.menuItemGPSTrackClear_Click);
			// 
			// menuItemGPSTrackOptions
			// 
			this.menuItemGPSTrackOptions.Text = "Options...";
			this.menuItemGPSTrackOptions.Click += new System.EventHandler(this.menuItemGPSTrackOptions_Click);
			// 
			// menuItemMarkWaypoint
			// 
			this.menuItemMarkWaypoint.Text = "Mark GPS Point ...";
			this.menuItemMarkWaypoint.Click += new System.EventHandler(this.menuItemMarkWaypoint_Click);
			// 
			// menuItemGpsStopGoto
			// 
			this.menuItemGpsStopGoto.Enabled = false;
			this.menuItemGpsStopGoto.Text = "Stop Goto";
			this.menuItemGpsStopGoto.Click += new System.EventHandler(this.menuItemGpsStopGoto_Click);
			// 
			// menuItemPoint
			// 
			this.menuItemPoint.MenuItems.Add(this.menuItem3);
			this.menuItemPoint.MenuItems.Add(this.menuItem7);
			this.menuItemPoint.MenuItems.Add(this.menuItemPointEdit);
			this.menuItemPoint.MenuItems.Add(this.menuItemPointBearing);
			this.menuItemPoint.MenuItems.Add(this.menuItemCenter);
			this.menuItemPoint.MenuItems.Add(this.menuItemPointGoto);
			this.menuItemPoint.MenuItems.Add(this.menuItemPointDelete);
			this.menuItemPoint.MenuItems.Add(this.menuItem6);
			this.menuItemPoint.MenuItems.Add(this.menuItemPointClearSelection);
			this.menuItemPoint.MenuItems.Add(this.menuItemDownloadMaps);
			this.menuItemPoint.MenuItems.Add(this.menuItemSelectCreatePath);
			this.menuItemPoint.Text = "Select";
			// 
			// menuItem3
			// 
			this.menuItem3.MenuItems.Add(this.menuItemViewSelectPoint);
			this.menuItem3.MenuItems.Add(this.menuItemViewSelectLine);
			this.menuItem3.MenuItems.Add(this.menuItemViewSelectMultiLine);
			this.menuItem3.MenuItems.Add(this.menuItemViewSelectRectangle);
			this.menuItem3.MenuItems.Add(this.menuItemViewSelectRectangles);
			this.menuItem3.Text = "Type";
			// 
			// menuItemViewSelectPoint
			// 
			this.menuItemViewSelectPoint.Checked = true;
			this.menuItemViewSelectPoint.Text = "Point";
			this.menuItemViewSelectPoint.Click += new System.EventHandler(this.menuItemViewSelectPoint_Click);
			// 
			// menuItemViewSelectLine
			// 
			this.menuItemViewSelectLine.Text = "Line";
			this.menuItemViewSelectLine.Click += new System.EventHandler(this.menuItemViewSelectLine_Click);
			// 
			// menuItemViewSelectMultiLine
			// 
			this.menuItemViewSelectMultiLine.Text = "Mutliline";
			this.menuItemViewSelectMultiLine.Click += new System.EventHandler(this.menuItemViewSelectMultiLine_Click);
			// 
			// menuItemViewSelectRectangle
			// 
			this.menuItemViewSelectRectangle.Text = "Rectangle";
			this.menuItemViewSelectRectangle.Click += new System.EventHandler(this.menuItemViewSelectRectangle_Click);
			// 
			// menuItemViewSelectRectangles
			// 
			this.menuItemViewSelectRectangles.Text = "Rectangles";
			this.menuItemViewSelectRectangles.Click += new System.EventHandler(this.menuItemViewSelectRectangles_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "-";
			// 
			// menuItemPointEdit
			// 
			this.menuItemPointEdit.Text = "Description";
			this.menuItemPointEdit.Click += new System.EventHandler(this.ctxmenuItemPointDescription_Click);
			// 
			// menuItemPointBearing
			// 
			this.menuItemPointBearing.Enabled = false;
			this.menuItemPointBearing.Text = "357deg, 6.5mi";
			// 
			// menuItemCenter
			// 
			this.menuItemCenter.Text = "Center";
			this.menuItemCenter.Click += new System.EventHandler(this.menuItemCenter_Click);
			// 
			// menuItemPointGoto
			// 
			this.menuItemPointGoto.Text = "Goto";
			this.menuItemPointGoto.Click += new System.EventHandler(this.ctxmenuItemActivatePoint_Click);
			// 
			// menuItemPointDelete
			// 
			this.menuItemPointDelete.Text = "Delete...";
			this.menuItemPointDelete.Click += new System.EventHandler(this.menuItemPointDelete_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Text = "-";
			// 
			// menuItemPointClearSelection
			// 
			this.menuItemPointClearSelection.Text = "Clear Selection";
			this.menuItemPointClearSelection.Click += new System.EventHandler(this.menuItemPointClearSelection_Click);
			// 
			// menuItemDownloadMaps
			// 
			this.menuItemDownloadMaps.Text = "Download Maps...";
			this.menuItemDownloadMaps.Click += new System.EventHandler(this.menuItemDownloadMaps_Click);
			// 
			// menuItemSelectCreatePath
			// 
			this.menuItemSelectCreatePath.Text = "Create Path";
			this.menuItemSelectCreatePath.Click += new System.EventHandler(this.menuItemSelectCreatePath_Click);
			// 
			// imageList1
			// 
			this.imageList1.Images.Clear();
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource12"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource13"))));
			// 
			// SaveFileDialog1
			// 
			this.SaveFileDialog1.FileName = "doc1";
			// 
			// PlaceSymbols
			// 
			this.PlaceSymbols.Images.Clear();
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource14"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource15"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource16"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource17"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource18"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource19"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource20"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource21"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource22"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource23"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource24"))));
			this.PlaceSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource25"))));
			// 
			// Compass
			// 
			this.Compass.ImageSize = new System.Drawing.Size(32, 46);
			this.Compass.Images.Clear();
			this.Compass.Images.Add(((System.Drawing.Image)(resources.GetObject("resource26"))));
			// 
			// WaypointSymbols
			// 
			this.WaypointSymbols.Images.Clear();
			this.WaypointSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource27"))));
			this.WaypointSymbols.Images.Add(((System.Drawing.Image)(resources.GetObject("resource28"))));
			// 
			// contextMenuPoint
			// 
			this.contextMenuPoint.MenuItems.Add(this.ctxmenuItemPointDescription);
			this.contextMenuPoint.MenuItems.Add(this.ctxmenuItemPointBearing);
			this.contextMenuPoint.MenuItems.Add(this.ctxmenuItemDeletePoint);
			this.contextMenuPoint.MenuItems.Add(this.ctxmenuItemActivatePoint);
			// 
			// ctxmenuItemPointDescription
			// 
			this.ctxmenuItemPointDescription.Text = "WayPoint Description";
			this.ctxmenuItemPointDescription.Click += new System.EventHandler(this.ctxmenuItemPointDescription_Click);
			// 
			// ctxmenuItemPointBearing
			// 
			this.ctxmenuItemPointBearing.Enabled = false;
			this.ctxmenuItemPointBearing.Text = "357deg, 1237 ft";
			// 
			// ctxmenuItemDeletePoint
			// 
			this.ctxmenuItemDeletePoint.Text = "Delete WayPt...";
			this.ctxmenuItemDeletePoint.Click += new System.EventHandler(this.menuItemPointDelete_Click);
			// 
			// ctxmenuItemActivatePoint
			// 
			this.ctxmenuItemActivatePoint.Text = "Goto ";
			this.ctxmenuItemActivatePoint.Click += new System.EventHandler(this.ctxmenuItemActivatePoint_Click);
			// 
			// timerPopup
			// 
			this.timerPopup.Interval = 500;
			this.timerPopup.Tick += new System.EventHandler(this.timerPopup_Tick);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageMap);
			this.tabControl1.Controls.Add(this.tabPageList);
			this.tabControl1.Controls.Add(this.tabPageNav);
			this.tabControl1.Controls.Add(this.tabPageGPS);
			this.tabControl1.Controls.Add(this.tabPageData);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(240, 268);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPageMap
			// 
			this.tabPageMap.Controls.Add(this.navLine1);
			this.tabPageMap.Controls.Add(this.labelNoFile);
			this.tabPageMap.Location = new System.Drawing.Point(0, 0);
			this.tabPageMap.Name = "tabPageMap";
			this.tabPageMap.Size = new System.Drawing.Size(240, 245);
			this.tabPageMap.Text = "Map";
			// 
			// navLine1
			// 
			this.navLine1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.navLine1.Location = new System.Drawing.Point(0, 221);
			this.navLine1.Name = "navLine1";
			this.navLine1.Size = new System.Drawing.Size(240, 24);
			this.navLine1.TabIndex = 0;
			this.navLine1.Visible = false;
			// 
			// labelNoFile
			// 
			this.labelNoFile.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelNoFile.Location = new System.Drawing.Point(0, 0);
			this.labelNoFile.Name = "labelNoFile";
			this.labelNoFile.Size = new System.Drawing.Size(240, 245);
			this.labelNoFile.Text = "No file is currently loaded. Some actions will be unavailable till  you have chos" +
				"en a map file name. Choose a filename  by going to the data page and choosing \"N" +
				"ew...\" or \"Open...\"";
			// 
			// tabPageList
			// 
			this.tabPageList.Controls.Add(this.panelListPage);
			this.tabPageList.Location = new System.Drawing.Point(0, 0);
			this.tabPageList.Name = "tabPageList";
			this.tabPageList.Size = new System.Drawing.Size(240, 245);
			this.tabPageList.Text = "List";
			// 
			// panelListPage
			// 
			this.panelListPage.BackColor = System.Drawing.SystemColors.Window;
			this.panelListPage.Controls.Add(this.dataGrid1);
			this.panelListPage.Controls.Add(this.panelListButtons);
			this.panelListPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelListPage.Location = new System.Drawing.Point(0, 0);
			this.panelListPage.Name = "panelListPage";
			this.panelListPage.Size = new System.Drawing.Size(240, 245);
			this.panelListPage.TabIndex = 0;
			// 
			// dataGrid1
			// 
			this.dataGrid1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.dataGrid1.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
			this.dataGrid1.ContextMenu = this.contextMenuList;
			this.dataGrid1.Location = new System.Drawing.Point(0, 0);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(240, 217);
			this.dataGrid1.TabIndex = 4;
			this.dataGrid1.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
			this.dataGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGrid1_KeyDown);
			// 
			// contextMenuList
			// 
			this.contextMenuList.MenuItems.Add(this.menuItem11);
			this.contextMenuList.MenuItems.Add(this.menuItemCtxListGoto);
			this.contextMenuList.MenuItems.Add(this.menuItemCtxListCenter);
			this.contextMenuList.MenuItems.Add(this.menuItemCtxListEdit);
			this.contextMenuList.MenuItems.Add(this.menuItemCtxListDelete);
			// 
			// menuItem11
			// 
			this.menuItem11.Text = "...";
			this.menuItem11.Click += new System.EventHandler(this.menuItem11_Click);
			// 
			// menuItemCtxListGoto
			// 
			this.menuItemCtxListGoto.Text = "Goto";
			this.menuItemCtxListGoto.Click += new System.EventHandler(this.buttonListActivate_Click);
			// 
			// menuItemCtxListCenter
			// 
			this.menuItemCtxListCenter.Text = "Center";
			this.menuItemCtxListCenter.Click += new System.EventHandler(this.buttonListCenter_Click);
			// 
			// menuItemCtxListEdit
			// 
			this.menuItemCtxListEdit.Text = "Edit. . . ";
			this.menuItemCtxListEdit.Click += new System.EventHandler(this.buttonListEdit_Click);
			// 
			// menuItemCtxListDelete
			// 
			this.menuItemCtxListDelete.Text = "Delete";
			this.menuItemCtxListDelete.Click += new System.EventHandler(this.buttonListDel_Click);
			// 
			// dataGridTableStylePlaces
			// 
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumnDistance);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumnPlacesNM);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumnPlacesType);
			this.dataGridTableStylePlaces.GridColumnStyles.Add(this.dataGridTextBoxColumnPlacesState);
			this.dataGridTableStylePlaces.MappingName = "Places";
			// 
			// dataGridTextBoxColumnDistance
			// 
			this.dataGridTextBoxColumnDistance.Format = "";
			this.dataGridTextBoxColumnDistance.HeaderText = "Distance";
			this.dataGridTextBoxColumnDistance.MappingName = "DistanceString";
			this.dataGridTextBoxColumnDistance.Width = 60;
			// 
			// dataGridTextBoxColumnPlacesNM
			// 
			this.dataGridTextBoxColumnPlacesNM.Format = "";
			this.dataGridTextBoxColumnPlacesNM.HeaderText = "Name";
			this.dataGridTextBoxColumnPlacesNM.MappingName = "NM";
			this.dataGridTextBoxColumnPlacesNM.Width = 120;
			// 
			// dataGridTextBoxColumnPlacesType
			// 
			this.dataGridTextBoxColumnPlacesType.Format = "";
			this.dataGridTextBoxColumnPlacesType.HeaderText = "Type";
			this.dataGridTextBoxColumnPlacesType.MappingName = "TF";
			// 
			// dataGridTextBoxColumnPlacesState
			// 
			this.dataGridTextBoxColumnPlacesState.Format = "";
			this.dataGridTextBoxColumnPlacesState.HeaderText = "State";
			this.dataGridTextBoxColumnPlacesState.MappingName = "State";
			this.dataGridTextBoxColumnPlacesState.Width = 30;
			// 
			// dataGridTableStyleWayPoints
			// 
			this.dataGridTableStyleWayPoints.GridColumnStyles.Add(this.dataGridTextBoxColumnWDistance);
			this.dataGridTableStyleWayPoints.GridColumnStyles.Add(this.dataGridTextBoxColumnWayPointsName);
			this.dataGridTableStyleWayPoints.GridColumnStyles.Add(this.dataGridTextBoxColumnWayPointsDescription);
			this.dataGridTableStyleWayPoints.MappingName = "WayPoints";
			// 
			// dataGridTextBoxColumnWDistance
			// 
			this.dataGridTextBoxColumnWDistance.Format = "";
			this.dataGridTextBoxColumnWDistance.HeaderText = "Distance";
			this.dataGridTextBoxColumnWDistance.MappingName = "DistanceString";
			this.dataGridTextBoxColumnWDistance.Width = 60;
			// 
			// dataGridTextBoxColumnWayPointsName
			// 
			this.dataGridTextBoxColumnWayPointsName.Format = "";
			this.dataGridTextBoxColumnWayPointsName.HeaderText = "Name";
			this.dataGridTextBoxColumnWayPointsName.MappingName = "Name";
			this.dataGridTextBoxColumnWayPointsName.Width = 80;
			// 
			// dataGridTextBoxColumnWayPointsDescription
			// 
			this.dataGridTextBoxColumnWayPointsDescription.Format = "";
			this.dataGridTextBoxColumnWayPointsDescription.HeaderText = "Description";
			this.dataGridTextBoxColumnWayPointsDescription.MappingName = "Description";
			this.dataGridTextBoxColumnWayPointsDescription.Width = 160;
			// 
			// dataGridTableStyleTracks
			// 
			this.dataGridTableStyleTracks.GridColumnStyles.Add(this.dataGridTracksColumnName);
			this.dataGridTableStyleTracks.GridColumnStyles.Add(dataGridTextBoxColumnPathDescription);
			this.dataGridTableStyleTracks.MappingName = "Paths";
			// 
			// dataGridTracksColumnName
			// 
			this.dataGridTracksColumnName.Format = "";
			this.dataGridTracksColumnName.HeaderText = "Name";
			this.dataGridTracksColumnName.MappingName = "name";
			this.dataGridTracksColumnName.Width = 90;
			// 
			// dataGridTableStyleEmpty
			// 
			this.dataGridTableStyleEmpty.MappingName = "Empty";
			this.dataGrid1.TableStyles.Add(this.dataGridTableStylePlaces);
			this.dataGrid1.TableStyles.Add(this.dataGridTableStyleWayPoints);
			this.dataGrid1.TableStyles.Add(this.dataGridTableStyleTracks);
			this.dataGrid1.TableStyles.Add(this.dataGridTableStyleEmpty);
			// 
			// panelListButtons
			// 
			this.panelListButtons.BackColor = System.Drawing.SystemColors.Window;
			this.panelListButtons.Controls.Add(this.buttonDelAll);
			this.panelListButtons.Controls.Add(this.buttonListActivate);
			this.panelListButtons.Controls.Add(this.buttonListCenter);
			this.panelListButtons.Controls.Add(this.buttonListDel);
			this.panelListButtons.Controls.Add(this.buttonListEdit);
			this.panelListButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelListButtons.Location = new System.Drawing.Point(0, 219);
			this.panelListButtons.Name = "panelListButtons";
			this.panelListButtons.Size = new System.Drawing.Size(240, 26);
			this.panelListButtons.TabIndex = 5;
			// 
			// buttonDelAll
			// 
			this.buttonDelAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.buttonDelAll.Location = new System.Drawing.Point(164, 4);
			this.buttonDelAll.Name = "buttonDelAll";
			this.buttonDelAll.Size = new System.Drawing.Size(60, 20);
			this.buttonDelAll.TabIndex = 0;
			this.buttonDelAll.Text = "Del All";
			this.buttonDelAll.Click += new System.EventHandler(this.buttonDelAll_Click);
			// 
			// buttonListActivate
			// 
			this.buttonListActivate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.buttonListActivate.Location = new System.Drawing.Point(120, 4);
			this.buttonListActivate.Name = "buttonListActivate";
			this.buttonListActivate.Size = new System.Drawing.Size(44, 20);
			this.buttonListActivate.TabIndex = 1;
			this.buttonListActivate.Text = "Goto";
			this.buttonListActivate.Click += new System.EventHandler(this.buttonListActivate_Click);
			// 
			// buttonListCenter
			// 
			this.buttonListCenter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.buttonListCenter.Location = new System.Drawing.Point(72, 4);
			this.buttonListCenter.Name = "buttonListCenter";
			this.buttonListCenter.Size = new System.Drawing.Size(48, 20);
			this.buttonListCenter.TabIndex = 2;
			this.buttonListCenter.Text = "Center";
			this.buttonListCenter.Click += new System.EventHandler(this.buttonListCenter_Click);
			// 
			// buttonListDel
			// 
			this.buttonListDel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.buttonListDel.Location = new System.Drawing.Point(36, 4);
			this.buttonListDel.Name = "buttonListDel";
			this.buttonListDel.Size = new System.Drawing.Size(36, 20);
			this.buttonListDel.TabIndex = 3;
			this.buttonListDel.Text = "Del";
			this.buttonListDel.Click += new System.EventHandler(this.buttonListDel_Click);
			// 
			// buttonListEdit
			// 
			this.buttonListEdit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.buttonListEdit.Location = new System.Drawing.Point(0, 4);
			this.buttonListEdit.Name = "buttonListEdit";
			this.buttonListEdit.Size = new System.Drawing.Size(36, 20);
			this.buttonListEdit.TabIndex = 4;
			this.buttonListEdit.Text = "Edit";
			this.buttonListEdit.Click += new System.EventHandler(this.buttonListEdit_Click);
			// 
			// tabPageNav
			// 
			this.tabPageNav.Controls.Add(this.panelNavPage);
			this.tabPageNav.Location = new System.Drawing.Point(0, 0);
			this.tabPageNav.Name = "tabPageNav";
			this.tabPageNav.Size = new System.Drawing.Size(240, 245);
			this.tabPageNav.Text = "Nav";
			// 
			// panelNavPage
			// 
			this.panelNavPage.BackColor = System.Drawing.SystemColors.Window;
			this.panelNavPage.Controls.Add(this.compass1);
			this.panelNavPage.Controls.Add(this.AltitudeLabel);
			this.panelNavPage.Controls.Add(this.WayPtLon);
			this.panelNavPage.Controls.Add(this.Altitude);
			this.panelNavPage.Controls.Add(this.WayPtLat);
			this.panelNavPage.Controls.Add(this.SpeedLabel);
			this.panelNavPage.Controls.Add(this.WayPtLonLabel);
			this.panelNavPage.Controls.Add(this.LatitudeLabel);
			this.panelNavPage.Controls.Add(this.WayPtLatLabel);
			this.panelNavPage.Controls.Add(this.LongitudeLabel);
			this.panelNavPage.Controls.Add(this.BearingWpt);
			this.panelNavPage.Controls.Add(this.BearingLabel);
			this.panelNavPage.Controls.Add(this.RangeWpt);
			this.panelNavPage.Controls.Add(this.Speed);
			this.panelNavPage.Controls.Add(this.labelWptBearing);
			this.panelNavPage.Controls.Add(this.Bearing);
			this.panelNavPage.Controls.Add(this.labelDistanceWpt);
			this.panelNavPage.Controls.Add(this.Latitude);
			this.panelNavPage.Controls.Add(this.labelWaypoint);
			this.panelNavPage.Controls.Add(this.Longitude);
			this.panelNavPage.Controls.Add(this.labelCourse);
			this.panelNavPage.Controls.Add(this.MagneticVariationLabel);
			this.panelNavPage.Controls.Add(this.MagneticVariation);
			this.panelNavPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelNavPage.Location = new System.Drawing.Point(0, 0);
			this.panelNavPage.Name = "panelNavPage";
			this.panelNavPage.Size = new System.Drawing.Size(240, 245);
			this.panelNavPage.TabIndex = 0;
			// 
			// compass1
			// 
			this.compass1.AngleLabelColor = System.Drawing.Color.White;
			this.compass1.AngleLabelFont = new System.Drawing.Font("Tahoma", 6F, System.Drawing.FontStyle.Regular);
			this.compass1.BackColor = System.Drawing.Color.White;
			this.compass1.CenterR = 0F;
			this.compass1.DirectionLabelColor = System.Drawing.Color.Black;
			this.compass1.DirectionLabelFont = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.compass1.DirectionTickColor = System.Drawing.Color.Black;
			this.compass1.Height = 113;
			this.compass1.IsUsingRealTimeData = false;
			this.compass1.Location = new System.Drawing.Point(65, 0);
			this.compass1.MajorTickColor = System.Drawing.Color.Black;
			this.compass1.MaximumR = 100F;
			this.compass1.MinorTickColor = System.Drawing.Color.Black;
			this.compass1.Name = "compass1";
			this.compass1.NorthNeedleFillColor = System.Drawing.Color.Green;
			this.compass1.NorthNeedleOutlineColor = System.Drawing.Color.Black;
			this.compass1.Orientation = GeoFramework.PolarCoordinateOrientation.Clockwise;
			this.compass1.Size = new System.Drawing.Size(113, 113);
			this.compass1.SouthNeedleFillColor = System.Drawing.Color.White;
			this.compass1.SouthNeedleOutlineColor = System.Drawing.Color.Black;
			this.compass1.TabIndex = 0;
			this.compass1.Text = "compass1";
			this.compass1.ThreadPriority = System.Threading.ThreadPriority.BelowNormal;
			this.compass1.Width = 113;
			// 
			// AltitudeLabel
			// 
			this.AltitudeLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.AltitudeLabel.Location = new System.Drawing.Point(1, 84);
			this.AltitudeLabel.Name = "AltitudeLabel";
			this.AltitudeLabel.Size = new System.Drawing.Size(60, 15);
			this.AltitudeLabel.Text = "Altitude:";
			// 
			// WayPtLon
			// 
			this.WayPtLon.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.WayPtLon.Location = new System.Drawing.Point(149, 133);
			this.WayPtLon.Name = "WayPtLon";
			this.WayPtLon.Size = new System.Drawing.Size(80, 15);
			this.WayPtLon.Text = "...";
			// 
			// Altitude
			// 
			this.Altitude.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Altitude.Location = new System.Drawing.Point(5, 100);
			this.Altitude.Name = "Altitude";
			this.Altitude.Size = new System.Drawing.Size(56, 15);
			this.Altitude.Text = "...";
			// 
			// WayPtLat
			// 
			this.WayPtLat.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.WayPtLat.Location = new System.Drawing.Point(149, 118);
			this.WayPtLat.Name = "WayPtLat";
			this.WayPtLat.Size = new System.Drawing.Size(80, 15);
			this.WayPtLat.Text = "...";
			// 
			// SpeedLabel
			// 
			this.SpeedLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.SpeedLabel.Location = new System.Drawing.Point(1, 20);
			this.SpeedLabel.Name = "SpeedLabel";
			this.SpeedLabel.Size = new System.Drawing.Size(44, 16);
			this.SpeedLabel.Text = "Speed:";
			// 
			// WayPtLonLabel
			// 
			this.WayPtLonLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.WayPtLonLabel.Location = new System.Drawing.Point(121, 133);
			this.WayPtLonLabel.Name = "WayPtLonLabel";
			this.WayPtLonLabel.Size = new System.Drawing.Size(24, 15);
			this.WayPtLonLabel.Text = "Lon";
			// 
			// LatitudeLabel
			// 
			this.LatitudeLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.LatitudeLabel.Location = new System.Drawing.Point(5, 118);
			this.LatitudeLabel.Name = "LatitudeLabel";
			this.LatitudeLabel.Size = new System.Drawing.Size(24, 15);
			this.LatitudeLabel.Text = "Lat";
			// 
			// WayPtLatLabel
			// 
			this.WayPtLatLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.WayPtLatLabel.Location = new System.Drawing.Point(121, 118);
			this.WayPtLatLabel.Name = "WayPtLatLabel";
			this.WayPtLatLabel.Size = new System.Drawing.Size(24, 15);
			this.WayPtLatLabel.Text = "Lat";
			// 
			// LongitudeLabel
			// 
			this.LongitudeLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.LongitudeLabel.Location = new System.Drawing.Point(5, 133);
			this.LongitudeLabel.Name = "LongitudeLabel";
			this.LongitudeLabel.Size = new System.Drawing.Size(24, 15);
			this.LongitudeLabel.Text = "Lon";
			// 
			// BearingWpt
			// 
			this.BearingWpt.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.BearingWpt.Location = new System.Drawing.Point(185, 68);
			this.BearingWpt.Name = "BearingWpt";
			this.BearingWpt.Size = new System.Drawing.Size(48, 16);
			this.BearingWpt.Text = "...";
			this.BearingWpt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// BearingLabel
			// 
			this.BearingLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.BearingLabel.Location = new System.Drawing.Point(1, 52);
			this.BearingLabel.Name = "BearingLabel";
			this.BearingLabel.Size = new System.Drawing.Size(48, 16);
			this.BearingLabel.Text = "Bearing:";
			// 
			// RangeWpt
			// 
			this.RangeWpt.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.RangeWpt.Location = new System.Drawing.Point(181, 36);
			this.RangeWpt.Name = "RangeWpt";
			this.RangeWpt.Size = new System.Drawing.Size(56, 16);
			this.RangeWpt.Text = "...";
			this.RangeWpt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Speed
			// 
			this.Speed.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Speed.Location = new System.Drawing.Point(5, 36);
			this.Speed.Name = "Speed";
			this.Speed.Size = new System.Drawing.Size(56, 16);
			this.Speed.Text = "...";
			// 
			// labelWptBearing
			// 
			this.labelWptBearing.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelWptBearing.Location = new System.Drawing.Point(185, 52);
			this.labelWptBearing.Name = "labelWptBearing";
			this.labelWptBearing.Size = new System.Drawing.Size(48, 16);
			this.labelWptBearing.Text = "Bearing:";
			this.labelWptBearing.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Bearing
			// 
			this.Bearing.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Bearing.Location = new System.Drawing.Point(5, 68);
			this.Bearing.Name = "Bearing";
			this.Bearing.Size = new System.Drawing.Size(56, 16);
			this.Bearing.Text = "...";
			// 
			// labelDistanceWpt
			// 
			this.labelDistanceWpt.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.labelDistanceWpt.Location = new System.Drawing.Point(181, 20);
			this.labelDistanceWpt.Name = "labelDistanceWpt";
			this.labelDistanceWpt.Size = new System.Drawing.Size(52, 16);
			this.labelDistanceWpt.Text = "Range:";
			this.labelDistanceWpt.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Latitude
			// 
			this.Latitude.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Latitude.Location = new System.Drawing.Point(33, 118);
			this.Latitude.Name = "Latitude";
			this.Latitude.Size = new System.Drawing.Size(84, 15);
			this.Latitude.Text = "...";
			// 
			// labelWaypoint
			// 
			this.labelWaypoint.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelWaypoint.Location = new System.Drawing.Point(165, 0);
			this.labelWaypoint.Name = "labelWaypoint";
			this.labelWaypoint.Size = new System.Drawing.Size(72, 16);
			this.labelWaypoint.Text = "Waypoint";
			this.labelWaypoint.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// Longitude
			// 
			this.Longitude.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.Longitude.Location = new System.Drawing.Point(33, 133);
			this.Longitude.Name = "Longitude";
			this.Longitude.Size = new System.Drawing.Size(84, 15);
			this.Longitude.Text = "...";
			// 
			// labelCourse
			// 
			this.labelCourse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelCourse.Location = new System.Drawing.Point(1, 0);
			this.labelCourse.Name = "labelCourse";
			this.labelCourse.Size = new System.Drawing.Size(64, 16);
			this.labelCourse.Text = "Course";
			// 
			// MagneticVariationLabel
			// 
			this.MagneticVariationLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.MagneticVariationLabel.Location = new System.Drawing.Point(5, 149);
			this.MagneticVariationLabel.Name = "MagneticVariationLabel";
			this.MagneticVariationLabel.Size = new System.Drawing.Size(93, 15);
			this.MagneticVariationLabel.Text = "Magnetic Var.:";
			this.MagneticVariationLabel.Visible = false;
			// 
			// MagneticVariation
			// 
			this.MagneticVariation.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
			this.MagneticVariation.Location = new System.Drawing.Point(105, 149);
			this.MagneticVariation.Name = "MagneticVariation";
			this.MagneticVariation.Size = new System.Drawing.Size(124, 15);
			this.MagneticVariation.Text = "...";
			this.MagneticVariation.Visible = false;
			// 
			// tabPageGPS
			// 
			this.tabPageGPS.Controls.Add(this.panelGpsPage);
			this.tabPageGPS.Location = new System.Drawing.Point(0, 0);
			this.tabPageGPS.Name = "tabPageGPS";
			this.tabPageGPS.Size = new System.Drawing.Size(232, 242);
			this.tabPageGPS.Text = "GPS";
			// 
			// panelGpsPage
			// 
			this.panelGpsPage.BackColor = System.Drawing.SystemColors.Window;
			this.panelGpsPage.Controls.Add(this.buttonGPSX);
			this.panelGpsPage.Controls.Add(this.domainUpDownPort);
			this.panelGpsPage.Controls.Add(this.domainUpDownBaudRate);
			this.panelGpsPage.Controls.Add(this.StatusBar);
			this.panelGpsPage.Controls.Add(this.satelliteViewer1);
			this.panelGpsPage.Controls.Add(this.UtcDateTime);
			this.panelGpsPage.Controls.Add(this.TrackedSatellites);
			this.panelGpsPage.Controls.Add(this.FixedSatelliteCountLabel);
			this.panelGpsPage.Controls.Add(this.FixedSatellites);
			this.panelGpsPage.Controls.Add(this.TrackedSatelliteCountLabel);
			this.panelGpsPage.Controls.Add(this.HorizontalErrorLabel);
			this.panelGpsPage.Controls.Add(this.GPSTimeLabel);
			this.panelGpsPage.Controls.Add(this.labelSats);
			this.panelGpsPage.Controls.Add(this.HorizontalError);
			this.panelGpsPage.Controls.Add(this.VerticalError);
			this.panelGpsPage.Controls.Add(this.buttonConnect);
			this.panelGpsPage.Controls.Add(this.buttonDetect);
			this.panelGpsPage.Controls.Add(this.gpsDeviceComboBox1);
			this.panelGpsPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGpsPage.Location = new System.Drawing.Point(0, 0);
			this.panelGpsPage.Name = "panelGpsPage";
			this.panelGpsPage.Size = new System.Drawing.Size(232, 242);
			this.panelGpsPage.TabIndex = 0;
			// 
			// buttonGPSX
			// 
			this.buttonGPSX.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.buttonGPSX.Location = new System.Drawing.Point(222, 122);
			this.buttonGPSX.Name = "buttonGPSX";
			this.buttonGPSX.Size = new System.Drawing.Size(18, 20);
			this.buttonGPSX.TabIndex = 4;
			this.buttonGPSX.Text = "<";
			this.buttonGPSX.Click += new System.EventHandler(this.buttonGPSX_Click);
			// 
			// domainUpDownPort
			// 
			this.domainUpDownPort.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.domainUpDownPort.Items.Add("COM0");
			this.domainUpDownPort.Items.Add("COM1");
			this.domainUpDownPort.Items.Add("COM2");
			this.domainUpDownPort.Items.Add("COM3");
			this.domainUpDownPort.Items.Add("COM4");
			this.domainUpDownPort.Items.Add("COM5");
			this.domainUpDownPort.Items.Add("COM6");
			this.domainUpDownPort.Items.Add("COM7");
			this.domainUpDownPort.Items.Add("COM8");
			this.domainUpDownPort.Items.Add("COM9");
			this.domainUpDownPort.Items.Add("COM10");
			this.domainUpDownPort.Items.Add("COM11");
			this.domainUpDownPort.Items.Add("COM12");
			this.domainUpDownPort.Items.Add("COM13");
			this.domainUpDownPort.Items.Add("COM14");
			this.domainUpDownPort.Items.Add("COM15");
			this.domainUpDownPort.Items.Add("COM16");
			this.domainUpDownPort.Items.Add("COM17");
			this.domainUpDownPort.Items.Add("COM18");
			this.domainUpDownPort.Items.Add("COM19");
			this.domainUpDownPort.Items.Add("COM20");
			this.domainUpDownPort.Items.Add("COM21");
			this.domainUpDownPort.Items.Add("COM22");
			this.domainUpDownPort.Items.Add("COM23");
			this.domainUpDownPort.Items.Add("COM24");
			this.domainUpDownPort.Items.Add("COM25");
			this.domainUpDownPort.Items.Add("COM26");
			this.domainUpDownPort.Items.Add("COM27");
			this.domainUpDownPort.Items.Add("COM28");
			this.domainUpDownPort.Items.Add("COM29");
			this.domainUpDownPort.Items.Add("COM30");
			this.domainUpDownPort.Items.Add("COM31");
			this.domainUpDownPort.Items.Add("COM32");
			this.domainUpDownPort.Items.Add("COM33");
			this.domainUpDownPort.Items.Add("COM34");
			this.domainUpDownPort.Items.Add("COM35");
			this.domainUpDownPort.Items.Add("COM36");
			this.domainUpDownPort.Items.Add("COM37");
			this.domainUpDownPort.Items.Add("COM38");
			this.domainUpDownPort.Items.Add("COM39");
			this.domainUpDownPort.Items.Add("COM40");
			this.domainUpDownPort.Location = new System.Drawing.Point(3, 122);
			this.domainUpDownPort.Name = "domainUpDownPort";
			this.domainUpDownPort.Size = new System.Drawing.Size(100, 20);
			this.domainUpDownPort.TabIndex = 2;
			this.domainUpDownPort.Text = "Port...";
			// 
			// domainUpDownBaudRate
			// 
			this.domainUpDownBaudRate.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.domainUpDownBaudRate.Items.Add("4800");
			this.domainUpDownBaudRate.Items.Add("9600");
			this.domainUpDownBaudRate.Items.Add("14400");
			this.domainUpDownBaudRate.Items.Add("19200");
			this.domainUpDownBaudRate.Items.Add("28800");
			this.domainUpDownBaudRate.Items.Add("38400");
			this.domainUpDownBaudRate.Items.Add("57600");
			this.domainUpDownBaudRate.Items.Add("115200");
			this.domainUpDownBaudRate.Location = new System.Drawing.Point(113, 122);
			this.domainUpDownBaudRate.Name = "domainUpDownBaudRate";
			this.domainUpDownBaudRate.Size = new System.Drawing.Size(100, 20);
			this.domainUpDownBaudRate.TabIndex = 5;
			this.domainUpDownBaudRate.Text = "BaudRate";
			// 
			// StatusBar
			// 
			this.StatusBar.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.StatusBar.Location = new System.Drawing.Point(0, 222);
			this.StatusBar.Name = "StatusBar";
			this.StatusBar.Size = new System.Drawing.Size(232, 20);
			this.StatusBar.Text = "GPS Status";
			// 
			// satelliteViewer1
			// 
			this.satelliteViewer1.BackColor = System.Drawing.Color.Black;
			this.satelliteViewer1.CenterR = 0F;
			this.satelliteViewer1.DirectionLabelColor = System.Drawing.Color.White;
			this.satelliteViewer1.DirectionLabelFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
			this.satelliteViewer1.ExcellentSignalFillColor = System.Drawing.Color.Lime;
			this.satelliteViewer1.ExcellentSignalOutlineColor = System.Drawing.Color.Transparent;
			this.satelliteViewer1.FixColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
			this.satelliteViewer1.ForeColor = System.Drawing.Color.White;
			this.satelliteViewer1.GoodSignalFillColor = System.Drawing.Color.Green;
			this.satelliteViewer1.GoodSignalOutlineColor = System.Drawing.Color.Transparent;
			this.satelliteViewer1.Height = 120;
			this.satelliteViewer1.Location = new System.Drawing.Point(0, 0);
			this.satelliteViewer1.MajorTickColor = System.Drawing.Color.White;
			this.satelliteViewer1.MaximumR = 90F;
			this.satelliteViewer1.MinorTickColor = System.Drawing.Color.Teal;
			this.satelliteViewer1.ModerateSignalFillColor = System.Drawing.Color.Orange;
			this.satelliteViewer1.ModerateSignalOutlineColor = System.Drawing.Color.Transparent;
			this.satelliteViewer1.Name = "satelliteViewer1";
			this.satelliteViewer1.NoSignalFillColor = System.Drawing.Color.Black;
			this.satelliteViewer1.NoSignalOutlineColor = System.Drawing.Color.WhiteSmoke;
			this.satelliteViewer1.Orientation = GeoFramework.PolarCoordinateOrientation.Clockwise;
			this.satelliteViewer1.PoorSignalFillColor = System.Drawing.Color.LightCoral;
			this.satelliteViewer1.PoorSignalOutlineColor = System.Drawing.Color.Transparent;
			this.satelliteViewer1.PseudorandomNumberColor = System.Drawing.Color.LightGray;
			this.satelliteViewer1.PseudorandomNumberFont = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Italic);
			this.satelliteViewer1.RotationOrientation = GeoFramework.Controls.RotationOrientation.CounterClockwise;
			this.satelliteViewer1.Size = new System.Drawing.Size(120, 120);
			this.satelliteViewer1.TabIndex = 2;
			this.satelliteViewer1.Text = "satelliteViewer1";
			this.satelliteViewer1.ThreadPriority = System.Threading.ThreadPriority.BelowNormal;
			this.satelliteViewer1.Width = 120;
			// 
			// UtcDateTime
			// 
			this.UtcDateTime.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.UtcDateTime.Location = new System.Drawing.Point(123, 64);
			this.UtcDateTime.Name = "UtcDateTime";
			this.UtcDateTime.Size = new System.Drawing.Size(117, 16);
			this.UtcDateTime.Text = "...";
			// 
			// TrackedSatellites
			// 
			this.TrackedSatellites.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.TrackedSatellites.Location = new System.Drawing.Point(173, 16);
			this.TrackedSatellites.Name = "TrackedSatellites";
			this.TrackedSatellites.Size = new System.Drawing.Size(17, 16);
			this.TrackedSatellites.Text = "0";
			// 
			// FixedSatelliteCountLabel
			// 
			this.FixedSatelliteCountLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.FixedSatelliteCountLabel.Location = new System.Drawing.Point(120, 32);
			this.FixedSatelliteCountLabel.Name = "FixedSatelliteCountLabel";
			this.FixedSatelliteCountLabel.Size = new System.Drawing.Size(36, 16);
			this.FixedSatelliteCountLabel.Text = "Fixed:";
			// 
			// FixedSatellites
			// 
			this.FixedSatellites.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.FixedSatellites.Location = new System.Drawing.Point(173, 32);
			this.FixedSatellites.Name = "FixedSatellites";
			this.FixedSatellites.Size = new System.Drawing.Size(40, 16);
			this.FixedSatellites.Text = "0";
			// 
			// TrackedSatelliteCountLabel
			// 
			this.TrackedSatelliteCountLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.TrackedSatelliteCountLabel.Location = new System.Drawing.Point(120, 16);
			this.TrackedSatelliteCountLabel.Name = "TrackedSatelliteCountLabel";
			this.TrackedSatelliteCountLabel.Size = new System.Drawing.Size(53, 16);
			this.TrackedSatelliteCountLabel.Text = "Tracked:";
			// 
			// HorizontalErrorLabel
			// 
			this.HorizontalErrorLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.HorizontalErrorLabel.Location = new System.Drawing.Point(123, 85);
			this.HorizontalErrorLabel.Name = "HorizontalErrorLabel";
			this.HorizontalErrorLabel.Size = new System.Drawing.Size(22, 15);
			this.HorizontalErrorLabel.Text = "ER:";
			// 
			// GPSTimeLabel
			// 
			this.GPSTimeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.GPSTimeLabel.Location = new System.Drawing.Point(120, 48);
			this.GPSTimeLabel.Name = "GPSTimeLabel";
			this.GPSTimeLabel.Size = new System.Drawing.Size(93, 16);
			this.GPSTimeLabel.Text = "GPS Time:";
			// 
			// labelSats
			// 
			this.labelSats.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelSats.Location = new System.Drawing.Point(120, 0);
			this.labelSats.Name = "labelSats";
			this.labelSats.Size = new System.Drawing.Size(80, 16);
			this.labelSats.Text = "Satellites:";
			// 
			// HorizontalError
			// 
			this.HorizontalError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.HorizontalError.Location = new System.Drawing.Point(147, 85);
			this.HorizontalError.Name = "HorizontalError";
			this.HorizontalError.Size = new System.Drawing.Size(43, 15);
			this.HorizontalError.Text = "...";
			// 
			// VerticalError
			// 
			this.VerticalError.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.VerticalError.Location = new System.Drawing.Point(198, 85);
			this.VerticalError.Name = "VerticalError";
			this.VerticalError.Size = new System.Drawing.Size(42, 15);
			this.VerticalError.Text = "...";
			// 
			// buttonConnect
			// 
			this.buttonConnect.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.buttonConnect.Location = new System.Drawing.Point(183, 98);
			this.buttonConnect.Name = "buttonConnect";
			this.buttonConnect.Size = new System.Drawing.Size(61, 22);
			this.buttonConnect.TabIndex = 5;
			this.buttonConnect.Text = "Connect";
			this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
			// 
			// buttonDetect
			// 
			this.buttonDetect.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.buttonDetect.Location = new System.Drawing.Point(123, 98);
			this.buttonDetect.Name = "buttonDetect";
			this.buttonDetect.Size = new System.Drawing.Size(54, 22);
			this.buttonDetect.TabIndex = 0;
			this.buttonDetect.Text = "Detect";
			this.buttonDetect.Click += new System.EventHandler(this.buttonDetect_Click);
			// 
			// gpsDeviceComboBox1
			// 
			this.gpsDeviceComboBox1.DisplayMember = "Text";
			this.gpsDeviceComboBox1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.gpsDeviceComboBox1.Location = new System.Drawing.Point(3, 123);
			this.gpsDeviceComboBox1.Name = "gpsDeviceComboBox1";
			this.gpsDeviceComboBox1.Size = new System.Drawing.Size(210, 20);
			this.gpsDeviceComboBox1.TabIndex = 1;
			this.gpsDeviceComboBox1.ValueMember = "Item";
			this.gpsDeviceComboBox1.Visible = false;
			// 
			// tabPageData
			// 
			this.tabPageData.Controls.Add(this.panelDataPage);
			this.tabPageData.Location = new System.Drawing.Point(0, 0);
			this.tabPageData.Name = "tabPageData";
			this.tabPageData.Size = new System.Drawing.Size(232, 242);
			this.tabPageData.Text = "Data";
			// 
			// panelDataPage
			// 
			this.panelDataPage.AutoScroll = true;
			this.panelDataPage.BackColor = System.Drawing.SystemColors.Window;
			this.panelDataPage.Controls.Add(this.buttonPlacesFind);
			this.panelDataPage.Controls.Add(this.buttonNewDB);
			this.panelDataPage.Controls.Add(this.buttonCompact);
			this.panelDataPage.Controls.Add(this.labelTitle);
			this.panelDataPage.Controls.Add(this.comboBoxImport);
			this.panelDataPage.Controls.Add(this.LabelLocation);
			this.panelDataPage.Controls.Add(this.listBox1);
			this.panelDataPage.Controls.Add(this.ButtonOpenDB);
			this.panelDataPage.Controls.Add(this.LocalPocketTerraDatabase);
			this.panelDataPage.Controls.Add(this.buttonDownLoadTerraServer);
			this.panelDataPage.Controls.Add(this.buttonExportFile);
			this.panelDataPage.Controls.Add(this.labelImport);
			this.panelDataPage.Controls.Add(this.labelExport);
			this.panelDataPage.Controls.Add(this.buttonDownloadPlaces);
			this.panelDataPage.Controls.Add(this.buttonImportFile);
			this.panelDataPage.Controls.Add(this.labelMapImages);
			this.panelDataPage.Controls.Add(this.labelPlaces);
			this.panelDataPage.Controls.Add(this.labelPOI);
			this.panelDataPage.Controls.Add(this.labelTerraServer);
			this.panelDataPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelDataPage.Location = new System.Drawing.Point(0, 0);
			this.panelDataPage.Name = "panelDataPage";
			this.panelDataPage.Size = new System.Drawing.Size(232, 242);
			this.panelDataPage.TabIndex = 0;
			// 
			// buttonPlacesFind
			// 
			this.buttonPlacesFind.Location = new System.Drawing.Point(76, 157);
			this.buttonPlacesFind.Name = "buttonPlacesFind";
			this.buttonPlacesFind.Size = new System.Drawing.Size(60, 22);
			this.buttonPlacesFind.TabIndex = 12;
			this.buttonPlacesFind.Text = "Find...";
			this.buttonPlacesFind.Click += new System.EventHandler(this.buttonPlacesFind_Click);
			// 
			// buttonNewDB
			// 
			this.buttonNewDB.Location = new System.Drawing.Point(70, 69);
			this.buttonNewDB.Name = "buttonNewDB";
			this.buttonNewDB.Size = new System.Drawing.Size(56, 20);
			this.buttonNewDB.TabIndex = 14;
			this.buttonNewDB.Text = "New...";
			this.buttonNewDB.Click += new System.EventHandler(this.buttonNewDB_Click);
			// 
			// buttonCompact
			// 
			this.buttonCompact.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.buttonCompact.Location = new System.Drawing.Point(134, 69);
			this.buttonCompact.Name = "buttonCompact";
			this.buttonCompact.Size = new System.Drawing.Size(82, 20);
			this.buttonCompact.TabIndex = 0;
			this.buttonCompact.Text = "Compact...";
			this.buttonCompact.Visible = false;
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Times New Roman", 11.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
			this.labelTitle.Location = new System.Drawing.Point(2, 1);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(214, 22);
			this.labelTitle.Text = "Data Center";
			// 
			// comboBoxImport
			// 
			this.comboBoxImport.Items.Add("GPX File");
			this.comboBoxImport.Items.Add("LOC File");
			this.comboBoxImport.Location = new System.Drawing.Point(62, 185);
			this.comboBoxImport.Name = "comboBoxImport";
			this.comboBoxImport.Size = new System.Drawing.Size(74, 22);
			this.comboBoxImport.TabIndex = 1;
			// 
			// LabelLocation
			// 
			this.LabelLocation.Location = new System.Drawing.Point(6, 21);
			this.LabelLocation.Name = "LabelLocation";
			this.LabelLocation.Size = new System.Drawing.Size(210, 16);
			this.LabelLocation.Text = "Local Map Datafile Location:";
			// 
			// listBox1
			// 
			this.listBox1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
			this.listBox1.Items.Add("GPX File");
			this.listBox1.Location = new System.Drawing.Point(56, 215);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(80, 15);
			this.listBox1.TabIndex = 2;
			// 
			// ButtonOpenDB
			// 
			this.ButtonOpenDB.Location = new System.Drawing.Point(6, 69);
			this.ButtonOpenDB.Name = "ButtonOpenDB";
			this.ButtonOpenDB.Size = new System.Drawing.Size(57, 20);
			this.ButtonOpenDB.TabIndex = 15;
			this.ButtonOpenDB.Text = "Open...";
			this.ButtonOpenDB.Click += new System.EventHandler(this.ButtonOpenDB_Click);
			// 
			// LocalPocketTerraDatabase
			// 
			this.LocalPocketTerraDatabase.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic);
			this.LocalPocketTerraDatabase.ForeColor = System.Drawing.Color.DarkGreen;
			this.LocalPocketTerraDatabase.Location = new System.Drawing.Point(12, 37);
			this.LocalPocketTerraDatabase.Name = "LocalPocketTerraDatabase";
			this.LocalPocketTerraDatabase.Size = new System.Drawing.Size(204, 29);
			this.LocalPocketTerraDatabase.Text = "No File Loaded. Use New or Open. ";
			// 
			// buttonDownLoadTerraServer
			// 
			this.buttonDownLoadTerraServer.Location = new System.Drawing.Point(136, 113);
			this.buttonDownLoadTerraServer.Name = "buttonDownLoadTerraServer";
			this.buttonDownLoadTerraServer.Size = new System.Drawing.Size(80, 22);
			this.buttonDownLoadTerraServer.TabIndex = 13;
			this.buttonDownLoadTerraServer.Text = "Download...";
			this.buttonDownLoadTerraServer.Click += new System.EventHandler(this.buttonDownLoadTerraServer_Click);
			// 
			// buttonExportFile
			// 
			this.buttonExportFile.Location = new System.Drawing.Point(136, 213);
			this.buttonExportFile.Name = "buttonExportFile";
			this.buttonExportFile.Size = new System.Drawing.Size(80, 22);
			this.buttonExportFile.TabIndex = 4;
			this.buttonExportFile.Text = "Export...";
			this.buttonExportFile.Click += new System.EventHandler(this.buttonExportFile_Click);
			// 
			// labelImport
			// 
			this.labelImport.Location = new System.Drawing.Point(2, 185);
			this.labelImport.Name = "labelImport";
			this.labelImport.Size = new System.Drawing.Size(52, 22);
			this.labelImport.Text = "Import";
			// 
			// labelExport
			// 
			this.labelExport.Location = new System.Drawing.Point(2, 213);
			this.labelExport.Name = "labelExport";
			this.labelExport.Size = new System.Drawing.Size(52, 22);
			this.labelExport.Text = "Export";
			// 
			// buttonDownloadPlaces
			// 
			this.buttonDownloadPlaces.Location = new System.Drawing.Point(136, 157);
			this.buttonDownloadPlaces.Name = "buttonDownloadPlaces";
			this.buttonDownloadPlaces.Size = new System.Drawing.Size(80, 22);
			this.buttonDownloadPlaces.TabIndex = 11;
			this.buttonDownloadPlaces.Text = "Download...";
			this.buttonDownloadPlaces.Click += new System.EventHandler(this.buttonDownloadPlaces_Click);
			// 
			// buttonImportFile
			// 
			this.buttonImportFile.Location = new System.Drawing.Point(136, 185);
			this.buttonImportFile.Name = "buttonImportFile";
			this.buttonImportFile.Size = new System.Drawing.Size(80, 22);
			this.buttonImportFile.TabIndex = 6;
			this.buttonImportFile.Text = "Import...";
			this.buttonImportFile.Click += new System.EventHandler(this.buttonImportFile_Click);
			// 
			// labelMapImages
			// 
			this.labelMapImages.Font = new System.Drawing.Font("Times New Roman", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
			this.labelMapImages.Location = new System.Drawing.Point(2, 93);
			this.labelMapImages.Name = "labelMapImages";
			this.labelMapImages.Size = new System.Drawing.Size(214, 20);
			this.labelMapImages.Text = "Download Map Images";
			// 
			// labelPlaces
			// 
			this.labelPlaces.Location = new System.Drawing.Point(2, 157);
			this.labelPlaces.Name = "labelPlaces";
			this.labelPlaces.Size = new System.Drawing.Size(77, 20);
			this.labelPlaces.Text = "USGS Places";
			// 
			// labelPOI
			// 
			this.labelPOI.Font = new System.Drawing.Font("Times New Roman", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
			this.labelPOI.Location = new System.Drawing.Point(2, 137);
			this.labelPOI.Name = "labelPOI";
			this.labelPOI.Size = new System.Drawing.Size(214, 20);
			this.labelPOI.Text = "Add Points of Interest";
			// 
			// labelTerraServer
			// 
			this.labelTerraServer.Location = new System.Drawing.Point(2, 113);
			this.labelTerraServer.Name = "labelTerraServer";
			this.labelTerraServer.Size = new System.Drawing.Size(136, 20);
			this.labelTerraServer.Text = "TerraServer Maps";
			// 
			// contextMenuNoPoint
			// 
			this.contextMenuNoPoint.MenuItems.Add(this.ctxmenuMarkWpt);
			this.contextMenuNoPoint.MenuItems.Add(this.ctxmenuItemPtRange);
			this.contextMenuNoPoint.MenuItems.Add(this.ctxmenuGoto);
			// 
			// ctxmenuMarkWpt
			// 
			this.ctxmenuMarkWpt.Text = "Mark Wpt...";
			this.ctxmenuMarkWpt.Click += new System.EventHandler(this.ctxmenuItemPointDescription_Click);
			// 
			// ctxmenuItemPtRange
			// 
			this.ctxmenuItemPtRange.Enabled = false;
			this.ctxmenuItemPtRange.Text = "357deg, 6.5mi";
			// 
			// ctxmenuGoto
			// 
			this.ctxmenuGoto.Text = "Goto";
			this.ctxmenuGoto.Click += new System.EventHandler(this.ctxmenuItemActivatePoint_Click);
			// 
			// StatusBar2
			// 
			this.StatusBar2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.StatusBar2.Location = new System.Drawing.Point(0, 248);
			this.StatusBar2.Name = "StatusBar2";
			this.StatusBar2.Text = "Ready.";
			// 
			// timer1
			// 
			this.timer1.Interval = 2000;
			this.timer1.Tick += new System.EventHandler(this.Timer1_Tick);
			// 
			// imageList2
			// 
			this.imageList2.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// buttonGpsConfig
			// 
			this.buttonGpsConfig.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.buttonGpsConfig.Location = new System.Drawing.Point(174, 120);
			this.buttonGpsConfig.Name = "buttonGpsConfig";
			this.buttonGpsConfig.Size = new System.Drawing.Size(49, 13);
			this.buttonGpsConfig.TabIndex = 3;
			this.buttonGpsConfig.Text = "Config";
			this.buttonGpsConfig.Visible = false;
			this.buttonGpsConfig.Click += new System.EventHandler(this.buttonGpsConfig_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Text = "Zoom to Default";
			// 
			// menuItemViewZoomDefault
			// 
			this.menuItemViewZoomDefault.Text = "Zoom to Default";
			// 
			// timerGpsTimeout
			// 
			this.timerGpsTimeout.Interval = 6000;
			this.timerGpsTimeout.Tick += new System.EventHandler(this.timerGpsTimeout_Tick);
			// 
			// menuItem9
			// 
			this.menuItem9.Text = "Options";
			// 
			// BCNavMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControl1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.Menu = this.MainMenu1;
			this.Name = "BCNavMain";
			this.Text = "BackCountryNavigator";
			this.Load += new System.EventHandler(this.BCNavMain_Load);
			this.Closed += new System.EventHandler(this.BCNavMain_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CSPocketTerraMain_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CSPocketTerraMain_KeyDown);
			this.tabControl1.ResumeLayout(false);
			this.tabPageMap.ResumeLayout(false);
			this.tabPageList.ResumeLayout(false);
			this.panelListPage.ResumeLayout(false);
			this.panelListButtons.ResumeLayout(false);
			this.tabPageNav.ResumeLayout(false);
			this.panelNavPage.ResumeLayout(false);
			this.tabPageGPS.ResumeLayout(false);
			this.panelGpsPage.ResumeLayout(false);
			this.tabPageData.ResumeLayout(false);
			this.panelDataPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
