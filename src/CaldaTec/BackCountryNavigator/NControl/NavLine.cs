/*
 * Shows a one-line GPS status strip: a left label with course and speed, a right label with
 * bearing and distance to a target, and painted fix-quality bars plus a small course-up compass.
 * Once Receiver is set, position events refresh the cached position and course, rebuild the label
 * text through UpdateText and request a repaint. Precision events only request a repaint. Setting
 * GotoPosition triggers the same text update and repaint. OnPaint reads the receiver's fix method,
 * mean precision rating and fix quality directly on every paint, so it draws nothing until a
 * receiver is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web.Services;
using System.IO.Ports;
using System.Drawing.Imaging;
using System.Windows.Forms;


using GeoFramework;
using GeoFramework.Gps;
using GeoFramework.Gps.Nmea;

namespace CaldaTec.BackCountryNavigator.NControl
{
  public class NavLine : System.Windows.Forms.UserControl
  {
    private System.ComponentModel.IContainer components;

    // The current position where the navigator is
    private GeoFramework.Position curPosition = GeoFramework.Position.Empty;
    // The current course of the navigator
    private GeoFramework.Azimuth courseAngle = new GeoFramework.Azimuth(0);
    // Within this distance, distance will show up in feet instead of miles
    private GeoFramework.Distance threshDistance = new GeoFramework.Distance( 0.16, GeoFramework.DistanceUnit.StatuteMiles);
    private System.Windows.Forms.Label labelCourse;

    protected System.Windows.Forms.Label labelGoto;
    // The Gps Receiver
    private GeoFramework.Gps.Nmea.NmeaInterpreter GpsReceiver;
    // If not null this is the position that the navigator wants to go
    private GeoFramework.Position gotoPosition;

    public NavLine()
    {
      InitializeComponent();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing && (components != null) )
      {
        components.Dispose();
      }
      if( disposing )
      {
        Receiver = null;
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
      this.labelGoto = new System.Windows.Forms.Label();
      this.labelCourse = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // labelGoto
      // 
      this.labelGoto.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
      this.labelGoto.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
      this.labelGoto.ForeColor = System.Drawing.Color.Violet;
      this.labelGoto.Location = new System.Drawing.Point(142, 1);
      this.labelGoto.Name = "labelGoto";
      this.labelGoto.Size = new System.Drawing.Size(98, 20);
      this.labelGoto.Text = "NavLine . . .";
      this.labelGoto.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // labelCourse
      // 
      this.labelCourse.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
      this.labelCourse.ForeColor = System.Drawing.Color.Lime;
      this.labelCourse.Location = new System.Drawing.Point(10, 1);
      this.labelCourse.Name = "labelCourse";
      this.labelCourse.Size = new System.Drawing.Size(98, 20);
      this.labelCourse.Text = "NavLine. . .";
      // 
      // NavLine
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Black;
      this.Controls.Add(this.labelCourse);
      this.Controls.Add(this.labelGoto);
      this.Name = "NavLine";
      this.Size = new System.Drawing.Size(240, 24);
      this.ResumeLayout(false);

    }
    #endregion

    #region Position
    #region Receiver
    /// <summary>
    /// Gets or sets the GPS event source.
    /// </summary>
    /// <value>The Gps event source.</value>
    [
    Description("The event source"),
    DefaultValue(null),
    ]
    public NmeaInterpreter Receiver 
    {
      get 
      {
        return GpsReceiver;
      }
      set 
      {
        // The old receiver's handlers are removed first, and handlers are attached only when the
        // new receiver is non-null.
        if (GpsReceiver != null)
        {
          GpsReceiver.PositionChanged -= new GeoFramework.PositionEventHandler(GpsReceiver_PositionChanged);
          GpsReceiver.MeanDilutionOfPrecisionChanged -= new GeoFramework.Gps.DilutionOfPrecisionEventHandler(GpsReceiver_MeanDilutionOfPrecisionChanged);
        }
        GpsReceiver = value;
        if (GpsReceiver != null)
        {
          GpsReceiver.PositionChanged += new GeoFramework.PositionEventHandler(GpsReceiver_PositionChanged);
          GpsReceiver.MeanDilutionOfPrecisionChanged += new GeoFramework.Gps.DilutionOfPrecisionEventHandler(GpsReceiver_MeanDilutionOfPrecisionChanged);
        }
      }
    }

    private void GpsReceiver_MeanDilutionOfPrecisionChanged(object sender, GeoFramework.Gps.DilutionOfPrecisionEventArgs e)
    {
      // Precision changes affect only the painted bars, so no label text is rebuilt here.
      Invalidate();
    }

    private void GpsReceiver_PositionChanged( object sender, GeoFramework.PositionEventArgs e)
    {
      // The position is read from the receiver rather than from the event args, and an empty
      // position is ignored, so the last known fix and its label text stay in place.
      GeoFramework.Position newPosition = GpsReceiver.Position;
      if( newPosition != GeoFramework.Position.Empty)
      {
        curPosition = newPosition;
        // Course is taken from the bearing only while speed is above rest, so when stopped the
        // last course recorded while moving is kept.
        if( GpsReceiver.Speed.IsGreaterThan( GeoFramework.Speed.AtRest))
        {
          courseAngle = GpsReceiver.Bearing;
        }
        UpdateText();
        Invalidate();
      }
    }
    #endregion

    #region GotoPosition
    /// <summary>
    /// Gets or sets the GotoPosition.
    /// </summary>
    /// <value>The position to go to.</value>
    [
    Description("The position to go to"),
    DefaultValue(null),
    ]
    public GeoFramework.Position GotoPosition 
    {
      get 
      {
        return gotoPosition;
      }
      set 
      {
        // A null value clears the target: UpdateText then blanks the goto label and OnPaint skips
        // the target line.
        gotoPosition = value;
        UpdateText();
        Invalidate();
      }
    }
    #endregion

    private string FormatDistance(GeoFramework.Distance d)
    {
      // threshDistance is 0.16 statute miles, about 845 feet, so a distance of 0.1 mi shows as 528
      // feet while 0.5 mi stays in miles.
      if (d.IsLessThanOrEqualTo(threshDistance))
      {
        Distance dis = d.ToFeet();
        return dis.ToString("##0uu");
      }
      else
      {
        // Miles are shown with at most two decimals, so 1.234 mi shows as 1.23.
        return d.ToStatuteMiles().ToString("###0.##uu");
      }
    }

    #endregion

    private void UpdateText()
    {
      // Without a receiver both labels keep their previous text.
      if (GpsReceiver != null)
      {
        // Course comes from the cached courseAngle, not the live bearing, so it stays fixed while
        // stopped. Speed is converted to miles per hour and shown with one decimal.
        labelCourse.Text = courseAngle.ToString("h°") + GpsReceiver.Speed.ToStatuteMilesPerHour().ToString("#0.#mph");
        // Needs both a target and a non-empty cached fix; otherwise the goto label is blanked.
        if ((gotoPosition != null) && !curPosition.Equals(Position.Empty))
        {
          Azimuth bearing = curPosition.BearingTo(gotoPosition);
          labelGoto.Text = bearing.ToString("h°") + this.FormatDistance(curPosition.DistanceTo(gotoPosition));
        }
        else
        {
          labelGoto.Text = "";
        }
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint (e);
      Graphics g = e.Graphics;
      if( GpsReceiver != null)
      {
        // Layout scales with the control's size. At the designer size of 240 x 24, boxheight is 3,
        // boxwidth 10 and penwidth 2, so bar rows fall at y = 3, 6 … 21 inside a 10-pixel-wide
        // column.
        int boxheight = (this.Height / 8);
        int boxwidth = this.Width / 24;
        int penwidth = boxheight * 2/3;
        System.Drawing.Pen lineColor;
        // Colour encodes the fix method: green for 3D, yellow for 2D, and red for anything else,
        // including no fix.
        if (GpsReceiver.FixMethod == FixMethod.Fix3D)
        {
          lineColor = new System.Drawing.Pen(System.Drawing.Color.LimeGreen, penwidth);
        }
        else if (GpsReceiver.FixMethod == FixMethod.Fix2D)
        {
          lineColor = new System.Drawing.Pen(System.Drawing.Color.Yellow, penwidth);
        }
        else
        {
          lineColor = new System.Drawing.Pen(System.Drawing.Color.Red, penwidth);
        }

        GeoFramework.Gps.DilutionOfPrecision mhp = GpsReceiver.MeanDilutionOfPrecision;
        // Better ratings add bars from the top down. Poor draws only the row at 6*boxheight, each
        // better rating adds the row above, and Ideal fills rows 1 to 6. Any other rating draws
        // none of these rows.
        switch (mhp.Rating)
        {
          case GeoFramework.Gps.DilutionOfPrecisionRating.Ideal:
            g.DrawLine(lineColor, 1, 1 * boxheight, boxwidth - 2, 1 * boxheight);
            g.DrawLine(lineColor, 1, 2 * boxheight, boxwidth - 2, 2 * boxheight);
            g.DrawLine(lineColor, 1, 3 * boxheight, boxwidth - 2, 3 * boxheight);
            g.DrawLine(lineColor, 1, 4 * boxheight, boxwidth - 2, 4 * boxheight);
            g.DrawLine(lineColor, 1, 5 * boxheight, boxwidth - 2, 5 * boxheight);
            g.DrawLine(lineColor, 1, 6 * boxheight, boxwidth - 2, 6 * boxheight);
            break;
          case GeoFramework.Gps.DilutionOfPrecisionRating.Excellent:
            g.DrawLine(lineColor, 1, 2 * boxheight, boxwidth - 2, 2 * boxheight);
            g.DrawLine(lineColor, 1, 3 * boxheight, boxwidth - 2, 3 * boxheight);
            g.DrawLine(lineColor, 1, 4 * boxheight, boxwidth - 2, 4 * boxheight);
            g.DrawLine(lineColor, 1, 5 * boxheight, boxwidth - 2, 5 * boxheight);
            g.DrawLine(lineColor, 1, 6 * boxheight, boxwidth - 2, 6 * boxheight);
            break;
          case GeoFramework.Gps.DilutionOfPrecisionRating.Good:
            g.DrawLine(lineColor, 1, 3 * boxheight, boxwidth - 2, 3 * boxheight);
            g.DrawLine(lineColor, 1, 4 * boxheight, boxwidth - 2, 4 * boxheight);
            g.DrawLine(lineColor, 1, 5 * boxheight, boxwidth - 2, 5 * boxheight);
            g.DrawLine(lineColor, 1, 6 * boxheight, boxwidth - 2, 6 * boxheight);
            break;
          case GeoFramework.Gps.DilutionOfPrecisionRating.Moderate:
            g.DrawLine(lineColor, 1, 4 * boxheight, boxwidth - 2, 4 * boxheight);
            g.DrawLine(lineColor, 1, 5 * boxheight, boxwidth - 2, 5 * boxheight);
            g.DrawLine(lineColor, 1, 6 * boxheight, boxwidth - 2, 6 * boxheight);
            break;
          case GeoFramework.Gps.DilutionOfPrecisionRating.Fair:
            g.DrawLine(lineColor, 1, 5 * boxheight, boxwidth - 2, 5 * boxheight);
            g.DrawLine(lineColor, 1, 6 * boxheight, boxwidth - 2, 6 * boxheight);
            break;
          case GeoFramework.Gps.DilutionOfPrecisionRating.Poor:
            g.DrawLine(lineColor, 1, 6 * boxheight, boxwidth - 2, 6 * boxheight);
            break;
        }
        // The bottom row at 7*boxheight is always drawn, so even an unrated fix shows one bar in
        // the fix colour.
        g.DrawLine(lineColor, 1, 7 * boxheight, boxwidth - 2, 7 * boxheight);
        if (GpsReceiver.FixQuality == FixQuality.DifferentialGpsFix)
        {
          // A differential fix adds a vertical stroke at the left edge, spanning rows 1 to 6.
          g.DrawLine(lineColor, 1, boxheight, 1, 6 * boxheight);
        }

        // Show our course . . .
        System.Drawing.Pen myPen = new System.Drawing.Pen(System.Drawing.Color.LimeGreen, 2);
        // The compass circle is centred at (13*boxwidth, 4*boxheight), which is (130, 12) at
        // designer size. Its radius is 4*boxheight - 1 = 11, so it fits inside the strip's height.
        int radarHeight = boxheight * 4;
        int radarWidth = boxwidth * 13;

        int X1 = radarWidth;
        int Y1 = radarHeight;
        int halfRadar = boxheight * 4 - 1;

        int X2 = X1;
        // The heading line always points straight up from the centre. The compass is course-up, so
        // the target line rotates instead of the heading.
        int Y2 = (radarHeight - halfRadar);

    	  // Outline the circle
        System.Drawing.Pen circlePen = new System.Drawing.Pen(lineColor.Color,2);
        g.DrawEllipse(circlePen, radarWidth - halfRadar , Y1 - halfRadar, 2 * halfRadar, 2 * halfRadar);
    	  // Draw ourselves on top so as an arrow heading centered in the ellipse
    	  g.DrawLine(myPen, radarWidth, radarHeight, X2, Y2);
        circlePen.Dispose();
        myPen.Dispose();
        lineColor.Dispose();

        // This test uses the receiver's live Position, while UpdateText uses the cached
        // curPosition.
        if ((gotoPosition != null) && !GpsReceiver.Position.Equals(Position.Empty))
        {
          System.Drawing.Pen gotoPen = new System.Drawing.Pen(System.Drawing.Color.Violet, 2);
          Azimuth azimuth = GpsReceiver.Position.BearingTo(gotoPosition);
          // Relative bearing is course minus target azimuth. Only its sine and cosine are used, so
          // a difference that is off by a multiple of 360 has no effect.
          Azimuth relativeBearing = courseAngle - azimuth;

    	    int X3 = radarWidth;
    	    int Y3 = radarHeight;

    	    // Example: a course of 90 and a target azimuth of 0 give a relative bearing of 90.
    	    // Then X4 = 130 - 11 = 119 and Y4 = 12 - 0 = 12, so the line points left, as a
    	    // northern target does when heading east.
    	    int X4 = radarWidth - (int) (halfRadar * Math.Sin(relativeBearing.ToRadians().Value));
        		int Y4 = radarHeight - (int) (halfRadar * Math.Cos(relativeBearing.ToRadians().Value));

    	    g.DrawLine(gotoPen, X3, Y3, X4, Y4);
    	    gotoPen.Dispose();
        }
      }
    }
  }
}
