using System;
using System.Drawing;

namespace TelbeVo.PocketTerra
{
    /// <summary>
    /// A bitmap drawn for the points whose link field holds SymbolLinkValue
    /// </summary>
    public class PointSymbol
    {
        private Bitmap pointBitmap;
        public Bitmap PointBitmap { get { return pointBitmap; } set { pointBitmap = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private string symbolLinkValue;
        public string SymbolLinkValue { get { return symbolLinkValue; } set { symbolLinkValue = value; } }

        private Color transparentColor;
        /// <summary>The colour of the bitmap that is not drawn</summary>
        public Color TransparentColor { get { return transparentColor; } set { transparentColor = value; } }

        public PointSymbol()
        {
        }
    }
}
