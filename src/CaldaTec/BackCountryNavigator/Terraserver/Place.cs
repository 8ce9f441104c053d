/*
 * City, state and country strings sent to ConvertPlaceToLonLatPt and GetPlaceFacts and returned
 * inside PlaceFacts. The serializer leaves any null field out of the request.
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
    public class Place {
        
        public string City;
        
        public string State;
        
        public string Country;
    }
}
