/*
 * Serializable pair of a tile's metadata and a point with pixel offsets, exchanged with the
 * imagery service. Field names become XML element names, so renaming a field changes the mapping.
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
    public class AreaCoordinate {
        
        public TileMeta TileMeta;
        
        public LonLatPtOffset Offset;
    }
}
