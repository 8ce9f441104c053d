/*
 * Draws a compass rose that turns with the current heading: eight labels every 45 degrees and,
 * when DestinationVisible is set, a filled arrow toward the destination bearing. CalcSize derives
 * the radius and centre from the control size at construction and on each resize, so OnPaint works
 * from current geometry. Each property setter stores its value and invalidates the control to
 * force a repaint. Both bearings are treated as radians, clockwise from north.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CSPocketTerra
{
    public class CompassControl : Control
    {
    	/// <summary>
    	/// Constructor for the CompassControl class.
    	/// </summary>
        public CompassControl()
        {
            CalcSize();
        }

        int r = 10;
        int cx, cy, ir;

        protected void CalcSize()
        {
            // The top 16 pixels are reserved, so the circle fits the smaller of the width and the
            // remaining height; a 100 by 116 control gives r = 49, cx = 49, cy = 65 and ir = 32.
            r = Math.Min(this.Width, this.Height - 16) / 2 - 1;
            cy = r + 16;
            cx = r;
            ir = 2 * r / 3;
        }

    	/// <summary>
        /// Overrides Control.OnPaintBackground
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground( PaintEventArgs e )
        {
            base.OnPaintBackground(e);
        }
        private Brush B = new SolidBrush(Color.Black);
        private Brush B2 = new SolidBrush(Color.DarkGreen);
        private Pen P = new Pen(Color.Black);
        private Font F = new Font(FontFamily.GenericMonospace, 8, FontStyle.Regular);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                B.Dispose();
                B2.Dispose();
                P.Dispose();
                F.Dispose();
            }
            base.Dispose(disposing);
        }
		
		/// <summary>
		/// Overrides Control.OnPaint using the Graphics for the Control.
		/// </summary>
		/// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            string[] texts = new string[8]{"N","45","E","135","S","225","W","315"};
            Graphics g = e.Graphics;

            g.DrawEllipse(P, 0, 16, 2 * r, 2 *r);
            g.DrawEllipse(P, r - ir, 16 + r - ir, 2 * ir, 2 * ir);

            // draw the compass points
            for (int d = 0; d < 8; d++)
            {
                // Subtracting the heading keeps the display heading-up: with Bearing 0, d = 0
                // gives ang = pi/2 and N sits at the top; with Bearing pi/2 the N label moves to
                // the left.
                double b = Math.PI / 4.0 * d - m_bearing;
                // Converts a clockwise-from-north bearing to a counterclockwise-from-east angle; y
                // is subtracted below because screen y grows downward.
                double ang = 90.0 * Math.PI / 180.0 - b;
                int x = cx + (int)((r - 5) * Math.Cos(ang));
                int y = cy - (int)((r - 5) * Math.Sin(ang));

                string text = texts[d];
                SizeF mes = g.MeasureString(text, F);
                g.DrawString(texts[d], F, B, x - mes.Width / 2, y - mes.Height / 2);
            }

            // draw the bearing to the destination
            if (m_destinationVisible)
            {
                double angDest = Math.PI / 2 - (m_destinationBearing - m_bearing);
                double inR = r;
                // r / 3 is integer division before widening, so r = 49 gives 16.
                double outR = r / 3;
                Point[] parrow = new Point[4];
                // The arrow is a dart: its tip lies on the outer ring along the destination
                // direction, two back corners sit 150 degrees to either side at a third of the
                // radius, and the centre forms the notch.
                parrow[0] = new Point((int)(cx + outR * Math.Cos(angDest + 150.0/180.0 * Math.PI)), (int)(cy - outR * Math.Sin(angDest + 150.0/180.0 * Math.PI)));

                parrow[1] = new Point((int)(cx + inR * Math.Cos(angDest)), (int)(cy - inR * Math.Sin(angDest)));
                parrow[2] = new Point((int)(cx + outR * Math.Cos(angDest - 150.0 / 180.0 * Math.PI)), (int)(cy - outR * Math.Sin(angDest - 150.0 / 180.0 * Math.PI)));
                parrow[3] = new Point(cx, cy);
                e.Graphics.FillPolygon(B2, parrow);
            }

        }

        private double m_bearing;

    	/// <summary>
    	/// Gets or Sets the bearing.
    	/// </summary>
    	/// <value>The bearing.</value>
        public double Bearing
        {
            get
            {
                return m_bearing;
            }
            set
            {
                m_bearing = value;
                this.Invalidate();
            }
        }

        private double m_destinationBearing = 90.0;
        public double DestinationBearing
        {
            get
            {
                return m_destinationBearing;
            }
            set
            {
                m_destinationBearing = value;
                this.Invalidate();
            }
        }

        private bool m_destinationVisible = false;
        public bool DestinationVisible
        {
            get
            {
                return m_destinationVisible;
            }
            set
            {
                m_destinationVisible = value;
                this.Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            CalcSize() ;
        }
    }
}
