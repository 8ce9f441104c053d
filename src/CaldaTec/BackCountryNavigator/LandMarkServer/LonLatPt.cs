/*
 * Plain XML-serializable pair of doubles, Lon and Lat, in the landmark service's namespace, with
 * no check on their range.
 */
#pragma warning disable 1591

namespace CaldaTec.BackCountryNavigator.LandMarkServer {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraserver-usa.com/LandmarkServer/")]
    public class LonLatPt {
        
        public double Lon;
        
        public double Lat;
    }
}

#pragma warning restore 1591
