/*
 * Handles the main map form's events: GPS receiver timeouts, the GPS overlay drawn over the map, a
 * periodic refresh timer, and the main and context menus. Most handlers change a map option, layer
 * or view state, then set RegenFlag and call Invalidate so the map is rebuilt and repainted. Paint
 * and Timer1_Tick share the dirty flags and m_TimeLastRedrawComplete, which limits overlay
 * repaints to about one per second. The point handlers need the field found to be set beforehand,
 * and several of them set it back to null once they have used it. Display and colour choices are
 * saved through Settings.SaveSetting as soon as they change.
 */
namespace CSPocketTerra {
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using TelbeVo.PocketTerra;
using GeoFramework;
using GeoFramework.Gps;
using CaldaTec.BackCountryNavigator;
using CaldaTec.BackCountryNavigator.NControl;

public partial class BCNavMain : System.Windows.Forms.Form
{

	/// <summary>
	/// Runs on the form's thread. It does nothing unless the GPS timeout option is checked;
	/// otherwise it tells the user, stops timer1 and the receiver, and sets the connect button back
	/// to "Connect" so the user can reconnect.
	/// </summary>
	private void UpdateTimeout(object sender, EventArgs e)
	{
		if(menuItemOptionsGPSTimeout.Checked)
		{
			// ParsingStream.ToString() names the source the receiver was reading from, so the
			// message points the user at that port or device.
			MessageBox.Show("No GPS Data is being received from " + GpsReceiver.ParsingStream.ToString() + ". Check that the device is connected and in NMEA mode, check port and baud settings, and ensure that it is not locked by other GPS programs. ", "BackCountry Navigator", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
			Cursor.Current = Cursors.WaitCursor;
			this.timer1.Enabled = false;
			GpsReceiver.Stop();
			this.buttonConnect.Text = "Connect";
			Cursor.Current = Cursors.Default;
		}
	}

	private void GpsReceiver_TimeoutOccurred(object sender, GeoFramework.ExceptionEventArgs e)
	{
		// Invoke runs UpdateTimeout on the thread that owns the form and waits for it to finish,
		// so the controls it changes are only touched from that thread.
		this.Invoke(new EventHandler(UpdateTimeout));
	}


	private static void Main() 
	{
		// Application.Run shows the form and blocks until the form closes.
		Application.Run(new BCNavMain());
	}
	
	private void CSPocketTerraMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
	{
		// Closes the shared waypoint form, if one was created, before the options are saved.
		if(wf != null)
		{
			wf.Close();
		}
		// An exception while saving options is only logged, so the form still closes.
		try
		{
			mapDB.SaveOptions();
		}
		catch(Exception exc)
		{
			Logger.E(this.GetType(), "Saving Options at close", exc);
		}
	}

	/// <summary>
	/// Creates the WaypointForm once and hands back the same instance after that. The Closing
	/// handler closes it.
	/// </summary>
	private WaypointForm GetWayPointForm()
	{
		if(wf == null)
		{
			wf = new WaypointForm(this);
		}
		return wf;
	}

	/// <summary>
	/// Keeps the last entity info so later steps can use it. A pending pixel pick moves on to the
	/// WaitingOnPoint state, and any other state is left alone.
	/// </summary>
	private void pocketTerraControl1_EntityInfo(object sender, EntityInfoEventArgs e)
	{
		eSavedArgs = e;
		if(curState == BCUIStates.WaitingOnPixel)
		{
			curState = BCUIStates.WaitingOnPoint;
		}
	}
	

	private void CSPocketTerraMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		// Keys only zoom while the first tab (index 0) is selected. On other tabs, Up and Down
		// keep their normal behaviour.
		if(tabControl1.SelectedIndex == 0)
		{
			if(e.KeyCode == Keys.Up)
			{
				// Up zooms out and Down zooms in, the reverse of reading the keys as "up =
				// closer".
				pocketTerraControl1.ZoomControl.ZoomOut();
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
			if(e.KeyCode == Keys.Down)
			{
				pocketTerraControl1.ZoomControl.ZoomIn();
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
		}
	}

	private void menuItem1_Click(object sender, System.EventArgs e)
	{
		// Each query mode gets its own feedback colour: red for point info, green for polygon and
		// yellow for circle.
		pocketTerraControl1.UIMode = TelbeVo.PocketTerra.PocketTerraControl.UIModeEnum.Info;
		pocketTerraControl1.UIFeedbackColor = Color.Red;
	}

	private void PolygonQuery_Click(object sender, System.EventArgs e)
	{
		pocketTerraControl1.UIMode = TelbeVo.PocketTerra.PocketTerraControl.UIModeEnum.PolygonInfo;
		pocketTerraControl1.UIFeedbackColor = Color.Green;
	}

	private void CircleQuery_Click(object sender, System.EventArgs e)
	{
		pocketTerraControl1.UIMode = TelbeVo.PocketTerra.PocketTerraControl.UIModeEnum.CircleInfo;
		pocketTerraControl1.UIFeedbackColor = Color.Yellow;
	}

	private void pocketTerraControl1_GeoQuery(object sender, GeoQueryEventArgs e)
	{
		// The query results come from the "Places" layer's FoundDataTable. If it is null, nothing
		// was searched and no prompt is shown.
		Layer	placeslayer	=	(Layer) this.pocketTerraControl1.Layers["Places"];
		if(placeslayer.FoundDataTable == null) return;
		System.Windows.Forms.DialogResult result;
		// The count comes from DefaultView, so it counts the rows the view shows rather than the
		// raw table.
		result = MessageBox.Show("Found "+ placeslayer.FoundDataTable.DefaultView.Count +" places. Do you wish to display them?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		if(result == DialogResult.Yes)
		{
			GeoQueryResult res = new GeoQueryResult(this);
			res.DataGrid1.DataSource = placeslayer.FoundDataTable;
			// ShowDialog is modal, so the handler waits until the results window is closed.
			res.ShowDialog();
		}
	}

	private void ZoomToGPS_Click(object sender, System.EventArgs e)
	{
		if(GpsReceiver.FixMethod == GeoFramework.Gps.FixMethod.Invalid)
		{
			System.Windows.Forms.DialogResult result;
			result = MessageBox.Show("GPS fix is not current. Do you still wish to center the map?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if(result == DialogResult.No)
			{
				return;
			}
		}
		pocketTerraControl1.Center = GpsReceiver.Position;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void pocketTerraControl1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	{
		// If the current position exists...
		if(!pocketTerraControl1.RegenFlag  && !pocketTerraControl1.PanFlag)
		{
			if(GpsReceiver.FixMethod != GeoFramework.Gps.FixMethod.Invalid)
			{
				if(!curPosition.Equals(Position.Empty))
				{
					Point gpsPixel = pocketTerraControl1.UserToPixels(curPosition);

					// Arrow towards the goto target
					if(navLine1.GotoPosition != null)
					{
						// Draws a thin triangle from the GPS pixel to the target pixel. Its
						// 10-pixel base is centred on the GPS position and runs perpendicular to
						// the line to the target. Example: with the target straight to the right,
						// angle is 0, so the base runs from (x, y-5) to (x, y+5) and the tip sits
						// on the target.
						Point gotoPixel = pocketTerraControl1.UserToPixels(navLine1.GotoPosition);
						double angle = Math.Atan2(gotoPixel.Y - gpsPixel.Y, gotoPixel.X - gpsPixel.X);
						double halfWidth = 5;
						Point[] gotoArrow = new Point[3];
						gotoArrow[0] = new Point((int)(gpsPixel.X + halfWidth * Math.Sin(angle)), (int)(gpsPixel.Y - halfWidth * Math.Cos(angle)));
						gotoArrow[1] = new Point((int)(gpsPixel.X - halfWidth * Math.Sin(angle)), (int)(gpsPixel.Y + halfWidth * Math.Cos(angle)));
						gotoArrow[2] = new Point(gotoPixel.X, gotoPixel.Y);
						e.Graphics.FillPolygon(B2, gotoArrow);
					}

					// Heading arrow and circle at the GPS position
					double heading = (double)curDirection;
					double tipLength = 13;
					// On a control wider than 400 pixels the arrow and circle are twice as large:
					// 26 pixels instead of 13.
					if(pocketTerraControl1.Width > 400)
					{
						tipLength = 26;
					}
					double wingLength = tipLength;
					Point[] arrow = new Point[4];
					// Example with heading 0 and tipLength 13: the tip is at (x, y-13) and the
					// wings are at about (x+6, y+11) and (x-6, y+11) after truncating to int. The
					// fourth point is the position itself, which gives a dart with a notch at the
					// back.
					arrow[0] = new Point((int)(gpsPixel.X + wingLength * Math.Sin(Math.PI * (heading + 150) / 180)), (int)(gpsPixel.Y - wingLength * Math.Cos(Math.PI * (heading + 150) / 180)));
					arrow[1] = new Point((int)(gpsPixel.X + tipLength * Math.Sin(Math.PI * heading / 180)), (int)(gpsPixel.Y - tipLength * Math.Cos(Math.PI * heading / 180)));
					arrow[2] = new Point((int)(gpsPixel.X + wingLength * Math.Sin(Math.PI * (heading - 150) / 180)), (int)(gpsPixel.Y - wingLength * Math.Cos(Math.PI * (heading - 150) / 180)));
					arrow[3] = new Point(gpsPixel.X, gpsPixel.Y);
					e.Graphics.FillPolygon(B1, arrow);
					e.Graphics.DrawPolygon(P1, arrow);
					// The circle has radius wingLength around the GPS pixel, so it just encloses
					// the arrow wings.
					e.Graphics.DrawEllipse(P2, gpsPixel.X - (int)wingLength, gpsPixel.Y - (int)wingLength, 2 * (int)wingLength, 2 * (int)wingLength);
				}
			}
		}

		// Recording the paint time and clearing both dirty flags tells Timer1_Tick that the latest
		// position and bearing are on screen. Until the next GPS change, the timer will not
		// invalidate again.
		m_TimeLastRedrawComplete = DateTime.Now;
		bPositionDirty = false;
		bBearingDirty = false;
		return;
	}

	private void Timer1_Tick(object sender, System.EventArgs e)
	{
		// bPositionDirty is folded into bListDirty before Paint can clear it, so the list still
		// learns about a position change that was painted in the meantime.
		bListDirty |= bPositionDirty;
		ticksList++;
		// The list view is rebuilt at most once every 10 ticks, and only if something changed
		// since the last rebuild.
		if(ticksList >= 10)
		{
			if(bListDirty)
			{
				UpdateListView();
				bListDirty = false;
			}
			ticksList = 0;
		}

		if(menuItemKeepAlive.Checked)
		{
			// The idle timer is reset on every tick while Keep Alive is checked.
			SystemIdleTimerReset();
		}
		
		// Redraws are throttled: the timer invalidates only if more than one second has passed
		// since Paint last finished and the map is not regenerating.
		if(DateTime.Now.Subtract(m_TimeLastRedrawComplete).TotalSeconds > 1)
		{
			if(!pocketTerraControl1.RegenFlag)
			{
				try
				{
					GeoFramework.Position p = curPosition;
					if(p.Equals(Position.Empty))
					{
						// With no position yet, the rest of the tick is skipped. The list and
						// keep-alive work above has already run.
						return;
					}

					if(bPositionDirty && menuItemKeepOnScreen.Checked)
					{
						double distanceMeters = p.DistanceTo(pocketTerraControl1.Center).ToMeters().Value;
						// The map recentres once the position is more than a third of UserWidth
						// from the centre. Example: with UserWidth 3000, a position 1200 m away
						// recentres and one 900 m away does not.
						if(distanceMeters > pocketTerraControl1.UserWidth /3)
						{
							pocketTerraControl1.Center = p;
							pocketTerraControl1.RegenFlag = true;
						}
					}
					// Invalidates only if the position or bearing changed since the last paint, so
					// a still GPS causes no repaints.
					if(bPositionDirty || bBearingDirty) pocketTerraControl1.Invalidate();
				}
				catch(Exception exc)
				{	
					// Any failure in the redraw logic is logged so the timer keeps ticking.
					Logger.E(this.GetType(), "Timer1_Tick", exc);					
				}
			}
		}			
	}

	private void menuItemViewWayPoints_Click(object sender, System.EventArgs e)
	{
		// Each view toggle flips its own check mark and copies the new state to the layer or
		// mapDB. The map is then rebuilt so the change shows at once.
		menuItemViewWayPoints.Checked = !menuItemViewWayPoints.Checked;
		Layer waypointsLayer = (Layer) pocketTerraControl1.Layers["Waypoints"];
		waypointsLayer.Visible = menuItemViewWayPoints.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemViewWaypointLabels_Click(object sender, System.EventArgs e)
	{
		menuItemViewWaypointLabels.Checked = !menuItemViewWaypointLabels.Checked;
		mapDB.WaypointsLabels = menuItemViewWaypointLabels.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemTopos_Click(object sender, System.EventArgs e)
	{
		menuItemTopos.Checked = !menuItemTopos.Checked;
		// Topo and aerial imagery are mutually exclusive: each handler sets the other item to the
		// opposite of its own. Exactly one is checked afterwards, and both flags are passed to
		// mapDB.
		menuItemAerials.Checked = !menuItemTopos.Checked;
		mapDB.Topo = menuItemTopos.Checked;
		mapDB.Aero = menuItemAerials.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemAerials_Click(object sender, System.EventArgs e)
	{
		menuItemAerials.Checked = !menuItemAerials.Checked;
		menuItemTopos.Checked = !menuItemAerials.Checked;
		mapDB.Topo = menuItemTopos.Checked;
		mapDB.Aero = menuItemAerials.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemPlaces_Click(object sender, System.EventArgs e)
	{
		menuItemPlaces.Checked = !menuItemPlaces.Checked;
		mapDB.Places = menuItemPlaces.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemLabels_Click(object sender, System.EventArgs e)
	{
		menuItemLabels.Checked = !menuItemLabels.Checked;
		mapDB.PlacesLabels = menuItemLabels.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemViewNavLine_Click(object sender, System.EventArgs e)
	{
		menuItemViewNavLine.Checked = !menuItemViewNavLine.Checked;
		navLine1.Visible = menuItemViewNavLine.Checked;
		// The nav-line choice is saved to settings as soon as it is toggled.
		Settings.SaveSetting("NavLine", menuItemViewNavLine.Checked);
			
	}


	private void menuItemViewSelectPoint_Click(object sender, System.EventArgs e)
	{
		// The five selection handlers act like radio buttons: each sets the select layer's display
		// type, checks only its own item and unchecks the other four. They call Invalidate without
		// RegenFlag.
		mapDB.SelectLayer.DisplayType	= SelectionDisplayType.SinglePoint;
		menuItemViewSelectPoint.Checked = true;
		menuItemViewSelectLine.Checked = false;
		menuItemViewSelectRectangles.Checked = false;
		menuItemViewSelectRectangle.Checked = false;
		menuItemViewSelectMultiLine.Checked = false;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemViewSelectLine_Click(object sender, System.EventArgs e)
	{
		mapDB.SelectLayer.DisplayType	= SelectionDisplayType.SingleLineSegment;
		menuItemViewSelectPoint.Checked = false;
		menuItemViewSelectLine.Checked = true;
		menuItemViewSelectRectangles.Checked = false;
		menuItemViewSelectRectangle.Checked = false;
		menuItemViewSelectMultiLine.Checked = false;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemViewSelectRectangles_Click(object sender, System.EventArgs e)
	{
		mapDB.SelectLayer.DisplayType	= SelectionDisplayType.Rectangles;
		menuItemViewSelectPoint.Checked = false;
		menuItemViewSelectLine.Checked = false;
		menuItemViewSelectRectangles.Checked = true;
		menuItemViewSelectRectangle.Checked = false;
		menuItemViewSelectMultiLine.Checked = false;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemViewSelectMultiLine_Click(object sender, System.EventArgs e)
	{
		mapDB.SelectLayer.DisplayType	= SelectionDisplayType.MultiLineSegments;
		menuItemViewSelectPoint.Checked = false;
		menuItemViewSelectLine.Checked = false;
		menuItemViewSelectRectangles.Checked = false;
		menuItemViewSelectRectangle.Checked = false;
		menuItemViewSelectMultiLine.Checked = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemViewSelectRectangle_Click(object sender, System.EventArgs e)
	{
		mapDB.SelectLayer.DisplayType	= SelectionDisplayType.SingleRectangle;
		menuItemViewSelectPoint.Checked = false;
		menuItemViewSelectLine.Checked = false;
		menuItemViewSelectRectangles.Checked = false;
		menuItemViewSelectRectangle.Checked = true;
		menuItemViewSelectMultiLine.Checked = false;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemPointClearSelection_Click(object sender, System.EventArgs e)
	{
		// Clearing the selection only repaints. The map layers are not rebuilt.
		mapDB.SelectLayer.Clear();
		pocketTerraControl1.Invalidate();
	}

	private void menuItemPointDelete_Click(object sender, System.EventArgs e)
	{
		// Feature found should already be set by an earlier PointDescription_Click handler.
		if(found == null) return;
		DialogResult dr =
			MessageBox.Show("Delete Selected Point?", "Confirm Deletion", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
		if(dr == DialogResult.OK)
		{
			// found is set to null after deletion, so the point handlers stop acting on the
			// deleted feature.
			mapDB.DeleteFeature(found);
			found = null;
			pocketTerraControl1.RegenFlag = true;
			pocketTerraControl1.Invalidate();
		}	
	}

	

	private void menuItemKeepOnScreen_Click(object sender, System.EventArgs e)
	{
		// Flips the check mark. Timer1_Tick reads it to decide whether to keep the GPS position on
		// screen.
		if(menuItemKeepOnScreen.Checked)
		{
			menuItemKeepOnScreen.Checked = false;
		}
		else
		{
			menuItemKeepOnScreen.Checked = true;
		}
	}

	private void menuItemMarkWaypoint_Click(object sender, System.EventArgs e)
	{
		if(!GpsReceiver.IsFixed)
		{
			System.Windows.Forms.DialogResult result;
			result = MessageBox.Show("GPS fix is not current. Do you still wish to mark a waypoint ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if(result == DialogResult.No)
			{
				return;
			}
		}
		// The using block disposes this WaypointForm when the dialog closes. It is a separate
		// instance from the shared one made by GetWayPointForm.
		using (WaypointForm wf = new WaypointForm(this))
		{
			// The new waypoint gets the receiver's current longitude and latitude in decimal
			// degrees and its altitude in feet.
			wf.NewPoint(mapDB, GpsReceiver.Position.Longitude.DecimalDegrees, GpsReceiver.Position.Latitude.DecimalDegrees, GpsReceiver.Altitude.ToFeet().Value);
			wf.ShowDialog();
			found=null;
			// The map is rebuilt only when the dialog was not cancelled, since only then could a
			// waypoint have been added.
			if(!wf.Cancelled) 
			{
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
		}
	}

	private void menuItemWptAdd_Click(object sender, System.EventArgs e)
	{
		// Only switches the map to Info mode. Unlike menuItem1_Click, it leaves the feedback
		// colour as it is.
		pocketTerraControl1.UIMode = PocketTerraControl.UIModeEnum.Info;
	}

	private void menuItemWptClearAll_Click(object sender, System.EventArgs e)
	{
		PointLayer ptLayer = (PointLayer) pocketTerraControl1.Layers["Waypoints"];
		// Clears every row in the Waypoints layer's data table without asking.
		ptLayer.DataSource.Table.Clear();
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	#region Menu Handlers

	private void menuItemHelpAbout_Click(object sender, System.EventArgs e)
	{	
		AboutBCNavigator about = new AboutBCNavigator(this);
		about.ShowDialog();
	}

	private void menuItemCenterGPS_Click(object sender, System.EventArgs e)
	{
		// Behaves like ZoomToGPS_Click, but tests IsFixed and shows a warning icon.
		if(!GpsReceiver.IsFixed)
		{
			System.Windows.Forms.DialogResult result;
			result = MessageBox.Show("GPS fix is not current. Do you still wish to center the map?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
			if(result == DialogResult.No)
			{
				return;
			}
		}
		pocketTerraControl1.Center = GpsReceiver.Position;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}


	private void menuItemGpsStopGoto_Click(object sender, System.EventArgs e)
	{
		// A null GotoPosition stops Paint from drawing the goto arrow. The labels are reset, and
		// this item stays disabled until ctxmenuItemActivatePoint_Click enables it again.
		navLine1.GotoPosition = null;
		BearingWpt.Text = "...";//Bearing from current position to waypoint
		RangeWpt.Text = "...";//Range from current position to waypoint
		WayPtLon.Text = "...";
		WayPtLat.Text = "...";
		menuItemGpsStopGoto.Enabled = false;
	}

	private void menuItemOptionsExit_Click(object sender, System.EventArgs e)
	{
		this.Close();
	}

	private void menuItemRegistration_Click(object sender, System.EventArgs e)
	{
		TrialForm trialForm = new TrialForm(this);
		trialForm.Checker = trialChecker;
		// A result of 0 from the trial check closes the main form.
		int result = trialForm.Check(true);
		if(result == 0) this.Close();

	}

	private void menuItemHelpAbout_Click_1(object sender, System.EventArgs e)
	{
		TrialForm trialForm = new TrialForm(this);
		trialForm.Checker = trialChecker;
		// The same trial check as registration, but the result is ignored, so the form stays open.
		int result = trialForm.Check(true);
	}

	private void menuItemZoomIn_Click(object sender, System.EventArgs e)
	{
		pocketTerraControl1.ZoomControl.ZoomIn();
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemZoomOut_Click(object sender, System.EventArgs e)
	{
		pocketTerraControl1.ZoomControl.ZoomOut();
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemOptionsLargeIcons_Click(object sender, System.EventArgs e)
	{
		menuItemOptionsLargeIcons.Checked = !menuItemOptionsLargeIcons.Checked;
		pocketTerraControl1.LargeIcons = menuItemOptionsLargeIcons.Checked;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemCenter_Click(object sender, System.EventArgs e)
	{
		// Feature found should already be set by an earlier PointDescription_Click handler.
		if(found != null)
		{
			// Feature coordinates are stored as X = longitude and Y = latitude, which is why Y
			// goes into Latitude.
			Position p = new Position(new Latitude(found.Y), new Longitude(found.X));
			pocketTerraControl1.Center = p;
			pocketTerraControl1.RegenFlag = true;
			pocketTerraControl1.Invalidate();
		}
	}

	private void menuItemHelp_Click(object sender, System.EventArgs e)
	{
		string file = Assembly.GetExecutingAssembly().GetName().CodeBase;
		string path = Path.GetDirectoryName(file);
		string helppath = Path.Combine(path, "BackCountry Navigator.htm");
	}

	private void menuItemGPSTrackOn_Click(object sender, System.EventArgs e)
	{
		// The menu text and bTrackingOn together track the recording state: "Stop" while
		// recording, "Start" otherwise.
		if(!bTrackingOn)
		{
			menuItemGPSTrackOn.Text = "Stop";
			bTrackingOn = true;
			// When recording starts and the active track already holds a position, that content is
			// first saved as a new track and the map is rebuilt to show it.
			if(mapDB.ActiveTrack.LastPosition != null)
			{
				Cursor.Current = Cursors.WaitCursor;
				mapDB.ActiveTrack.SaveAsNew();
				mapDB.TracksChanged();
				Cursor.Current = Cursors.Default;
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
		}
		else
		{
			System.Windows.Forms.DialogResult result;
			// Stopping asks whether to keep the points. No clears the active track instead of
			// saving it. Either way, recording ends.
			result = MessageBox.Show("Save current track? Press No to discard tracks since the last save.", "Save track?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if(result == DialogResult.Yes)
			{
				Cursor.Current = Cursors.WaitCursor;
				mapDB.ActiveTrack.SaveAsNew();
				mapDB.TracksChanged();
				Cursor.Current = Cursors.Default;
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
			else
			{
				mapDB.ActiveTrack.Clear();
				pocketTerraControl1.Invalidate();
			}	
			bTrackingOn = false;	
			menuItemGPSTrackOn.Text = "Start";
		}
	}

	private void menuItemGpsTrackSave_Click(object sender, System.EventArgs e)
	{
		Cursor.Current = Cursors.WaitCursor;
		// Saves the active track as a new track without changing the recording state.
		// TracksChanged is called after the save, and the map is then rebuilt.
		mapDB.ActiveTrack.SaveAsNew();
		mapDB.TracksChanged();
		Cursor.Current = Cursors.Default;
		pocketTerraControl1.RegenFlag = true;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemGPSTrackClear_Click(object sender, System.EventArgs e)
	{
		// Clears the active track without asking and only repaints.
		mapDB.ActiveTrack.Clear();
		menuItemGPSTrackOn.Checked = false;
		pocketTerraControl1.Invalidate();
	}

	private void menuItemGPSTrackOptions_Click(object sender, System.EventArgs e)
	{
		TrackOptionsForm tf = new TrackOptionsForm(this);
		tf.ShowDialog();
		return;
	}

	#endregion

	private void menuItemColorGPSCircle_Click(object sender, System.EventArgs e)
	{
		// The shared colour dialog opens with the current colour already selected. Cancelling
		// leaves everything unchanged. The four GPS colours match Paint: P2 draws the circle, B1
		// fills the arrow, P1 outlines it and B2 fills the goto arrow.
		cdlg.Color = P2.Color;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			P2.Color = cdlg.Color;
			// Colours are saved as ARGB integers.
			Settings.SaveSetting("Color.GPSCircle", P2.Color.ToArgb());
		}
	}

	private void menuItemColorGPSArrow_Click(object sender, System.EventArgs e)
	{
		cdlg.Color = B1.Color;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			B1.Color = cdlg.Color;
			Settings.SaveSetting("Color.GPSArrow", B1.Color.ToArgb());
		}
	}

	private void menuItemColorGPSOutline_Click(object sender, System.EventArgs e)
	{
		cdlg.Color = P1.Color;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			P1.Color = cdlg.Color;
			Settings.SaveSetting("Color.GPSOutline", P1.Color.ToArgb());
		}
	}

	private void menuItemColorGotoArrow_Click(object sender, System.EventArgs e)
	{
		cdlg.Color = B2.Color;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			B2.Color = cdlg.Color;
			Settings.SaveSetting("Color.GotoArrow", B2.Color.ToArgb());
		}
	}

	private void menuItemColorRuler_Click(object sender, System.EventArgs e)
	{
		// The ruler colour is the select layer's draw colour, so only a repaint is needed and no
		// map rebuild.
		cdlg.Color = mapDB.SelectLayer.DrawColor;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			mapDB.SelectLayer.DrawColor = cdlg.Color;
			Settings.SaveSetting("Color.Ruler", mapDB.SelectLayer.DrawColor.ToArgb());
			pocketTerraControl1.Invalidate();
		}
	}

	private void menuItemOptionsColorLabelBackGround_Click(object sender, System.EventArgs e)
	{
		cdlg.Color = Formatter.LabelBackColor;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			// Choosing exactly RGB 192,192,192 stores Color.Transparent instead, and that
			// transparent value is what gets saved.
			if(cdlg.Color == Color.FromArgb(192, 192, 192))
			{
				Formatter.LabelBackColor = Color.Transparent;
			}
			else
			{
				Formatter.LabelBackColor = cdlg.Color;
			}
			Settings.SaveSetting("Color.LabelBackColor", Formatter.LabelBackColor.ToArgb());
			// mapDB is told the label background changed, then the map is rebuilt so the labels
			// are drawn again.
			mapDB.LabelBackColorChanged();
			pocketTerraControl1.RegenFlag = true;
			pocketTerraControl1.Invalidate();
		}
	}

	private void menuItemOptionsColorTrack_Click(object sender, System.EventArgs e)
	{
		cdlg.Color = Tracker.DefaultColor;
		if(cdlg.ShowDialog() == DialogResult.OK)
		{
			// The new colour becomes the default for later tracks and is also applied to the
			// active track now.
			Tracker.DefaultColor = cdlg.Color;
			mapDB.ActiveTrack.Color = cdlg.Color;
			Settings.SaveSetting("Color.DefaultTrack", Tracker.DefaultColor.ToArgb());
		}
	}


	private void menuItemOptionsDegDec_Click(object sender, System.EventArgs e)
	{
		// The three degree-format handlers act like radio items. Each sets Formatter.DegreeFormat,
		// saves the same pattern to settings and checks only its own item.
		Formatter.DegreeFormat = "HHH.HHHHH I";
		Settings.SaveSetting("DegreeFormat", "HHH.HHHHH I");
		menuItemOptionsDegDec.Checked = true;
		menuItemOptionsDegMinDec.Checked = false;
		menuItemDegDMS.Checked = false;
	}

	private void menuItemOptionsDegMinDec_Click(object sender, System.EventArgs e)
	{
		Formatter.DegreeFormat = "HHH MM.MMM I";
		Settings.SaveSetting("DegreeFormat", "HHH MM.MMM I");
		menuItemOptionsDegDec.Checked = false;
		menuItemOptionsDegMinDec.Checked = true;
		menuItemDegDMS.Checked = false;
	}

	private void menuItemDegDMS_Click(object sender, System.EventArgs e)
	{
		Formatter.DegreeFormat = "HHH MM SS.SS I";
		Settings.SaveSetting("DegreeFormat", "HHH MM SS.SS I");
		menuItemOptionsDegDec.Checked = false;
		menuItemOptionsDegMinDec.Checked = false;
		menuItemDegDMS.Checked = true;
	}

	#region Context(Popup) Menu Handlers

	private void contextMenu1_Popup(object sender, System.EventArgs e)
	{

		// Control.MousePosition is in screen coordinates, while pocketTerraControl1_MouseDown
		// stores pCtx relative to the map control. pCtx therefore holds whichever kind was written
		// last.
		pCtx = new Point(Control.MousePosition.X, Control.MousePosition.Y);
	}

	private void ctxmenuItemActivatePoint_Click(object sender, System.EventArgs e)
	{
		// Feature found should already be set by an earlier PointDescription_Click handler.
		if(found == null) return;
		// Makes the found feature the goto target, using Y as latitude and X as longitude, and
		// shows its coordinates in the current degree format.
		navLine1.GotoPosition = new Position(new Latitude(found.Y), new Longitude(found.X));
		WayPtLat.Text = navLine1.GotoPosition.Latitude.ToString(Formatter.DegreeFormat);
		WayPtLon.Text = navLine1.GotoPosition.Longitude.ToString(Formatter.DegreeFormat);

		// Range and bearing are filled in only when a current position is known. Otherwise the
		// labels keep their previous text.
		if(!curPosition.Equals(Position.Empty))
		{
			RangeWpt.Text = FormatDistance(curPosition.DistanceTo(navLine1.GotoPosition));
			BearingWpt.Text = curPosition.BearingTo(navLine1.GotoPosition).ToString("ddd.d");
			compass1.Value = curPosition.BearingTo(navLine1.GotoPosition);
		}
		pocketTerraControl1.Invalidate();
		// Enables Stop Goto, which menuItemGpsStopGoto_Click disables again.
		menuItemGpsStopGoto.Enabled = true;		
	}

	private void ctxmenuItemPointDescription_Click(object sender, System.EventArgs e)
	{
		// Feature found should already be set by an earlier PointDescription_Click handler.
		if(found == null) return;

		// The dialog depends on the feature type. A waypoint opens for editing, a place opens in
		// the place form, and anything else starts a new waypoint at the feature's position.
		if(found.FeatureType == FeatureTypeEnum.WayPoint)
		{
			WaypointForm wf = new WaypointForm(this);
			wf.EditPoint(mapDB, found.ID);
			wf.ShowDialog();
			if(!wf.Cancelled)
			{
				// After a waypoint edit that was not cancelled, the map centres on the coordinates
				// typed in the dialog and stores that as the default view.
				pocketTerraControl1.Center = new Position(new Longitude(wf.Longitude.Text), new Latitude(wf.Latitude.Text));
				mapDB.SetCurrentAsDefaultView(false);
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
			wf.Dispose();
		}
		else if(found.FeatureType == FeatureTypeEnum.Place)
		{
			PlaceID pf = new PlaceID(this);
			pf.EditPlace(mapDB, found.ID);
			pf.ShowDialog();
			pocketTerraControl1.RegenFlag = true;
			pocketTerraControl1.Invalidate();
			pf.Dispose();
		}
		else
		{
			WaypointForm wf = new WaypointForm(this);
			Position p = new Position(new Latitude(found.Y), new Longitude(found.X));
			wf.NewPoint(mapDB, p.Longitude.DecimalDegrees, p.Latitude.DecimalDegrees);
			wf.ShowDialog();
			// found is cleared after the new-waypoint dialog, so later point handlers do nothing
			// until a feature is found again.
			found=null;
			if(!wf.Cancelled) 
			{
				pocketTerraControl1.Center = new Position(new Longitude(wf.Longitude.Text), new Latitude(wf.Latitude.Text));
				pocketTerraControl1.RegenFlag = true;
				pocketTerraControl1.Invalidate();
			}
			wf.Dispose();
		}
	}

	#endregion

	private void pocketTerraControl1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Records where the press started, in map-control coordinates, and starts timerPopup.
		pCtx = new Point(e.X, e.Y);
		// Enable the timer to detect a long "press"
		timerPopup.Enabled = true;
	}

	private void pocketTerraControl1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Any movement stops timerPopup, so only a press held still keeps the timer running.
		timerPopup.Enabled = false;
	}
}

}
