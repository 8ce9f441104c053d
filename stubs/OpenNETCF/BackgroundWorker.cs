// Replacement of OpenNETCF.ComponentModel (BackgroundWorker, its event args and handlers), written
// from the project's callers. It hands on to System.ComponentModel.BackgroundWorker, which raises
// ProgressChanged and RunWorkerCompleted on the thread that called RunWorkerAsync (the UI thread)
// and puts an exception thrown by DoWork in Error; Cancelled is the Cancel that DoWork set.
using System;

namespace OpenNETCF.ComponentModel
{
    /// <summary>
    /// Each wrapper event relays the inner System.ComponentModel worker's event with this wrapper
    /// as sender. Only Cancel is copied back from the DoWork arguments to the inner worker.
    /// </summary>
    public delegate void DoWorkEventHandler(object sender, DoWorkEventArgs e);
    public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);
    public delegate void RunWorkerCompletedEventHandler(object sender, RunWorkerCompletedEventArgs e);

    public class DoWorkEventArgs : System.ComponentModel.DoWorkEventArgs
    {
        public DoWorkEventArgs(object argument) : base(argument)
        {
        }
    }

    public class ProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        public ProgressChangedEventArgs(int progressPercentage, object userState) : base(progressPercentage, userState)
        {
        }
    }

    public class RunWorkerCompletedEventArgs : System.ComponentModel.RunWorkerCompletedEventArgs
    {
        public RunWorkerCompletedEventArgs(object result, Exception error, bool cancelled) : base(result, error, cancelled)
        {
        }
    }

    public class BackgroundWorker
    {
        private readonly System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();

        public event DoWorkEventHandler DoWork;
        public event ProgressChangedEventHandler ProgressChanged;
        public event RunWorkerCompletedEventHandler RunWorkerCompleted;

        public BackgroundWorker()
        {
            worker.DoWork += delegate(object sender, System.ComponentModel.DoWorkEventArgs e)
            {
                DoWorkEventArgs args = new DoWorkEventArgs(e.Argument);
                if (DoWork != null)
                {
                    DoWork(this, args);
                }
                e.Cancel = args.Cancel;
            };
            worker.ProgressChanged += delegate(object sender, System.ComponentModel.ProgressChangedEventArgs e)
            {
                if (ProgressChanged != null)
                {
                    ProgressChanged(this, new ProgressChangedEventArgs(e.ProgressPercentage, e.UserState));
                }
            };
            worker.RunWorkerCompleted += delegate(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
            {
                if (RunWorkerCompleted != null)
                {
                    // Result is always null in this stub, so a Result set by DoWork is lost,
                    // unlike OpenNETCF, which hands it on.
                    RunWorkerCompleted(this, new RunWorkerCompletedEventArgs(null, e.Error, e.Cancelled));
                }
            };
        }

        public bool WorkerReportsProgress
        {
            get { return worker.WorkerReportsProgress; }
            set { worker.WorkerReportsProgress = value; }
        }

        public bool WorkerSupportsCancellation
        {
            get { return worker.WorkerSupportsCancellation; }
            set { worker.WorkerSupportsCancellation = value; }
        }

        public bool IsBusy
        {
            get { return worker.IsBusy; }
        }

        public bool CancellationPending
        {
            get { return worker.CancellationPending; }
        }

        public void RunWorkerAsync()
        {
            worker.RunWorkerAsync();
        }

        public void CancelAsync()
        {
            worker.CancelAsync();
        }

        public void ReportProgress(int percentProgress, object userState)
        {
            worker.ReportProgress(percentProgress, userState);
        }
    }
}
