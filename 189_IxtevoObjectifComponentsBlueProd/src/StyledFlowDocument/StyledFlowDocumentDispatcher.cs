/*
 * All state is static: one worker thread, a pending action and a captured exception, passed
 * between caller and worker through two auto-reset events. Dispatch stores the action under
 * ActionLockObject, signals BeginInvokeAction and waits on EndInvokeAction, which the worker sets
 * after each run. DispatchLockObject keeps a second caller from overwriting the action while one
 * is in flight. The worker is started lazily by the first Dispatch or by ForceInitialize.
 */
using System;
using System.Threading;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    /// <summary>
    /// StyledFlowDocumentDispatcher performs the actual WPF-Document manipulation / creation on
    /// its own dedicated background STA-thread, independent of the calling thread.
    /// Actions are dispatched one at a time; the caller blocks until the action has completed
    /// and an exception thrown by the action is rethrown to the caller.
    /// </summary>
    public static class StyledFlowDocumentDispatcher
    {
        private static readonly object WaitForEndInvokeLockObject = new object();

        /// <summary>
        /// Auto-reset, so each Set releases exactly one waiting thread and then resets; one Begin
        /// signal yields one action run and one End signal.
        /// </summary>
        private static readonly EventWaitHandle BeginInvokeAction = new AutoResetEvent(false);
        private static readonly EventWaitHandle EndInvokeAction = new AutoResetEvent(false);
        private static readonly object ActionLockObject = new object();        
        private static readonly object DispatchLockObject = new object();
        private static readonly object StartThreadLockObject = new object();

        private static Thread StyledFlowDocumentThread = null;

        /// <summary>
        /// The exception thrown by the dispatched action within the dispatcher thread.
        /// Per default exceptions that are thrown inside the dispatcher thread
        /// wouldn't propagate to the caller, so this field is checked for
        /// a thrown exception after the action has been processed.
        /// </summary>
        private static Exception _thrownExceptionByActionInvocation;

        /// <summary>
        /// The action delegate to perform within the dispatcher thread.
        /// </summary>
        private static Action _action;

        #region private methods

        /// <summary>
        /// Starts up the wpf render thread to do off-thread wpf related stuff if the wpf render thread is not already running.
        /// </summary>
        private static void StartWpfRenderThread()
        {
            lock (StartThreadLockObject)
            {
                // Idempotent: once a thread object exists, later calls return without starting
                // another.
                if (StyledFlowDocumentThread != null)
                {
                    return;
                }
                StyledFlowDocumentThread = new Thread(Run);
                // WPF objects require a single-threaded apartment, and IsBackground lets the
                // process exit without stopping this thread.
                StyledFlowDocumentThread.SetApartmentState(ApartmentState.STA);
                StyledFlowDocumentThread.Name = "StyledFlowDocumentDispatcher";
                StyledFlowDocumentThread.IsBackground = true;
                // If the calling thread is being aborted, the thread object is kept but never
                // started, and Dispatch then finds it not alive and throws.
                if (Thread.CurrentThread.ThreadState == ThreadState.AbortRequested ||
                    Thread.CurrentThread.ThreadState == ThreadState.Aborted)
                {
                    return;
                }
                StyledFlowDocumentThread.Start();
            }
        }

        public static void ForceInitialize()
        {
            StartWpfRenderThread();
        }

        private static void Run()
        {
            try
            {
                // The worker checks this condition on itself and it stays true, so the loop ends
                // only when the thread is aborted.
                while (StyledFlowDocumentThread.IsAlive)
                {
                    BeginInvokeAction.WaitOne();
                    lock (ActionLockObject)
                    {
                        try
                        {
                            // Cleared before each run so that a previous failure is not reported
                            // for a later, successful action.
                            _thrownExceptionByActionInvocation = null;
                            if (_action != null)
                            {
                                _action.Invoke();
                                _action = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            _thrownExceptionByActionInvocation = ex;
                        }
                        finally
                        {
                            // Set in finally so the waiting caller is released even when the
                            // action throws.
                            EndInvokeAction.Set();
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {                
            }
        }

        /// <summary>
        /// Dispatches an action delegate to the secondary running StyledFlowDocument-Thread.
        /// </summary>
        /// <exception cref="Exception">StyledFlowDocumentDispatcher is not running.</exception>
        internal static void Dispatch(Action action)
        {
            // StartWpfRenderThread takes the same lock again; Monitor locks are reentrant, so this
            // does not deadlock.
            lock (StartThreadLockObject)
            {
                if (StyledFlowDocumentThread == null)
                {
                    StartWpfRenderThread();
                }
                if (StyledFlowDocumentThread == null || !StyledFlowDocumentThread.IsAlive)
                {
                    throw new Exception("StyledFlowDocumentDispatcher is not running.");
                }
            }

            lock (DispatchLockObject)
            {
                lock (ActionLockObject)
                {
                    _action = action;
                }
                BeginInvokeAction.Set();
                Thread.Sleep(0);

                lock (WaitForEndInvokeLockObject)
                {
                    EndInvokeAction.WaitOne();
                }

                lock (DispatchLockObject)
                {
                    if (_thrownExceptionByActionInvocation != null)
                    {
                        // Rethrows the captured exception on the calling thread, so the caller
                        // sees the action's failure as if the action had run locally.
                        throw _thrownExceptionByActionInvocation;
                    }
                }
            }
        }

        #endregion
    }
}
