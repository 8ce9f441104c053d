/*
 * The tiles that cover an area: its four corners and its centre, each with the tile it falls in.
 * Returned by GetAreaFromPt, GetAreaFromRect and GetAreaFromTileId.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Xml.Serialization;
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public class AreaBoundingBox {
        
        public AreaCoordinate NorthWest;
        
        public AreaCoordinate NorthEast;
        
        public AreaCoordinate SouthWest;
        
        public AreaCoordinate SouthEast;
        
        public AreaCoordinate Center;
        
    }
}
