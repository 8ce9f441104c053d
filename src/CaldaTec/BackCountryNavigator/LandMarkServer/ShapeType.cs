/*
 * Shape of a landmark type: its landmarks are points or areas.
 */
namespace CaldaTec.BackCountryNavigator.LandMarkServer {
    using System.Xml.Serialization;
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraserver-usa.com/LandmarkServer/")]
    public enum ShapeType {
        Point,
        Polygon,
    }
}
