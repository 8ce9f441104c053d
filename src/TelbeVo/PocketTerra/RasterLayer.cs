using System;
using CaldaTec.BackCountryNavigator.Terraserver;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// Base class for the layers that draw map tiles (the RAS_* tables).  The tiles of a layer share a
    /// Terraserver theme, a scale and a size in pixels; Draw, CheckforExistence and GetUTMExtent are
    /// those of Layer unless a subclass overrides them.
    /// </summary>
    public class RasterLayer : Layer
    {
        private int theTheme;
        /// <summary>Terraserver theme of the tiles: 1 photo, 2 topo, 4 urban</summary>
        public int TheTheme { get { return theTheme; } set { theTheme = value; } }

        private Scale theScale;
        public Scale TheScale { get { return theScale; } set { theScale = value; } }

        private int tileSize;
        /// <summary>Width and height of one tile in pixels</summary>
        public int TileSize { get { return tileSize; } set { tileSize = value; } }

        /// <summary>
        /// Constructor for RasterLayer
        /// </summary>
        public RasterLayer()
        {
        }
    }
}
