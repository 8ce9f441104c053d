/*
 * Shows a row of clickable scale segments and a ruler for the selected one, all driven by one
 * index into three parallel tables of scale factors, ruler widths and ruler labels. Clicks,
 * ZoomIn, ZoomOut and the Scaling setter all go through the Index setter. That setter checks the
 * range, repaints when the index moves and raises ScaleChanged. OnPaint reads the current row of
 * the tables to draw the highlight, the ruler and the label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaTec.BackCountryNavigator.NControl
{
	/// <summary>
	/// Map scale bar that lets the user pick a zoom level.
	/// </summary>
	public class ScaleControl1 : System.Windows.Forms.UserControl
    {
        const double multiplier = 1.0; //floating point rounding differences...

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        public ScaleControl1()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        PropertyChangedEventHandler scaleChanged;
        /// <summary>
        /// Ordered from largest to smallest, so a higher index is a smaller value: index 0 is 256
        /// and index 11 is 0.125. The three arrays must keep the same length and order, because one
        /// index reads them all and scales.Length sets the segment count.
        /// </summary>
        double[] scales = new double[] {256, 128, 64, 32, 16, 8, 4, 2, 1, 0.5, 0.25, 0.125 };
        int[] rulepixels = new int[] { 100, 100, 100, 100, 100, 100, 100, 76, 76, 61,61,61};
        string[] rulelabels = new string[] { "16mi", "8mi", "4mi", "2mi", "1mi", "0.5mi", "0.25mi", "500ft", "250ft", "100ft", "50ft", "25ft" };
        private SolidBrush bOn = new SolidBrush(Color.DarkBlue);
        private Pen pOn = new Pen(Color.Black);
        /// <summary>
        /// Starts at 4, the 16 entry, which is also the fallback of SetToClosestScale.
        /// </summary>
        private int _index = 4;

        private Color rulecolor = Color.Blue;
        private Color notchcolor = Color.Orange;

        public Color RuleColor
        {
            get { return rulecolor; }
            set { rulecolor = value; }
        }
        public Color NotchColor
        {
            get { return notchcolor; }
            set { notchcolor = value; }
        }

        public int Index
        {
            set
            {
                // Values outside 0..11 are dropped without notice, so ZoomIn at the last entry or
                // ZoomOut at the first does nothing.
                if (value >= 0 && value < scales.Length)
                {
                    if (_index != value)
                    {
                        // Repaints only when the index moves, but the event below is raised on
                        // every in-range set, even when the value is the same.
                        Invalidate(); //repaint
                    }
                    _index = value;
                    if (scaleChanged != null)
                    {
                        scaleChanged.Invoke(this, new PropertyChangedEventArgs("Scaling"));
                    }
                }
            }
            get { return _index; }
        }

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ScaleControl1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.Name = "ScaleControl1";
			this.Size = new System.Drawing.Size(180, 16);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Setting snaps to a table entry through SetToClosestScale. Reading returns the current
        /// entry times multiplier.
        /// </summary>
        public double Scaling
        {
            set { SetToClosestScale(value); }
            get { if (Index < 0) { return 1.0; }; return scales[_index] * multiplier; }
        }

        public int RulePixels
        {
            get { return rulepixels[_index]; }
        }
        public string RuleLabel
        {
            get { return rulelabels[_index]; }
        }

        /// <summary>
        /// Moves to the next smaller scale value; ZoomOut moves to the next larger one.
        /// </summary>
        public void ZoomIn()
        {
            Index = Index + 1;
        }

        public void ZoomOut()
        {
            Index = Index - 1;
        }

        /// <summary>
        /// Takes the first, and so the largest, entry not above the request and returns the scale
        /// actually chosen. Example: 20 gives 16 at index 4 and 3 gives 2 at index 7. Anything
        /// below 0.125 matches nothing and falls back to index 4.
        /// </summary>
        public double SetToClosestScale(double attemptedscale)
        {
            int index = 4;
            for (int i = 0; i < scales.Length; i++)
            {
                if (scales[i] * multiplier <= attemptedscale)
                {
                    index = i;
                    break;
                }
            }
            Index = index;
            return Scaling;
        }

        public event PropertyChangedEventHandler ScaleChanged
        {
            // Synchronized accessors lock on the control while handlers are combined or removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                scaleChanged += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                scaleChanged -= value;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The width is split into equal segments: the default width of 180 gives 15 pixels
            // each, so a click at x=47 selects index 3. Pixels left over by the integer division
            // map past the table and are rejected by Index.
            int barwidth = Width / scales.Length;
            Index = e.X / barwidth;
            base.OnMouseUp(e);
        }

		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;

            int barwidth = Width / scales.Length;
            using (Brush b = new SolidBrush(ForeColor))
            {
                // Odd segments are filled with ForeColor, which gives alternating bands.
                for (int i = 1; i < scales.Length; i += 2)
                {
                    g.FillRectangle(b, i * barwidth, 0, barwidth, Height);
                }
            }
            using (Brush b = new SolidBrush(RuleColor))
            {
                using (Brush nb = new SolidBrush(NotchColor))
                {
                using (Pen ruleP = new Pen(RuleColor))
                {
                using (Pen notchP = new Pen(NotchColor))
                {
                    //ruler
                    g.DrawRectangle(notchP, 0, 0, Width - 1, Height - 1);
                    g.FillRectangle(nb, Index * barwidth, 0, barwidth, Height - 1);

                    // The ruler is a 4-pixel bar along the bottom from x=0 to RulePixels, with a
                    // 3-by-9 tick at each end. The label starts 2 pixels past the bar's right end.
                    int y = Height - 4; //start position
                    int left = 0;
                    int right = RulePixels;
                    g.FillRectangle(b, left, y, right - left, 4);
                    g.FillRectangle(b, left, y - 5, 3, 9);
                    g.FillRectangle(b, right - 3, y - 5, 3, 9);
                    g.DrawString(RuleLabel, Font, b, right + 2, 0f);
                }
                }
                }
            }
            base.OnPaint(pe);
		}

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }



    }
}
