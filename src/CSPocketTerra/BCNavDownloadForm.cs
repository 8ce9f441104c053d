/*
 * A Windows CE dialog that collects a map center latitude and longitude and a width by height in
 * miles as plain text, which the caller reads back from the public text boxes after the form
 * closes. While the form is active the parent control is hidden, and it is shown again when the
 * form closes. The PlaceFinder button sends the current coordinate text through a second dialog
 * and back. OK and Cancel both close the form, but only Cancel sets the Cancelled flag for the
 * caller to check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CSPocketTerra
{
	/// <summary>
	/// This class is used to download maps using text entry certain pertinent information
    /// such as latitude and longitude so that non-mouse devices can download data.
	/// </summary>
	public class BCNavDownloadForm : System.Windows.Forms.Form
	{
		#region Fields for VS.NET designer to build user interface
        public  TelbeVo.PocketTerra.LayerCollection MapLayersCollection;
        public int UTMZone ;
		internal System.Windows.Forms.SaveFileDialog SaveFileDialog1;
		internal System.Windows.Forms.MainMenu mainMenu1;
		internal System.Windows.Forms.Label LongitudeLabel;
		public  System.Windows.Forms.TextBox Longitude;
        internal System.Windows.Forms.Label  LatitudeLabel;
		public System.Windows.Forms.TextBox Latitude;
        internal System.Windows.Forms.Label labelSize;
		internal System.Windows.Forms.Button LocatePlace;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.Label labelTitle;
        public System.Windows.Forms.TextBox textBoxWidth;
        private System.Windows.Forms.Label labelby;
        internal System.Windows.Forms.Label labelmiles;
		public System.Windows.Forms.TextBox textBoxHeight;
		private System.Windows.Forms.Control m_formParent;
        private System.Windows.Forms.Label labelAlso;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
		#endregion
        /// <summary>
        /// While true, the PlaceFinder button does nothing and any attempt to close the form is
        /// refused.
        /// </summary>
        private bool bDownloading;
        /// <summary>
        /// Only the Cancel button sets this to true; OK leaves it as it was.
        /// </summary>
        private bool cancelled;

		public BCNavDownloadForm(System.Windows.Forms.Control ctrlParent)
		{
			InitializeComponent();
			m_formParent = ctrlParent;
            // The on-screen keyboard starts hidden, and the focus handlers on the text boxes turn
            // it on and off.
            inputPanel1.Enabled = false;
		}

		#region Dispose

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
        /// <summary>
        /// Designer initialized variables.
        /// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BCNavDownloadForm));
            this.SaveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.LongitudeLabel = new System.Windows.Forms.Label();
            this.Longitude = new System.Windows.Forms.TextBox();
            this.LatitudeLabel = new System.Windows.Forms.Label();
            this.Latitude = new System.Windows.Forms.TextBox();
            this.labelSize = new System.Windows.Forms.Label();
            this.LocatePlace = new System.Windows.Forms.Button();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxWidth = new System.Windows.Forms.TextBox();
            this.textBoxHeight = new System.Windows.Forms.TextBox();
            this.labelby = new System.Windows.Forms.Label();
            this.labelmiles = new System.Windows.Forms.Label();
            this.labelAlso = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // SaveFileDialog1
            // 
            this.SaveFileDialog1.FileName = "doc1";
            // 
            // LongitudeLabel
            // 
            this.LongitudeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.LongitudeLabel.Location = new System.Drawing.Point(2, 51);
            this.LongitudeLabel.Name = "LongitudeLabel";
            this.LongitudeLabel.Size = new System.Drawing.Size(44, 16);
            this.LongitudeLabel.Text = "Ctr Lon";
            // 
            // Longitude
            // 
            this.Longitude.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Longitude.Location = new System.Drawing.Point(48, 50);
            this.Longitude.Name = "Longitude";
            this.Longitude.Size = new System.Drawing.Size(109, 20);
            this.Longitude.TabIndex = 11;
            this.Longitude.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.Longitude.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // LatitudeLabel
            // 
            this.LatitudeLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.LatitudeLabel.Location = new System.Drawing.Point(2, 30);
            this.LatitudeLabel.Name = "LatitudeLabel";
            this.LatitudeLabel.Size = new System.Drawing.Size(43, 12);
            this.LatitudeLabel.Text = "Ctr Lat";
            // 
            // Latitude
            // 
            this.Latitude.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Latitude.Location = new System.Drawing.Point(48, 25);
            this.Latitude.Name = "Latitude";
            this.Latitude.Size = new System.Drawing.Size(109, 20);
            this.Latitude.TabIndex = 13;
            this.Latitude.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.Latitude.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // labelSize
            // 
            this.labelSize.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelSize.Location = new System.Drawing.Point(0, 77);
            this.labelSize.Name = "labelSize";
            this.labelSize.Size = new System.Drawing.Size(76, 20);
            this.labelSize.Text = "Size(WXH):";
            // 
            // LocatePlace
            // 
            this.LocatePlace.Location = new System.Drawing.Point(159, 40);
            this.LocatePlace.Name = "LocatePlace";
            this.LocatePlace.Size = new System.Drawing.Size(78, 21);
            this.LocatePlace.TabIndex = 15;
            this.LocatePlace.Text = "PlaceFinder";
            this.LocatePlace.Click += new System.EventHandler(this.LocatePlace_Click);
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Times New Roman", 11.25F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            this.labelTitle.Location = new System.Drawing.Point(3, 2);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 22);
            this.labelTitle.Text = "Download Map Data";
            // 
            // textBoxWidth
            // 
            this.textBoxWidth.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.textBoxWidth.Location = new System.Drawing.Point(82, 77);
            this.textBoxWidth.Name = "textBoxWidth";
            this.textBoxWidth.Size = new System.Drawing.Size(45, 20);
            this.textBoxWidth.TabIndex = 4;
            this.textBoxWidth.Text = "2";
            this.textBoxWidth.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.textBoxWidth.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // textBoxHeight
            // 
            this.textBoxHeight.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.textBoxHeight.Location = new System.Drawing.Point(162, 77);
            this.textBoxHeight.Name = "textBoxHeight";
            this.textBoxHeight.Size = new System.Drawing.Size(40, 20);
            this.textBoxHeight.TabIndex = 3;
            this.textBoxHeight.Text = "2";
            this.textBoxHeight.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.textBoxHeight.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // labelby
            // 
            this.labelby.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelby.Location = new System.Drawing.Point(133, 77);
            this.labelby.Name = "labelby";
            this.labelby.Size = new System.Drawing.Size(23, 20);
            this.labelby.Text = "X";
            // 
            // labelmiles
            // 
            this.labelmiles.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelmiles.Location = new System.Drawing.Point(202, 80);
            this.labelmiles.Name = "labelmiles";
            this.labelmiles.Size = new System.Drawing.Size(35, 12);
            this.labelmiles.Text = "miles";
            // 
            // labelAlso
            // 
            this.labelAlso.Location = new System.Drawing.Point(0, 130);
            this.labelAlso.Name = "labelAlso";
            this.labelAlso.Size = new System.Drawing.Size(233, 49);
            this.labelAlso.Text = "You can also download maps from the map screen by choosing Select->Rectangle and Select->Download Maps.";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(33, 103);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(43, 25);
            this.buttonOK.TabIndex = 16;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(151, 103);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(51, 25);
            this.buttonCancel.TabIndex = 17;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // BCNavDownloadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelAlso);
            this.Controls.Add(this.labelmiles);
            this.Controls.Add(this.labelby);
            this.Controls.Add(this.textBoxHeight);
            this.Controls.Add(this.textBoxWidth);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelSize);
            this.Controls.Add(this.LongitudeLabel);
            this.Controls.Add(this.Longitude);
            this.Controls.Add(this.LatitudeLabel);
            this.Controls.Add(this.Latitude);
            this.Controls.Add(this.LocatePlace);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "BCNavDownloadForm";
            this.Text = "BackCountryNavigator";
            this.Closed += new System.EventHandler(this.BCNavDownloadForm_Closed);
            this.Activated += new System.EventHandler(this.BCNavDownloadForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.BCNavDownloadForm_Closing);
            this.ResumeLayout(false);

		}
		#endregion
        #endregion

        #region Event handlers

        private void LocatePlace_Click(object sender, System.EventArgs e)
        {
            if (!bDownloading)
            {
                // Create an instance of the object
                PlaceFinder frm = new PlaceFinder(this);
                // Pass the current coordinates to the place finder
                frm.Latitude.Text = Latitude.Text;
                frm.Longitude.Text = Longitude.Text;
                frm.ShowDialog();
                // The coordinates are copied back whatever the dialog result was, so the entries
                // are replaced by whatever text PlaceFinder holds when it closes.
                Latitude.Text = frm.Latitude.Text;
                Longitude.Text = frm.Longitude.Text;
                frm.Dispose();
            }
        }
        private void BCNavDownloadForm_Load(object sender, System.EventArgs e)
        {
            // This is wired to Activated rather than Load, so it runs each time the form is
            // activated.
            m_formParent.Visible = false;
        }
        private void AnythingTextual_GotFocus(object sender, System.EventArgs e)
        {
            inputPanel1.Enabled = true;
        }

        private void AnythingTextual_LostFocus(object sender, System.EventArgs e)
        {
            // When focus moves from one text box to another, this runs first and GotFocus then
            // turns the keyboard back on.
            inputPanel1.Enabled = false;
        }

        private void BCNavDownloadForm_Closed(object sender, System.EventArgs e)
        {
            m_formParent.Visible = true;
        }
        #endregion

        private void BCNavDownloadForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling here also stops Closed from firing, so the parent stays hidden.
            if (bDownloading)
                e.Cancel = true;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        public bool Cancelled
        {
            get
            {
                return cancelled;
            }
            set
            {
                cancelled = value;
            }
        }

        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            cancelled = true;
            this.Close();
        }
	}
}
