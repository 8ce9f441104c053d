/*
 * Data holder that ties a point to integer X and Y offsets. It fills AreaCoordinate.Offset and has
 * only public fields, which the serializer reads and writes by name.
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
    public class LonLatPtOffset {
        
        public LonLatPt Point;
        
        public int XOffset;
        
        public int YOffset;
    }
}
