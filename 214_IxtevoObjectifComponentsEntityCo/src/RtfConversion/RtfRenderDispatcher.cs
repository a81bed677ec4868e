/*
 * Runs actions on one lazily started STA background thread and makes callers wait for each result.
 * Dispatch puts the action in a shared static slot and signals the worker with one AutoResetEvent.
 * It then blocks on a second event until the worker finishes, and rethrows any exception from the
 * action on the caller's thread. RtfConverter uses this to run its FlowDocument conversion.
 */
using System;
using System.Threading;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion {
    public static class RtfRenderDispatcher {
        private static readonly object WaitForEndInvokeLockObject = new object();
        private static readonly EventWaitHandle BeginInvokeAction = new AutoResetEvent(false);
        private static readonly EventWaitHandle EndInvokeAction = new AutoResetEvent(false);
        private static readonly object ActionLockObject = new object();
        private static readonly object DispatchLockObject = new object();
        private static readonly object StartThreadLockObject = new object();

        private static Thread RtfRenderThread;
        private static Exception _thrownExceptionByActionInvocation;
        private static Action _action;

        /// <summary>
        /// Creates thread for WPF Rendering of RTF text.
        /// </summary>
        private static void StartWpfRenderThread() {
            // The lock and null check ensure that only one worker thread is ever created.
            lock (StartThreadLockObject) {
                if (RtfRenderThread != null) {
                    return;
                }

                RtfRenderThread = new Thread(Run);
                RtfRenderThread.SetApartmentState(ApartmentState.STA);
                RtfRenderThread.Name = "RtfRenderThread";
                RtfRenderThread.IsBackground = true;
            
                // If the calling thread is being aborted, the thread object is created but not
                // started. Dispatch then finds it not alive and throws.
                if (Thread.CurrentThread.ThreadState == ThreadState.AbortRequested 
                    || Thread.CurrentThread.ThreadState == ThreadState.Aborted) {
                    return;
                }
                RtfRenderThread.Start();
            }
        }

        public static void ForceInitialize() {
            StartWpfRenderThread();
        }

        private static void Run() {
            try {
                while (RtfRenderThread.IsAlive) {
                    // Each Begin signal runs at most one pending action and clears it. Any
                    // exception it throws is stored, and End is always signalled so the waiting
                    // caller is released.
                    BeginInvokeAction.WaitOne();
                    lock (ActionLockObject) {
                        try {
                            _thrownExceptionByActionInvocation = null;
                            if (_action != null) {
                                _action();
                                _action = null;
                            }
                        } catch (Exception e) {
                            _thrownExceptionByActionInvocation = e;
                        } finally {
                            EndInvokeAction.Set();
                        }
                    }
                }
            } catch (ThreadAbortException) {
                return;
            }
        }

        public static void Dispatch(Action action) {
            lock (StartThreadLockObject) {
                if (RtfRenderThread == null)
                    StartWpfRenderThread();
                if (RtfRenderThread == null || !RtfRenderThread.IsAlive) {
                    throw new Exception("RtfRenderThread is not running.");
                }
            }
            // Serializes callers, because the action and the exception are single shared slots and
            // only one dispatch may be in flight at a time.
            lock (DispatchLockObject) {
                lock (ActionLockObject) {
                    _action = action;
                }
                BeginInvokeAction.Set();
                Thread.Sleep(0);
                lock (WaitForEndInvokeLockObject) {
                    EndInvokeAction.WaitOne();
                }

                lock (DispatchLockObject) {
                    if (_thrownExceptionByActionInvocation != null) {
                        // Surfaces the worker's failure to the dispatching caller.
                        throw _thrownExceptionByActionInvocation;
                    }
                }
            }
        }
    }
}
