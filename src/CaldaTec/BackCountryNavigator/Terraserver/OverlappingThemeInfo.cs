/*
 * Serializable record of one imagery theme at a point: the theme number and name, capture time,
 * projection, the lowest and highest scale, and a URL string. It has no logic, and each public
 * field maps to an XML element of the same name.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public class OverlappingThemeInfo {
        
        public bool LocalTheme;
        
        public int Theme;
        
        public LonLatPt Point;
        
        public string ThemeName;
        
        /// <summary>
        /// Capture is parsed from the response's XML date-time text by the serializer.
        /// </summary>
        public System.DateTime Capture;
        
        public ProjectionType ProjectionId;
        
        public Scale LoScale;
        
        public Scale HiScale;
        
        public string Url;
    }
}
