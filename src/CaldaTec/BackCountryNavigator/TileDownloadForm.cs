namespace CaldaTec.BackCountryNavigator
{
    public class TileDownloadForm : System.Windows.Forms.Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        public global::CaldaTec.BackCountryNavigator.Download.DownloadControl downloadControl1;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Control m_formParent;

        public TileDownloadForm(System.Windows.Forms.Control parent)
        {
            this.InitializeComponent();
            m_formParent = parent;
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
            this.downloadControl1 = new BackCountryNavigator.Download.DownloadControl();
            this.labelTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // downloadControl1
            // 
            this.downloadControl1.Location = new System.Drawing.Point(0, 20);
            this.downloadControl1.Name = "downloadControl1";
            this.downloadControl1.Size = new System.Drawing.Size(200, 200);
            this.downloadControl1.TabIndex = 0;
            // 
            // labelTitle
            // 
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            this.labelTitle.Location = new System.Drawing.Point(0, 0);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 19);
            this.labelTitle.Text = "Download Region";
            // 
            // TileDownloadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.downloadControl1);
            this.Menu = this.mainMenu1;
            this.Name = "TileDownloadForm";
            this.Text = "BackCountryNavigator";
            this.Closed += new System.EventHandler(this.TileDownloadForm_Closed);
            this.Activated += new System.EventHandler(this.TileDownloadForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TileDownloadForm_Closing);
            this.ResumeLayout(false);

        }

       #endregion

        private void TileDownloadForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.downloadControl1.IsBusy)
                e.Cancel = true;
        }

        private void TileDownloadForm_Activated(object sender, System.EventArgs e)
        {
            m_formParent.Visible = false;
        }

        private void TileDownloadForm_Closed(object sender, System.EventArgs e)
        {
            m_formParent.Visible = true;
        }
    }
}
