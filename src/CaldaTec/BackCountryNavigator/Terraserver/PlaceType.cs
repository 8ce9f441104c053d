/*
 * Kind of a named place of the imagery service's gazetteer.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Xml.Serialization;
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public enum PlaceType {
        UnknownPlaceType,
        CityTown,
    }
}
