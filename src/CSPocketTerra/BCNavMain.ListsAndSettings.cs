/*
 * Connects a GPS receiver, saved settings and a list tab to the main map form. Receiver events
 * pass through Invoke so the status bar, time and precision handlers run on the form's own thread.
 * ReadGlobalSettings copies stored colours, the degree format, port, baud rate and toggles into
 * drawing objects and menu checks. The list tab depends on two shared fields: LoadList fills
 * dtableList from the map database according to a list name, records that name in listLoaded, and
 * binds the grid's Text to the ID column. The edit, delete, centre and activate buttons then read
 * that ID and branch on listLoaded; while listLoaded is empty they do nothing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.IO;
using CaldaTec.BackCountryNavigator.NControl;
using GeoFramework;
using GeoFramework.Gps;

namespace CSPocketTerra
{
	public partial class BCNavMain : Form
	{
		#region GPS Event Handlers

		/// <summary>
		/// Shows the receiver's UTC time in local time and sets ticksGPSTimeout back to zero.
		/// timerGpsTimeout_Tick counts up from that zero, so a steady stream of time updates keeps
		/// the timeout warning from firing.
		/// </summary>
		public void UpdateGpsTime(object sender, EventArgs e) 
		{ 	UtcDateTime.Text=this.GpsReceiver.UtcDateTime.ToLocalTime().ToString(); 
			ticksGPSTimeout=0;
		}

		private void GpsReceiver_UtcDateTimeChanged(object sender, GeoFramework.DateTimeEventArgs e)
		{
			// Invoke runs UpdateGpsTime on the thread that owns the form's handle, whatever thread
			// raised the receiver event.
			this.Invoke(new System.EventHandler(this.UpdateGpsTime));
		}
		private void GpsReceiver_VerticalErrorChanged(object sender, GeoFramework.DistanceEventArgs e)
		{
			// The vertical error, horizontal DOP and horizontal error events all share a single
			// precision refresh handler.
			this.Invoke(new System.EventHandler(this.UpdatePrecisionChange));
		}

		private void GpsReceiver_HorizontalDilutionOfPrecisionChanged(object sender, GeoFramework.Gps.DilutionOfPrecisionEventArgs e)
		{
			this.Invoke(new System.EventHandler(this.UpdatePrecisionChange));
		}

		private void GpsReceiver_HorizontalErrorChanged(object sender, GeoFramework.DistanceEventArgs e)
		{
			this.Invoke(new System.EventHandler(this.UpdatePrecisionChange));
		}
		private void GpsReceiver_FixLost(object sender, System.EventArgs e)
		{
			// CurrentStatus is set before the Invoke so that UpdateStatusBar can read the new
			// text. LostGps is invoked only after the status bar has been updated.
			this.CurrentStatus = "The satellite fix has been lost.";
			this.Invoke(new System.EventHandler(this.UpdateStatusBar));
			this.Invoke(new System.EventHandler(this.LostGps));
		}

		private void GpsReceiver_FixObtained(object sender, System.EventArgs e)
		{
			this.CurrentStatus = "A satellite fix has been acquired!";
			this.Invoke(new System.EventHandler(this.UpdateStatusBar));
		}

		private void GpsReceiver_FixQualityChanged(object sender, GeoFramework.Gps.FixQualityEventArgs e)
		{
			this.CurrentStatus = "The fix quality has changed to " + e.FixQuality;
			this.Invoke(new System.EventHandler(this.UpdateStatusBar));			
		}

		private void GpsReceiver_FixMethodChanged(object sender, GeoFramework.Gps.FixMethodEventArgs e)
		{
			this.CurrentStatus = "GPS fix method has changed to " + e.FixMethod;
			this.Invoke(new System.EventHandler(this.UpdateStatusBar));
		}

		private void GpsReceiver_FixModeChanged(object sender, GeoFramework.Gps.FixModeEventArgs e)
		{
            this.CurrentStatus = "GPS fix mode has changed to " + e.FixMode;
            this.Invoke(new System.EventHandler(this.UpdateStatusBar));
        }

		private void GpsReceiver_ErrorOccurred(object sender, GeoFramework.ExceptionEventArgs e)
		{
			// The whole exception text, stack trace included, goes to the status bar, and the
			// exception is also logged.
			this.CurrentStatus = e.Exception.ToString();
            Logger.E(this.GetType(), "GPS Receiver Error", e.Exception);
			this.Invoke(new System.EventHandler(this.UpdateStatusBar));
		}

		#endregion
		protected override void OnActivated(System.EventArgs e)
		{
			base.OnActivated (e);

		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize (e);
		}

		/// <summary>
		/// Brings the menus and selection state back to the defaults for the map now loaded in
		/// mapDB. OnGoodMapLoaded calls it last, after the controls have been enabled.
		/// </summary>
		private void ResetOptions()
		{
			// The layer menus are synced only when the map control has layers. The goto target,
			// the selection mode and the keep-on-screen menu item are reset either way.
			if (this.pocketTerraControl1.Layers!=null)
			{
				// Toggle Aero/Topo - this will change mapDB settings, 
				// but we want them set back to the defaults.
				mapDB.Aero = !mapDB.Topo; 
				// Taken together the two assignments leave Topo with its old value and set Aero to
				// its opposite. If Topo was true, Aero becomes false and Topo stays true. If Topo
				// was false, Aero becomes true and Topo stays false.
				mapDB.Topo = !mapDB.Aero;
				menuItemAerials.Checked = mapDB.Aero;
				menuItemTopos.Checked = mapDB.Topo;

				// The place and label menus can be used only when the map database holds places.
				// Their check marks come from the stored flags either way.
				menuItemPlaces.Enabled = mapDB.HasPlaces;
				menuItemPlaces.Checked = mapDB.Places;

				menuItemLabels.Enabled = mapDB.HasPlaces;
				menuItemLabels.Checked = mapDB.PlacesLabels;
				
				menuItemViewWayPoints.Checked = mapDB.WayPoints;
				menuItemViewWaypointLabels.Checked = mapDB.WaypointsLabels;
			}			
			
			menuItemKeepOnScreen.Checked = true;
			
			// Clears the navigation target and the last search result, so a map that has just
			// loaded starts with no goto line.
			this.navLine1.GotoPosition = null;
			found = null;
			
			// Selection goes back to single point, and the five selection menu items are set to
			// match so that only Point is checked.
			this.mapDB.SelectLayer.DisplayType = SelectionDisplayType.SinglePoint;
			this.menuItemViewSelectPoint.Checked = true;
			this.menuItemViewSelectLine.Checked = false;
			this.menuItemViewSelectRectangles.Checked = false;
			this.menuItemViewSelectRectangle.Checked = false;
			this.menuItemViewSelectMultiLine.Checked = false;

		}

		/// <summary>
		/// Hides and disables the map and every action that needs an open database, empties the
		/// list, and moves to the tab at index 4, where the label tells the user to create or open
		/// a file.
		/// </summary>
		public void OnNoGoodMapLoaded()
		{
			this.pocketTerraControl1.Enabled =false;
			this.pocketTerraControl1.Visible =false;
			buttonDownloadPlaces.Enabled = false;
			buttonDownLoadTerraServer.Enabled = false;
			buttonImportFile.Enabled = false;
			buttonExportFile.Enabled = false;
			menuItemView.Enabled=false;
			menuItemMarkWaypoint.Enabled = false;
			menuItemPoint.Enabled=false;
			buttonPlacesFind.Enabled=false;			
			this.listLoaded="";
			dtableList.Clear();

			this.LocalPocketTerraDatabase.Text = "No File Loaded. Use New or Open.";
			this.tabControl1.SelectedIndex=4;
		}

		public void OnGoodMapLoaded()
		{
			this.pocketTerraControl1.Enabled=true;
			this.pocketTerraControl1.Visible=true;
			buttonDownloadPlaces.Enabled = true;
			buttonPlacesFind.Enabled=true;
			buttonDownLoadTerraServer.Enabled = true;
			this.buttonImportFile.Enabled = true;
			this.buttonExportFile.Enabled = true;
			this.menuItemView.Enabled = true;
			this.menuItemMarkWaypoint.Enabled = true;
			this.menuItemPoint.Enabled = true;

			// The list is cleared because its rows came from the database that was open before,
			// and the IDs in it would not match the new map.
			this.listLoaded="";
			dtableList.Clear();

			this.ResetOptions();
		}	
		public void ReadGlobalSettings()
		{
			// Each RetrieveSetting call passes the current value as its default, so a key that was
			// never saved leaves that value as it is. Colours are stored as ARGB integers and
			// rebuilt with FromArgb. If any read throws, for example when a stored value fails its
			// cast, the exception is logged and every read after it is skipped.
			try 
			{
				// Restore last settings
				// GPS
				P2.Color = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.GPSCircle", P2.Color.ToArgb())));
				B1.Color = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.GPSArrow", B1.Color.ToArgb())));
				P1.Color = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.GPSOutline", P1.Color.ToArgb())));
				B2.Color = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.GotoArrow", B2.Color.ToArgb())));
				this.mapDB.SelectLayer.DrawColor = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.Ruler", mapDB.SelectLayer.DrawColor.ToArgb())));
				CaldaTec.BackCountryNavigator.NControl.Tracker.DefaultColor = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.DefaultTrack", CaldaTec.BackCountryNavigator.NControl.Tracker.DefaultColor.ToArgb())));
				CaldaTec.BackCountryNavigator.Formatter.LabelBackColor = System.Drawing.Color.FromArgb((int)(CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Color.LabelBackColor", CaldaTec.BackCountryNavigator.Formatter.LabelBackColor.ToArgb())));
				// Lets mapDB apply the label background colour that was just restored to
				// Formatter.
				mapDB.LabelBackColorChanged();
				
				CaldaTec.BackCountryNavigator.Formatter.DegreeFormat =(string)CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("DegreeFormat", "HHH.HHHHH I");
				this.navLine1.Visible=CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("NavLine", true);
				menuItemViewNavLine.Checked=this.navLine1.Visible;
				menuItemOptionsGPSTimeout.Checked=CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Options.GPS.TimeOutWarning", true);
				menuItemOptionsGPSByPass.Checked=CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("Options.GPS.ByPassGPID",false);
				// Only these three format strings check a menu item. A stored format that matches
				// none of them leaves all three check marks unchanged.
				switch(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat)
				{
					case "HHH.HHHHH I" :
						menuItemOptionsDegDec.Checked=true;
						menuItemOptionsDegMinDec.Checked=false;
						menuItemDegDMS.Checked=false;
						break;
					case "HHH MM.MMM I":
						menuItemOptionsDegDec.Checked=false;
						menuItemOptionsDegMinDec.Checked=true;
						menuItemDegDMS.Checked=false;
						break;
					case "HHH MM SS.SS I":
						menuItemOptionsDegDec.Checked=false;
						menuItemOptionsDegMinDec.Checked=false;
						menuItemDegDMS.Checked=true;
						break;
				}
			
				
				string baud = (string)CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("GPSBaudRate", "9600"); 
				string port = (string)CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("GPSPort","COM2");

				// The match ignores case, so a stored "com2" selects an item "COM2". The loop has
				// no break, so if several items match, the last one wins. If none match,
				// SelectedIndex stays where it was. The baud rate loop below follows the same
				// rules.
				for(int i=0;i<domainUpDownPort.Items.Count;i++)
				{
					if(domainUpDownPort.Items[i].ToString().Equals(port,StringComparison.OrdinalIgnoreCase))
					{
						domainUpDownPort.SelectedIndex=i;
					}
				}
				for(int i=0;i<domainUpDownBaudRate.Items.Count;i++)
				{
					if(domainUpDownBaudRate.Items[i].ToString().Equals(baud,StringComparison.OrdinalIgnoreCase))
					{
						domainUpDownBaudRate.SelectedIndex=i;
					}
				}
				// KeepAlive is stored as an integer, and any non-zero value counts as on, matching
				// the 1 or 0 that menuItemKeepAlive_Click saves.
				int keepalive = (int)CaldaTec.BackCountryNavigator.Settings.RetrieveSetting("KeepAlive", 1);
				menuItemKeepAlive.Checked = keepalive != 0;
			} 
			catch (System.Exception e) 
			{
                Logger.E(GetType(), "ReadGlobalSettings", e);
			}
			
		}

		#region List Menu Items
		private void buttonListPlaces_Click(object sender, System.EventArgs e)
		{
			// Unlike LoadList, this fills the current table in place. It does not rebind the grid
			// or change which list buttons are visible.
			mapDB.GetAllPlaces(dtableList);
			this.listLoaded="Places";
		}

		private void buttonListWayPoints_Click(object sender, System.EventArgs e)
		{
			mapDB.GetAllWaypoints(this.dtableList);
			this.listLoaded="WayPoints";				
		}

		private void buttonListClear_Click(object sender, System.EventArgs e)
		{
			// Rebuilds the table with a single ID column, so the grid's Text binding to ID still
			// has a column to read. Emptying listLoaded makes the other list buttons return early.
			this.dtableList.Clear();
			this.dtableList.Columns.Clear();
			this.dtableList.TableName = "Empty";
			this.dtableList.Columns.Add("ID",typeof(long));
			this.listLoaded="";
		}

		private void buttonListEdit_Click(object sender, System.EventArgs e)
		{
			#region Param Checking
			// List is empty
			if(this.listLoaded.Length==0) return;
			// No selection
			long id;
			// The grid's Text is bound to the ID column of the current row by LoadList. Empty or
			// non-numeric text means nothing is selected, so the method returns.
			try{id=Convert.ToInt64(this.dataGrid1.Text);}
			catch(Exception)
			{return;}
			// Invalid row
			if(this.dataGrid1.CurrentRowIndex<0 || this.dataGrid1.CurrentRowIndex>=((DataTable)this.dataGrid1.DataSource).Rows.Count) return;
			#endregion
			try
			{			
				// The plain and the nearest lists of a kind share one editor. The list is reloaded
				// under its current name, so a nearest list is rebuilt around the current
				// position.
				if(this.listLoaded.Equals("WayPoints") || this.listLoaded.Equals("Nearest WayPoints"))
				{
					WaypointForm wpf = new WaypointForm(this);					
					wpf.EditPoint(mapDB,id);						
					wpf.ShowDialog();
					if (!wpf.Cancelled) 
					{
						// The map recentres only when the dialog was not cancelled. It uses the
						// coordinates typed into the form's latitude and longitude boxes, parsed
						// here as text.
						this.pocketTerraControl1.Center = new GeoFramework.Position(new GeoFramework.Longitude(wpf.Longitude.Text), new GeoFramework.Latitude(wpf.Latitude.Text));
						this.pocketTerraControl1.RegenFlag=true;
						this.pocketTerraControl1.Invalidate();
						LoadList(this.listLoaded);
					}
					wpf.Dispose();
				}
				else if(this.listLoaded.Equals("Places") || this.listLoaded.Equals("Nearest Places"))
				{
					PlaceID pid = new PlaceID(this);
					pid.EditPlace(mapDB,id);															
					pid.ShowDialog();
					// Places are reloaded and the map is flagged for redraw whether or not the
					// dialog was cancelled.
					LoadList( this.listLoaded);					
					this.pocketTerraControl1.RegenFlag=true;
					pid.Dispose();
				}
				else if(this.listLoaded.Equals("Tracks"))
				{					
					// Tracks are looked up through TrackFactory by the list row's ID. The using
					// block disposes the edit form once the list has been reloaded.
					CaldaTec.BackCountryNavigator.NControl.Tracker track = TrackFactory.Instance.GetTrackbyId(id);
					using(CaldaTec.BackCountryNavigator.TrackEditForm f = new CaldaTec.BackCountryNavigator.TrackEditForm(this, track ))
					{
						f.ShowDialog();
                        LoadList(this.listLoaded);
					    this.pocketTerraControl1.RegenFlag=true;
					}
				}
			}
			catch(System.Exception exc)
			{
                // Any failure in the editors is only logged. The user sees no message.
                Logger.E(this.GetType(), "ListEdit", exc);

			}
		}

		private void LoadList(string listToLoad)
		{
			LoadList(listToLoad,false);
		}
		/// <summary>
		/// Replaces dtableList with a fresh table filled for listToLoad. A null or empty name
		/// leaves the table, the grid and listLoaded unchanged. With bRefocus set, it switches to
		/// the list tab at index 1 and focuses the grid.
		/// </summary>
		private void LoadList(string listToLoad, bool bRefocus)
		{
			#region Load the data from the database
			if(listToLoad!=null && listToLoad.Length>0)
			{
				// The old table is disposed and a new one created, rather than cleared, because
				// each query can return a different set of columns.
				this.dtableList.Dispose();
				this.dtableList = new DataTable();

				switch(listToLoad)
				{
					case "WayPoints":
						mapDB.GetAllWaypoints(this.dtableList);
						break;
					case "Nearest WayPoints":
						// The nearest lists measure from the GPS position when there is one.
						// Otherwise they use the map centre, so they work without a fix.
						if(!curPosition.Equals(GeoFramework.Position.Empty))
							mapDB.GetNearestWayPoints(curPosition,this.dtableList);
						else
							mapDB.GetNearestWayPoints(pocketTerraControl1.Center,this.dtableList);
						break;
					case "Places":
						mapDB.GetAllPlaces(this.dtableList);
						break;
					case "Nearest Places":
						if(!curPosition.Equals(GeoFramework.Position.Empty))
							mapDB.GetNearestPlaces(curPosition,this.dtableList);
						else
							mapDB.GetNearestPlaces(pocketTerraControl1.Center,this.dtableList);
						break;
					case "Tracks":
						mapDB.GetAllTracks(this.dtableList);
						break;
				}
			#endregion

			#region Operate the GUI components
				// Mono's grid edits its current cell, and leaves that edit box up when the list is hidden.
				foreach(Control c in this.dataGrid1.Controls)
					if(c is TextBox)
						c.Visible=false;
				// The DataSource is set to null before the new table is assigned, and the old
				// bindings are dropped. Text is then bound again to the new table's ID column,
				// which is what the list buttons read.
				this.dataGrid1.DataSource=null;
				if(this.dtableList!=null)
				{
					// Turn on all list buttons
					buttonListActivate.Visible=true;
					// Both buttons are shown first and then hidden per list. Delete All is hidden
					// for the nearest lists, and Activate is hidden for Tracks. Places and
					// WayPoints keep both.
					buttonDelAll.Visible=true;
					// Selectively turn them off
					switch(listToLoad)
					{
						case "WayPoints":
							break;
						case "Nearest WayPoints":
							this.buttonDelAll.Visible=false;
							break;
						case "Nearest Places":
							this.buttonDelAll.Visible=false;
							break;
						case "Tracks":
							buttonListActivate.Visible=false;
							break;
					}

					// listLoaded takes the new name only here, after the table has been filled.
					this.listLoaded=listToLoad;
				}
				this.dataGrid1.DataSource=this.dtableList;
				this.dataGrid1.DataBindings.Clear();
				this.dataGrid1.DataBindings.Add("Text", this.dataGrid1.DataSource, "ID");
			#endregion

			#region BRING UP TAB GUI
				if(bRefocus)
				{

					this.tabControl1.SelectedIndex=1;
					this.dataGrid1.Focus();
				}
			}
			#endregion
		}
		/// <summary>
		/// Occassional, UpdateListview is called even though the user is still editing/moving
		/// around the map. Therefore, we need to preserve scrollbars and focus to make it 
		/// a smooth experience.
		/// </summary>
		private void UpdateListView()
		{			
			// Only the nearest lists depend on the current position, so only they are rebuilt.
			// Before the reload it records the scroll offsets and the selected ID, and afterwards
			// it restores them.
			if(this.listLoaded.Equals("Nearest WayPoints") ||
				this.listLoaded.Equals("Nearest Places"))
			{
				int vs = 0; int hs=0;
				foreach(Control c in this.dataGrid1.Controls)
				{
					HScrollBar h = c as HScrollBar;
					if(h!=null)
					{
						hs=h.Value;
					}
					VScrollBar v = c as VScrollBar;
					if(v!=null)
					{
						vs=v.Value;
					}
				}
				string textSelected = this.dataGrid1.Text;
				LoadList(listLoaded);
				if(textSelected!=null && textSelected.Length>0)
				{
					long id;
					try
					{
						id=Convert.ToInt64(textSelected);
						// The row is found again by ID, not by index, because a new position can
						// put the same item in a different place in the list.
						DataRow []drows = this.dtableList.Select("ID="+id);
						if(drows.Length>=1)
						{
							// The index is taken from Table.Rows, which is the order the grid
							// shows when no sort is applied.
							int rowIndex = this.dtableList.DefaultView.Table.Rows.IndexOf(drows[0]);
							this.dataGrid1.Select(rowIndex);
							this.dataGrid1.CurrentRowIndex = rowIndex;
						}
					}
					catch(Exception)
					{}
				}
				foreach(Control c in this.dataGrid1.Controls)
				{
					HScrollBar h = c as HScrollBar;
					if(h!=null)
					{
						// Each offset is clamped to the new maximum because the rebuilt list can
						// be shorter. A saved vertical value of 40 with a new Maximum of 25
						// becomes 25.
						h.Value = Math.Min(h.Maximum,hs);
					}
					VScrollBar v = c as VScrollBar;
					if(v!=null)
					{
						v.Value=Math.Min(v.Maximum,vs);
					}
				}
			}
		}
		/// <summary>
		/// Uses the same guards as buttonListEdit: a list must be loaded, a numeric ID must be
		/// selected, and the current row must be inside the bound table.
		/// </summary>
		private void buttonListDel_Click(object sender, System.EventArgs e)
		{
			#region Param Checking
			// List is empty
			if(this.listLoaded.Length==0) return;
			// No selection
			try{Convert.ToInt64(this.dataGrid1.Text);}
			catch(Exception)
			{return;}
			// Invalid row
			if(this.dataGrid1.CurrentRowIndex<0 || this.dataGrid1.CurrentRowIndex>=((DataTable)this.dataGrid1.DataSource).Rows.Count) return;
			#endregion
			DialogResult d = MessageBox.Show("Delete Selected Item?", "Confirm Deletion", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if(d==DialogResult.OK)
			{
				if(this.listLoaded.Equals("Places") || this.listLoaded.Equals("Nearest Places"))
				{
					// The feature type passed to DeletePoint comes from the list name. The list is
					// reloaded afterwards so the deleted row disappears.
					mapDB.DeletePoint(FeatureTypeEnum.Place, Convert.ToInt64(this.dataGrid1.Text));
					LoadList(this.listLoaded);
				}
				else if(this.listLoaded.Equals("WayPoints") || this.listLoaded.Equals("Nearest WayPoints"))
				{
					mapDB.DeletePoint(FeatureTypeEnum.WayPoint, Convert.ToInt64(this.dataGrid1.Text));
					LoadList(this.listLoaded);
				}
				else if(this.listLoaded.Equals("Tracks"))
				{
					mapDB.DeletePoint(FeatureTypeEnum.Track, Convert.ToInt64(this.dataGrid1.Text));
					LoadList(this.listLoaded);
				}
				// Any confirmed deletion marks the map for regeneration, so a deleted item is no
				// longer drawn.
				this.pocketTerraControl1.RegenFlag= true;
			}	
		}

		private void buttonListCenter_Click(object sender, System.EventArgs e)
		{
			#region Param Checking
			// List is empty
			if(this.listLoaded.Length==0) return;
			// No selection
			long id;
			try{id=Convert.ToInt64(this.dataGrid1.Text);}
			catch(Exception)
			{return;}
			// Invalid row
			if(this.dataGrid1.CurrentRowIndex<0 || this.dataGrid1.CurrentRowIndex>=((DataTable)this.dataGrid1.DataSource).Rows.Count) return;
			#endregion
			// Find the appropriate row
			DataRow []drows = this.dtableList.Select("ID="+id);
			if(drows.Length>=1)
			{
				DataRow drow = drows[0];
				GeoFramework.Position pos=null;
				if(this.listLoaded.Equals("Places") || this.listLoaded.Equals("Nearest Places"))
				{
					// In place rows, Y1 holds the latitude and X1 the longitude. Waypoint rows use
					// named Latitude and Longitude columns.
					pos = new GeoFramework.Position(new GeoFramework.Latitude((double)drow["Y1"]), new GeoFramework.Longitude((double)drow["X1"]));					
				}
				else if(this.listLoaded.Equals("WayPoints") || this.listLoaded.Equals("Nearest WayPoints"))
				{
					pos = new GeoFramework.Position(new GeoFramework.Latitude((double)drow["Latitude"]), new GeoFramework.Longitude((double)drow["Longitude"]));
				}
                else if (this.listLoaded.Equals("Tracks"))
                {
                    CaldaTec.BackCountryNavigator.NControl.Tracker track = TrackFactory.Instance.GetTrackbyId(Convert.ToInt64(this.dataGrid1.Text));
                    // A track is centred on its AlignmentPoint. An empty point counts as no
                    // position, so the map stays where it is.
                    pos = track.AlignmentPoint;
                    if (pos == GeoFramework.Position.Empty)
                        pos = null;
                }
				if(pos!=null)
				{
					// Centres the map, switches to the map tab at index 0, and stores the new view
					// through SetCurrentAsDefaultView with false.
					this.pocketTerraControl1.Center = pos;
					this.pocketTerraControl1.RegenFlag=true;
					this.tabControl1.SelectedIndex=0;
					this.Focus();
					this.mapDB.SetCurrentAsDefaultView(false);
				}
			}			
		}

		private void buttonListActivate_Click(object sender, System.EventArgs e)
		{
			#region Param Checking
			// List is empty
			if(this.listLoaded.Length==0) return;
			// No selection
			long id;
			try{id=Convert.ToInt64(this.dataGrid1.Text);}
			catch(Exception)
			{return;}
			// Invalid row
			if(this.dataGrid1.CurrentRowIndex<0 || this.dataGrid1.CurrentRowIndex>=((DataTable)this.dataGrid1.DataSource).Rows.Count) return;
			#endregion
			// Find the appropriate row
			DataRow []drows = this.dtableList.Select("ID="+id);
			if(drows.Length>=1)
			{
				DataRow drow = drows[0];
				// Makes the selected place or waypoint the navigation target. There is no Tracks
				// branch here, and LoadList hides this button for that list.
				if(this.listLoaded.Equals("Places")  || this.listLoaded.Equals("Nearest Places"))
				{
					navLine1.GotoPosition = new GeoFramework.Position(new GeoFramework.Latitude((double)drow["Y1"]), new GeoFramework.Longitude((double)drow["X1"]));					
				}
				else if(this.listLoaded.Equals("WayPoints")  || this.listLoaded.Equals("Nearest WayPoints"))
				{
					navLine1.GotoPosition = new GeoFramework.Position(new GeoFramework.Latitude((double)drow["Latitude"]), new GeoFramework.Longitude((double)drow["Longitude"]));
				}
				if(navLine1.GotoPosition!=null)
				{
					this.WayPtLat.Text = navLine1.GotoPosition.Latitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);
					this.WayPtLon.Text = navLine1.GotoPosition.Longitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);

					// Range, bearing and the compass are filled only when a GPS position is known.
					// Without one, only the target's coordinates are shown, in the current degree
					// format.
					if(!this.curPosition.Equals(GeoFramework.Position.Empty))
					{
						this.RangeWpt.Text = this.FormatDistance(this.curPosition.DistanceTo(navLine1.GotoPosition));
						this.BearingWpt.Text = this.curPosition.BearingTo(navLine1.GotoPosition).ToString("ddd.d");
						this.compass1.Value=this.curPosition.BearingTo(navLine1.GotoPosition);
					}
					this.pocketTerraControl1.Invalidate();
					// The Stop Goto menu item is enabled once a target exists.
					menuItemGpsStopGoto.Enabled = true;
				}
				
			}		
		}
		#endregion

		private void dataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
		{
			int index = this.dataGrid1.CurrentRowIndex;
		}

		private void buttonDelAll_Click(object sender, System.EventArgs e)
		{
			// List is empty
			if(this.listLoaded.Length==0) return;
			
			DialogResult d = MessageBox.Show("Delete All " + this.listLoaded + "?", "Confirm Deletion", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if(d==DialogResult.OK)
			{
				if(this.listLoaded.Equals("Places") || this.listLoaded.Equals("Nearest Places"))
				{
					mapDB.DeleteAll(FeatureTypeEnum.Place);
					buttonListClear_Click(sender,e);
				}
				else if(this.listLoaded.Equals("WayPoints")  || this.listLoaded.Equals("Nearest WayPoints"))
				{
					mapDB.DeleteAll(FeatureTypeEnum.WayPoint);
					buttonListClear_Click(sender,e);
				}
				else if(this.listLoaded.Equals("Tracks"))
				{
					mapDB.DeleteAll(FeatureTypeEnum.Track);
					buttonListClear_Click(sender,e);
				}
				this.pocketTerraControl1.RegenFlag= true;
			}	
		}

		private void dataGrid1_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter opens the list's context menu at the grid's top left corner, unless
			// bCtxListShown says it is already showing.
			if(e.KeyCode==Keys.Enter && !this.bCtxListShown)
			{	
				this.contextMenuList.Show(this.dataGrid1, new Point(0,0));
			}
		}
		// Mono's DataGrid and its cell editor take Enter as a dialog key before any KeyDown: hand it on here.
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// ContainsFocus is also true when the grid's cell editor has focus. Returning true
			// stops any further handling of Enter, and all other keys go through the base
			// processing.
			if(keyData==Keys.Enter && this.dataGrid1.ContainsFocus)
			{
				dataGrid1_KeyDown(this.dataGrid1, new KeyEventArgs(keyData));
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#region FILE MENU
		private void menuItem11_Click(object sender, System.EventArgs e)
		{

		}

		private void BCNavMain_Closed(object sender, System.EventArgs e)
		{
			// Closing this form ends the whole application.
			this.Dispose(true);
			Application.Exit();
		}

		private void menuItemDownloadMaps_Click(object sender, System.EventArgs e)
		{
			// A download needs a rectangle selection mode and at least two selected positions. The
			// whole selection list is passed to the download control, with Surround off.
			if(this.mapDB.SelectLayer.DisplayType==CaldaTec.BackCountryNavigator.NControl.SelectionDisplayType.Rectangles ||
				this.mapDB.SelectLayer.DisplayType==CaldaTec.BackCountryNavigator.NControl.SelectionDisplayType.SingleRectangle)
			{
				if(this.mapDB.SelectLayer.SelectionList.Count>=2)
				{
					CaldaTec.BackCountryNavigator.TileDownloadForm downloadForm = new CaldaTec.BackCountryNavigator.TileDownloadForm(this);
					downloadForm.downloadControl1.PositionList=this.mapDB.SelectLayer.SelectionList;
					downloadForm.downloadControl1.Surround=false;
					downloadForm.ShowDialog();
					this.pocketTerraControl1.RegenFlag=true;
					return;
				}
			}
			// Reached in every case that did not start a download, including a rectangle mode with
			// fewer than two points.
			MessageBox.Show("To initiate a download from the map screen, set Select -> Selection to Rectangles and choose a region.", "Download Region");
		}
		#endregion 

		#region View Menu

		private void menuItemKeepAlive_Click(object sender, System.EventArgs e)
		{
			this.menuItemKeepAlive.Checked = !this.menuItemKeepAlive.Checked;
			// Saved as 1 or 0, because ReadGlobalSettings reads this key as an integer.
			CaldaTec.BackCountryNavigator.Settings.SaveSetting("KeepAlive",(this.menuItemKeepAlive.Checked?1:0));
		}

		private void menuItemViewZoomToDefault_Click(object sender, System.EventArgs e)
		{
			this.mapDB.SetViewToDefault();
		}	

		private void menuItemZoomSetDefault_Click(object sender, System.EventArgs e)
		{
			this.mapDB.SetCurrentAsDefaultView(true);
		}
		
		#endregion

		#region GPS Menu

		private void timerGpsTimeout_Tick(object sender, EventArgs e)
		{
			// The counter is reset by every GPS time update. On the third tick in a row without
			// one, and only while the receiver is started, it raises the timeout, disables the
			// timer and resets the counter. While the receiver is stopped the count keeps rising,
			// so it warns on the first tick after a start.
			this.ticksGPSTimeout++;
			if(this.ticksGPSTimeout>2 && this.GpsReceiver.State==GeoFramework.Gps.ExecutionState.Started)
			{
				this.UpdateTimeout(sender,e);
				this.timerGpsTimeout.Enabled=false;
				this.ticksGPSTimeout=0;
			}
		}
		private void menuItemOptionsGPSTimeout_Click(object sender, EventArgs e)
		{
			this.menuItemOptionsGPSTimeout.Checked = !this.menuItemOptionsGPSTimeout.Checked;			
			// Saved under the same key that ReadGlobalSettings reads at startup, so the choice
			// outlasts a restart.
			CaldaTec.BackCountryNavigator.Settings.SaveSetting("Options.GPS.TimeOutWarning",this.menuItemOptionsGPSTimeout.Checked);
		}
		private void menuItemOptionsGPSByPass_Click(object sender, EventArgs e)
		{
			this.menuItemOptionsGPSByPass.Checked = !this.menuItemOptionsGPSByPass.Checked;			
			CaldaTec.BackCountryNavigator.Settings.SaveSetting("Options.GPS.ByPassGPID",this.menuItemOptionsGPSByPass.Checked);
		}
		#endregion

		#region Select Menu
		private void menuItemSelectCreatePath_Click(object sender, EventArgs e)
		{
			// A path needs the multiline selection mode and at least two points. The points become
			// a track through TrackFactory.
			if(this.mapDB.SelectLayer.DisplayType==CaldaTec.BackCountryNavigator.NControl.SelectionDisplayType.MultiLineSegments &&
				this.mapDB.SelectLayer.SelectionList.Count>=2)
			{
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					CaldaTec.BackCountryNavigator.NControl.Tracker tr = TrackFactory.Instance.CreateTrackFrom(this.mapDB.SelectLayer.SelectionList);
					// The selection is cleared only after the track has been created. If creation
					// throws, the points stay selected and the error message is shown.
					this.mapDB.SelectLayer.Clear();
				}
				catch(Exception exc)
				{
					MessageBox.Show(exc.Message, "Problem creating Path");
				}
				// The cursor is reset and the map redrawn whether or not creation succeeded.
				Cursor.Current = Cursors.Default;
				this.pocketTerraControl1.RegenFlag=true;
			}
			else
				MessageBox.Show("To create a path, set Select -> Selection to Multiline and choose two or more points", "Create Path");
		}
		#endregion

		private void menuItemOptions_Click(object sender, EventArgs e)
		{
		}

		private void comboBoxList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
		}
		private void menuItemListNearestWayPoints_Click(object sender, EventArgs e)
		{
			// Every List menu item loads its list with refocus on, so the list tab opens with the
			// grid focused.
			LoadList("Nearest WayPoints",true);
		}

		private void menuItemListNearestPlaces_Click(object sender, EventArgs e)
		{
			LoadList("Nearest Places",true);
		}

		private void menuItemListWayPoints_Click(object sender, EventArgs e)
		{
			LoadList("WayPoints",true);
		}

		private void menuItemListPlaces_Click(object sender, EventArgs e)
		{
			LoadList("Places",true);		
		}
		private void menuItemListTracks_Click(object sender, EventArgs e)
		{
			LoadList("Tracks",true);					
		}

		private void menuItemViewMultiResolution_Click(object sender, System.EventArgs e)
		{
			this.menuItemViewMultiResolution.Checked = !this.menuItemViewMultiResolution.Checked;			
			// MultiResolution is set on the layer type, not on one layer. The map is then
			// regenerated and repainted at once.
			CaldaTec.BackCountryNavigator.NControl.CompositeRasterLayer.MultiResolution=this.menuItemViewMultiResolution.Checked;
			this.pocketTerraControl1.RegenFlag=true;
			this.pocketTerraControl1.Invalidate();
		}

	}
}
