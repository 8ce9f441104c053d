/*
 * Provides a Windows CE form for creating or editing one row of the WayPoints table, with tabs for
 * the waypoint fields, any geocache details and free-text notes. The caller constructs it with a
 * parent control and then calls either NewPoint, which fills the fields from coordinates, or
 * EditPoint, which loads an existing row and switches the form into update mode. Nothing is
 * written while the form is open; the Closing handler validates the coordinate boxes, rebuilds the
 * shared position field from them, and then runs an INSERT or an UPDATE unless Cancelled is set.
 * The parent is hidden whenever this form is activated and shown again once it has closed.
 */
using System;
using System.ComponentModel;
using GeoFramework;
using System.Data.SQLite;
using CaldaTec.BackCountryNavigator.DB;
using System.Resources;

using System.Windows.Forms;
namespace CSPocketTerra
{
	/// <summary>
	/// Form for adding or editing a waypoint.
	/// </summary>
	public class WaypointForm : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.TextBox WaypointName;
		internal System.Windows.Forms.CheckBox GoToThisWaypoint;
		internal System.Windows.Forms.MenuItem MenuItem1;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.TextBox Longitude;
		internal System.Windows.Forms.Label Label1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel1;
        private System.Windows.Forms.ImageList imageList1;
		internal System.Windows.Forms.Label label5;
		internal System.Windows.Forms.TextBox GNISElevation;
		private System.Windows.Forms.Button buttonElevQuery;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageWayPoint;
		private System.Windows.Forms.TabPage tabPageGeoCache;
		internal System.Windows.Forms.TextBox Latitude;
        private System.Windows.Forms.Button buttonClue;
        private System.Windows.Forms.Label labelCacheTitle;
        private System.Windows.Forms.Label labelGeoCacheHeading;
        private System.Windows.Forms.Label labelCacheDescription;
        private System.Windows.Forms.TextBox Description;
		private System.Windows.Forms.TabPage tabPageCommentWpt;
		internal System.Windows.Forms.TextBox Comment;
        private System.Windows.Forms.Label labelWaypointHeading;
		private System.Windows.Forms.Label labelWptCmtHeading;
        private System.Windows.Forms.Label labelStatusElevation;
        private System.Windows.Forms.WebBrowser htmlViewer2;
		private System.Windows.Forms.Label labelstar;
		/// <summary>
		/// Raw text of the EncodedHint column, shown unchanged by the Reveal Clue button; it is set
		/// only when EditPoint loads a row that has a geocache.
		/// </summary>
		private string hint;				// encoded spoiler for geocaches
		private UserControl panelWayPoint;
		private UserControl panelGeoCache;
		private UserControl panelNotes;
        private Button buttonCancel;
        /// <summary>
        /// Control hidden on activation and shown again on close; it must be non-null, or both
        /// handlers throw.
        /// </summary>
        private Control m_formParent;
        /// <summary>
        /// Current coordinates, shared by the elevation query and the save. NewPoint, EditPoint and
        /// a successful coordinate validation each replace it, so it can differ from what the text
        /// boxes show until their Validating event fires.
        /// </summary>
        private Position position = new Position();

		/// <summary>
		/// Used as the WHERE key of the UPDATE, and only meaningful once EditPoint has set
		/// newWayPoint to false.
		/// </summary>
		private long wayPointID;				// identifies which waypoint is being edited
		private bool newWayPoint = true;		// adding rather than editing a new waypoint (no geocache)
		private bool cancelled;					// user cancelled from waypoint form

