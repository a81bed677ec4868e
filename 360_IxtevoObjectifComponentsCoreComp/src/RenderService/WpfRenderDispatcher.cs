namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService
{
    using System;
    using System.Threading;
    using System.Windows.Threading;

    using log4net;

    /// <summary>
    /// Ausgelagerter Code aus <see cref="WpfRenderService"/>.
    /// </summary>
    public static class WpfRenderDispatcher
    {
        #region Fields

        /// <summary>
        /// The wait for end invoke lock object.
        /// </summary>
        private static readonly object WaitForEndInvokeLockObject = new object();

        /// <summary>
        /// The begin invoke action.
        /// </summary>
        private static readonly EventWaitHandle BeginInvokeAction = new AutoResetEvent(false);

        /// <summary>
        /// The end invoke action.
        /// </summary>
        private static readonly EventWaitHandle EndInvokeAction = new AutoResetEvent(false);

        /// <summary>
        /// The action lock object.
        /// </summary>
        private static readonly object ActionLockObject = new object();

        /// <summary>
        /// The dispatch lock object.
        /// </summary>
        private static readonly object DispatchLockObject = new object();

        /// <summary>
        /// The start thread lock object.
        /// </summary>
        private static readonly object StartThreadLockObject = new object();

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(WpfRenderDispatcher));

        /// <summary>
        /// The _wpf render thread.
        /// </summary>
        private static Thread _wpfRenderThread;

        /// <summary>
        /// The _thrown exception by action invocation.
        /// </summary>
        private static Exception _thrownExceptionByActionInvocation;

        /// <summary>
        /// The action to invoke.
        /// </summary>
        private static Action _action;

        /// <summary>
        /// The current culture.
        /// </summary>
        private static System.Globalization.CultureInfo _currentCulture;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the current culture. Is set into the render thread.
        /// </summary>
        public static System.Globalization.CultureInfo CurrentCulture
        {
            get
            {
                // Before the render thread exists, the stored value is returned; afterwards the
                // thread's own culture is the source of truth.
                return _wpfRenderThread == null ? _currentCulture : _wpfRenderThread.CurrentCulture;
            }

            set
            {
                // Kept even when the thread already exists, so a thread started later still picks
                // up the same culture.
                _currentCulture = value;

                if (_wpfRenderThread != null)
                {
                    _wpfRenderThread.CurrentCulture = value;
                    _wpfRenderThread.CurrentUICulture = value;
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The start wpf render thread.
        /// </summary>
        public static void ForceInitialize()
        {
            StartWpfRenderThread();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The start wpf render thread.
        /// </summary>
        private static void StartWpfRenderThread()
        {
            lock (StartThreadLockObject)
            {
                // The render thread is created only once; a second call leaves the running thread and
                // its culture untouched.
                if (_wpfRenderThread != null)
                {
                    return;
                }

                _wpfRenderThread = new Thread(Run);
                // WPF objects need a single-threaded apartment, so the apartment state has to be set
                // before Start.
                _wpfRenderThread.SetApartmentState(ApartmentState.STA);
                _wpfRenderThread.Name = "WPFRenderThread";
                // As a background thread it never keeps the process alive at shutdown.
                _wpfRenderThread.IsBackground = true;

                // Culture is copied onto the thread before Start, so the first action already formats
                // with it.
                if (_currentCulture != null)
                {
                    _wpfRenderThread.CurrentCulture = _currentCulture;
                    _wpfRenderThread.CurrentUICulture = _currentCulture;
                }

                // Geht der WpfRenderThread gerade beendet oder wird der WpfRenderService beendet?
                if (Thread.CurrentThread.ThreadState == ThreadState.AbortRequested || Thread.CurrentThread.ThreadState == ThreadState.Aborted)
                {
                    // The thread object stays assigned but is never started, so Dispatch then sees
                    // IsAlive false and throws instead of waiting forever.
                    return;
                }

                _wpfRenderThread.Start();
            }
        }

        /// <summary>
        /// The run.
        /// </summary>
        private static void Run()
        {
            try
            {
                // Diese While-Loop wird quasi bis zum Anwendungsende in diesem Thread bleiben.
                while (_wpfRenderThread.IsAlive)
                {
                    // Blocks until Dispatch signals; the auto-reset event lets one wait through
                    // for each Set.
                    BeginInvokeAction.WaitOne();

                    lock (ActionLockObject)
                    {
                        try
                        {
                            // Cleared per run so a failure from an earlier action is not reported
                            // for this one.
                            _thrownExceptionByActionInvocation = null;

                            if (_action != null)
                            {
                                _action.Invoke();
                                var dispatcher = System.Windows.Threading.Dispatcher.FromThread(_wpfRenderThread);
                                if (dispatcher != null)
                                {
                                    // A Background-priority no-op is queued behind all pending
                                    // dispatcher work, so layout and render work queued by the
                                    // action finish before the caller is released.
                                    dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Background);
                                }

                                // Cleared only on success; after an exception the same action
                                // stays stored until Dispatch overwrites it.
                                _action = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex.Message, ex);
                            _thrownExceptionByActionInvocation = ex;
                        }
                        finally
                        {
                            // Signalled in every case, including failure, so the waiting caller in
                            // Dispatch is always released.
                            EndInvokeAction.Set();
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Beim Terminieren des Servers wird der Thread hart abgebrochen.
            }
        }

        /// <summary>
        /// Invokes the given action by <see cref="WpfRenderService"/>
        /// </summary>
        /// <param name="action">The action to invoke.</param>
        /// <exception cref="Exception">Thrown is then exception that was thrown by action.</exception>
        public static void Dispatch(Action action)
        {
            lock (StartThreadLockObject)
            {
                if (_wpfRenderThread == null)
                {
                    StartWpfRenderThread();
                }

                // Covers both a thread that never started and one that has ended; either would leave
                // the caller waiting on EndInvokeAction forever.
                if (_wpfRenderThread == null || _wpfRenderThread.IsAlive == false)
                {
                    throw new Exception("WPFRenderThread is not running.");
                }
            }

            // Called from the render thread itself: run the action directly, as waiting here
            // would block the only thread that can signal completion.
            if (Thread.CurrentThread == _wpfRenderThread)
            {
                if (action != null)
                {
                    action.Invoke();
                }

                return;
            }

            // Only one caller at a time may hand over an action and wait, since action, exception
            // and both events are shared static state.
            lock (DispatchLockObject)
            {
                lock (ActionLockObject)
                {
                    // Stored under the same lock the render thread holds while running, so an
                    // action is never replaced while it executes.
                    _action = action;
                }

                BeginInvokeAction.Set();

                // Workaround: Das Problem taucht auf wenn der Dispatch innerhalb einer Transaction aufgerufen wird.
                // Es kann zu einem Lock kommen. Der Hack ist, einmal den Thread schlafen zu legen, dann wird der
                // Thread wieder lebendig und super schnell!
                Thread.Sleep(0);

                lock (WaitForEndInvokeLockObject)
                {
                    // Waits without a timeout; an action that never returns blocks this caller and
                    // every later Dispatch.
                    EndInvokeAction.WaitOne();
                }

                lock (DispatchLockObject)
                {
                    if (_thrownExceptionByActionInvocation != null)
                    {
                        // The action's exception is rethrown on the calling thread, so callers see
                        // render failures as their own.
                        throw _thrownExceptionByActionInvocation;
                    }
                }
            }
        }

        #endregion
    }
}
