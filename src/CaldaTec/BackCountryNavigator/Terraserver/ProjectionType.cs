/*
 * Projection of a theme's tiles, as the imagery service names it.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Xml.Serialization;
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public enum ProjectionType {
        Geographic,
        UtmNad27,
        UtmNad83,
    }
}
