/*
 * Draws GPS tracks onto a map control and carries track fixes in a form that can be saved as text
 * or written as XML. TrackLayer draws one tracker in one of two ways: as a polyline from its
 * in-memory point list, or as segments queried from the TrackPoints table and limited to the
 * visible map box. VisibleTracksLayer reuses the same drawing methods for each active track.
 * TrackPosition adds a fix time and a reference id to a 3D position, and converts it to and from a
 * pipe-separated string and to a trkpt XML element.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Xml;
using System.Globalization;

using GeoFramework;

using TelbeVo.PocketTerra;

using CSPocketTerra;

using CaldaTec.BackCountryNavigator.DB;


namespace CaldaTec.BackCountryNavigator.NControl
{
	/// <summary>
	/// Summary description for TrackLayer.
	/// </summary>
	public class TrackLayer : VectorLayer
	{
		protected string m_pathtype = null;
		/// <summary>
		/// The one track this layer draws; TrackLayer.Draw dereferences it, so an instance built
		/// with the parameterless constructor must not reach that Draw.
		/// </summary>
		private Tracker tracker = null;
		///<summary>
		/// Default Constructor
		/// </summary>
		public TrackLayer(Tracker t)
		{
			tracker = t;
		}
		
		/// <summary>
		/// Lets subclasses that draw several tracks, such as VisibleTracksLayer, build the layer
		/// without a tracker.
		/// </summary>
		protected TrackLayer()
		{
		}
		
		#region PocketTerra implemenation

		/// <summary>
		/// Picks the data source on each call: the in-memory point list when the tracker has been
		/// parsed or the layer is marked as moving, the database otherwise.
		/// </summary>
		public override bool Draw(Graphics Screen, Graphics g, PocketTerraControl MainMap, bool GeoQuery, int X,  int Y, Bitmap QBitmap, bool EntityInfo)
		{
			//Return from this routine is always true (unless overridden) to 
				//ensure propgation of drawing...
			
			if ( tracker.Parsed )
			{
				DrawTrack(g, MainMap, tracker);
			}
			else if (this.MovingLayer == true) 
			{
				// A moving layer also takes the in-memory path, so no database query runs for it.
				DrawTrack(g, MainMap, tracker);
			}
			else
			{
				DrawTrackFromDatabase(g, MainMap, tracker);
			}
			return true;
		} //End if Method Draw...

		#endregion

		/// <summary>
		/// Projects each point's easting and northing straight into screen pixels relative to the
		/// map center and joins the points with one polyline. Tracks with fewer than two points
		/// draw nothing.
		/// </summary>
		protected void DrawTrack(Graphics g, PocketTerraControl MainMap, Tracker tracker)
		{
			Logger.S("DrawTrack");

			// Reciprocal of the map scale, so a metre offset becomes a pixel offset by
			// multiplication.
			double psz = 1.0 / MainMap.MapScale;
			int count = tracker.PointList.Count;
			if ( count >= 2 )
			{
				PositionCollection poscol = tracker.PointList;
				
				Pen p = new Pen(tracker.Color, 3 );
				
				double[] x = new double[count];
				double[] y = new double[count];
				
				Point[] pts = new Point[count];
				
				for (int ii = 0; ii < count; ii ++)
				{
					Position pos = poscol[ii];
					if (pos == null ) 
					{
						// A missing entry stops the whole draw, and the message names the index of
						// the null position.
						throw new NullReferenceException("poscol["+ii+"]");
					}

					x[ii] = pos.Easting.Value;
					y[ii] = pos.Northing.Value;
				}

				//drawing the track
				for (int i = 0; i < count; i++)
				{
					// The map center sits at half the control width, and a point east of center
					// gets a larger X. Example: width 240, psz 0.1, a point 500 m east gives 120 -
					// (int)(-500 * 0.1) = 170.
					int sX = MainMap.Width/2 - (int)((MainMap.Center.Easting.ToMeters().Value - x[i])*psz);
					// Screen Y grows downward while northing grows upward, hence the plus sign.
					// Example: height 320, psz 0.1, a point 300 m north gives 160 + (int)(-300 *
					// 0.1) = 130.
					int sY = MainMap.Height/2 + (int)((MainMap.Center.Northing.ToMeters().Value - y[i])*psz);
					pts[i] = new Point(sX,sY);
				}
				g.DrawLines(p, pts);
				p.Dispose();
			}
			
			Logger.D("DrawTrack");
			
		} //End of DrawTrack Method

		/// <summary>
		/// Fetches only the segments that can touch the visible area and draws each one as its own
		/// line, so a long stored track is not loaded whole.
		/// </summary>
		protected void DrawTrackFromDatabase( Graphics g, PocketTerraControl MainMap, Tracker tracker)
		{
			using ( DbConnection cnn = DBConnect.Instance.CreateConnection() )
			{
				using ( DbCommand cmd = cnn.CreateCommand() )
				{
					Logger.S("DrawTrackFromDatabase");
					
					// The self join pairs each point with the point whose PredecessorID is its id,
					// giving one row per segment. The MAX/MIN tests keep a segment when its
					// bounding box overlaps the view box. Example: view latitudes 40 to 41 and a
					// segment from 39.5 to 40.2 passes, since 40.2 > 40 and 39.5 < 41.
					cmd.CommandText = 
						@"SELECT T1.lon as X1,T1.lat as Y1,T2.lat as Y2,T2.lon as X2
                            FROM TrackPoints as T1, TrackPoints as T2 
                            WHERE T1.PathID = ? AND 
                            T1.TrackPointID = T2.PredecessorID AND 
                            MAX(T1.Lat,T2.Lat) > ? AND MIN(T1.Lat,T2.Lat) < ? AND 
                            MAX(T1.lon,T2.lon) > ? AND MIN(T1.lon,T2.lon) < ?"; 

					// The query uses positional ? markers, so parameters must be added in marker
					// order: path id, latitude min and max, then longitude min and max. The names
					// only serve to set the values below.
					DbParameter parm  = cmd.CreateParameter();
					parm.DbType = DbType.Int64;
					parm.ParameterName = "@PathID";
					cmd.Parameters.Add(parm);
					
					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LATMIN";
					cmd.Parameters.Add(parm);
					
					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LATMAX";
					cmd.Parameters.Add(parm);

					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LONMIN";
					cmd.Parameters.Add(parm);


					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LONMAX";
					cmd.Parameters.Add(parm);

					// View bounds in decimal degrees, taken from the map's corner positions; they
					// feed both the query and the fallback projection below.
					double lonmin = MainMap.MinPos.Longitude.DecimalDegrees;
					double lonmax = MainMap.MaxPos.Longitude.DecimalDegrees;
					double latmin = MainMap.MinPos.Latitude.DecimalDegrees;
					double latmax = MainMap.MaxPos.Latitude.DecimalDegrees;
						
					cmd.Parameters["@PathID"].Value = tracker.TrackID;
					cmd.Parameters["@LATMIN"].Value = latmin;
					cmd.Parameters["@LATMAX"].Value = latmax;
					cmd.Parameters["@LONMIN"].Value = lonmin;
					cmd.Parameters["@LONMAX"].Value = lonmax;

					Logger.T("Command Formed");
					using ( DbDataReader dr = cmd.ExecuteReader() )
					{
						Logger.T("Reader executed");
					
						using ( Pen p = new Pen( tracker.Color, 3 ) )
						{
							while ( dr.Read() )
							{
								double lon1 = (Double)dr["X1"];
								double lon2 = (Double)dr["X2"];
								double lat1 = (Double)dr["Y1"];
								double lat2 = (Double)dr["Y2"];
								
								Position pos1 = new Position( new Latitude( lat1 ), new Longitude( lon1) );
								Position pos2 = new Position( new Latitude(lat2), new Longitude( lon2) );
								
								// Pixel position from UTM metres, measured from the map's left and
								// top UTM edges.
								int PX1 = (int)(( pos1.Easting.ToMeters().Value - MainMap.UTMXMin) / MainMap.MapScale); 
								int PY1 = (int)((MainMap.UTMYMax - pos1.Northing.ToMeters().Value) / MainMap.MapScale ); 
								// Eastings from another UTM zone can't be compared with the map's,
								// so such a point is placed by linear interpolation of its
								// longitude and latitude across the view. Example: view longitudes
								// -106 to -105, width 240, longitude -105.5 gives PX1 = 0.5 * 240
								// = 120.
								if ( pos1.ZoneNumber != MainMap.Center.ZoneNumber )
								{
									PX1 = (int) (( lon1 - lonmin ) / (lonmax - lonmin) * MainMap.Width);
									PY1 = (int) (( latmax - lat1 ) / (latmax - latmin) * MainMap.Height);
								}

								// Same projection and zone fallback for the segment's second end.
								int PX2 = (int)(( pos2.Easting.ToMeters().Value - MainMap.UTMXMin) / MainMap.MapScale); 
								int PY2 = (int)((MainMap.UTMYMax - pos2.Northing.ToMeters().Value) / MainMap.MapScale ); 
								if ( pos2.ZoneNumber != MainMap.Center.ZoneNumber )
								{
									PX2 = (int) (( lon2 - lonmin ) / (lonmax - lonmin) * MainMap.Width);
									PY2 = (int) (( latmax - lat2 ) / (latmax - latmin) * MainMap.Height);
								}
								
								//prevent from drawing a line of 0 length, saves CPU
								if ( (PX1 != PX2) || (PY1 != PY2) )
								{
									g.DrawLine(p, PX1, PY1, PX2, PY2 );
								}
							}
						}
						Logger.T("Points Enumerated");
					}
				}
			}						
			Logger.D("DrawTracksFromDatabase");
		} //End of DrawTrackFromDatabase Method
		
		/// <summary>
		/// Draws each stored point inside the view box as a small square rather than joining
		/// points. It uses the same parameters and projection as DrawTrackFromDatabase.
		/// </summary>
		protected void DrawDottedTrackFromDatabase( Graphics g, PocketTerraControl MainMap, Tracker tracker)
		{
			using ( DbConnection cnn = DBConnect.Instance.CreateConnection() )
			{
				using ( DbCommand cmd = cnn.CreateCommand() )
				{
					Logger.S("DrawTrackFromDatabase");
					
					// Single-table query. A point is kept only if it lies strictly inside the view
					// box, so points exactly on an edge are left out.
					cmd.CommandText = 
						@"SELECT T1.lon as X1,T1.lat as Y1 FROM TrackPoints as T1
                            WHERE T1.PathID = ? AND 
                            T1.Lat > ? AND T1.Lat < ? AND 
                            T1.lon > ? AND T1.lon < ?"; 

					DbParameter parm  = cmd.CreateParameter();
					parm.DbType = DbType.Int64;
					parm.ParameterName = "@PathID";
					cmd.Parameters.Add(parm);
					
					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LATMIN";
					cmd.Parameters.Add(parm);
					
					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LATMAX";
					cmd.Parameters.Add(parm);

					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LONMIN";
					cmd.Parameters.Add(parm);


					parm  = cmd.CreateParameter();
					parm.DbType = DbType.Double;
					parm.ParameterName = "@LONMAX";
					cmd.Parameters.Add(parm);

					double lonmin = MainMap.MinPos.Longitude.DecimalDegrees;
					double lonmax = MainMap.MaxPos.Longitude.DecimalDegrees;
					double latmin = MainMap.MinPos.Latitude.DecimalDegrees;
					double latmax = MainMap.MaxPos.Latitude.DecimalDegrees;
						
					cmd.Parameters["@PathID"].Value = tracker.TrackID;
					cmd.Parameters["@LATMIN"].Value = latmin;
					cmd.Parameters["@LATMAX"].Value = latmax;
					cmd.Parameters["@LONMIN"].Value = lonmin;
					cmd.Parameters["@LONMAX"].Value = lonmax;

					Logger.T("Command Formed");
					using ( DbDataReader dr = cmd.ExecuteReader() )
					{
						Logger.T("Reader executed");
					
						using ( Pen p = new Pen( tracker.Color, 3 ) )
						{
							while ( dr.Read() )
							{
								double lon1 = (Double)dr["X1"];
								double lat1 = (Double)dr["Y1"];
								
								Position pos1 = new Position( new Latitude( lat1 ), new Longitude( lon1) );
								
								int PX1 = (int)(( pos1.Easting.ToMeters().Value - MainMap.UTMXMin) / MainMap.MapScale); 
								int PY1 = (int)((MainMap.UTMYMax - pos1.Northing.ToMeters().Value) / MainMap.MapScale ); 
								if ( pos1.ZoneNumber != MainMap.Center.ZoneNumber )
								{
									PX1 = (int) (( lon1 - lonmin ) / (lonmax - lonmin) * MainMap.Width);
									PY1 = (int) (( latmax - lat1 ) / (latmax - latmin) * MainMap.Height);
								}
								
								// A square 2 pixels wide, centred on the point.
								g.DrawRectangle( p, PX1-1,PY1-1,2,2 );
								
							}
						}
						Logger.T("Points Enumerated");
					}
				}
			}						
			Logger.D("DrawTracksFromDatabase");
		} //End of DrawDottedTrackFromDatabase Method
		
	} //End of class TrackLayer
	/// <summary>
	/// Summary description for TrackPosition.
	/// </summary>
	public class TrackPosition : Position3D
	{
		/// <summary>
		/// Both constructors overwrite this initial value.
		/// </summary>
		protected DateTime fixtime = DateTime.Now;
		private long referenceid;
		
		/// <summary>
		/// Parameterized construcor
		/// </summary>
		/// <param name="pos">position</param>
		/// <param name="altitude">altitude</param>
		/// <param name="time">timestamp</param>
		/// <param name="refid">reference id</param>
		public TrackPosition( Position pos, Distance altitude, DateTime time, long refid )
			: base(pos.Latitude, pos.Longitude, altitude)
		{
			this.fixtime = time;
			this.referenceid = refid;
		} //End of constructor for TrackPosition
		
				
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="pos">string: position</param>
		/// <param name="alt">string: altitude</param>
		/// <param name="ttime">string: timestamp in ticks</param>
		/// <param name="refid">reference id</param>
		public TrackPosition( string pos, string alt, string ttime, long refid ): base(pos,alt)
		{
			// The ticks string is read as a 64-bit count, and a null string yields zero ticks,
			// which ToXml treats as no known time.
			this.fixtime = new DateTime(Convert.ToInt64( ttime ));
			this.referenceid = refid;
		} //End of OverloadedConstructor for TrackPosition

		/// <summary>
		/// Timestamp of the fix
		/// </summary>
		public DateTime Time
		{
			get
			{
				return this.fixtime;
			}
		}
		/// <summary>
		/// Output string in the format expected and converted by FromString
		/// </summary>
		public override string ToString() 
		{
			// Fields are joined with '|' in the order FromString reads them. The altitude carries
			// an "m" suffix, so Distance.Parse reads it back together with its unit.
			return  
				base.Latitude.DecimalDegrees + "|" +
				base.Longitude.DecimalDegrees + "|" +
				base.Altitude.ToMeters().Value + "m|" +
				fixtime.Ticks + "|" + 
				referenceid;
		} //End of ToString Method

		/// <summary>
		/// Writes one trkpt element with lat and lon attributes and an ele child in metres. Numbers
		/// use the invariant culture, so a decimal point is written whatever the device's culture.
		/// </summary>
		public void ToXml(XmlWriter writer)
		{
			writer.WriteStartElement("trkpt");
			writer.WriteAttributeString("lat", base.Latitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture) );
			writer.WriteAttributeString("lon", base.Longitude.DecimalDegrees.ToString(CultureInfo.InvariantCulture) );
			writer.WriteElementString("ele", base.Altitude.ToMeters().Value.ToString(CultureInfo.InvariantCulture) );
			// Zero ticks mean no time is known, so the time element is omitted.
			if ( fixtime.Ticks != 0)
			{
				// The "s" format gives yyyy-MM-ddTHH:mm:ss after conversion to universal time.
				writer.WriteElementString("time", fixtime.ToUniversalTime().ToString("s") );
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Expects at least five fields in ToString order. A shorter string throws
		/// IndexOutOfRangeException, and a non-numeric field throws FormatException. Numbers are
		/// read with the current culture, the same culture ToString writes them with.
		/// </summary>
		public static TrackPosition FromString( string posString)
		{
				string[] x = posString.Split('|');
				Position pos = new Position( new Latitude(Convert.ToDouble( x[0] )), new Longitude( Convert.ToDouble(x[1] )
					));
				return new TrackPosition( pos, 
					Distance.Parse(x[2]), new DateTime( Convert.ToInt64(x[3])), Convert.ToInt64( x[4] ) );
		} //End of static FromString Method
	} //End of Class TrackPosition
	public class VisibleTracksLayer : TrackLayer
	{
		public VisibleTracksLayer( string pathtype)
		{
		}

		/// <summary>
		/// Draws each active track from the factory, and each track picks its own source. Unlike
		/// TrackLayer.Draw, this override does not consult the MovingLayer flag.
		/// </summary>
		public override bool Draw(Graphics Screen, Graphics g, PocketTerraControl MainMap, bool GeoQuery, int X,  int Y, Bitmap QBitmap, bool EntityInfo)
		{
			// The list is fetched anew on every draw, so tracks that are activated or dropped show
			// up on the next redraw.
			List<Tracker> ts = TrackFactory.Instance.GetActiveTracks();
			foreach ( Tracker t in ts ) 
			{
				if (t.Parsed == true) 
				{
					DrawTrack(g, MainMap, t);
				} 
				else 
				{
					DrawTrackFromDatabase(g, MainMap, t);
				}
			}
			 return true;
		} //End if Method Draw...
	} //End of VisibleTracksLayer
}
