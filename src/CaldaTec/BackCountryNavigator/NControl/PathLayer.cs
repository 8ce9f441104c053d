/*
 * Draws the stored tracks of one path type as lines on the map. The constructor records the type
 * and prepares two parameterized SQLite queries. The first selects the active paths of that type
 * with their colour. The second selects the segments of one path whose bounding box overlaps a
 * longitude/latitude window. Draw turns the map's UTM extent into that window, runs pathcmd for
 * the paths and segcmd once per path, and projects each segment end from easting and northing to
 * screen pixels around the map centre. Each segment is drawn three pixels wide in its path's
 * colour.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using GeoFramework;

using CaldaTec.BackCountryNavigator.DB;
using TelbeVo.PocketTerra;
using CSPocketTerra;

namespace CaldaTec.BackCountryNavigator.NControl
{
	internal class PathLayer: VectorLayer
	{
    protected DbCommand pathcmd;
    protected DbCommand segcmd;
    protected string m_pathtype;

    public PathLayer (string pathtype)
    {
      m_pathtype = pathtype;
      // Query the active paths of that type and their segments which are in the bounding box

      // The commands are kept in pathcmd and segcmd for Draw, each on a connection of its own.
      using (DbConnection conn = DBConnect.Instance.CreateConnection())
      {
        pathcmd = conn.CreateCommand();
        {
          segcmd = conn.CreateCommand();
          {
            // The single ? is bound from @PathType, so only rows with active equal to 1 and the
            // given type match.
            pathcmd.CommandText = "SELECT PathID,PathType,color,active FROM Paths WHERE active=1 and PathType=?";
            DbParameter dbpar = pathcmd.CreateParameter();
            dbpar.ParameterName = "@PathType";
            dbpar.DbType = DbType.String;
            dbpar.Value = m_pathtype;
            pathcmd.Parameters.Add(dbpar);
            pathcmd.Prepare();
            

            // Each row is one segment: a point joined to the point whose TrackPointID equals its
            // PredecessorID, so a point with no matching predecessor yields no row. The four
            // comparisons keep segments whose bounding box overlaps the window. For example, a
            // segment from x 10.0 to 10.2 passes MINX 10.1 and MAXX 10.5, since 10.2 > 10.1 and
            // 10.0 < 10.5.
            segcmd.CommandText = "SELECT p.lon as x,p.lat as y,pre.lon as x2,pre.lat as y2 " +
              "from TrackPoints as p, TrackPoints as pre WHERE " +
              "p.PredecessorID = pre.TrackPointID " + 
              "AND p.PathID = ? " +
              "AND MAX(x,x2) > ? " +
              "AND MIN(x,x2) < ? " +
              "AND MAX(y,y2) > ? " +
              "AND MIN(y,y2) < ?";
            // The ? placeholders are filled in the order the parameters are added, so the order
            // PathID, MINX, MAXX, MINY, MAXY must match their order in the query text.
            dbpar = segcmd.CreateParameter();
            dbpar.ParameterName = "@PathID";
            dbpar.DbType = DbType.Int64;
            segcmd.Parameters.Add(dbpar);

            dbpar = segcmd.CreateParameter();
            dbpar.ParameterName = "@MINX";
            dbpar.DbType = DbType.Double;
            segcmd.Parameters.Add(dbpar);

            dbpar = segcmd.CreateParameter();
            dbpar.ParameterName = "@MAXX";
            dbpar.DbType = DbType.Double;
            segcmd.Parameters.Add(dbpar);

            dbpar = segcmd.CreateParameter();
            dbpar.ParameterName = "@MINY";
            dbpar.DbType = DbType.Double;
            segcmd.Parameters.Add(dbpar);

            dbpar = segcmd.CreateParameter();
            dbpar.ParameterName = "@MAXY";
            dbpar.DbType = DbType.Double;
            segcmd.Parameters.Add(dbpar);
            segcmd.Prepare();
            pathcmd.Connection = DBConnect.Instance.CreateConnection();
            segcmd.Connection = DBConnect.Instance.CreateConnection();
          }
        }
      }
    }
    public override bool Draw(System.Drawing.Graphics Screen,System.Drawing.Graphics g,PocketTerraControl MainMap,bool GeoQuery,int X,int Y, Bitmap QBitmap, bool EntityInfo)
    {
      GeoFramework.Position rightTop;
      GeoFramework.Position leftBottom;
      double left = MainMap.UTMXMin;
      double right = MainMap.UTMXMax;
      double bottom = MainMap.UTMYMin;
      double top = MainMap.UTMYMax;
      // Both window corners are built from UTM easting and northing in metres within the map's
      // zone. This lets their longitude and latitude be compared with the degrees stored in
      // TrackPoints.
      rightTop = new GeoFramework.Position(0, MainMap.UTMZone, new GeoFramework.Distance(right, GeoFramework.DistanceUnit.Meters), new GeoFramework.Distance(top, GeoFramework.DistanceUnit.Meters));
      leftBottom = new GeoFramework.Position(0, MainMap.UTMZone, new GeoFramework.Distance(left, GeoFramework.DistanceUnit.Meters), new GeoFramework.Distance(bottom, GeoFramework.DistanceUnit.Meters));

      // The window bounds are set once per draw, before any path is read; only @PathID changes
      // inside the loop.
      segcmd.Parameters["@MINX"].Value = leftBottom.Longitude.DecimalDegrees;
      segcmd.Parameters["@MAXX"].Value = rightTop.Longitude.DecimalDegrees;
      segcmd.Parameters["@MINY"].Value = leftBottom.Latitude.DecimalDegrees;
      segcmd.Parameters["@MAXY"].Value = rightTop.Latitude.DecimalDegrees;

      
      using (DbDataReader dbr = pathcmd.ExecuteReader())
      {
        while (dbr.Read())
        {
          // The stored colour is read as a 64-bit integer, and its low 32 bits are used as an ARGB
          // value.
          long color = (long)dbr["color"];
          long pathID = (long)dbr["pathID"];
          Pen mypen;
          mypen = new Pen(System.Drawing.Color.FromArgb((int)(color)),3);
          segcmd.Parameters["@PathID"].Value = pathID;
          using (DbDataReader dbr2 = segcmd.ExecuteReader())
          {
            while (dbr2.Read())
            {
              GeoFramework.Position start = new Position(new Longitude((double)dbr2["x"]),new Latitude((double)dbr2["y"]));
              GeoFramework.Position end = new Position(new Longitude((double)dbr2["x2"]),new Latitude((double)dbr2["y2"]));

              // Segment ends are converted back to easting and northing so they share units with
              // the map centre.
              double e1 = start.Easting.Value;
              double n1 = start.Northing.Value;
              double e2 = end.Easting.Value;
              double n2 = end.Northing.Value;


              // Calculate position on screen based on the easting and northing:
              int dx1 = MainMap.Width / 2 - (int)((MainMap.Center.Easting.ToMeters().Value - e1) / MainMap.MapScale);
              int dy1 = MainMap.Height / 2 + (int)((MainMap.Center.Northing.ToMeters().Value - n1) / MainMap.MapScale);
              int dx2 = MainMap.Width / 2 - (int)((MainMap.Center.Easting.ToMeters().Value - e2) / MainMap.MapScale);
              int dy2 = MainMap.Height / 2 + (int)((MainMap.Center.Northing.ToMeters().Value - n2) / MainMap.MapScale);
              // Segments whose two ends round to the same pixel are skipped.
              if ((dx1 != dx2) || (dy1 != dy2))
              {
                g.DrawLine(mypen, dx1, dy1, dx2, dy2);
              }
            }
          }
          mypen.Dispose();
        }
      }
      // Always reports success.
      return true;
    }
  }
}
