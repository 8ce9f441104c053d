/*
 * UTM coordinate as a zone number and X and Y doubles, exchanged with the service by
 * ConvertLonLatPtToUtmPt and ConvertUtmPtToLonLatPt.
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
    public class UtmPt {
        
        public int Zone;
        
        public double X;
        
        public double Y;
    }
}
