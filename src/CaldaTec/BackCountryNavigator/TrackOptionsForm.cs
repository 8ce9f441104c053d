/*
 * Edits the three track-logging thresholds kept in Settings: minimum distance in feet, minimum
 * time in seconds and maximum dilution of precision. The first activation hides the parent and
 * loads the stored values into the spinners, defaulting to 10, 10 and 6. It then unsubscribes, so
 * a later activation neither reloads the values nor hides the parent again. Closing saves the
 * three values as strings, and Closed shows the parent again.
 */
using System;
namespace CaldaTec.BackCountryNavigator
{
    public class TrackOptionsForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Form m_Parent;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labeltime;
        private System.Windows.Forms.Label labeldist;
        private System.Windows.Forms.NumericUpDown numericUpDownMinSec;
        private System.Windows.Forms.NumericUpDown numericUpDownMinDistance;
        private System.Windows.Forms.Label labelMinimum;
        private System.Windows.Forms.NumericUpDown numericUpDownMaxDOP;
        private System.Windows.Forms.Label labelDilutionOFPrecision;

        public TrackOptionsForm( System.Windows.Forms.Form parent)
        {
            m_Parent = parent;
            InitializeComponent();
        }

        private void TrackOptionsForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The keys must match those read in TrackOptionsForm_Activated; the values are saved
            // on every close, even when unchanged.
            Settings.SaveSetting("Track.MinDist", this.numericUpDownMinDistance.Value.ToString());
            Settings.SaveSetting("Track.MinTime", this.numericUpDownMinSec.Value.ToString());
            Settings.SaveSetting("Track.MaxDop", this.numericUpDownMaxDOP.Value.ToString());
        }

        private void TrackOptionsForm_Activated(object sender, EventArgs e)
        {
            m_Parent.Visible = false;
            // The spinners accept 3 to 100 (the default Maximum), 1 to 60 and 3 to 12, so a stored
            // value outside its range raises an exception when assigned here.
            this.numericUpDownMinDistance.Value = Convert.ToDecimal(Settings.RetrieveSetting("Track.MinDist", 10.00));
            this.numericUpDownMinSec.Value = Convert.ToDecimal(Settings.RetrieveSetting("Track.MinTime", 10.00));
            this.numericUpDownMaxDOP.Value = Convert.ToDecimal(Settings.RetrieveSetting("Track.MaxDop", 6.00));
            this.Activated -= new System.EventHandler(this.TrackOptionsForm_Activated); // once: a later activation keeps the edits
     
        }

        private void TrackOptionsForm_Closed(object sender, EventArgs e)
        {
            // Shows the parent only after this form has closed, which undoes the hiding done on
            // the first activation.
            m_Parent.Visible = true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labeltime = new System.Windows.Forms.Label();
            this.labeldist = new System.Windows.Forms.Label();
            this.numericUpDownMinSec = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMinDistance = new System.Windows.Forms.NumericUpDown();
            this.labelMinimum = new System.Windows.Forms.Label();
            this.numericUpDownMaxDOP = new System.Windows.Forms.NumericUpDown();
            this.labelDilutionOFPrecision = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Times New Roman", 11.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
            this.labelTitle.Location = new System.Drawing.Point(3, 3);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 22);
            this.labelTitle.Text = "TrackLog Options";
            // 
            // labeltime
            // 
            this.labeltime.Location = new System.Drawing.Point(197, 47);
            this.labeltime.Name = "labeltime";
            this.labeltime.Size = new System.Drawing.Size(28, 20);
            this.labeltime.Text = "sec";
            // 
            // labeldist
            // 
            this.labeldist.Location = new System.Drawing.Point(83, 49);
            this.labeldist.Name = "labeldist";
            this.labeldist.Size = new System.Drawing.Size(35, 20);
            this.labeldist.Text = "ft";
            // 
            // numericUpDownMinSec
            // 
            this.numericUpDownMinSec.Location = new System.Drawing.Point(121, 46);
            this.numericUpDownMinSec.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownMinSec.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownMinSec.Name = "numericUpDownMinSec";
            this.numericUpDownMinSec.Size = new System.Drawing.Size(70, 22);
            this.numericUpDownMinSec.TabIndex = 6;
            this.numericUpDownMinSec.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // numericUpDownMinDistance
            // 
            this.numericUpDownMinDistance.Location = new System.Drawing.Point(7, 47);
            this.numericUpDownMinDistance.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownMinDistance.Name = "numericUpDownMinDistance";
            this.numericUpDownMinDistance.Size = new System.Drawing.Size(70, 22);
            this.numericUpDownMinDistance.TabIndex = 3;
            this.numericUpDownMinDistance.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // labelMinimum
            // 
            this.labelMinimum.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelMinimum.Location = new System.Drawing.Point(8, 24);
            this.labelMinimum.Name = "labelMinimum";
            this.labelMinimum.Size = new System.Drawing.Size(128, 22);
            this.labelMinimum.Text = "Threshold:";
            // 
            // numericUpDownMaxDOP
            // 
            this.numericUpDownMaxDOP.Location = new System.Drawing.Point(149, 74);
            this.numericUpDownMaxDOP.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.numericUpDownMaxDOP.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownMaxDOP.Name = "numericUpDownMaxDOP";
            this.numericUpDownMaxDOP.Size = new System.Drawing.Size(66, 22);
            this.numericUpDownMaxDOP.TabIndex = 8;
            this.numericUpDownMaxDOP.Value = new decimal(new int[] {
            6,
            0,
            0,
            0});
            // 
            // labelDilutionOFPrecision
            // 
            this.labelDilutionOFPrecision.Location = new System.Drawing.Point(0, 72);
            this.labelDilutionOFPrecision.Name = "labelDilutionOFPrecision";
            this.labelDilutionOFPrecision.Size = new System.Drawing.Size(143, 48);
            this.labelDilutionOFPrecision.Text = "Max Dilution of Precision: (strength of GPS Fix)";
            // 
            // TrackOptionsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelDilutionOFPrecision);
            this.Controls.Add(this.numericUpDownMaxDOP);
            this.Controls.Add(this.labelMinimum);
            this.Controls.Add(this.labeltime);
            this.Controls.Add(this.labeldist);
            this.Controls.Add(this.numericUpDownMinSec);
            this.Controls.Add(this.numericUpDownMinDistance);
            this.Controls.Add(this.labelTitle);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "TrackOptionsForm";
            this.Text = "BackCountry Navigator";
            this.Closed += new System.EventHandler(this.TrackOptionsForm_Closed);
            this.Activated += new System.EventHandler(this.TrackOptionsForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TrackOptionsForm_Closing);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
