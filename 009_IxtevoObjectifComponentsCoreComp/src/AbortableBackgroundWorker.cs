/*
 * A BackgroundWorker whose Abort call aborts the thread now running the DoWork handlers. OnDoWork
 * records that thread before it calls them.
 */
using System.ComponentModel;
using System.Threading;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    internal class AbortableBackgroundWorker : BackgroundWorker
    {
        private Thread workerThread;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            this.workerThread = Thread.CurrentThread;
            try
            {
                base.OnDoWork(e);
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true;
                // ResetAbort stops the abort from spreading further, so the run ends as cancelled
                // instead of with the exception.
                Thread.ResetAbort();
            }
        }

        public void Abort()
        {
            if (this.workerThread != null)
            {
                this.workerThread.Abort();
                this.workerThread = null;
            }
        }
    }
}
