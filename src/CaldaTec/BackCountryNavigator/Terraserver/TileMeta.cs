/*
 * Serializable metadata for one tile as returned by the tile metadata calls. It holds the tile's
 * key, an existence flag, its four corner points and center, and its capture time.
 */
namespace CaldaTec.BackCountryNavigator.Terraserver {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    [System.ComponentModel.DesignerCategory("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://terraservice-usa.com/")]
    public class TileMeta {
        
        public TileId Id;
        
        /// <summary>
        /// Check this flag before passing Id to GetTile, since the metadata can describe a tile
        /// that does not exist.
        /// </summary>
        public bool TileExists;
        
        public LonLatPt NorthWest;
        
        public LonLatPt NorthEast;
        
        public LonLatPt SouthWest;
        
        public LonLatPt SouthEast;
        
        public LonLatPt Center;
        
        public System.DateTime Capture;
    }
}
