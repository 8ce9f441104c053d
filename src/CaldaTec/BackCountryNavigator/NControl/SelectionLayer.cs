/*
 * Keeps the map positions the user has picked and draws them over the map according to the display
 * type. For the single types, DisplayType and Add cap the list at what one point, segment or
 * rectangle needs, while the multi types just append. Draw converts each position to pixels
 * through the map control. It then draws cursor markers, a polyline with a length on each segment,
 * or rectangles made from consecutive pairs with their side lengths. Lengths are measured between
 * geographic positions and shown in feet or miles by FormatDistance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GeoFramework;
using System.Drawing.Imaging;
using CaldaTec.BackCountryNavigator.DB;
using CSPocketTerra;
using TelbeVo.PocketTerra;

namespace CaldaTec.BackCountryNavigator.NControl
{
    public class SelectionLayer : VectorLayer
    {
        List<Position> selectionList = new List<Position>();

        SelectionDisplayType dType;
        Color color = Color.Cyan;
        Font lFont = new Font("Tahoma", 10, FontStyle.Regular);
        /// <summary>
        /// Distances up to and including a quarter mile are labelled in feet, longer ones in miles.
        /// </summary>
        Distance threshDistance = new Distance(0.25d, DistanceUnit.StatuteMile);

        public SelectionLayer()
            : base()
        {
            MovingLayer = true;
        }

        public SelectionDisplayType DisplayType
        {
            get { return dType; }
            // Switching to a single type keeps only the newest entries that type can use: one for
            // SinglePoint, two for SingleLineSegment and SingleRectangle. Other types leave the
            // list unchanged.
            set {
                dType = value;
                switch (dType)
                {
                    case SelectionDisplayType.SinglePoint:
                        if (selectionList.Count > 1)
                        {
                            selectionList.RemoveRange(0, selectionList.Count - 1);
                        }
                        break;
                    case SelectionDisplayType.SingleLineSegment:
                        if (selectionList.Count > 2)
                        {
                            selectionList.RemoveRange(0, selectionList.Count - 2);
                        }
                        break;
                    case SelectionDisplayType.SingleRectangle:
                        if (selectionList.Count > 2)
                        {
                            selectionList.RemoveRange(0, selectionList.Count - 2);
                        }
                        break;
                }
            }
        }

        public List<Position> SelectionList
        {
            // Returns the list itself, not a copy, so a caller's changes bypass the limits that
            // Add keeps.
            get { return selectionList; }
        }

        public void Clear()
        {
            selectionList.Clear();
        }

        public Color DrawColor
        {
            get { return color; }
            set { color = value; }
        }

        public void Add(Position p)
        {
            switch (dType)
            {
                case SelectionDisplayType.SinglePoint:
                    Clear(); //only one at a time
                    selectionList.Add(p);
                    break;
                case SelectionDisplayType.SingleLineSegment:
                    // Keeps only the newest point before appending, so the list never goes above
                    // two. Example: [A,B] plus C becomes [B,C].
                    if (selectionList.Count > 1)
                    {
                        selectionList.RemoveRange(0, selectionList.Count - 1);
                    }
                    selectionList.Add(p);
                    break;
                case SelectionDisplayType.Rectangles:
                    selectionList.Add(p);
                    break;
                case SelectionDisplayType.SingleRectangle:
                    // Trims only when three points are already held. The list grows to [A,B,C], a
                    // finished rectangle A-B plus a pending corner, and the next Add leaves [C,D].
                    if (selectionList.Count > 2)
                    {
                        selectionList.RemoveRange(0, selectionList.Count - 1);
                    }
                    selectionList.Add(p);
                    break;
                case SelectionDisplayType.MultiPoints:
                    selectionList.Add(p);
                    break;
                case SelectionDisplayType.MultiLineSegments:
                    selectionList.Add(p);
                    break;
            }
        }

        public override bool CheckforExistence()
        {
            // The layer draws only what is in memory, so it always reports itself present.
            return true;
        }

        /// <summary>
        /// Draws the "cursor" symbol centered on the point, with its transparent color keyed out.
        /// LargeIcons doubles the size and keeps it centered. Example: a 16x16 symbol at (100,100)
        /// goes to (92,92,16,16) normally and to (84,84,32,32) when large.
        /// </summary>
        void DrawMarker(Graphics g, Point pt, PocketTerraControl MainMap)
        {
            PointSymbol cursor = CSPocketTerra.NamedSymbolResolver.GetInstance().SymbolFromName("cursor");
            ImageAttributes attr = new ImageAttributes();
            attr.SetColorKey(cursor.TransparentColor, cursor.TransparentColor);
            Rectangle destrect;
            if (!MainMap.LargeIcons)
            {
                destrect = new Rectangle(pt.X - cursor.PointBitmap.Width / 2,
                    pt.Y - cursor.PointBitmap.Height / 2,
                    cursor.PointBitmap.Width,
                    cursor.PointBitmap.Height);
            }
            else
            {
                destrect = new Rectangle(pt.X - cursor.PointBitmap.Width,
                    pt.Y - cursor.PointBitmap.Height,
                    cursor.PointBitmap.Width * 2,
                    cursor.PointBitmap.Height * 2);
            }
            g.DrawImage(cursor.PointBitmap, destrect, 0, 0, cursor.PointBitmap.Width, cursor.PointBitmap.Height, GraphicsUnit.Pixel, attr);
            attr.Dispose();
        }
        /// <summary>
        /// Draws only onto g and always returns true. The other parameters are not read here.
        /// </summary>
        public override bool Draw(Graphics Screen, Graphics g, PocketTerraControl MainMap, bool GeoQuery, int X, int Y, System.Drawing.Bitmap QBitmap, bool EntityInfo)
        {
            switch (dType)
            {
                case SelectionDisplayType.SinglePoint:
                case SelectionDisplayType.MultiPoints:
                    foreach (Position p in selectionList)
                    {
                        Point pt = MainMap.UserToPixels(p);
                        DrawMarker(g, pt, MainMap);
                    }
                    break;
                case SelectionDisplayType.SingleLineSegment:
                case SelectionDisplayType.MultiLineSegments:
                    // A line needs two points. With just one, a marker shows where the next
                    // segment will start, and an empty list draws nothing.
                    if (selectionList.Count > 1)
                    {
                        Point[] lPoints = new Point[selectionList.Count];
                        for (int i = 0; i < selectionList.Count; i++)
                        {
                            lPoints[i] = MainMap.UserToPixels(selectionList[i]);
                        }
                        using (Pen oPen = new Pen(DrawColor))
                        {
                            g.DrawLines(oPen, lPoints);
                        }
                        using (Brush textBrush = new SolidBrush(DrawColor))
                        {
                            for (int i = 0; i < selectionList.Count - 1; i++)
                            {
                                Point p1 = lPoints[i];
                                Point p2 = lPoints[i + 1];
                                // Each label sits near the pixel midpoint of its segment, shifted
                                // 20 left and 6 up. Its text is the geographic distance between
                                // the stored positions, not the pixel length.
                                float x = ((p1.X + p2.X) / 2) - 20;
                                float y = ((p1.Y + p2.Y) / 2) - 6;
                                g.DrawString(FormatDistance(selectionList[i].DistanceTo(selectionList[i + 1])), lFont, textBrush, x, y);
                            }
                        }
                    }
                    else if (selectionList.Count == 1)
                    {
                        Point p = MainMap.UserToPixels(selectionList[0]);
                        DrawMarker(g, p, MainMap);
                    }
                    break;
                case SelectionDisplayType.Rectangles:
                case SelectionDisplayType.SingleRectangle:
                    using (Pen oPen = new Pen(DrawColor))
                    {
                        using (Brush textBrush = new SolidBrush(DrawColor))
                        {
                            // Steps over the pairs (0,1), (2,3) and so on; the Count-1 bound keeps
                            // i+1 inside the list.
                            for (int i = 0; i < selectionList.Count-1; i += 2)
                            {
                                Point p1 = MainMap.UserToPixels(selectionList[i]);
                                Point p2 = MainMap.UserToPixels(selectionList[i + 1]);

                                // Normalizes the corners so the rectangle comes out the same in
                                // whichever diagonal order the points were picked.
                                int xleft = Math.Min(p1.X, p2.X);
                                int xright = Math.Max(p1.X, p2.X);
                                int yup = Math.Min(p1.Y, p2.Y);
                                int ydown = Math.Max(p1.Y, p2.Y);

                                g.DrawRectangle(oPen, Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y),
                                    Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y));

                                // The corners are turned back into positions so side lengths are
                                // measured on the map: se to ne is the right side and sw to se is
                                // the bottom.
                                Position sw = MainMap.PixelsToUser(new Point(xleft, ydown));
                                Position se = MainMap.PixelsToUser(new Point(xright, ydown));
                                Position ne = MainMap.PixelsToUser(new Point(xright, yup));

                                // The height label goes at the middle of the right edge and the
                                // width label at the middle of the bottom edge.
                                float x = xright - 20;
                                float y = (ydown + yup)/2 - 6;
                                g.DrawString(FormatDistance(se.DistanceTo(ne)), lFont, textBrush, x, y);

                                x = (xright + xleft) / 2 - 20;
                                y = ydown - 6;
                                g.DrawString(FormatDistance(sw.DistanceTo(se)), lFont, textBrush, x, y);
                            }
                            // An odd count means a corner still waiting for its partner, so it is
                            // shown as a marker.
                            if (selectionList.Count % 2 == 1)
                            {
                                Point p = MainMap.UserToPixels(selectionList[selectionList.Count - 1]);
                                DrawMarker(g, p, MainMap);
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        private string FormatDistance(Distance d)
        {
            // The threshold is inclusive, so exactly a quarter mile, 1320 feet, is shown in feet.
            if (d.IsLessThanOrEqualTo(threshDistance))
            {
                Distance smallEnough = d.ToFeet();
                return smallEnough.ToString();
            }
            return d.ToStatuteMiles().ToString();
        }
    }
}
