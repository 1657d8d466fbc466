using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using MindMapDesigner.Adorners;

namespace MindMapDesigner
{
    /// <summary>
    /// Waits on a BackgroundWorker until a given time, then asks the adorner to redraw; the
    /// adorner's own rendering decides how a due reminder looks.
    /// </summary>
    class ReminderService
    {
        BackgroundWorker bw;
        DateTime date;
        private ReminderAdorner adorner;
        private bool stop = false;


        public ReminderService(ReminderAdorner adorner)
        {

            this.adorner = adorner;

            bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
            bw.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);


            bw.WorkerReportsProgress = false;
            bw.WorkerSupportsCancellation = true;
        }

        public void Set(DateTime date)
        {
            stop = false;
            this.date = date;
            // RunWorkerAsync throws if the worker is still busy, so Set must not be called again
            // before the previous wait has completed.
            bw.RunWorkerAsync();
        }

        public void Stop()
        {
            stop = true;
            // Sleep cannot be interrupted by CancelAsync; the flag only takes effect once the
            // sleep ends.
            bw.CancelAsync();
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {

            // A time already in the past skips the sleep, so completion, and the redraw, follow at
            // once. Sleep takes at most about 24 days, so a later date is waited for a day at a time.
            TimeSpan left;
            while ((left = date - DateTime.Now) > TimeSpan.Zero)
            {
                System.Threading.Thread.Sleep(left < TimeSpan.FromDays(1) ? left : TimeSpan.FromDays(1));
                if(stop) return;
               
            }
        }

        void bw_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // RunWorkerCompleted is raised on the thread that started the worker, so touching the
            // adorner here is allowed when Set was called from the UI thread.
            adorner.InvalidateVisual();
        }
    }
}
