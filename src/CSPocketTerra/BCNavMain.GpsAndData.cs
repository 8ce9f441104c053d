/*
 * Handles the main form's map taps, GPS connection and device detection, map-database and file
 * commands, and live GPS readouts including track recording. GeoFramework device and receiver
 * events come in as handlers that pass their data through form fields such as CurrentDevice,
 * CurrentException and CurrentStatus, then use Control.Invoke to run a matching Update method that
 * changes the controls. UpdatePosition is the central path for GPS data. It stores curPosition and
 * curDirection, sets the bPositionDirty and bBearingDirty flags, enables timer1, appends track
 * points, and refreshes the goto readout. FindFeature and timerPopup_Tick read curPosition to show
 * the bearing and distance to a feature under pCtx, and both store their query result in the
 * shared found field.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.NControl;
using GeoFramework;
using GeoFramework.Controls;
using GeoFramework.Gps;
using GeoFramework.IO;
using GeoFramework.IO.Serial;
using GeoFramework.Gps.Nmea;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using CaldaTec.BackCountryNavigator.DB;

namespace CSPocketTerra
{
	public partial class BCNavMain : System.Windows.Forms.Form
	{

		private void pocketTerraControl1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Turns off timerPopup so its tick cannot open a context menu after the stylus is
			// lifted. A release that ends a pan does not select anything.
			timerPopup.Enabled = false;
			if (! pocketTerraControl1.PanFlag)
			{
				// pCtx is a shared field; FindFeature and timerPopup_Tick both query the map at
				// this screen point.
				pCtx = new Point(e.X, e.Y);
				FindFeature();
				pocketTerraControl1.Invalidate();
			}
		}

		private void FindFeature()
		{
			// The query result goes into the shared found field, and all the menu texts below are
			// read from it.
			found = mapDB.FeatureQuery(pCtx, true);
			menuItemPointEdit.Text = found.NameLine;

			// Range and bearing need a known current position, so the text falls back to dots
			// until UpdatePosition has stored a non-empty fix.
			if (!curPosition.Equals(GeoFramework.Position.Empty))
			{
				GeoFramework.Position gfp = new Position(new Latitude(found.Y), new Longitude(found.X));
				GeoFramework.Distance d = curPosition.DistanceTo(gfp);
				GeoFramework.Azimuth a = curPosition.BearingTo(gfp);
				// The azimuth uses the "ddd.d" format, so a bearing of 45.26 degrees shows as
				// about 45.3, followed by feet or miles from FormatDistance.
				menuItemPointBearing.Text = a.ToString("ddd.d") + ", " + FormatDistance(d);
			}
			else
			{
				menuItemPointBearing.Text = ". . .";
			}

			menuItemPointDelete.Text = found.DeleteLine;
			menuItemPointGoto.Text = found.ActivateLine;
			// With no feature under the point, Delete is disabled and the edit item becomes a
			// prompt to mark a new waypoint at that spot.
			menuItemPointDelete.Enabled = found.HasFeatures;
			if (!found.HasFeatures)
			{
				menuItemPointEdit.Text = "Mark Waypoint...";
			}
			menuItemPoint.Enabled = true;
		}

		/// <summary>
		/// Runs when the popup delay elapses. It queries at pCtx with false instead of true and
		/// opens one of two context menus, depending on whether a feature was hit.
		/// </summary>
		private void timerPopup_Tick(object sender, System.EventArgs e)
		{
			// The timer is one-shot: disabling it first keeps the menu from reopening on the next
			// tick.
			timerPopup.Enabled = false;
			found = mapDB.FeatureQuery(pCtx, false);
			if (found.HasFeatures)
			{
				ctxmenuItemPointDescription.Text = found.NameLine;
				ctxmenuItemDeletePoint.Text = found.DeleteLine;
				// This branch checks GpsReceiver.IsFixed rather than whether curPosition is empty,
				// as FindFeature does.
				if (GpsReceiver.IsFixed)
				{
					GeoFramework.Position gfp = new Position(new Latitude(found.Y), new Longitude(found.X));
					GeoFramework.Distance d = curPosition.DistanceTo(gfp);
					GeoFramework.Azimuth a = curPosition.BearingTo(gfp);
					ctxmenuItemPointBearing.Text = a.ToString("ddd.d") + ", " + FormatDistance(d);
				}
				else
				{
					ctxmenuItemPointBearing.Text = ". . .";
				}
				ctxmenuItemActivatePoint.Text = found.ActivateLine;
				contextMenuPoint.Show(pocketTerraControl1, pCtx);
			}
			else
			{
				// Without a feature, the range shown is still built from found's X and Y, measured
				// from curPosition.
				if (GpsReceiver.IsFixed)
				{
					GeoFramework.Position gfp = new Position(new Latitude(found.Y), new Longitude(found.X));
					GeoFramework.Distance d = curPosition.DistanceTo(gfp);
					GeoFramework.Azimuth a = curPosition.BearingTo(gfp);
					ctxmenuItemPtRange.Text = a.ToString("ddd.d") + ", " + FormatDistance(d);
				}
				else
				{
					ctxmenuItemPtRange.Text = ". . .";
				}
				contextMenuNoPoint.Show(pocketTerraControl1, pCtx);
			}
		}


		private void buttonGpsConfig_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Connects or disconnects depending on the button's current caption, so the caption
		/// doubles as the connection state. The wait cursor is restored at the end on both paths,
		/// including after a caught exception.
		/// </summary>
		private void buttonConnect_Click(object sender, System.EventArgs e)
		{
			// start
			Cursor.Current = Cursors.WaitCursor;
			if (buttonConnect.Text.Equals("Connect"))
			{
				// A detection still running is cancelled before a device stream is opened.
				if (GeoFramework.IO.Devices.IsDetectionInProgress)
				{
					GeoFramework.IO.Devices.CancelDetection();
				}

				try
				{

					// In automatic mode the device comes from the detected-device combo box. In
					// manual mode a SerialDevice is built from the chosen port and baud rate.
					if (! bGPSManualMode)
					{

						
						GpsDeviceItem item = ((GpsDeviceItem)gpsDeviceComboBox1.SelectedItem);
						if (item != null)
						{
							Device device = null;
							// Looks up the selected item's device in Devices.GpsDevices using ==.
							// If the combo box has no selection, nothing is started and the
							// caption stays "Connect".
							foreach (Device d in Devices.GpsDevices)
							{
								if (d == item.Item)
								{
									device = d;
									break;
								}
							}

							// The receiver must be given its BaseStream and DOP limit before
							// Start.
							GpsReceiver.BaseStream = device.GetHardwareStream();
							GpsReceiver.MaximumHorizontalDilutionOfPrecision = DilutionOfPrecision.Fair;
							GpsReceiver.Start();

							buttonConnect.Text = "Disconnect";
							// timerGpsTimeout starts only once the receiver is running; it is
							// stopped again on disconnect.
							timerGpsTimeout.Enabled = true;
							NmeaStream ns = GpsReceiver.ParsingStream as NmeaStream;
							// 20 sec. was the default in 2.0
							if (!(ns == null))
								ns.ReadTimeout = TimeSpan.FromSeconds(20);

							// Only serial devices have a port and baud rate to save. Other device
							// types connect without touching these settings.
							SerialDevice sd = device as SerialDevice;
							if (!(sd == null))
							{
								Settings.SaveSetting("GPSPort", sd.Port.ToString());
								// BaudRate names begin with "Baud", so Remove(0, 4) keeps just the
								// number, the same as the manual branch below.
								Settings.SaveSetting("GPSBaudRate", sd.BaudRate.ToString().Remove(0, 4));
							}

						}
					}
					else // manual mode
					{
						String port = domainUpDownPort.Items[domainUpDownPort.SelectedIndex].ToString();
						// The up-down shows bare numbers, so "Baud" is prefixed to match the enum
						// name: "4800" becomes "Baud4800" before the case-insensitive Enum.Parse.
						String rate = "Baud" + domainUpDownBaudRate.Items[domainUpDownBaudRate.SelectedIndex].ToString();
						SerialDevice item = new SerialDevice(
							(CommunicationPort) Enum.Parse(typeof(CommunicationPort), port, true),
							(BaudRate) Enum.Parse(typeof(BaudRate), rate, true));

						GpsReceiver.BaseStream = item.GetHardwareStream();
						// Manual mode and its port and rate are saved before Start is called, so
						// they are stored even if starting then throws.
						Settings.SaveSetting("GPSManualMode", true);  
						Settings.SaveSetting("GPSPort", item.Port.ToString());
						Settings.SaveSetting("GPSBaudRate", item.BaudRate.ToString().Remove(0, 4)); // remove Baud at front ("2000" vs. "Baud2000")
						GpsReceiver.MaximumHorizontalDilutionOfPrecision = DilutionOfPrecision.Fair;
						GpsReceiver.Start();
						NmeaStream ns = GpsReceiver.ParsingStream as NmeaStream;
						// 20 sec. was the default in 2.0
						if (!(ns == null))
							ns.ReadTimeout = TimeSpan.FromSeconds(20);

						buttonConnect.Text = "Disconnect";
						timerGpsTimeout.Enabled = true;
					}
				}
				catch (Exception ex)
				{
					// pop msgbox to report problem
					Logger.E(this.GetType(), "Connecting to GPS", ex);
					// Any failure in either branch, from parsing, opening the stream or starting,
					// ends here. The caption stays "Connect" unless it was already changed before
					// the throw.
					MessageBox.Show("Could not start GPS. Check that the device is available and set to NMEA mode, and the port is not in use",
						"BackCountry Navigator", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
			else
			{
				// stop
				timer1.Enabled = false;
				// timer1 is stopped before the receiver so no redraw tick runs during shutdown.
				// The disconnect events also call LostGps.
				GpsReceiver.Stop();
				
				timerGpsTimeout.Enabled = false;
				buttonConnect.Text = "Connect";
			}
			Cursor.Current = Cursors.Default;
		}

		private void StartEnded(IAsyncResult result)
		{
		}

		/// <summary>
		/// Starts asynchronous device detection. Progress and results come back through the
		/// Devices_* handlers below, and UpdateDeviceDetectionCompleted re-enables this button.
		/// </summary>
		private void buttonDetect_Click(object sender, System.EventArgs e)
		{
			if (bGPSManualMode)
			{
				// Detection fills the combo box, so manual mode is switched off first to make the
				// list visible.
				SetGPSMode(false);
			}

			{
				buttonDetect.Enabled = false;
				gpsDeviceComboBox1.Items.Clear();
				
				// The GPS bypass menu option turns shared device connections off; otherwise they
				// are allowed.
				if (menuItemOptionsGPSByPass.Checked)
				{
					GeoFramework.IO.Devices.AllowSharedGpsDeviceConnections = false;
				}
				else
				{
					GeoFramework.IO.Devices.AllowSharedGpsDeviceConnections = true;
				}
				
				GeoFramework.IO.Devices.Detect();
			}
		}

		private void buttonGPSX_Click(object sender, System.EventArgs e)
		{
			// The "<" / ">" button toggles between the device list and the manual port and baud
			// controls.
			SetGPSMode(!bGPSManualMode);
		}

		private void SetGPSMode(bool bNewMode)
		{
			// bGPSManualMode decides which branch buttonConnect_Click takes. The visibility
			// changes here keep the UI in line with that flag.
			bGPSManualMode = bNewMode;
			if (bGPSManualMode)
			{
				domainUpDownPort.Visible = true;
				domainUpDownBaudRate.Visible = true;
				gpsDeviceComboBox1.Visible = false;
				buttonGPSX.Text = ">";
			}
			else
			{
				domainUpDownPort.Visible = false;
				domainUpDownBaudRate.Visible = false;
				gpsDeviceComboBox1.Visible = true;
				buttonGPSX.Text = "<";
			}
		}


		private void buttonDownloadPlaces_Click(object sender, System.EventArgs e)
		{
			DialogResult dr = MessageBox.Show("You need to be connected to the Internet. Download will add places within the current map view. Continue?", "Download Places Data",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (dr == DialogResult.No)
			{
				return;
			}

			Cursor.Current = Cursors.WaitCursor;
			Cursor.Show();

			// Downloads places for the current map view. The Places and Labels menu items are then
			// enabled only if the database now has places.
			mapDB.GetPlacesData();
			menuItemPlaces.Enabled = mapDB.HasPlaces;
			menuItemPlaces.Checked = mapDB.Places;
			menuItemLabels.Enabled = mapDB.HasPlaces;
			menuItemLabels.Checked = mapDB.PlacesLabels;
			Cursor.Current = Cursors.Default;
			// RegenFlag asks the map control to rebuild its content on the next paint, and
			// Invalidate triggers that paint.
			pocketTerraControl1.RegenFlag = true;
			pocketTerraControl1.Invalidate();
		}

		private void buttonPlacesFind_Click(object sender, System.EventArgs e)
		{
			PlaceFinder pf = new PlaceFinder(this);
			// set starting position to map center
			GeoFramework.Position start = pocketTerraControl1.Center;
			// The finder starts from the map center, shown in Formatter.DegreeFormat.
			pf.Insertion = true;
			pf.Latitude.Text = start.Latitude.ToString(Formatter.DegreeFormat);
			pf.Longitude.Text = start.Longitude.ToString(Formatter.DegreeFormat);
			pf.ShowDialog();
			if (!pf.Cancelled)
			{
				// This Position constructor takes Longitude first, then Latitude, as typed
				// arguments. The new center is saved as the default view, and the app switches to
				// the first tab, which shows the map.
				pocketTerraControl1.Center = new Position(new Longitude(pf.Longitude.Text), new Latitude(pf.Latitude.Text));
                mapDB.SetCurrentAsDefaultView(false);

				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
				tabControl1.SelectedIndex = 0;
			}
			// The dialog is disposed after its text fields have been read, whether or not it was
			// cancelled.
			pf.Dispose();
		}

		/// <summary>
		/// Asks for a download center and size in statute miles, then gives the tile downloader the
		/// upper-left and lower-right corners of a rectangle around that center.
		/// </summary>
		private void buttonDownLoadTerraServer_Click(object sender, System.EventArgs e)
		{
			BCNavDownloadForm tsForm = new BCNavDownloadForm(this);
			tsForm.textBoxWidth.Text = "2.5";
			tsForm.textBoxHeight.Text = "2";
			// default to a rect centered on current position
			GeoFramework.Position pos = pocketTerraControl1.Center;
			tsForm.Latitude.Text = pos.Latitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);
			tsForm.Longitude.Text = pos.Longitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);

			tsForm.ShowDialog();

			if (!tsForm.Cancelled)
			{
					// Here the text constructor takes latitude first, then longitude.
					Position center = new Position(tsForm.Latitude.Text, tsForm.Longitude.Text);
					pocketTerraControl1.Center = center;

					mapDB.SetCurrentAsDefaultView(false);
				
					TileDownloadForm downloadForm = new TileDownloadForm(this); ;

					// turn center into a rect centered on it
					List<Position> corners = new List<Position>();

					// get margins from user input
					double width = 2.5;
					double height = 2;
					// Unparseable width or height text is ignored by the empty catch, so the 2.5
					// by 2 mile defaults remain.
					try
					{
						width = Convert.ToDouble(tsForm.textBoxWidth.Text);
					} 
					catch 
					{}
					try 
					{
						height = Convert.ToDouble(tsForm.textBoxHeight.Text);
					} catch 
					{}


					// Corners come from half the width and height: with 2.5 by 2, the upper left
					// is 1.25 mi west then 1 mi north, and the lower right is 1.25 mi east then 1
					// mi south.
					Position ul = center.TranslateTo(Azimuth.West, new Distance((width/2), DistanceUnit.StatuteMiles));
					ul = ul.TranslateTo(Azimuth.North, new Distance((height/2), DistanceUnit.StatuteMiles));
					Position lr = center.TranslateTo(Azimuth.East, new Distance((width/2), DistanceUnit.StatuteMiles));
					lr = lr.TranslateTo(Azimuth.South, new Distance((height/2), DistanceUnit.StatuteMiles));

					corners.Add(ul);
					corners.Add(lr);
					downloadForm.downloadControl1.PositionList = corners;
					// Surround is set to false on the download control before ShowDialog; the two
					// corners form its PositionList.
					downloadForm.downloadControl1.Surround = false;
					downloadForm.ShowDialog();
					pocketTerraControl1.RegenFlag = true;
				
			}
		}

		private void buttonNewDB_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog1.Filter = "Map Data Files (*.db3)|*.db3|All files (*.*)|*.*";
			SaveFileDialog1.FilterIndex = 1;
			SaveFileDialog1.FileName = @"\My Documents\map1";
			// Creates a new .db3 at the chosen path. The filename label is updated even on
			// failure, and the result picks OnGoodMapLoaded or OnNoGoodMapLoaded.
			if (SaveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				bool bResult = mapDB.NewDataBase(SaveFileDialog1.FileName);
				Cursor.Current = Cursors.Default;
				LocalPocketTerraDatabase.Text = mapDB.DatabaseFileName;
				if (bResult)
				{	
					OnGoodMapLoaded();
					pocketTerraControl1.RegenFlag = true;
					pocketTerraControl1.Invalidate();
				}
				else
				{
					OnNoGoodMapLoaded();
				}
			}
		}

		private void ButtonOpenDB_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog1.Filter = "Map Data Files (*.db3)|*.db3|All files (*.*)|*.*";
			OpenFileDialog1.FilterIndex = 1;
			OpenFileDialog1.FileName = @"deb.db3";
			OpenFileDialog1.InitialDirectory = @"\My Documents";
			if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				Cursor.Show();
				// Unlike the new-database path, the filename label changes only when the open
				// succeeds.
				bool bResult = mapDB.OpenDataBase(OpenFileDialog1.FileName);
				Cursor.Hide();
				Cursor.Current = Cursors.Default;
				if (bResult)
				{
					LocalPocketTerraDatabase.Text = mapDB.DatabaseFileName;
					OnGoodMapLoaded();
					pocketTerraControl1.RegenFlag = true;
					pocketTerraControl1.Invalidate();
				}
				else
				{
					OnNoGoodMapLoaded();
				}
			}
		}


		private void buttonImportFile_Click(object sender, System.EventArgs e)
		{
			// The combo text selects the format: "GPX File" imports GPX, and any other choice is
			// imported as LOC.
			if (comboBoxImport.Text.Equals("GPX File"))
			{
				OpenFileDialog1.Filter = "GPX files (*.gpx)|*.gpx|All files (*.*)|*.*";
				OpenFileDialog1.FilterIndex = 1;
				if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
				{
					Cursor.Current = Cursors.WaitCursor;
                    // the import returns a position to center the map on
                    Position pos = GPXFile.ImportGPX(OpenFileDialog1.FileName);
                    // Tracks are flagged as changed after every GPX import. The map recenters only
                    // when the import returned a non-empty position, and the view is saved with
                    // true here, where other callers pass false.
                    mapDB.TracksChanged();
                    if (pos != Position.Empty)
                    {
                        pocketTerraControl1.Center = pos;
                        mapDB.SetCurrentAsDefaultView(true);
                    }

					Cursor.Current = Cursors.Default;
					pocketTerraControl1.RegenFlag = true;
				}
			}
			else
			{
				OpenFileDialog1.Filter = "LOC files (*.loc)|*.loc|All files (*.*)|*.*";
				OpenFileDialog1.FilterIndex = 1;
				if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
				{
					Cursor.Current = Cursors.WaitCursor;
					// LOC import goes through mapDB. The map is flagged for regeneration but not
					// invalidated here.
					mapDB.ImportLOC(OpenFileDialog1.FileName);
					Cursor.Current = Cursors.Default;
					pocketTerraControl1.RegenFlag = true;
				}
			}
		}


		private void buttonExportFile_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog1.Filter = "GPX Files (*.gpx)|*.gpx";
			SaveFileDialog1.FilterIndex = 1;
			if (SaveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				Cursor.Current = Cursors.WaitCursor;
				// Writes the GPX export to the chosen file; there is no "All files" option in the
				// filter.
				GPXFile.ExportGPX(SaveFileDialog1.FileName);
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Invoked on the UI thread by the receiver handlers after they set CurrentStatus. It also
		/// resets ticksGPSTimeout, which counts as activity from the receiver.
		/// </summary>
		public void UpdateStatusBar(object sender, System.EventArgs e)
		{
			StatusBar.Text = CurrentStatus;
			ticksGPSTimeout = 0;
		}

		private void BCNavMain_Load(object sender, System.EventArgs e)
		{
			// Settings are read before the trial check so the rest of the form starts with saved
			// values.
			ReadGlobalSettings();

			int result = trialChecker.Check(null);
			// Any result other than -1 shows TrialForm, and its own Check result replaces the
			// first one.
			if (result != -1)
			{
				TrialForm trial = new TrialForm(this);
				trial.Checker = trialChecker;
				result = trial.Check(false);
			}

			if (result == 0) // expired
			{
				// A result of 0 closes the app. BeginInvoke posts Close to the message queue, so
				// it runs after Load has returned, not while the form is still loading.
				BeginInvoke(new MethodInvoker(Close));
			}
		}
		private void Devices_DeviceDetectionStarted(object sender, System.EventArgs e)
		{
			// Devices events may be raised off the UI thread. Each handler stores its argument in
			// a form field and uses Control.Invoke with a plain EventHandler to run the matching
			// Update method on the UI thread.
			this.Invoke(new EventHandler(this.UpdateDeviceDetectionStarted));
		}

		private void Devices_DeviceFailure(object sender, GeoFramework.IO.DeviceEventArgs e)
		{
			// CurrentDevice is shared by the failure, attempted and detected handlers. Because
			// Invoke waits for the update to finish, each value is read before the next event
			// overwrites it.
			CurrentDevice = e.Device;
			this.Invoke(new EventHandler(this.UpdateDeviceFailure));
		}

		private void Devices_DeviceDetectionExceptionOccurred(object sender, GeoFramework.ExceptionEventArgs e)
		{
			CurrentException = e.Exception;
			this.Invoke(new EventHandler(this.UpdateDeviceDetectionExceptionOccurred));
		}

		private void Devices_DeviceDetectionCompleted(object sender, System.EventArgs e)
		{
			this.Invoke(new EventHandler(this.UpdateDeviceDetectionCompleted));
		}

		private void Devices_DeviceDetectionAttempted(object sender, GeoFramework.IO.DeviceEventArgs e)
		{
			CurrentDevice = e.Device;
			this.Invoke(new EventHandler(this.UpdateDeviceDetectionAttempted));
		}

		private void Devices_DeviceDetected(object sender, GeoFramework.IO.DeviceEventArgs e)
		{
			CurrentDevice = e.Device;
			this.Invoke(new EventHandler(this.UpdateDeviceDetected));
		}

		#region Update Device List UI

		private void UpdateDeviceDetectionStarted(object sender, System.EventArgs e)
		{
			StatusBar.Text = "Detecting GPS devices...";
		}

		private void UpdateDeviceFailure(object sender, System.EventArgs e)
		{
			StatusBar.Text = "Not Responding: " + CurrentDevice.ToString();
		}

		private void UpdateDeviceDetectionExceptionOccurred(object sender, System.EventArgs e)
		{
			StatusBar.Text = "Error: " + CurrentException.ToString();
		}

		private void UpdateDeviceDetectionCompleted(object sender, System.EventArgs e)
		{
			StatusBar.Text = "Device detection completed.";
			buttonDetect.Enabled = true;
			// An empty device list after detection points the user to manual port and baud
			// selection.
			if (gpsDeviceComboBox1.Items.Count == 0)
			{
				MessageBox.Show("No devices detected. Check that the device is available and set to NMEA mode, or press '<' to choose port and baud rate manually", "BackCountry Navigator",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		private void UpdateDeviceDetectionAttempted(object sender, System.EventArgs e)
		{
			StatusBar.Text = "Detecting " + CurrentDevice.ToString();
		}

		private void UpdateDeviceDetected(object sender, System.EventArgs e)
		{
			StatusBar.Text = "Found Device: " + CurrentDevice.ToString();
		}
		/// <summary>
		/// Stopping timer1 halts the timed redraws when the GPS connection ends; the nav line is
		/// repainted once.
		/// </summary>
		private void LostGps(object sender, System.EventArgs e)
		{
			timer1.Enabled = false;
			navLine1.Invalidate();
		}

		#endregion

		#region Update Device Window


		private void GpsReceiver_Connecting(object sender, GeoFramework.IO.DeviceEventArgs e)
		{
			CurrentStatus = "Connecting to GPS device ";
			this.Invoke(new EventHandler(this.UpdateStatusBar));
		}

		private void GpsReceiver_Connected(object sender, System.EventArgs e)
		{
			CurrentStatus = "Connected to GPS device...";
			this.Invoke(new EventHandler(this.UpdateStatusBar));
		}

		private void GpsReceiver_Disconnecting(object sender, GeoFramework.IO.DeviceEventArgs e)
		{
			CurrentStatus = "Disconnecting from GPS device . . . ";
			// Both disconnect events update the status text and then call LostGps, each through a
			// separate Invoke.
			this.Invoke(new EventHandler(this.UpdateStatusBar));

			this.Invoke(new EventHandler(this.LostGps));
		}

		private void GpsReceiver_Disconnected(object sender, System.EventArgs e)
		{
			CurrentStatus = "Disconnected from GPS device.";
			this.Invoke(new EventHandler(this.UpdateStatusBar));

			this.Invoke(new EventHandler(this.LostGps));
		}


		private void UpdateSatelliteCounts(object sender, System.EventArgs e)
		{
			// Shows the counts of tracked and fixed satellites from the receiver's satellite
			// collection.
			TrackedSatellites.Text = GpsReceiver.Satellites.TrackedSatellites.Count.ToString();
			FixedSatellites.Text = GpsReceiver.Satellites.FixedSatellites.Count.ToString();
			ticksGPSTimeout = 0;
		}

		private void GpsReceiver_SatelliteCountChanged(object sender, GeoFramework.Gps.SatelliteEventArgs e)
		{
			this.Invoke(new EventHandler(this.UpdateSatelliteCounts));
		}

		private void UpdateSpeed(object sender, System.EventArgs e)
		{
			// Speed is converted to statute miles per hour and altitude to feet before display.
			Speed.Text = GpsReceiver.Speed.ToStatuteMilesPerHour().ToString();
			ticksGPSTimeout = 0;
		}

		private void UpdateAltitude(object sender, System.EventArgs e)
		{
			Altitude.Text = GpsReceiver.Altitude.ToFeet().ToString();
			ticksGPSTimeout = 0;
		}


		private void UpdateBearing(object sender, System.EventArgs e)
		{
			ticksGPSTimeout = 0;
		}

		/// <summary>
		/// Runs on the UI thread for each position event. It ignores empty positions (no lock),
		/// moves curPosition forward, updates the readouts, optionally records a track point, and
		/// refreshes the goto range and bearing.
		/// </summary>
		private void UpdatePosition(object sender, System.EventArgs e)
		{
			ticksGPSTimeout = 0;
			GeoFramework.Position pos = GpsReceiver.Position;
			// not valid if we don't have lock
			if (pos.Equals(GeoFramework.Position.Empty)) {return;}

			// was the position empty before the new position?
			if (curPosition.Equals(GeoFramework.Position.Empty))
			{   
				bPositionDirty = true;
			}
			else
			{
				// scale change indicates that we need to recenter the map on the position display
				GeoFramework.Distance movedDist = curPosition.DistanceTo(pos);
				GeoFramework.Distance movedMeters = movedDist.ToMeters();
				// Divides the distance moved in meters by the control's MapScale. For example,
				// moving 30 m at a MapScale of 20 gives 1.5, which is above 1 and marks the
				// position dirty.
				if (movedMeters.Value/this.pocketTerraControl1.MapScale > 1.0)
				{
					bPositionDirty = true;
				}
			}
			curPosition = pos;

			// timer1 runs the periodic redraw that uses the dirty flags; the first fix after
			// LostGps turns it back on.
			if (! timer1.Enabled)
			{
				timer1.Enabled = true;
			}
            Latitude.Text = curPosition.Latitude.ToString(Formatter.DegreeFormat);
            Longitude.Text = curPosition.Longitude.ToString(Formatter.DegreeFormat);

			// Heading is updated only while moving faster than Speed.AtRest, so the last heading
			// is kept while standing still.
			if (GpsReceiver.Speed.IsGreaterThan(GeoFramework.Speed.AtRest))
			{
				// if direction changed enough
				GeoFramework.Azimuth deltaA = curDirection-GpsReceiver.Bearing;
				// 0.04 is about two degrees
				if (deltaA.ToRadians() > 0.04)
				{
					bBearingDirty = true;
				}

				curDirection = GpsReceiver.Bearing;
				if (! timer1.Enabled)
				{
					timer1.Enabled = true;
				}

				Bearing.Text = curDirection.ToString("ddd.d");
				compass1.Rotation = curDirection;
			}

			// check to see if we are recording a track
			if (bTrackingOn)
			{

                // A null LastPosition means the active track has no points yet, so the else branch
                // stores the first fix without any filtering.
                TrackPosition tp = mapDB.ActiveTrack.LastPosition;
                if (tp != null)
				{
                    // sample at regular intervals of MinTime seconds
                    double minTime = System.Convert.ToDouble(Settings.RetrieveSetting("Track.MinTime",10));
                    DateTime last = mapDB.ActiveTrack.LastTime;
                    // Each filter must pass in order before a point is added. For example, with
                    // defaults of 10 s, DOP 6 and 10 ft: a fix 12 s after the last point, at HDOP
                    // 4, 15 ft away, with a 3 m (about 9.8 ft) horizontal error passes all of them
                    // and is added.
                    if (DateTime.Now.Subtract(last).TotalSeconds > minTime)
                    {
                        double maxDop = System.Convert.ToDouble(Settings.RetrieveSetting("Track.MaxDop",6));
					    // Let's see what the error is reported as so we don't over save
					    if (GpsReceiver.HorizontalDilutionOfPrecision.IsLessThanOrEqualTo((GeoFramework.Gps.DilutionOfPrecision) maxDop))
					    {
						    GeoFramework.Distance distance = curPosition.DistanceTo(tp);
						    // Moves smaller than the receiver's reported horizontal error are
						    // treated as noise and not recorded.
						    if (distance.IsGreaterThan(GpsReceiver.HorizontalPositionError))
						    {
                                // check it against minTrackFt			
                                double min = System.Convert.ToDouble(Settings.RetrieveSetting("Track.MinDist", 10));
							    // if we go a certain distance away, add a point
                                if (distance.ToFeet().Value > min)
							    {
								    mapDB.ActiveTrack.Add(new TrackPosition(curPosition, GpsReceiver.Altitude, DateTime.Now, 0));
							    }
						    }
					    }
                    }
				}
				else
				{
					// save the first point of the track
					mapDB.ActiveTrack.Add(new TrackPosition(curPosition, GpsReceiver.Altitude, DateTime.Now, 0));
				}
			}

			// update goto direction and distance
			if (navLine1.GotoPosition != null)
			{
				// When a goto target is set, range and bearing to it are recomputed on each fix,
				// and the compass value points toward it.
				RangeWpt.Text = FormatDistance(curPosition.DistanceTo(navLine1.GotoPosition));
				BearingWpt.Text = curPosition.BearingTo(navLine1.GotoPosition).ToString("ddd.d");

				// rotate compass toward waypoint
				compass1.Value = curPosition.BearingTo(navLine1.GotoPosition);
			}

			// redraw current position
			bPositionDirty = true;

		}

		/// <summary>
		/// Distances at or below threshDistance are shown in feet; longer ones are shown in statute
		/// miles. FindFeature, the popup menus and the goto readout all use this.
		/// </summary>
		private String FormatDistance(GeoFramework.Distance d)
		{
			if (d.IsLessThanOrEqualTo(threshDistance))
			{
				GeoFramework.Distance df = d.ToFeet();
				return df.ToString();
			}
			else
			{
				return d.ToStatuteMiles().ToString();
			}
		}

		private void UpdateMagneticVariation(object sender, System.EventArgs e)
		{
			MagneticVariation.Text = GpsReceiver.MagneticVariation.ToString();
		}

		private void GpsReceiver_SpeedChanged(object sender, GeoFramework.SpeedEventArgs e)
		{
			this.Invoke(new EventHandler(this.UpdateSpeed));
		}

		private void GpsReceiver_AltitudeChanged(object sender, GeoFramework.DistanceEventArgs e)
		{
			this.Invoke(new EventHandler(this.UpdateAltitude));
		}

		private void GpsReceiver_BearingChanged(object sender, GeoFramework.AzimuthEventArgs e)
		{
			this.Invoke(new EventHandler(this.UpdateBearing));
		}

		private void GpsReceiver_PositionChanged(object sender, GeoFramework.PositionEventArgs e)
		{
			this.Invoke(new EventHandler(this.UpdatePosition));
		}

		private void GpsReceiver_MagneticVariationChanged(object sender, GeoFramework.LongitudeEventArgs e)
		{
			// Both the status text and the variation label are updated, through two separate
			// Invoke calls.
			CurrentStatus = "Magnetic variation is now known.";
			this.Invoke(new EventHandler(this.UpdateStatusBar));

			this.Invoke(new EventHandler(this.UpdateMagneticVariation));
		}


		private void UpdatePrecisionChange(object sender, System.EventArgs e)
		{
			// Each dilution of precision is turned into an estimated error in feet for display,
			// and the GPS activity counter is reset.
			VerticalError.Text = GpsReceiver.VerticalDilutionOfPrecision.GetEstimatedError().ToFeet().ToString();
			HorizontalError.Text = GpsReceiver.HorizontalDilutionOfPrecision.GetEstimatedError().ToFeet().ToString();
			ticksGPSTimeout = 0;
		}

		#endregion

		private void GpsReceiver_VerticalDilutionOfPrecisionChanged(object sender, GeoFramework.Gps.DilutionOfPrecisionEventArgs e)
		{
			// Only the vertical DOP event is handled here, but UpdatePrecisionChange refreshes
			// both the vertical and horizontal error labels.
			this.Invoke(new EventHandler(this.UpdatePrecisionChange));
		}
	}
}