		/// <summary>
		/// The caller owns ctrlParent; this form only toggles its Visible flag.
		/// </summary>
		public WaypointForm(Control ctrlParent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_formParent = ctrlParent;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WaypointForm));
            this.Label4 = new System.Windows.Forms.Label();
            this.WaypointName = new System.Windows.Forms.TextBox();
            this.GoToThisWaypoint = new System.Windows.Forms.CheckBox();
            this.MenuItem1 = new System.Windows.Forms.MenuItem();
            this.Label2 = new System.Windows.Forms.Label();
            this.Longitude = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Latitude = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.inputPanel1 = new Microsoft.WindowsCE.Forms.InputPanel();
            this.imageList1 = new System.Windows.Forms.ImageList();
            this.Description = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.GNISElevation = new System.Windows.Forms.TextBox();
            this.buttonElevQuery = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageWayPoint = new System.Windows.Forms.TabPage();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.panelWayPoint = new System.Windows.Forms.UserControl();
            this.labelstar = new System.Windows.Forms.Label();
            this.labelStatusElevation = new System.Windows.Forms.Label();
            this.labelWaypointHeading = new System.Windows.Forms.Label();
            this.tabPageGeoCache = new System.Windows.Forms.TabPage();
            this.panelGeoCache = new System.Windows.Forms.UserControl();
            this.labelGeoCacheHeading = new System.Windows.Forms.Label();
            this.htmlViewer2 = new System.Windows.Forms.WebBrowser();
            this.labelCacheTitle = new System.Windows.Forms.Label();
            this.buttonClue = new System.Windows.Forms.Button();
            this.labelCacheDescription = new System.Windows.Forms.Label();
            this.tabPageCommentWpt = new System.Windows.Forms.TabPage();
            this.panelNotes = new System.Windows.Forms.UserControl();
            this.Comment = new System.Windows.Forms.TextBox();
            this.labelWptCmtHeading = new System.Windows.Forms.Label();
            this.tabControl1.SuspendLayout();
            this.tabPageWayPoint.SuspendLayout();
            this.panelWayPoint.SuspendLayout();
            this.tabPageGeoCache.SuspendLayout();
            this.panelGeoCache.SuspendLayout();
            this.tabPageCommentWpt.SuspendLayout();
            this.panelNotes.SuspendLayout();
            this.SuspendLayout();
            // 
            // Label4
            // 
            this.Label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Label4.Location = new System.Drawing.Point(1, 25);
            this.Label4.Name = "Label4";
            this.Label4.Size = new System.Drawing.Size(42, 16);
            this.Label4.Text = "Name";
            // 
            // WaypointName
            // 
            this.WaypointName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.WaypointName.Location = new System.Drawing.Point(47, 23);
            this.WaypointName.Name = "WaypointName";
            this.WaypointName.Size = new System.Drawing.Size(180, 20);
            this.WaypointName.TabIndex = 9;
            this.WaypointName.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.WaypointName.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // GoToThisWaypoint
            // 
            this.GoToThisWaypoint.Location = new System.Drawing.Point(3, 203);
            this.GoToThisWaypoint.Name = "GoToThisWaypoint";
            this.GoToThisWaypoint.Size = new System.Drawing.Size(148, 20);
            this.GoToThisWaypoint.TabIndex = 10;
            this.GoToThisWaypoint.Text = "Go to this Waypoint";
            this.GoToThisWaypoint.Visible = false;
            // 
            // MenuItem1
            // 
            this.MenuItem1.Text = "";
            // 
            // Label2
            // 
            this.Label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Label2.Location = new System.Drawing.Point(115, 47);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(26, 15);
            this.Label2.Text = "Lon";
            // 
            // Longitude
            // 
            this.Longitude.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Longitude.Location = new System.Drawing.Point(143, 45);
            this.Longitude.Name = "Longitude";
            this.Longitude.Size = new System.Drawing.Size(84, 20);
            this.Longitude.TabIndex = 12;
            this.Longitude.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.Longitude.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            this.Longitude.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateLongitudeAndLatitude);
            // 
            // Label1
            // 
            this.Label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Label1.Location = new System.Drawing.Point(1, 49);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(24, 15);
            this.Label1.Text = "Lat";
            // 
            // Latitude
            // 
            this.Latitude.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Latitude.ForeColor = System.Drawing.Color.Black;
            this.Latitude.Location = new System.Drawing.Point(28, 45);
            this.Latitude.Name = "Latitude";
            this.Latitude.Size = new System.Drawing.Size(84, 20);
            this.Latitude.TabIndex = 14;
            this.Latitude.Text = "45.6 7";
            this.Latitude.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.Latitude.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            this.Latitude.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateLongitudeAndLatitude);
            // 
            // imageList1
            // 
            this.imageList1.Images.Clear();
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));

            // 
            // Description
            // 
            this.Description.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.Description.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.Description.Location = new System.Drawing.Point(0, 91);
            this.Description.Multiline = true;
            this.Description.Name = "Description";
            this.Description.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.Description.Size = new System.Drawing.Size(230, 68);
            this.Description.TabIndex = 6;
            this.Description.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.Description.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // label5
            // 
            this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.label5.Location = new System.Drawing.Point(0, 69);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(61, 16);
            this.label5.Text = "Elevation";
            // 
            // GNISElevation
            // 
            this.GNISElevation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.GNISElevation.Location = new System.Drawing.Point(65, 67);
            this.GNISElevation.Name = "GNISElevation";
            this.GNISElevation.Size = new System.Drawing.Size(64, 20);
            this.GNISElevation.TabIndex = 5;
            this.GNISElevation.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.GNISElevation.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            // 
            // buttonElevQuery
            // 
            this.buttonElevQuery.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular);
            this.buttonElevQuery.Location = new System.Drawing.Point(135, 67);
            this.buttonElevQuery.Name = "buttonElevQuery";
            this.buttonElevQuery.Size = new System.Drawing.Size(76, 20);
            this.buttonElevQuery.TabIndex = 3;
            this.buttonElevQuery.Text = "Estimate!";
            this.buttonElevQuery.Click += new System.EventHandler(this.buttonElevQuery_Click_1);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPageWayPoint);
            this.tabControl1.Controls.Add(this.tabPageGeoCache);
            this.tabControl1.Controls.Add(this.tabPageCommentWpt);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(240, 188);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPageWayPoint
            // 
            this.tabPageWayPoint.Controls.Add(this.buttonCancel);
            this.tabPageWayPoint.Controls.Add(this.panelWayPoint);
            this.tabPageWayPoint.Location = new System.Drawing.Point(0, 0);
            this.tabPageWayPoint.Name = "tabPageWayPoint";
            this.tabPageWayPoint.Size = new System.Drawing.Size(240, 165);
            this.tabPageWayPoint.Text = "WayPoint";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(141, 3);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(87, 17);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel Edit";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // panelWayPoint
            // 
            this.panelWayPoint.BackColor = System.Drawing.SystemColors.Window;
            this.panelWayPoint.Controls.Add(this.WaypointName);
            this.panelWayPoint.Controls.Add(this.labelstar);
            this.panelWayPoint.Controls.Add(this.Latitude);
            this.panelWayPoint.Controls.Add(this.labelStatusElevation);
            this.panelWayPoint.Controls.Add(this.Label1);
            this.panelWayPoint.Controls.Add(this.labelWaypointHeading);
            this.panelWayPoint.Controls.Add(this.Longitude);
            this.panelWayPoint.Controls.Add(this.buttonElevQuery);
            this.panelWayPoint.Controls.Add(this.Label2);
            this.panelWayPoint.Controls.Add(this.label5);
            this.panelWayPoint.Controls.Add(this.GoToThisWaypoint);
            this.panelWayPoint.Controls.Add(this.GNISElevation);
            this.panelWayPoint.Controls.Add(this.Label4);
            this.panelWayPoint.Controls.Add(this.Description);
            this.panelWayPoint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWayPoint.Location = new System.Drawing.Point(0, 0);
            this.panelWayPoint.Name = "panelWayPoint";
            this.panelWayPoint.Size = new System.Drawing.Size(240, 165);
            this.panelWayPoint.TabIndex = 0;
            // 
            // labelstar
            // 
            this.labelstar.Location = new System.Drawing.Point(213, 69);
            this.labelstar.Name = "labelstar";
            this.labelstar.Size = new System.Drawing.Size(14, 18);
            this.labelstar.Text = "*";
            // 
            // labelStatusElevation
            // 
            this.labelStatusElevation.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic);
            this.labelStatusElevation.Location = new System.Drawing.Point(1, 165);
            this.labelStatusElevation.Name = "labelStatusElevation";
            this.labelStatusElevation.Size = new System.Drawing.Size(224, 30);
            this.labelStatusElevation.Text = "* (Internet connection required)";
            // 
            // labelWaypointHeading
            // 
            this.labelWaypointHeading.Font = new System.Drawing.Font("Times New Roman", 11.25F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)));
            this.labelWaypointHeading.Location = new System.Drawing.Point(0, 3);
            this.labelWaypointHeading.Name = "labelWaypointHeading";
            this.labelWaypointHeading.Size = new System.Drawing.Size(232, 20);
            this.labelWaypointHeading.Text = "Waypoint Data";
            // 
            // tabPageGeoCache
            // 
            this.tabPageGeoCache.Controls.Add(this.panelGeoCache);
            this.tabPageGeoCache.Location = new System.Drawing.Point(0, 0);
            this.tabPageGeoCache.Name = "tabPageGeoCache";
            this.tabPageGeoCache.Size = new System.Drawing.Size(232, 162);
            this.tabPageGeoCache.Text = "Geocache";
            // 
            // panelGeoCache
            // 
            this.panelGeoCache.BackColor = System.Drawing.SystemColors.Window;
            this.panelGeoCache.Controls.Add(this.labelGeoCacheHeading);
            this.panelGeoCache.Controls.Add(this.htmlViewer2);
            this.panelGeoCache.Controls.Add(this.labelCacheTitle);
            this.panelGeoCache.Controls.Add(this.buttonClue);
            this.panelGeoCache.Controls.Add(this.labelCacheDescription);
            this.panelGeoCache.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGeoCache.Location = new System.Drawing.Point(0, 0);
            this.panelGeoCache.Name = "panelGeoCache";
            this.panelGeoCache.Size = new System.Drawing.Size(232, 162);
            this.panelGeoCache.TabIndex = 0;
            // 
            // labelGeoCacheHeading
            // 
            this.labelGeoCacheHeading.Font = new System.Drawing.Font("Times New Roman", 11.25F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)));
            this.labelGeoCacheHeading.Location = new System.Drawing.Point(12, 0);
            this.labelGeoCacheHeading.Name = "labelGeoCacheHeading";
            this.labelGeoCacheHeading.Size = new System.Drawing.Size(232, 20);
            this.labelGeoCacheHeading.Text = "Geocache Information";
            // 
            // htmlViewer2
            // 
            this.htmlViewer2.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom);
            this.htmlViewer2.Location = new System.Drawing.Point(0, 72);
            this.htmlViewer2.Name = "htmlViewer2";
            this.htmlViewer2.Size = new System.Drawing.Size(232, 71);
            // 
            // labelCacheTitle
            // 
            this.labelCacheTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelCacheTitle.ForeColor = System.Drawing.Color.DarkGreen;
            this.labelCacheTitle.Location = new System.Drawing.Point(8, 20);
            this.labelCacheTitle.Name = "labelCacheTitle";
            this.labelCacheTitle.Size = new System.Drawing.Size(232, 16);
            this.labelCacheTitle.Text = "Cache Title Here";
            this.labelCacheTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // buttonClue
            // 
            this.buttonClue.Location = new System.Drawing.Point(116, 36);
            this.buttonClue.Name = "buttonClue";
            this.buttonClue.Size = new System.Drawing.Size(120, 20);
            this.buttonClue.TabIndex = 1;
            this.buttonClue.Text = "Reveal Clue";
            this.buttonClue.Click += new System.EventHandler(this.buttonClue_Click);
            // 
            // labelCacheDescription
            // 
            this.labelCacheDescription.Location = new System.Drawing.Point(4, 40);
            this.labelCacheDescription.Name = "labelCacheDescription";
            this.labelCacheDescription.Size = new System.Drawing.Size(112, 16);
            this.labelCacheDescription.Text = "Description:";
            // 
            // tabPageCommentWpt
            // 
            this.tabPageCommentWpt.Controls.Add(this.panelNotes);
            this.tabPageCommentWpt.Location = new System.Drawing.Point(0, 0);
            this.tabPageCommentWpt.Name = "tabPageCommentWpt";
            this.tabPageCommentWpt.Size = new System.Drawing.Size(232, 162);
            this.tabPageCommentWpt.Text = "Notes";
            // 
            // panelNotes
            // 
            this.panelNotes.BackColor = System.Drawing.SystemColors.Window;
            this.panelNotes.Controls.Add(this.Comment);
            this.panelNotes.Controls.Add(this.labelWptCmtHeading);
            this.panelNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNotes.Location = new System.Drawing.Point(0, 0);
            this.panelNotes.Name = "panelNotes";
            this.panelNotes.Size = new System.Drawing.Size(232, 162);
            this.panelNotes.TabIndex = 0;
            // 
            // Comment
            // 
            this.Comment.AcceptsReturn = true;
            this.Comment.AcceptsTab = true;
            this.Comment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.Comment.Location = new System.Drawing.Point(3, 24);
            this.Comment.Multiline = true;
            this.Comment.Name = "Comment";
            this.Comment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.Comment.Size = new System.Drawing.Size(221, 135);
            this.Comment.TabIndex = 1;
            this.Comment.LostFocus += new System.EventHandler(this.AnythingTextual_LostFocus);
            this.Comment.GotFocus += new System.EventHandler(this.AnythingTextual_GotFocus);
            //
            // labelWptCmtHeading
            // 
            this.labelWptCmtHeading.Font = new System.Drawing.Font("Times New Roman", 11.25F, ((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline)));
            this.labelWptCmtHeading.Location = new System.Drawing.Point(0, 0);
            this.labelWptCmtHeading.Name = "labelWptCmtHeading";
            this.labelWptCmtHeading.Size = new System.Drawing.Size(232, 20);
            this.labelWptCmtHeading.Text = "Waypoint Notes";
            // 
            // WaypointForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.Controls.Add(this.tabControl1);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "WaypointForm";
            this.Text = "BackCountryNavigator";
            this.Closed += new System.EventHandler(this.WaypointForm_Closed);
            this.Activated += new System.EventHandler(this.WaypointForm_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.WaypointForm_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.WaypointForm_KeyDown);
            this.tabControl1.ResumeLayout(false);
            this.tabPageWayPoint.ResumeLayout(false);
            this.panelWayPoint.ResumeLayout(false);
            this.tabPageGeoCache.ResumeLayout(false);
            this.panelGeoCache.ResumeLayout(false);
            this.tabPageCommentWpt.ResumeLayout(false);
            this.panelNotes.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion
		
      
		private void buttonElevQuery_Click_1(object sender, System.EventArgs e)
		{
			// The proxy is created per click, so the timeout and any connection state do not
			// outlive this handler.
			CaldaTec.BackCountryNavigator.net.usgs.gisdata1.TNM_Elevation_Service elevSvc = new 
				CaldaTec.BackCountryNavigator.net.usgs.gisdata1.TNM_Elevation_Service();

			elevSvc.Timeout = 10000; // wait 10 seconds before giving up!
			try 
			{
				Cursor.Current = Cursors.WaitCursor;
				// Sends the longitude before the latitude, both as decimal-degree strings, and
				// asks for the result in feet. The coordinates come from the position field, not
				// from the text boxes.
				string elevOutput = elevSvc.getElevation(
					Convert.ToString(position.Longitude.DecimalDegrees), 
					Convert.ToString(position.Latitude.DecimalDegrees), "FEET", "-1", "true");
				// The service reply is copied into the box as it comes back; it must still convert
				// to a double when the form closes, or the save is refused.
				GNISElevation.Text = elevOutput;
                labelStatusElevation.Text = "Estimate received from USGS Elevation Web Service";
				Cursor.Current = Cursors.Default;
			} 
			catch (Exception ex)
			{
				// On a timeout or any other failure, the elevation box keeps its previous value
				// and only the status label changes.
				Logger.E(this.GetType(), "Retrieving Elevation", ex);
                labelStatusElevation.Text = "Unable to retrieve elevation at this time";
			} 
			finally
			{
				// Restores the cursor even when the call throws, which the reset inside the try
				// alone would not do.
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Position of the waypoint being constructed or edited.
		/// </summary>
		public Position Position
		{
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Displays the form to edit a particular waypoint existing in a database.
		/// </summary>
		/// <param name="mapDB">Database containing the waypoint.</param>
		/// <param name="WaypointId">ID of the waypoint to edit.</param>
		public void EditPoint(MapDatabase mapDB, Int64 WaypointId)
		{
            // Opens its own connection through the DBConnect singleton. The mapDB argument is not
            // consulted here.
            DBConnect dbcon = DBConnect.Instance;
            using (System.Data.Common.DbConnection conn = dbcon.CreateConnection())
            using (System.Data.Common.DbCommand cmd = conn.CreateCommand())
            {
                // A positional "?" placeholder is used, so the parameter name below does not
                // affect binding.
                cmd.CommandText = "Select * FROM WayPoints WHERE PointID = ?";
                System.Data.Common.DbParameter IdParam = cmd.CreateParameter();
                IdParam.ParameterName = "@PointID";
                IdParam.DbType = System.Data.DbType.Int64;
                IdParam.Value = WaypointId;
                cmd.Parameters.Add(IdParam);
                using (System.Data.Common.DbDataReader reader = cmd.ExecuteReader())
                {
                    // If no row matches, the fields keep whatever they held, but the ID and update
                    // mode below are still set.
                    if (reader.Read())
                    {
                        WaypointName.Text = reader["Name"].ToString();
                        Description.Text = reader["Description"].ToString();
                        // Rebuilds position from the stored doubles so the boxes are refilled in
                        // the shared DegreeFormat rather than showing the raw column values.
                        position = new Position(
                                new Latitude((Double)reader["Latitude"]),
                                new GeoFramework.Longitude((Double)reader["Longitude"]));
                        Latitude.Text = position.Latitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);
                        Longitude.Text = position.Longitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);
                        GNISElevation.Text = reader["Elevation"].ToString();
                        Comment.Text = reader["Comment"].ToString();
                        Object hasGeocacheValue = reader["HasGeocache"];
                        // A NULL or missing HasGeocache column counts as false; any other value is
                        // cast directly to Boolean.
                        Boolean HasGeocache = (hasGeocacheValue == null || hasGeocacheValue == DBNull.Value) ? false : (Boolean)hasGeocacheValue;
                        tabPageGeoCache.Visible = HasGeocache;
                        if (HasGeocache)
                        {
                            // The is-test guards against DBNull, so a NULL in this column yields
                            // false instead of an invalid cast.
                            Boolean IsHtmlLongDescription = reader["IsHtmlLongDescription"] is Boolean && (Boolean)reader["IsHtmlLongDescription"];
                            String LongDescription = reader["LongDescription"].ToString();
                            hint = reader["EncodedHint"].ToString();
                            labelCacheTitle.Text = reader["CacheName"].ToString();
                            // The long description is handed to the browser control as its
                            // document text, whatever the HTML flag says.
                            htmlViewer2.DocumentText = LongDescription;
                        }
                    }
                }
                // Set after the reader is disposed, so the Closing handler will issue an UPDATE
                // keyed on this ID.
                this.wayPointID = WaypointId;
                newWayPoint = false;
            }
		}

		/// <summary>
		/// Displays the form to create a new waypoint.
		/// </summary>
		/// <param name="mapDB">Map database for the new waypoint.</param>
		/// <param name="Lon">Longitude for the new waypoint.</param>
		/// <param name="Lat">Latitude for the new waypoint.</param>
		public void NewPoint(MapDatabase mapDB, double Lon, double Lat)
		{
			// Delegates with elevation 0.0, so the elevation box shows "0".
			NewPoint(mapDB, Lon, Lat, 0.0);
		}
		/// <summary>
		/// Creates a new point at the specified position.
		/// </summary>
		/// <param name="mapDB">The MapDatabase object for this operation.</param>
		/// <param name="Lon">Longitude for waypoint</param>
		/// <param name="Lat">Latitude for waypoint</param>
		/// <param name="elevation">elevation of waypoint</param>
		public void NewPoint(MapDatabase mapDB, double Lon, double Lat, double elevation)
		{
			// Create new position
			position = new Position(new Longitude(Lon), new Latitude(Lat));
			// Set form fields
			WaypointName.Text = "WayPt";
			// Clears any description left by an earlier use of the form. The Comment box is left
			// unchanged.
			Description.Text = "";
			Latitude.Text =  position.Latitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);
			Longitude.Text = position.Longitude.ToString(CaldaTec.BackCountryNavigator.Formatter.DegreeFormat);
			GNISElevation.Text = elevation.ToString();
			// newWayPoint is not touched here, so a fresh form stays in INSERT mode because the
			// field starts as true.
			tabPageGeoCache.Visible = false;
		}

        private void buttonClue_Click(object sender, System.EventArgs e)
        {
            // Shows the hint text exactly as it is stored, with no decoding.
            MessageBox.Show(hint, "Clue Revealed");
        }

		/// <summary>
		/// Saves changes back to the SQL database when form is closed.
		/// </summary>
		private void WaypointForm_Closing(Object sender, CancelEventArgs e)
		{
			// save the form contents to the database just before unloading
			if (!Cancelled)
			{
				// make sure lat and lon are OK
				ValidateLongitudeAndLatitude(this, e);

				// don't allow any change unless the edits are syntactically valid
				if (e.Cancel) { return; }

                // By this point the lat/lon boxes have passed validation and position has been
                // rebuilt from them.
                DBConnect dbcon = DBConnect.Instance;
                using (System.Data.Common.DbConnection conn = dbcon.CreateConnection())
                using (System.Data.Common.DbCommand cmd = conn.CreateCommand())
                {
                    // The placeholder order in both statements is Name, Description, Latitude,
                    // Longitude, Elevation, Comment, followed by PointID for the UPDATE. The
                    // parameters below are added in that same order, so they bind by position.
                    if (newWayPoint)
                    {
                        // if new point, do an INSERT
                        cmd.CommandText = "INSERT INTO WayPoints (Name,Description,Latitude,Longitude,Elevation,Comment,HasGeocache) VALUES(?,?,?,?,?,?,0)";
                    }
                    else
                    {
                        // The UPDATE leaves the geocache columns untouched, while the INSERT above
                        // always stores HasGeocache as 0.
                        cmd.CommandText = "UPDATE WayPoints SET Name=?,Description=?,Latitude=?,Longitude=?,Elevation=?,Comment=? WHERE PointID = ?";
                    }

                    System.Data.Common.DbParameter Param = cmd.CreateParameter();
                    Param.ParameterName = "@Name";
                    Param.DbType = System.Data.DbType.String;
                    Param.Value = WaypointName.Text;
                    cmd.Parameters.Add(Param);

                    Param = cmd.CreateParameter();
                    Param.ParameterName = "@Description";
                    Param.DbType = System.Data.DbType.String;
                    Param.Value = Description.Text;
                    cmd.Parameters.Add(Param);

                    Param = cmd.CreateParameter();
                    Param.ParameterName = "@Latitude";
                    Param.DbType = System.Data.DbType.Double;
                    Param.Value = position.Latitude.DecimalDegrees;
                    cmd.Parameters.Add(Param);

                    Param = cmd.CreateParameter();
                    Param.ParameterName = "@Longitude";
                    Param.DbType = System.Data.DbType.Double;
                    Param.Value = position.Longitude.DecimalDegrees;
                    cmd.Parameters.Add(Param);

                    Param = cmd.CreateParameter();
                    Param.ParameterName = "@Elevation";
                    Param.DbType = System.Data.DbType.Double;
                    // Falls back to 0 when the box is blank. For example, "" fails to convert but
                    // trims to length 0, so 0 is saved; "12a" also fails, has a non-zero length,
                    // and so blocks the close.
                    double elev = 0;
                    try
                    {
                        elev = Convert.ToDouble(GNISElevation.Text);
                    }
                    catch (Exception)
                    {
                        if (GNISElevation.Text.Trim().Length > 0)
                        {
                            GNISElevation.BackColor = System.Drawing.Color.LightSalmon;
                            // Setting e.Cancel keeps the form open with the box highlighted. The
                            // return skips ExecuteNonQuery, and the using blocks still dispose the
                            // command and connection.
                            e.Cancel = true;
                            return;
                        }
                    }
                    Param.Value = elev;
                    cmd.Parameters.Add(Param);

                    Param = cmd.CreateParameter();
                    Param.ParameterName = "@Comment";
                    Param.DbType = System.Data.DbType.String;
                    Param.Value = Comment.Text;
                    cmd.Parameters.Add(Param);

                    if (!newWayPoint)
                    {
                        Param = cmd.CreateParameter();
                        Param.ParameterName = "@PointID";
                        Param.DbType = System.Data.DbType.Int64;
                        Param.Value = this.wayPointID;
                        cmd.Parameters.Add(Param);
                    }

                    // The statement runs only when every check above has passed; nothing is
                    // written when Cancelled is true or when any validation sets e.Cancel.
                    cmd.ExecuteNonQuery();
                }
			}
		}

        /// <summary>
		/// Validates latitude and longitude entered
		/// </summary>
		/// Highlight them in red if they're wrong, or store the results
		/// if valid

		private void ValidateLongitudeAndLatitude(object sender, CancelEventArgs e)
		{
			// Parse latitude
			try
			{
				// Both boxes are checked separately so that each bad one is highlighted in the
				// same pass. A box that now parses is reset to white.
				GeoFramework.Latitude.Parse(Latitude.Text);
				this.Latitude.BackColor = System.Drawing.Color.White;
			}
			catch (Exception)
			{
				this.Latitude.BackColor = System.Drawing.Color.LightSalmon;
				e.Cancel = true;
			}

			// Parse longitude
			try
			{
				GeoFramework.Longitude.Parse(Longitude.Text);
				this.Longitude.BackColor = System.Drawing.Color.White;
			}
			catch (Exception)
			{
				this.Longitude.BackColor = System.Drawing.Color.LightSalmon;
				e.Cancel = true;
			}

			// if we had valid results store position
			if (!e.Cancel)
			{
				// Position is rebuilt from the text only when neither parse failed. Because
				// e.Cancel is shared with the caller, a cancel that was already set on entry also
				// prevents the update.
				position = new Position(new GeoFramework.Longitude(Longitude.Text), new GeoFramework.Latitude(Latitude.Text));
			}
		}

		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		private void AnythingTextual_GotFocus(object sender, System.EventArgs e)
		{
            // Turns the soft input panel on while a text box has focus and off when it loses
            // focus; all five text boxes share this pair of handlers.
            inputPanel1.Enabled = true;
		}

		private void AnythingTextual_LostFocus(object sender, System.EventArgs e)
		{
            inputPanel1.Enabled = false;
		}

        private void WaypointForm_Load(object sender, EventArgs e)
        {
            // Wired to Activated, not Load, so the parent is hidden again on every activation.
            this.m_formParent.Visible = false;
        }

		private void WaypointForm_Closed(object sender, System.EventArgs e)
		{
			// Show our UI
            this.m_formParent.Visible = true;
		}

		private void Latitude_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				GeoFramework.Latitude.Parse(Latitude.Text);
			}
			catch(Exception)
			{
				this.Latitude.BackColor = System.Drawing.Color.LightSalmon;
				e.Cancel = true; 
			}
		}
		
		private void Longitude_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				GeoFramework.Longitude.Parse(Longitude.Text);
			}
			catch(Exception)
			{
				this.Longitude.BackColor = System.Drawing.Color.LightSalmon;
				e.Cancel = true;
			}
		}

		private void WaypointForm_KeyDown(System.Object sender, System.Windows.Forms.KeyEventArgs e)
		{
            switch (e.KeyCode)
            {
                case Keys.F:
                    {
                        break;
                    }
                case Keys.Home:
                    {
                        break;
                    }
                case Keys.End:
                    {
                        break;
                    }
                case Keys.N:
                    {
                        break;
                    }
                case Keys.P:
                    {
                        break;
                    }
            }
		}

		/// <summary>
		/// Checked by the Closing handler to skip the save. The property is public, so a caller can
		/// also set it before closing or read it afterwards.
		/// </summary>
		public bool Cancelled
		{
			get { return cancelled; }
			set { cancelled = value; }
		}

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The flag has to be set before Close, because Close raises Closing synchronously and
            // the save check runs there.
            this.Cancelled = true;
            this.Close();
        }
    }
}
