/*
 * Lays out a small fixed-size panel of text boxes for a position: a narrow editable zone box,
 * initially showing 59, beside read-only latitude and longitude boxes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaldaTec.BackCountryNavigator.NControl
{
  public class PositionUserControl1 : System.Windows.Forms.UserControl
  {
    private System.ComponentModel.IContainer components;
    private TextBox textBox1;
    private TextBox textBoxZone;

    public PositionUserControl1()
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
      base.Dispose( disposing );
    }


    private void InitializeComponent()
    {
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.textBoxZone = new System.Windows.Forms.TextBox();
      System.Windows.Forms.TextBox textBoxLat = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // textBoxLat
      // 
      textBoxLat.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      textBoxLat.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
      textBoxLat.Location = new System.Drawing.Point(25, 0);
      textBoxLat.Name = "textBoxLat";
      textBoxLat.ReadOnly = true;
      textBoxLat.Size = new System.Drawing.Size(95, 23);
      textBoxLat.TabIndex = 0;
      textBoxLat.Text = "textBoxLat";
      // 
      // textBox1
      // 
      this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.textBox1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
      this.textBox1.Location = new System.Drawing.Point(25, 27);
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.Size = new System.Drawing.Size(95, 23);
      this.textBox1.TabIndex = 1;
      this.textBox1.Text = "textBoxLon";
      // 
      // textBoxZone
      // 
      this.textBoxZone.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
      this.textBoxZone.Location = new System.Drawing.Point(0, 12);
      this.textBoxZone.Name = "textBoxZone";
      this.textBoxZone.Size = new System.Drawing.Size(25, 26);
      this.textBoxZone.TabIndex = 2;
      this.textBoxZone.Text = "59";
      // 
      // PositionUserControl1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.textBoxZone);
      this.Controls.Add(this.textBox1);
      this.Controls.Add(textBoxLat);
      this.Name = "PositionUserControl1";
      this.Size = new System.Drawing.Size(120, 50);
      this.ResumeLayout(false);

    }
  }
}
