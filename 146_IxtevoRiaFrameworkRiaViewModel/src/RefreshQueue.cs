/*
 * Thread-safe FIFO queue of view models waiting for refresh, each stored with a depth value that
 * is not read here. Enqueue drops a view model when an equal request is already waiting, and
 * Dequeue takes items in batches. A manual-reset event lets a consumer block in WaitOne until
 * items exist. All queue access happens under a lock on the queue itself. The event is set on
 * enqueue and reset when Dequeue empties the queue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    internal struct RefreshQueueItem
    {
        public readonly ViewModel ViewModel;
        public readonly int Depth;

        public RefreshQueueItem(ViewModel viewModel, int depth)
        {
            this.ViewModel = viewModel;
            this.Depth = depth;
        }
    }

    internal class RefreshQueue
    {
        public void Enqueue(ViewModel viewModel, int depth)
        {
            lock (_queue)
            {
                var add = true;
                // A waiting entry counts as a duplicate only if all of these hold: same
                // ViewDataId, same filter set, same query when both use QueryDataService, and the
                // same topmost view model by ViewDataId and InstanceId.
                foreach (var entry in _queue.Where(entry => entry.ViewModel.ViewDataId == viewModel.ViewDataId))
                {
                    // This continue skips every candidate, so FromParent view models are never
                    // treated as duplicates and are always queued.
                    if (viewModel.DataServiceKind == Ixtevo.RiaFramework.RiaViewData.DataServiceKind.FromParent) continue; // Filter nur fuer DSK.Search, bzw. DSK.Query benuetzt

                    // Filters match when the counts agree and each new filter is in the entry's
                    // list, regardless of order. For example, {a, b} matches {b, a}.
                    if (
                        Enumerable.Count(viewModel.Filter) == Enumerable.Count(entry.ViewModel.Filter)
                        && viewModel.Filter.All(f => entry.ViewModel.Filter.Contains(f))
                        )
                    {
                        // The query check applies only when both sides use QueryDataService;
                        // otherwise this condition passes.
                        if (viewModel.DataServiceKind != Ixtevo.RiaFramework.RiaViewData.DataServiceKind.QueryDataService || entry.ViewModel.DataServiceKind != Ixtevo.RiaFramework.RiaViewData.DataServiceKind.QueryDataService
                                || viewModel.IsSameQuery(entry.ViewModel))
                        {
                            if (viewModel.TopMostViewModel.ViewDataId == entry.ViewModel.TopMostViewModel.ViewDataId && viewModel.TopMostViewModel.InstanceId == entry.ViewModel.TopMostViewModel.InstanceId)
                            {
                                add = false;
                                break;
                            }
                        }
                    }
                }
                if (add)
                {
                    this._queue.Enqueue(new RefreshQueueItem(viewModel, depth));
                    // Set after every add so that a thread blocked in WaitOne wakes up.
                    this._hasItemsSignal.Set();
                }
            }
        }

        public void Enqueue(params RefreshQueueItem[] refreshQueueItems)
        {
            lock (_queue)
            {
                foreach (var newItemInQueue in refreshQueueItems)
                {
                    // Unlike the single-item overload, null view models are skipped here.
                    if (newItemInQueue.ViewModel == null) continue; // wenn refreshQueueItem.ViewModel == null -> nichts tun

                    var add = true;
                    // Uses the same duplicate rules as the single-item overload. Items added
                    // earlier in the same call are already in _queue, so they are checked too.
                    foreach (var existingItemInQueue in _queue.Where(entry => entry.ViewModel.ViewDataId == newItemInQueue.ViewModel.ViewDataId))
                    {
                        if (newItemInQueue.ViewModel.DataServiceKind == Ixtevo.RiaFramework.RiaViewData.DataServiceKind.FromParent) continue; // Filter nur fuer DSK.Search, bzw. DSK.Query benuetzt

                        if (
                            Enumerable.Count(newItemInQueue.ViewModel.Filter) == Enumerable.Count(existingItemInQueue.ViewModel.Filter)
                            && newItemInQueue.ViewModel.Filter.All(f => existingItemInQueue.ViewModel.Filter.Contains(f))
                            )
                        {
                            if (newItemInQueue.ViewModel.DataServiceKind != Ixtevo.RiaFramework.RiaViewData.DataServiceKind.QueryDataService ||
                                existingItemInQueue.ViewModel.DataServiceKind != Ixtevo.RiaFramework.RiaViewData.DataServiceKind.QueryDataService
                                || newItemInQueue.ViewModel.IsSameQuery(existingItemInQueue.ViewModel))
                            {
                                if (newItemInQueue.ViewModel.TopMostViewModel.ViewDataId == existingItemInQueue.ViewModel.TopMostViewModel.ViewDataId &&
                                    newItemInQueue.ViewModel.TopMostViewModel.InstanceId == existingItemInQueue.ViewModel.TopMostViewModel.InstanceId)
                                {
                                    add = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (add)
                    {
                        _queue.Enqueue(newItemInQueue);
                    }
                }
                // Signals once after the batch, and only if the queue holds anything, including
                // items queued before this call.
                if (!IsEmpty)
                {
                    _hasItemsSignal.Set();
                }
            }
        }

        public List<RefreshQueueItem> Dequeue(int count)
        {
            var retVal = new List<RefreshQueueItem>();
            lock (_queue)
            {
                // Takes at most count items; a count of zero or less returns an empty list.
                for (int i = 0; i < count && _queue.Count > 0; i++)
                {
                    RefreshQueueItem model = _queue.Dequeue();
                    retVal.Add(model);
                }
                // Reset only when the queue is drained, so after a partial batch waiters can still
                // take the rest.
                if (_queue.Count == 0)
                {
                    _hasItemsSignal.Reset();
                }
            }
            return retVal;
        }

        public bool IsEmpty
        {
            get
            {
                bool retVal = false;
                // Monitor locks are reentrant, so reading IsEmpty while Enqueue already holds the
                // queue lock does not block.
                lock (_queue)
                {
                    retVal = _queue.Count == 0;
                }
                return retVal;
            }
        }

        public int Count
        {
            get
            {
                int count = 0;
                lock (_queue)
                {
                    count = _queue.Count;
                }
                return count;
            }
        }

        public bool WaitOne()
        {
            // A timeout of -1 waits with no limit.
            return this.WaitOne(-1);
        }

        public bool WaitOne(int millisecondsTimeout)
        {
            return _hasItemsSignal.WaitOne(millisecondsTimeout);
        }

        public bool Contains(ViewModel viewModel)
        {
            bool retVal = false;
            lock (_queue)
            {
                retVal = _queue.Any(item => item.ViewModel == viewModel);
            }
            return retVal;
        }

        #region private members

        private Queue<RefreshQueueItem> _queue = new Queue<RefreshQueueItem>();
        /// <summary>
        /// Manual-reset event: it stays signaled until Dequeue empties the queue, so several
        /// WaitOne calls can pass on one signal.
        /// </summary>
        private ManualResetEvent _hasItemsSignal = new ManualResetEvent(false);

        #endregion
    }
}
