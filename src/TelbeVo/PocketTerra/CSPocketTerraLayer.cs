using System;
using CSPocketTerra;
using System.Collections;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Drawing;
using GeoFramework;
using CaldaTec.BackCountryNavigator.DB;
using CaldaTec.BackCountryNavigator;
using TelbeVo.PocketTerra;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Abstract base class for map layers.  Defines common properties and methods used by subclasses for displaying maps
    /// </summary>
    public abstract class Layer
    {

        // Properties

        private bool movingLayer;
        public bool MovingLayer { get { return movingLayer; } set { movingLayer = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private string connectionString;
        public string ConnectionString { get { return connectionString; } set { connectionString = value; } }

        private string gISTable;
        public string GISTable { get { return gISTable; } set { gISTable = value; } }

        private bool visible;
        public bool Visible { get { return visible; } set { visible = value; } }

        private bool enableGeoQuery;
        public bool EnableGeoQuery { get { return enableGeoQuery; } set { enableGeoQuery = value; } }

        private double displayMinimumScale;
        public double DisplayMinimumScale { get { return displayMinimumScale; } set { displayMinimumScale = value; } }

        private double displayMaximumScale;
        public double DisplayMaximumScale { get { return displayMaximumScale; } set { displayMaximumScale = value; } }

        private string uniqueIDField;
        public string UniqueIDField { get { return uniqueIDField; } set { uniqueIDField = value; } }

        private string foundEntityID;
        public string FoundEntityID { get { return foundEntityID; } set { foundEntityID = value; } }

        private DataTable foundDataTable;
        public DataTable FoundDataTable { get { return foundDataTable; } set { foundDataTable = value; } }
        
        protected System.Data.Common.DbConnection cn;
        protected System.Data.Common.DbDataReader dtr;

        /// <summary>
        /// Constructor for Layer
        /// </summary>
        public Layer()
        {
            this.DisplayMaximumScale = 0;
            this.DisplayMinimumScale = 0;
            this.FoundEntityID = "";
            this.FoundDataTable = null;
        }

        /// <summary>
        /// Draws the layer on the Main Map display.
        /// </summary>
        /// <param name="Screen">Main Map Graphics (Canvas) Object (Used for the MapGuide server side renderers)</param>
        /// <param name="g">Main Map Graphics (Canvas) Object</param>
        /// <param name="MainMap">Reference to the Main Map Control</param>
        /// <param name="GeoQuery">Flag for performing a "point in polygon" geoquery. Not currently used by MapGuide layers.</param>
        /// <param name="X">MainMap.PenX</param>
        /// <param name="Y">MainMap.PenY</param>
        /// <param name="QBitmap">Point in polygon resultant bitmap.  Not currently used by MapGuide layers.</param>
        /// <param name="EntityInfo">Extended entity info flag.  (Used by MapGuide layers when during a Geo Query get the Name and URI values of the MDF WMS entity)</param>
        /// <returns>True when the layer is drawn, False if the layer cannot be drawn due to resolution range or when the view extent is outside the layer extent.</returns>
        public virtual bool Draw(System.Drawing.Graphics Screen, Graphics g, PocketTerraControl MainMap, bool GeoQuery, int X, int Y, System.Drawing.Bitmap QBitmap, bool EntityInfo)
        {
            if (GeoQuery) FoundEntityID = "-1";

            if (this.DisplayMinimumScale != 0 || this.DisplayMaximumScale != 0)
            {
                if (MainMap.MapScale>this.DisplayMinimumScale && (this.DisplayMaximumScale == 0 || MainMap.MapScale<=this.DisplayMaximumScale))
                {
                    //Main map scale is within the Layer resolution range
                    return true;
                }
                else
                {
                    //Main map scale is not within the Layer resolution range
                    return false;
                }
            }

            return true;
        }
              
        /// <summary>
        /// Check for the existence of the database table referenced for the layer 
        /// </summary>
        /// <returns>True if it exists</returns>
        public virtual bool CheckforExistence()
        {
            try
            {
                if (this.GISTable == null)
                {
                    return true;
                }

                long tableCount = DBConnect.Instance.CountTables(this.GISTable);

                if (tableCount < 1)
                {
                    return false;
                }

                string s = "SELECT COUNT(*) FROM " + this.GISTable;

                using (DbConnection cn = DBConnect.Instance.CreateConnection())
                {
                    using (DbCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = s;

                        long rowCount = (long)cmd.ExecuteScalar();

                        if (rowCount < 1)
                        {
                            return false;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.E(base.GetType(), "Check For Existence: " + this.GISTable, ex);
                return false;
            }

            return true;            
        }

        /// <summary>
        /// Gets the utm extent for the layer -- obsolete
        /// </summary>
        /// <returns>Geo-referenced Rectangle structure in UTM coordinates</returns>
        public virtual GeographicRectangle GetUTMExtent()
        {
            GeographicRectangle r = GeographicRectangle.Empty;

            try
            {
                
                using (DbConnection cn = DBConnect.Instance.CreateConnection())
                {
                    using (DbCommand cmd = cn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT min(UTMZONE) FROM " + this.GISTable;

                        object o = cmd.ExecuteScalar();

                        if (o == null)
                        {
                            return r;
                        }
                        else if (o == DBNull.Value)
                        {
                            return r;
                        }

                        int minUtmZone = Convert.ToInt32(o);


                        string s = "SELECT min(XMIN) as MinXMin, min(YMIN) as MinYMin, max(XMAX) as MaxXMax, max(YMAX) as MaxYMax, min(UTMZone) as MinUTMZONE FROM " +
                            this.GISTable + " WHERE UTMZONE=" + minUtmZone;

                        using (DbCommand cmd2 = cn.CreateCommand())
                        {
                            cmd2.CommandType = CommandType.Text;
                            cmd2.CommandText = s;

                            long tableCount = DBConnect.Instance.CountTables(this.GISTable);

                            if (tableCount < 1)
                            {
                                return GeographicRectangle.Empty;
                            }

                            using (DbDataReader dtr = cmd2.ExecuteReader())
                            {
                                dtr.Read();

                                double xMin = dtr.GetDouble(dtr.GetOrdinal("MinXMin"));
                                double yMin = dtr.GetDouble(dtr.GetOrdinal("MinYMin"));
                                double xMax = dtr.GetDouble(dtr.GetOrdinal("MaxXMax"));
                                double yMax = dtr.GetDouble(dtr.GetOrdinal("MaxYMax"));

                                int zone = dtr.GetInt32(dtr.GetOrdinal("MinUTMZONE"));

                                r = new GeographicRectangle(new Position(ZoneLetter.Invalid, minUtmZone, new Distance(xMin, DistanceUnit.Meters), new Distance(yMax, DistanceUnit.Meters)),
                                    new Position(ZoneLetter.Invalid, minUtmZone, new Distance(xMax, DistanceUnit.Meters), new Distance(yMin, DistanceUnit.Meters)));
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.E(this.GetType(), "GetUtmExtent", ex);
                return GeographicRectangle.Empty;
            }

            return r;
        }

        /// <summary>
        /// Sets the minimum and maximum display scales where the layer should be displayed
        /// </summary>
        /// <param name="PreferredMinimumScale">Preferred Minimum scale ratio</param>
        /// <param name="PreferredMaximumScale">Preferred Maximum scale ratio</param>
        public virtual void GetPreferredDisplayScale(ref double PreferredMinimumScale, ref double PreferredMaximumScale)
        {

        }

        /// <summary>
        /// General garbage collector for memory allocated to temporary graphocs objects.  
        /// </summary>
        public void DrawCleanup()
        {
            System.GC.Collect();
        }

    }

    /// <summary>
    /// Collection class of Layers. Classes used in the Arraylist are stored in a Hashtable using their respective Name 
    /// The collection class is used to populate the Layer control in the Layers dockable window frame
    /// The layers can be ordered by their Max Resolution and/or Raster type
    /// </summary>
    public class LayerCollection : Hashtable, IComparer
    {

        public LayerCollection()
            : base()
        {
        }

        public void Add(Layer l)
        {
            this[l.Name] = l;
        }

        public ICollection OrderedValues
        {
            get
            {

                //Sort the rasters by the DisplayMaximumScale
                ArrayList arr = new ArrayList();

                foreach (Layer l in this.Values)
                {
                    RasterLayer raster = l as RasterLayer;

                    if (raster != null)
                    {
                        arr.Add(raster);
                    }
                    
                }

                //using a comparer to compare by maximum display scale values, only for rasters
                arr.Sort(this);

                //add the rest of the layers
                foreach (Layer l in this.Values)
                {
                    RasterLayer raster = l as RasterLayer;

                    if (raster == null)
                    {
                        arr.Add(l);
                    }


                }

                return arr;
            }
        }

        /// <summary>
        /// IComparer compare function
        /// </summary>
        /// <param name="x">Element 0 class to compare</param>
        /// <param name="y">Element 1 class to compare</param>
        /// <returns>int</returns>
        public int Compare(object x, object y)
        {
            Layer r1, r2;

            r1 = (Layer)x;
            r2 = (Layer)y;

            return r2.DisplayMaximumScale.CompareTo(r1.DisplayMaximumScale);
        }
    }
}
