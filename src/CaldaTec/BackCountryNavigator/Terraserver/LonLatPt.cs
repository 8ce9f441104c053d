/*
 * Longitude and latitude pair used as the argument or result of most service calls. The XML
 * serializer fills Lon and Lat by matching their element names.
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
    public class LonLatPt {
        
        public double Lon;
        
        public double Lat;
    }
}
