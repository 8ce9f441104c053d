/*
 * Result record of place lookups such as GetPlaceFacts and GetPlaceList. It combines the Place,
 * its center point, an integer theme mask, a place type and a population count, and the serializer
 * fills each field by element name.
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
    public class PlaceFacts {
        
        public Place Place;
        
        public LonLatPt Center;
        
        public int AvailableThemeMask;
        
        public PlaceType PlaceTypeId;
        
        public int Population;
    }
}
