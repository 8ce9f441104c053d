/*
 * Five-part tile key made of theme, scale, scene, and X and Y grid position. It is passed to
 * GetTile, GetTileMetaFromTileId and GetAreaFromTileId, and it comes back as TileMeta.Id.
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
    public class TileId {
        
        public int Theme;
        
        public Scale Scale;
        
        public int Scene;
        
        public int X;
        
        public int Y;
    }
}
