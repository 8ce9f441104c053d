/*
 * Serializable record of where one theme has coverage. It holds the theme number and name, a
 * sparseness value, the lowest and highest scale, the projection id and name, and four edge
 * coordinates, with no logic.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public class ThemeBoundingBox {
        
        public int Theme;
        
        public string ThemeName;
        
        public int Sparseness;
        
        public Scale LoScale;
        
        public Scale HiScale;
        
        public ProjectionType ProjectionId;
        
        public string ProjectionName;
        
        /// <summary>
        /// The edges are four separate doubles, not LonLatPt corners: west and east longitudes,
        /// north and south latitudes.
        /// </summary>
        public double WestLongitude;
        
        public double NorthLatitude;
        
        public double EastLongitude;
        
        public double SouthLatitude;
    }
}
