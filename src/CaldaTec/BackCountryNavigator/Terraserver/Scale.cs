/*
 * Tile scale of the imagery service: a tile pixel covers 1 << (scale - 10) metres.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Xml.Serialization;
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public enum Scale {
        Scale250mm = 8,
        Scale500mm = 9,
        Scale1m = 10,
        Scale2m = 11,
        Scale4m = 12,
        Scale8m = 13,
        Scale16m = 14,
        Scale32m = 15,
        Scale64m = 16,
    }
}
