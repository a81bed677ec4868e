/*
 * Queues mail requests in memory and hands them to a background worker for sending. The static
 * constructor creates the single instance only when the current endpoint has a mail server
 * configured; without one, SendMessage drops every request. A watchdog thread scans the queue
 * about once a second. It picks requests that never failed, or whose last failure is at least five
 * minutes old, and starts an idle worker on them. When a worker finishes with a request as its
 * result, the completion handler puts that request back on the queue for a later attempt.
 */
using System;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.ServiceComponent;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    public class NotificationService
    {
        /// <summary>
        /// The number of minutes a failed request waits before the watchdog offers it again.
        /// </summary>
        private const Double WAIT_REQUESTFAILED = 5;
        private readonly ConcurrentQueue<MailRequest> _requests;
        private readonly ConcurrentQueue<NotificationWorker> _workers;
        private BackgroundWorker _requestWatchdog;

        private static readonly NotificationService _instance;

        static NotificationService()
        {
            if (String.IsNullOrEmpty(ServerExtensions.CurrentEndpoint.MailServer))
            {
                return;
            }
            if (_instance == null)
            {
                _instance = new NotificationService();
            }
        }

        private NotificationService()
        {
            if (_workers != null)
            {
                foreach (var worker in _workers)
                {
                    try
                    {
                        worker.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            _requests = new ConcurrentQueue<MailRequest>();
            _workers = new ConcurrentQueue<NotificationWorker>();
            // Only one worker is ever created, so at most one mail is in flight at a time.
            CreateWorker();
            CreateRequestWatchdog();
        }

        private void CreateRequestWatchdog()
        {
            if (_requestWatchdog != null)
            {
                if (_requestWatchdog.IsBusy != true)
                {
                    _requestWatchdog.RunWorkerAsync();
                }
            }
            else
            {
                _requestWatchdog = new BackgroundWorker();
                _requestWatchdog.DoWork += WatchRequests;
                _requestWatchdog.RunWorkerAsync();
            }
        }

        private void WatchRequests(object sender, DoWorkEventArgs e)
        {
            if (!(sender is BackgroundWorker watcher))
            {
                return;
            }

            while (!watcher.CancellationPending)
            {
                // Filters a snapshot of the queue. For example, a request that failed three
                // minutes ago is skipped, while one that failed five or more minutes ago is
                // offered.
                _requests.ToList().Where(r => r.FailedDate == DateTime.MinValue || r.FailedDate.AddMinutes(WAIT_REQUESTFAILED).CompareTo(DateTime.Now) <= 0)
                    .ForEach((request => 
                        {
                            // A started worker reports busy, so the later requests in the same
                            // pass find no idle worker and wait for the next pass.
                            var worker = _workers.FirstOrDefault(w => !w.IsBusy);
                            if (worker == null)
                            {
                                return;
                            }
                            MailRequest mailRequest;
                            // Requests ahead of the one that passed the filter are moved to the end
                            // of the queue until that request is taken.
                            while (_requests.TryDequeue(out mailRequest) && !ReferenceEquals(mailRequest, request))
                            {
                                _requests.Enqueue(mailRequest);
                            }
                            worker.RunWorkerAsync(mailRequest);
                        })
                    );

                if (watcher.CancellationPending)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
        }

        private void CreateWorker()
        {
            if (_workers == null)
            {
                return;
            }
            var notificationWorker = new NotificationWorker();
            notificationWorker.RunWorkerCompleted +=
                (sender, args) =>
                {
                    // Result is set only when a send failed and retries remain. Successful or
                    // abandoned requests leave it null and are not re-queued.
                    if (args.Result is MailRequest)
                    {
                        _requests.Enqueue(args.Result as MailRequest);
                    }
                };
            _workers.Enqueue(notificationWorker);
        }

        public static void SendMessage(MailRequest mailRequest)
        {
            EnqueueRequest(mailRequest);
        }

        private static void EnqueueRequest(MailRequest mailRequest)
        {
            // No instance exists when no mail server is configured, so the request is discarded.
            if( _instance == null)
            {
                return;
            }
            _instance._requests.Enqueue(mailRequest);
        }
    }

}
