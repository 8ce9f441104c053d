/*
 * Runs a map-tile download in the background for the stored position list and shows per-layer
 * progress. The Start/Stop button either builds a fresh TileDownloader from the check boxes,
 * detail slider and Surround flag and starts the worker, or asks to cancel a running one. DoWork
 * gives the downloader a database connection and the worker itself. ProgressChanged expects
 * DownloadProgressData reports to drive one bar and label per layer. RunWorkerCompleted reports
 * the outcome and resets the button.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.ComponentModel;
using CaldaTec.BackCountryNavigator.Terraserver;
using CaldaTec.BackCountryNavigator.DB;
using TerraScale = CaldaTec.BackCountryNavigator.Terraserver.Scale;

namespace CaldaTec.BackCountryNavigator.Download
{
    public partial class DownloadControl : UserControl
    {
        /// <summary>
        /// A new instance is made on every start and configured on the UI thread, then used from
        /// DoWork on the worker thread.
        /// </summary>
        private TileDownloader downloader;
        private BackgroundWorker backgroundWorker1;

        private List<GeoFramework.Position> pList;

        private Boolean surround;

        public DownloadControl()
        {
            InitializeComponent();
            // Progress reporting and cancellation are enabled because the downloader receives this
            // worker and the handlers below depend on both.
            backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker1.DoWork += new DoWorkEventHandler(backgroundWorker1_DoWork);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker1_RunWorkerCompleted);
            backgroundWorker1.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker1_ProgressChanged);

        }

        public bool IsBusy
        {
            get { return backgroundWorker1.IsBusy; }
        }

        public List<GeoFramework.Position> PositionList
        {
            get { return pList; }
            set { pList = value; }
        }

        public Boolean Surround
        {
            get { return surround; }
            set { surround = value; }
        }

        private void buttonStartStop_Click(object sender, EventArgs e)
        {
            if (!backgroundWorker1.IsBusy)
            {
                downloader = new TileDownloader();
                downloader.Aero = checkBoxAerial.Checked;
                downloader.Topo = checkBoxTopo.Checked;
                downloader.Urban = checkBoxUrban.Checked;
                // Slider positions 1 to 5 pick finer minimum scales, from 64m to 250mm, matching
                // the labels under the slider; the default value 3 gives 4m. The default branch
                // also falls back to 4m.
                switch (trackBarDetail.Value)
                {
                    case 1:
                        downloader.Minscale = TerraScale.Scale64m;
                        break;
                    case 2:
                        downloader.Minscale = TerraScale.Scale16m;
                        break;
                    case 3:
                        downloader.Minscale = TerraScale.Scale4m;
                        break;
                    case 4:
                        downloader.Minscale = TerraScale.Scale1m;
                        break;
                    case 5:
                        downloader.Minscale = TerraScale.Scale250mm;
                        break;
                    default:
                        downloader.Minscale = TerraScale.Scale4m;
                        break;
                }
                // Copied at start, so changing Surround during a download does not affect it.
                downloader.Surround = surround;

                buttonStartStop.Text = "Stop";
                backgroundWorker1.RunWorkerAsync();
            }
            else
            {
                DialogResult ans = MessageBox.Show("Cancel Download?", "Cancel", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (ans.Equals(DialogResult.Yes))
                {
                    // CancelAsync only sets CancellationPending; the download stops when the
                    // downloader notices it. The button reads Start at once even though the worker
                    // may still be busy, so another click shows this dialog again.
                    backgroundWorker1.CancelAsync();
                    buttonStartStop.Text = "Start";
                }
            }
        }

        void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Every progress report must carry DownloadProgressData or this cast throws. Maximum
            // is set before Value so the value stays within range; for example 40 of 120 tiles
            // gives a 40/120 bar and "40/120 tiles".
            DownloadProgressData pd = (DownloadProgressData)e.UserState;
            switch (pd.downloadType)
            {
                case MapDownLoadType.Aerial:
                    this.progressBarAerial.Maximum = (int)pd.totaltiles;
                    this.progressBarAerial.Value = (int)pd.tilesdone;
                    this.labelAerialTiles.Text = String.Format("{0}/{1} tiles",pd.tilesdone,pd.totaltiles);
                    break;
                case MapDownLoadType.Topo:
                    this.progressBarTopo.Maximum = (int)pd.totaltiles;
                    this.progressBarTopo.Value = (int)pd.tilesdone;
                    this.labelTopoTiles.Text = String.Format("{0}/{1} tiles", pd.tilesdone, pd.totaltiles);
                    break;
                case MapDownLoadType.Urban:
                    this.progressBarUrban.Maximum = (int)pd.totaltiles;
                    this.progressBarUrban.Value = (int)pd.tilesdone;
                    this.labelUrbanTiles.Text = String.Format("{0}/{1} tiles", pd.tilesdone, pd.totaltiles);
                    break;
            }
        }

        void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                MessageBox.Show("Download Cancelled.", "Cancelled");
            }
            else if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Exception");
            }
            else
            {
                MessageBox.Show("Download Completed");
            }
            // Reset on every outcome, including a stop the user declined to confirm.
            buttonStartStop.Text = "Start";
        }

        void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // The connection is made on the worker thread and disposed whether Download returns or
            // throws.
            using(DbConnection dc = DBConnect.Instance.CreateConnection())
            {
                downloader.DataConnection = dc;
                downloader.Download(pList, backgroundWorker1);
            }
            // Marks the run cancelled whenever a stop was requested, even if Download returned
            // normally, so the completion handler shows the cancelled message.
            e.Cancel = backgroundWorker1.CancellationPending;
        }
    }
}
