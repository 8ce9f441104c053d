namespace CaldaTec.BackCountryNavigator.Download
{
    partial class DownloadControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.trackBarDetail = new System.Windows.Forms.TrackBar();
            this.checkBoxTopo = new System.Windows.Forms.CheckBox();
            this.buttonStartStop = new System.Windows.Forms.Button();
            this.progressBarTopo = new System.Windows.Forms.ProgressBar();
            this.labelTopoTiles = new System.Windows.Forms.Label();
            this.labelAerialTiles = new System.Windows.Forms.Label();
            this.progressBarAerial = new System.Windows.Forms.ProgressBar();
            this.checkBoxAerial = new System.Windows.Forms.CheckBox();
            this.labelUrbanTiles = new System.Windows.Forms.Label();
            this.progressBarUrban = new System.Windows.Forms.ProgressBar();
            this.checkBoxUrban = new System.Windows.Forms.CheckBox();
            this.labelDetail = new System.Windows.Forms.Label();
            this.label64 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // trackBarDetail
            // 
            this.trackBarDetail.Location = new System.Drawing.Point(3, 44);
            this.trackBarDetail.Maximum = 5;
            this.trackBarDetail.Minimum = 1;
            this.trackBarDetail.Name = "trackBarDetail";
            this.trackBarDetail.Size = new System.Drawing.Size(194, 31);
            this.trackBarDetail.TabIndex = 0;
            this.trackBarDetail.Value = 3;
            // 
            // checkBoxTopo
            // 
            this.checkBoxTopo.Checked = true;
            this.checkBoxTopo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTopo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkBoxTopo.Location = new System.Drawing.Point(3, 102);
            this.checkBoxTopo.Name = "checkBoxTopo";
            this.checkBoxTopo.Size = new System.Drawing.Size(77, 15);
            this.checkBoxTopo.TabIndex = 1;
            this.checkBoxTopo.Text = "Topo";
            // 
            // buttonStartStop
            // 
            this.buttonStartStop.Location = new System.Drawing.Point(36, 0);
            this.buttonStartStop.Name = "buttonStartStop";
            this.buttonStartStop.Size = new System.Drawing.Size(122, 23);
            this.buttonStartStop.TabIndex = 2;
            this.buttonStartStop.Text = "Start";
            this.buttonStartStop.Click += new System.EventHandler(this.buttonStartStop_Click);
            // 
            // progressBarTopo
            // 
            this.progressBarTopo.Location = new System.Drawing.Point(3, 119);
            this.progressBarTopo.Name = "progressBarTopo";
            this.progressBarTopo.Size = new System.Drawing.Size(194, 12);
            // 
            // labelTopoTiles
            // 
            this.labelTopoTiles.Location = new System.Drawing.Point(86, 102);
            this.labelTopoTiles.Name = "labelTopoTiles";
            this.labelTopoTiles.Size = new System.Drawing.Size(111, 18);
            this.labelTopoTiles.Text = "[] tiles";
            // 
            // labelAerialTiles
            // 
            this.labelAerialTiles.Location = new System.Drawing.Point(86, 130);
            this.labelAerialTiles.Name = "labelAerialTiles";
            this.labelAerialTiles.Size = new System.Drawing.Size(111, 18);
            this.labelAerialTiles.Text = "[] tiles";
            // 
            // progressBarAerial
            // 
            this.progressBarAerial.Location = new System.Drawing.Point(3, 149);
            this.progressBarAerial.Name = "progressBarAerial";
            this.progressBarAerial.Size = new System.Drawing.Size(194, 12);
            // 
            // checkBoxAerial
            // 
            this.checkBoxAerial.Checked = true;
            this.checkBoxAerial.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxAerial.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkBoxAerial.Location = new System.Drawing.Point(3, 130);
            this.checkBoxAerial.Name = "checkBoxAerial";
            this.checkBoxAerial.Size = new System.Drawing.Size(77, 15);
            this.checkBoxAerial.TabIndex = 6;
            this.checkBoxAerial.Text = "Aerial";
            // 
            // labelUrbanTiles
            // 
            this.labelUrbanTiles.Location = new System.Drawing.Point(86, 164);
            this.labelUrbanTiles.Name = "labelUrbanTiles";
            this.labelUrbanTiles.Size = new System.Drawing.Size(111, 18);
            this.labelUrbanTiles.Text = "[] tiles";
            // 
            // progressBarUrban
            // 
            this.progressBarUrban.Location = new System.Drawing.Point(3, 183);
            this.progressBarUrban.Name = "progressBarUrban";
            this.progressBarUrban.Size = new System.Drawing.Size(194, 12);
            // 
            // checkBoxUrban
            // 
            this.checkBoxUrban.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.checkBoxUrban.Location = new System.Drawing.Point(3, 164);
            this.checkBoxUrban.Name = "checkBoxUrban";
            this.checkBoxUrban.Size = new System.Drawing.Size(77, 15);
            this.checkBoxUrban.TabIndex = 11;
            this.checkBoxUrban.Text = "Urban";
            // 
            // labelDetail
            // 
            this.labelDetail.Location = new System.Drawing.Point(10, 27);
            this.labelDetail.Name = "labelDetail";
            this.labelDetail.Size = new System.Drawing.Size(116, 17);
            this.labelDetail.Text = "Detail level:";
            // 
            // label64
            // 
            this.label64.Location = new System.Drawing.Point(10, 75);
            this.label64.Name = "label64";
            this.label64.Size = new System.Drawing.Size(32, 24);
            this.label64.Text = "64m";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(48, 75);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(32, 24);
            this.label16.Text = "16m";
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label4.Location = new System.Drawing.Point(94, 75);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 24);
            this.label4.Text = "4m";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(134, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 24);
            this.label1.Text = "1m";
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(171, 75);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(29, 24);
            this.label25.Text = "1/4";
            // 
            // DownloadControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.LightGreen;
            this.Controls.Add(this.label25);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.label64);
            this.Controls.Add(this.labelDetail);
            this.Controls.Add(this.labelUrbanTiles);
            this.Controls.Add(this.progressBarUrban);
            this.Controls.Add(this.checkBoxUrban);
            this.Controls.Add(this.labelAerialTiles);
            this.Controls.Add(this.progressBarAerial);
            this.Controls.Add(this.checkBoxAerial);
            this.Controls.Add(this.labelTopoTiles);
            this.Controls.Add(this.progressBarTopo);
            this.Controls.Add(this.buttonStartStop);
            this.Controls.Add(this.checkBoxTopo);
            this.Controls.Add(this.trackBarDetail);
            this.Name = "DownloadControl";
            this.Size = new System.Drawing.Size(200, 200);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TrackBar trackBarDetail;
        private System.Windows.Forms.CheckBox checkBoxTopo;
        private System.Windows.Forms.Button buttonStartStop;
        private System.Windows.Forms.ProgressBar progressBarTopo;
        private System.Windows.Forms.Label labelTopoTiles;
        private System.Windows.Forms.Label labelAerialTiles;
        private System.Windows.Forms.ProgressBar progressBarAerial;
        private System.Windows.Forms.CheckBox checkBoxAerial;
        private System.Windows.Forms.Label labelUrbanTiles;
        private System.Windows.Forms.ProgressBar progressBarUrban;
        private System.Windows.Forms.CheckBox checkBoxUrban;
        private System.Windows.Forms.Label labelDetail;
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label25;
    }
}
