/*
 * Implements the view service on WPF. It finds windows and templates for view models in
 * application resources and shows them modeless or modal. It places dialogs beside the element
 * that displays a context view model and wraps message boxes and taskbar progress. Most UI work is
 * sent synchronously to the application dispatcher, and exceptions thrown there are captured and
 * rethrown on the caller's thread. Modal dialogs from ShowDialog add their context entity to
 * DialogContextCache on Loaded and remove it on Closed. The callback overloads call back through
 * ViewModelService.ViewService, not through this instance directly.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using WF = System.Windows.Forms;

namespace Ixtevo.RiaFramework.RiaXamlView
{
    public class ViewService : IViewService
    {
        /// <summary>
        /// Null when there is no Application.Current, so every member that invokes through it needs
        /// a running application.
        /// </summary>
        private static Dispatcher Dispatcher
        {
            get { return Application.Current != null ? Application.Current.Dispatcher : null; }
        }

        /// <summary>
        /// Priority used by the Dispatch and AsyncDispatch overloads that take no priority.
        /// Background ranks below Input, Loaded and Render, so queued work runs after pending
        /// layout and rendering.
        /// </summary>
        private const DispatcherPriority DISPATCHER_PRIORITY = DispatcherPriority.Background;

        #region private

        /// <summary>
        /// Resolves the window for a view model from application resources. The key is
        /// alternativeResourceKey if given, else the view model's runtime type. If that finds
        /// nothing and the key is a string, the string is read first as a type name and, only if no
        /// type matches, as an enum value in "TypeName#Member" form. A missing resource or one that
        /// is not a Window throws, so callers never receive null.
        /// </summary>
        private Window CreateWindow(ViewModel viewModel, object alternativeResourceKey = null)
        {
            if (viewModel == null)
                throw new ArgumentNullException("ViewModel must not be null.");

            var viewModelType = viewModel.GetType();

            // The resource must resolve to a new Window for each call. The found object becomes
            // the dialog and gets this view model as its DataContext.
            var view = Application.Current.TryFindResource(alternativeResourceKey ?? viewModelType);

            // A non-string key that finds nothing falls straight through to the "no view"
            // exception.
            if (view == null && alternativeResourceKey is string)
            {
                var elementType = GetElementType((string)alternativeResourceKey);
                if (elementType != default(Type))
                {
                    view = Application.Current.TryFindResource(elementType);
                }
                else
                {
                    // Exceptions from GetEnumValue, such as an unknown member name, are not caught
                    // here. They reach the caller of CreateWindow.
                    var value = GetEnumValue((string)alternativeResourceKey);
                    if (value != null)
                    {
                        view = Application.Current.TryFindResource(value);
                    }
                }
            }

            if (view == null)
                throw new Exception(string.Format("There is no view for view model type {0}.", viewModelType.Name));

            if (!(view is Window))
                throw new Exception(string.Format("The view for view model type {0} is not a window.",
                    viewModelType.Name));

            var window = (Window)view;
            // DataContext is set before the event manager and state machines are attached, so
            // anything they read from the window already sees the view model.
            window.DataContext = viewModel;
            // A dialog window is a root of its own: the state machines its views list reach the
            // event manager attached to it, as they reach the main window's (a dialog that
            // attaches its own, like 257's conflict browser, keeps it).
            Adapter.EventManager.AttachEventManagerIfNone(window);
            // The machines of a dialog's root (its save on Ctrl+S), unless the window lists its own.
            if (window.ReadLocalValue(Adapter.EventManager.StateMachineCollectionProperty) == DependencyProperty.UnsetValue
                && Application.Current.TryFindResource("DialogWindowStateMachines") is System.Collections.ArrayList stateMachines)
                Adapter.EventManager.SetStateMachineCollection(window, stateMachines);
            return window;
        }

        /// <summary>
        /// Depth-first search of the visual tree for the first element whose effective DataContext
        /// is the searched view model, compared by reference. DataContext is inherited, so the
        /// topmost element carrying the view model wins. If the window itself has it, the window is
        /// returned. A match that is not a FrameworkElement returns null for that branch, and the
        /// search moves on to its next sibling.
        /// </summary>
        private FrameworkElement FindFrameworkElementForViewModel(DependencyObject reference,
            ViewModel searchedViewModel)
        {
            FrameworkElement result = null;
            if (reference.GetValue(FrameworkElement.DataContextProperty) == searchedViewModel)
            {
                result = reference as FrameworkElement;
            }
            else
            {
                var size = VisualTreeHelper.GetChildrenCount(reference);
                for (var i = 0; i < size; i++)
                {
                    var child = VisualTreeHelper.GetChild(reference, i);
                    result = FindFrameworkElementForViewModel(child, searchedViewModel);
                    // The first match in tree order stops the loop, so later siblings are never
                    // visited.
                    if (result != null) break;
                }
            }

            return result;
        }

        #endregion

        #region IViewService implementation

        /// <summary>
        /// Shows the view model's window modeless, owned by the main window, and returns the
        /// Window. It is placed beside the main window's element that displays the same view model,
        /// when such an element is visible.
        /// </summary>
        public object Show(ViewModel viewModel)
        {
            var result = (object)false;
            var showDialogActionException = default(Exception);
            var showDialogAction = new Action(() =>
            {
                try
                {
                    var mainWindow = Application.Current.MainWindow;
                    // The rect is taken before the new window exists, in screen pixels, clipped to
                    // the main window. An empty rect leaves the window at its XAML startup
                    // location.
                    var contextRect = GetContextViewModelRect(mainWindow, viewModel);
                    var dialogWindow = CreateWindow(viewModel);
                    dialogWindow.Owner = Application.Current.MainWindow;
                    if (!contextRect.IsEmpty)
                    {
                        dialogWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                        // Starts the window outside the virtual screen so it never appears at a
                        // default spot. The Loaded handler then moves it to its final place, once
                        // ActualWidth and ActualHeight are known.
                        dialogWindow.Left = SystemParameters.VirtualScreenWidth + 100;
                        dialogWindow.Top = SystemParameters.VirtualScreenHeight + 100;
                        dialogWindow.Loaded += (s, e) => { PlaceDialog(dialogWindow, contextRect); };
                    }

                    // Forces one more render pass after the first frame has been rendered.
                    dialogWindow.ContentRendered += (s, e) => { dialogWindow.InvalidateVisual(); };
                    dialogWindow.Show();
                    result = dialogWindow;
                }
                catch (Exception e)
                {
                    showDialogActionException = e;
                }
            });

            // Runs synchronously on the UI thread. The exception captured in the lambda is
            // rethrown here on the calling thread.
            Dispatcher.Invoke(showDialogAction);

            if (showDialogActionException != null)
                throw showDialogActionException;

            return result;
        }

        /// <summary>
        /// Reuses an open window whose DataContext is this exact view model instance, or creates
        /// one. The window is shown if hidden and then brought to the front. Unlike Show, this is
        /// not marshalled, so it must be called on the UI thread.
        /// </summary>
        public object Activate(ViewModel viewModel)
        {
            Window openedWindow = null;

            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext == viewModel)
                {
                    openedWindow = window;
                    break;
                }
            }

            if (openedWindow == null)
            {
                openedWindow = CreateWindow(viewModel);
            }

            if (!openedWindow.IsVisible)
            {
                openedWindow.Show();
            }

            openedWindow.Activate();

            return openedWindow;
        }

        public bool ShowDialog(ViewModel viewModel, object contextView)
        {
            return ShowDialog(viewModel, contextView, null);
        }

        /// <summary>
        /// Same as the full overload with no alternative resource key, so the window is found by
        /// the view model's type.
        /// </summary>
        public bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel)
        {
            return ShowDialog(viewModel, contextView, contextViewModel, resourceKey: null);
        }

        /// <summary>
        /// Shows a modal dialog and returns true only when its DialogResult is true. A null
        /// DialogResult counts as false. The owner is the window that contains contextView, or the
        /// main window when contextView is not a DependencyObject or is not inside a window.
        /// Placement follows the element showing contextViewModel in that owner.
        /// </summary>
        public bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, object resourceKey)
        {
            var result = false;
            var showDialogActionException = (Exception)null;

            // Recorded before the dispatcher call, so the access history lists the dialog as
            // opened even if creating the window then fails.
            if (viewModel is IDialogModel)
            {
                ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, viewModel);
            }

            var showDialogAction = new Action(() =>
            {
                var dialogWindow = (Window)null;
                try
                {
                    var window = (Window)null;

                    if (contextView is DependencyObject)
                    {
                        window = Window.GetWindow((DependencyObject)contextView);
                    }

                    var contextRect = GetContextViewModelRect(window, contextViewModel);
                    dialogWindow = CreateWindow(viewModel, resourceKey);
                    dialogWindow.Owner = window ?? Application.Current.MainWindow;
                    if (!contextRect.IsEmpty)
                    {
                        dialogWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                        dialogWindow.Left = SystemParameters.VirtualScreenWidth + 100;
                        dialogWindow.Top = SystemParameters.VirtualScreenHeight + 100;
                        dialogWindow.Loaded += (s, e) => { PlaceDialog(dialogWindow, contextRect); };
                    }

                    // Adding on Loaded and removing on Closed keeps a cache entry only while the
                    // dialog is actually up. A window that fails before loading never adds one.
                    dialogWindow.Loaded += (s, e) => { AddDialogToCache(viewModel); };
                    dialogWindow.Closed += (s, e) => { RemoveDialogFromCache(viewModel); };
                    dialogWindow.ContentRendered += (s, e) => { dialogWindow.InvalidateVisual(); };
                    // Clears any override cursor, such as a wait cursor, before ShowDialog blocks
                    // this thread until the dialog closes.
                    ViewModelService.CursorService.ResetOverrideCursor();
                    result = dialogWindow.ShowDialog() ?? false;
                }
                catch (Exception e)
                {
                    showDialogActionException = e;
                }
                finally
                {
                    // ShowDialog returns only after the dialog has closed, so a visible window
                    // here means an exception left it open; it is closed so no orphaned window
                    // stays owned by the caller.
                    if (dialogWindow != null && dialogWindow.IsVisible)
                    {
                        dialogWindow.Close();
                    }
                }
            });

            Dispatcher.Invoke(showDialogAction);

            if (showDialogActionException != null)
                throw showDialogActionException;

            return result;
        }

        /// <summary>
        /// Shows a modal dialog at contextPosition, an offset in device-independent units from the
        /// main window's top-left corner. The dialog is then pulled back inside the owner's bounds.
        /// A null position falls back to plain ShowDialog.
        /// </summary>
        public bool ShowDialogAtPosition(ViewModel viewModel, object contextView, SemanticPoint contextPosition)
        {
            if (contextPosition == null)
            {
                return ShowDialog(viewModel, contextView);
            }

            if (viewModel is IDialogModel)
            {
                ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, viewModel);
            }

            var result = false;
            var showDialogActionException = (Exception)null;
            var showDialogAction = new Action(() =>
            {
                var dialogWindow = (Window)null;
                try
                {
                    // Unlike ShowDialog, the owner here is always the main window, and contextView
                    // is used only in the null-position fallback.
                    var window = Application.Current.MainWindow;
                    dialogWindow = CreateWindow(viewModel);
                    dialogWindow.Owner = window ?? Application.Current.MainWindow;
                    dialogWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                    double rightBounding;
                    double bottomBounding;
                    // The Left and Top of a maximized window hold its restore position, so the
                    // origin is taken from the monitor bounds instead. These are in pixels and are
                    // divided by the DPI scale. Example: bounds X 1920 at scale 1.5 gives 1280,
                    // plus contextPosition.X 50 gives Left 1330.
                    if (dialogWindow.Owner.WindowState == WindowState.Maximized)
                    {
                        var screen = WF.Screen.FromHandle(new WindowInteropHelper(dialogWindow.Owner).Handle);
                        var screenBounds = screen.Bounds;
                        var scaling = GetScreenScaling(dialogWindow.Owner);
                        dialogWindow.Left = screenBounds.X / scaling.Item1 + contextPosition.X;
                        dialogWindow.Top = screenBounds.Y / scaling.Item2 + contextPosition.Y;
                        rightBounding = screenBounds.X / scaling.Item1 + screenBounds.Width / scaling.Item1;
                        bottomBounding = screenBounds.Y / scaling.Item2 + screenBounds.Height / scaling.Item2;
                    }
                    else
                    {
                        dialogWindow.Left = dialogWindow.Owner.Left + contextPosition.X;
                        dialogWindow.Top = dialogWindow.Owner.Top + contextPosition.Y;
                        rightBounding = dialogWindow.Owner.Left + dialogWindow.Owner.ActualWidth;
                        bottomBounding = dialogWindow.Owner.Top + dialogWindow.Owner.ActualHeight;
                    }

                    // The clamp runs on Loaded because ActualWidth and ActualHeight are only real
                    // then. Example: rightBounding 1000, Left 800, width 300 gives Left 700. Only
                    // the right and bottom edges are clamped, so a dialog larger than the bounds
                    // can still extend past the left or top.
                    dialogWindow.Loaded += (s, e) =>
                    {
                        if (dialogWindow.Left + dialogWindow.ActualWidth > rightBounding)
                        {
                            dialogWindow.Left = rightBounding - dialogWindow.ActualWidth;
                        }

                        if (dialogWindow.Top + dialogWindow.ActualHeight > bottomBounding)
                        {
                            dialogWindow.Top = bottomBounding - dialogWindow.ActualHeight;
                        }
                    };
                    dialogWindow.ContentRendered += (s, e) => { dialogWindow.InvalidateVisual(); };
                    result = dialogWindow.ShowDialog() ?? false;
                }
                catch (Exception e)
                {
                    showDialogActionException = e;
                }
                finally
                {
                    if (dialogWindow != null && dialogWindow.IsVisible)
                    {
                        dialogWindow.Close();
                    }
                }
            });

            Dispatcher.Invoke(showDialogAction);

            if (showDialogActionException != null)
                throw showDialogActionException;

            return result;
        }

        /// <summary>
        /// Screen rect, in device pixels from PointToScreen, of the element in contextWindow that
        /// shows contextViewModel, intersected with the window's own screen rect. It is Rect.Empty
        /// when either argument is null, when no element matches, or when the element lies fully
        /// outside the window. Rect.Intersect yields Empty when there is no overlap.
        /// </summary>
        private Rect GetContextViewModelRect(Window contextWindow, ViewModel contextViewModel)
        {
            var result = Rect.Empty;
            if (contextViewModel != null && contextWindow != null)
            {
                var frameworkElement = FindFrameworkElementForViewModel(contextWindow, contextViewModel);
                if (frameworkElement != null)
                {
                    var ulpoint = frameworkElement.PointToScreen(new Point());
                    var maxSize = new Point(frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                    var brpoint = frameworkElement.PointToScreen(maxSize);
                    result = new Rect(ulpoint, brpoint);
                    var windowRect = new Rect(contextWindow.PointToScreen(new Point()),
                        contextWindow.PointToScreen(new Point(contextWindow.ActualWidth,
                            contextWindow.ActualHeight)));
                    result.Intersect(windowRect);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns device pixels per device-independent unit on each axis from the visual's
        /// composition target, such as 1.0 at 96 DPI or 1.5 at 144 DPI. It falls back to 1.0 when
        /// the visual has no presentation source or an axis factor is zero, so callers can always
        /// divide by it.
        /// </summary>
        private Tuple<double, double> GetScreenScaling(Visual sourceVisual)
        {
            var dpiX = 1.0;
            var dpiY = 1.0;
            var src = PresentationSource.FromVisual(sourceVisual);
            if (src == null || src.CompositionTarget == null)
            {
                return Tuple.Create(dpiX, dpiY);
            }

            var mx = src.CompositionTarget.TransformToDevice;
            dpiX = mx.M11.Equals(0) ? 1 : mx.M11;
            dpiY = mx.M22.Equals(0) ? 1 : mx.M22;
            return Tuple.Create(dpiX, dpiY);
        }

        /// <summary>
        /// Positions a loaded dialog beside contextRect inside the work area of the monitor that
        /// holds the rect's top-left corner. Work, rect and dialog sizes are compared in pixels,
        /// and results are converted back to WPF units by multiplying by the primary-screen ratio.
        /// The dialog goes to the right of the rect when it fits there or when the left side lacks
        /// room; otherwise it goes to the left. Both sides are separated by a 10-unit gap.
        /// </summary>
        private static void PlaceDialog(Window dialogWindow, Rect contextRect)
        {
            var primaryScreen = WF.Screen.PrimaryScreen;
            // Ratio of WPF units to pixels on the primary screen. For example, 1280 / 1920 is
            // about 0.667 at 150% scaling, which makes baseOffset 10 / 0.667 = 15 pixels.
            var dpiRelationX = SystemParameters.PrimaryScreenWidth / primaryScreen.Bounds.Width;
            var dpiRelationY = SystemParameters.PrimaryScreenHeight / primaryScreen.Bounds.Height;
            var baseOffset = 10 / dpiRelationX;
            var dialogWidth = dialogWindow.ActualWidth;
            var dialogHeight = dialogWindow.ActualHeight;
            // A resizable dialog model can report a custom size that replaces the measured one.
            // Zero or negative values keep ActualWidth or ActualHeight.
            if (dialogWindow.DataContext is IResizableDialogModel resizable)
            {
                var dialogWidthTmp = resizable.GetCustomWidth();
                if (dialogWidthTmp > 0)
                {
                    dialogWidth = dialogWidthTmp;
                }

                var dialogHeightTmp = resizable.GetCustomHeight();
                if (dialogHeightTmp > 0)
                {
                    dialogHeight = dialogHeightTmp;
                }
            }

            //Get caller block screen work area
            var screenWorkArea = GetWorkAreaFromPoint(contextRect.TopLeft);
            var dialogWindowSize = new Size(dialogWidth / dpiRelationX, dialogHeight / dpiRelationY);
            // Top aligns with the rect but is clamped to the work area. Example, with ratio 0.667,
            // work area 0..1040, rect Top 900 and dialog 300 px high: min(900, 740) is 740, max(0,
            // 740) is 740, and 740 × 0.667 gives Top ≈ 493.
            dialogWindow.Top = dpiRelationY * Math.Max(screenWorkArea.Top,
                Math.Min(contextRect.Top, screenWorkArea.Bottom - dialogWindowSize.Height));
            var hasLeftSpace = contextRect.Left - screenWorkArea.Left > dialogWindowSize.Width;
            // Example, with work area 0..1920, rect Left 1500 and Right 1800, and a 600 px dialog:
            // the right space is 120, which is too small, and the left space is 1500, so the
            // dialog goes left. Left = max(0, 1500 − 600 − 15) = 885 px, about 590 units.
            if (screenWorkArea.Right - contextRect.Right > dialogWindowSize.Width || !hasLeftSpace)
            {
                dialogWindow.Left = dpiRelationX * Math.Max(screenWorkArea.Left,
                    Math.Min(contextRect.Right + baseOffset,
                        screenWorkArea.Right - dialogWindowSize.Width));
            }
            else
            {
                dialogWindow.Left = dpiRelationX * Math.Max(screenWorkArea.Left,
                    contextRect.Left - dialogWindowSize.Width - baseOffset);
            }
        }

        /// <summary>
        /// Returns the working area of the monitor containing the point, or the nearest monitor.
        /// The work area excludes the taskbar, and coordinates are in pixels truncated to integers.
        /// </summary>
        private static Rect GetWorkAreaFromPoint(Point point)
        {
            var screen = WF.Screen.FromPoint(new System.Drawing.Point((int)point.X, (int)point.Y));
            return new Rect(screen.WorkingArea.Left, screen.WorkingArea.Top,
                screen.WorkingArea.Width, screen.WorkingArea.Height);
        }

        /// <summary>
        /// Asks a yes/no question and returns true only for Yes. The box is owned by contextView
        /// when that is a Window and is unowned otherwise. It is shown through
        /// ViewModelService.ViewService.Dispatch, which blocks until it closes, so the captured
        /// result is set before it is returned. Null text or caption is shown as empty.
        /// </summary>
        public bool Confirm(string question, string caption, object contextView)
        {
            var contextWindow = contextView as Window;
            var result = false;

            ViewModelService.ViewService.Dispatch(new Action(() =>
            {
                result = contextWindow != null
                    ? MessageBox.Show(contextWindow, question ?? "", caption ?? "", MessageBoxButton.YesNo,
                          MessageBoxImage.Question) ==
                      MessageBoxResult.Yes
                    : MessageBox.Show(question ?? "", caption ?? "", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                      MessageBoxResult.Yes;
            }));
            return result;
        }

        public bool Confirm(string question, string caption, ConfirmImage icon, object contextView)
        {
            var contextWindow = contextView as Window;
            // Any icon value other than Exclamation is shown with the question icon.
            var image = icon switch
            {
                ConfirmImage.Exclamation => MessageBoxImage.Exclamation,
                ConfirmImage.Question => MessageBoxImage.Question,
                _ => MessageBoxImage.Question
            };

            var result = false;
            ViewModelService.ViewService.Dispatch(new Action(() => { result = contextWindow != null ? MessageBox.Show(contextWindow, question ?? "", caption ?? "", MessageBoxButton.YesNo, image) == MessageBoxResult.Yes : MessageBox.Show(question ?? "", caption ?? "", MessageBoxButton.YesNo, image) == MessageBoxResult.Yes; }));

            return result;
        }

        public DialogResult ConfirmOrCancel(string question, string caption)
        {
            return ConfirmOrCancel(question, caption, DialogResult.Cancel);
        }

        /// <summary>
        /// Yes/No/Cancel box shown on the calling thread, without dispatcher marshalling. Only Yes
        /// or No as the requested default maps to that button; any other value makes Cancel the
        /// default.
        /// </summary>
        public DialogResult ConfirmOrCancel(string question, string caption, DialogResult defaultDialogResult)
        {
            var messageBoxDefaultDialogResult = MessageBoxResult.Cancel;
            switch (defaultDialogResult)
            {
                case DialogResult.Yes:
                    messageBoxDefaultDialogResult = MessageBoxResult.Yes;
                    break;
                case DialogResult.No:
                    messageBoxDefaultDialogResult = MessageBoxResult.No;
                    break;
            }

            var result = MessageBox.Show(question ?? "", caption ?? "", MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question, messageBoxDefaultDialogResult);
            try
            {
                // Maps by name, ignoring case. For example, MessageBoxResult.No becomes "No" and
                // then DialogResult.No. A name DialogResult does not define falls back to Cancel.
                return (DialogResult)Enum.Parse(typeof(DialogResult), result.ToString(), true);
            }
            catch (Exception)
            {
                return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Information box with an OK button, shown on the calling thread with no owner window.
        /// </summary>
        public void ShowMessageBox(string text, string caption, object contextView)
        {
            MessageBox.Show(text ?? "", caption ?? "", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// Hand is the error icon. Like ShowMessageBox, it is shown on the calling thread with no
        /// owner.
        /// </summary>
        public void ShowErrorMessageBox(string text, string caption, object contextView)
        {
            MessageBox.Show(text ?? "", caption ?? "", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Arguments are checked on the calling thread. The close itself runs on the UI thread, and
        /// any exception from it, such as one from a Closing handler, is rethrown to the caller.
        /// </summary>
        public void CloseView(object view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("The view must not be null.");
            }

            if (!(view is Window))
            {
                throw new ArgumentException("The view is not a window.");
            }

            var closeViewException = default(Exception);

            var action = new Action(() =>
            {
                try
                {
                    (view as Window).Close();
                }
                catch (Exception e)
                {
                    closeViewException = e;
                }
            });

            Dispatcher.Invoke(action);

            if (closeViewException != null)
                throw closeViewException;
        }

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog and sets the value ShowDialog
        /// returns. WPF throws when the window was not shown modally, and that exception is
        /// rethrown to the caller.
        /// </summary>
        public void CloseView(object view, bool dialogResult)
        {
            if (view == null)
            {
                throw new ArgumentNullException("The view must not be null.");
            }

            if (!(view is Window))
            {
                throw new ArgumentException("The view is not a window.");
            }

            var closeViewException = default(Exception);

            var action = new Action(() =>
            {
                try
                {
                    ((Window)view).DialogResult = dialogResult;
                }
                catch (Exception e)
                {
                    closeViewException = e;
                }
            });

            Dispatcher.Invoke(action);

            if (closeViewException != null)
                throw closeViewException;
        }

        public void Dispatch(Delegate action, params object[] args)
        {
            Dispatch(action, DISPATCHER_PRIORITY, args);
        }

        /// <summary>
        /// Runs the delegate synchronously on the UI thread and surfaces the action's own exception
        /// to the caller. On the UI thread it is invoked directly, and the wrapper from
        /// DynamicInvoke is unwrapped by the catch below. From another thread the wrapper delegate
        /// runs at the given priority and stores the unwrapped exception, which is thrown after
        /// Invoke returns.
        /// </summary>
        public void Dispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args)
        {
            if (action == null)
            {
                throw new ArgumentNullException("Action must not be null.");
            }

            var actionException = default(Exception);
            var actionDelegate = new Action(() =>
            {
                try
                {
                    action.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    actionException = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                }
            });

            try
            {
                if (Dispatcher.CheckAccess())
                {
                    action.DynamicInvoke(args);
                }
                else
                {
                    Dispatcher.Invoke(actionDelegate, dispatcherPriority);
                }
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw;
            }

            if (actionException != null)
                throw actionException;
        }

        public void AsyncDispatch(Delegate action, params object[] args)
        {
            AsyncDispatch(action, DISPATCHER_PRIORITY, args);
        }

        /// <summary>
        /// Queues the delegate on the UI thread and returns at once. Exceptions from the action go
        /// to ErrorProvider.Instance instead of the caller, because the caller may have moved on by
        /// the time the action runs.
        /// </summary>
        public void AsyncDispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args)
        {
            if (action == null)
            {
                throw new ArgumentNullException("Action must not be null.");
            }

            var actionDelegate = new Action(() =>
            {
                try
                {
                    action.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    ErrorProvider.Instance.AddError(e);
                }
            });

            try
            {
                Dispatcher.BeginInvoke(actionDelegate, dispatcherPriority);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw;
            }
        }

        /// <summary>
        /// True when the calling thread owns the application dispatcher, meaning UI objects may be
        /// touched without Dispatch.
        /// </summary>
        public bool CheckAccess()
        {
            return Dispatcher.CheckAccess();
        }

        /// <summary>
        /// Blocks until the dispatcher has processed all queued work with higher priority than
        /// Background, including pending layout, Loaded and render work. The empty action serves
        /// only as a marker in the queue.
        /// </summary>
        public void UpdateAllViews()
        {
            try
            {
                Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Background);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }

                throw;
            }
        }

        public void ReportError(IViewControllerError error)
        {
        }

        /// <summary>
        /// Checks that the view model's type is keyed to a DataTemplate in application resources,
        /// then measures a throwaway ContentControl with unlimited space. Measuring applies the
        /// template and builds its visuals for the view model. The control is not kept or shown,
        /// and a missing or non-DataTemplate resource throws.
        /// </summary>
        public void LoadTemplateAndMeasure(ViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel", "NodeViewModel must not be null.");
            }

            var viewModelType = viewModel.GetType();
            var viewTemplate = Application.Current.TryFindResource(viewModelType);
            if (viewTemplate == null)
            {
                throw new Exception(string.Format("There is no view for view model type {0}.", viewModelType.Name));
            }

            if (!(viewTemplate is DataTemplate))
            {
                throw new Exception(string.Format("The view for view model type {0} is not a DataTemplate.",
                    viewModelType.Name));
            }

            var contentControl = new ContentControl { Content = viewModel, ContentTemplate = viewTemplate as DataTemplate };
            contentControl.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
        }

        /// <summary>
        /// Callback form of ShowDialog. It goes through the configured
        /// ViewModelService.ViewService, blocks until the dialog closes, and then reports OK for a
        /// true result and Cancel otherwise.
        /// </summary>
        public void ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel,
            IViewServiceDelegates.DialogCallback result)
        {
            if (ViewModelService.ViewService.ShowDialog(viewModel, contextView, contextViewModel))
            {
                result(DialogResult.OK);
            }
            else
            {
                result(DialogResult.Cancel);
            }
        }

        public void Confirm(string question, string caption, ViewModel contextViewModel,
            IViewServiceDelegates.DialogCallback result)
        {
            // The question is shown unowned, and the callback receives Yes or No after the box
            // closes.
            var confirmation = ViewModelService.ViewService.Confirm(question, caption, null);

            if (confirmation)
            {
                result(DialogResult.Yes);
            }
            else
            {
                result(DialogResult.No);
            }
        }

        public void ConfirmOrCancel(string question, string caption, ViewModel contextViewModel,
            IViewServiceDelegates.DialogCallback result)
        {
            // Passes the three-way result to the callback, with Cancel as the default button.
            var dialogResult = ViewModelService.ViewService.ConfirmOrCancel(question, caption);
            result(dialogResult);
        }

        /// <summary>
        /// True when an open window's DataContext and contextViewModel are both revision view
        /// models with RevisionEntityId ids that are equal and share the same RevisionPointId.
        /// Windows whose DataContext is not a ViewModel are skipped.
        /// </summary>
        public bool IsWindowOpen(ViewModel contextViewModel)
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext is ViewModel viewModel
                    && viewModel.EntityId is RevisionEntityId
                    && contextViewModel.EntityId is RevisionEntityId
                    && viewModel.IsRevisionViewModel
                    && contextViewModel.IsRevisionViewModel
                    && viewModel.EntityId.Equals(contextViewModel.EntityId))
                {
                    if ((viewModel.EntityId as RevisionEntityId).RevisionPointId
                        .Equals((contextViewModel.EntityId as RevisionEntityId).RevisionPointId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolves a type name. Type.GetType finds types in the calling assembly and core library,
        /// or types named with their assembly. Otherwise every assembly loaded into the current
        /// AppDomain is searched, and the first match in enumeration order is returned. Null or
        /// whitespace input and unknown names give null.
        /// </summary>
        private static Type GetElementType(string fullName)
        {
            if (String.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            var type = Type.GetType(fullName);
            if (type != default(Type))
            {
                return type;
            }

            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in loadedAssemblies)
            {
                type = assembly.GetType(fullName);
                if (type != default(Type))
                {
                    return type;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses "TypeName#Member" into that enum value, for example "Ns.Mode#Edit" into
        /// Mode.Edit. It gives null if the string is blank, has anything other than exactly one
        /// '#', or names an unknown type. Enum.Parse is case-sensitive and throws when the member
        /// is missing or the type is not an enum.
        /// </summary>
        private static Enum GetEnumValue(string fullName)
        {
            if (String.IsNullOrWhiteSpace(fullName))
            {
                return null;
            }

            var splits = fullName.Split('#');
            if (splits.Length != 2)
            {
                return null;
            }

            var type = GetElementType(splits[0]);
            if (type == default(Type))
            {
                return null;
            }

            return (Enum)Enum.Parse(type, splits[1]);
        }

        #endregion

        #region TaskbarItemProgress Voodoo

        /// <summary>
        /// Clears the main window's taskbar progress to None and 0 and detaches the Activated
        /// handler. This is done through Invoke, which runs inline when called from the UI thread,
        /// as the nested calls in this region do.
        /// </summary>
        public void ResetProgress()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current.MainWindow == null ||
                    Application.Current.MainWindow is null)
                {
                    return;
                }

                Application.Current.MainWindow.Activated -= MainWindow_Activated;
                if (Application.Current.MainWindow.TaskbarItemInfo is null)
                {
                    return;
                }

                Application.Current.MainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                Application.Current.MainWindow.TaskbarItemInfo.ProgressValue = 0;
            });
        }

        /// <summary>
        /// Sets the taskbar progress state, creating TaskbarItemInfo if needed. Error, and Normal
        /// at full value, are shown only while the main window is inactive; when it is active,
        /// progress is reset at once.
        /// </summary>
        public void SetProgressState(ProgressState state)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current.MainWindow == null ||
                Application.Current.MainWindow is null)
                {
                    return;
                }

                // Removing before adding keeps exactly one subscription of the static handler,
                // however often progress is updated.
                Application.Current.MainWindow.Activated -= MainWindow_Activated;
                Application.Current.MainWindow.Activated += MainWindow_Activated;
                if (Application.Current.MainWindow.TaskbarItemInfo is null)
                {
                    Application.Current.MainWindow.TaskbarItemInfo = new TaskbarItemInfo();
                }

                switch (state)
                {
                    case ProgressState.Error:
                        if (!Application.Current.MainWindow.IsActive)
                        {
                            Application.Current.MainWindow.TaskbarItemInfo.ProgressState =
                                TaskbarItemProgressState.Error;
                        }
                        else
                        {
                            ResetProgress();
                        }

                        break;
                    case ProgressState.Indeterminate:
                        Application.Current.MainWindow.TaskbarItemInfo.ProgressState =
                            TaskbarItemProgressState.Indeterminate;
                        break;
                    case ProgressState.Normal:
                        if (!Application.Current.MainWindow.IsActive ||
                            Application.Current.MainWindow.TaskbarItemInfo.ProgressValue < 1)
                        {
                            Application.Current.MainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                        }
                        else
                        {
                            ResetProgress();
                        }

                        break;
                    case ProgressState.Paused:
                        Application.Current.MainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Paused;
                        break;
                    default:
                        Application.Current.MainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                        break;
                }
            });
        }

        /// <summary>
        /// Clamps value into 0..1, so 1.3 becomes 1 and −0.2 becomes 0. It resets progress at once
        /// when the window is active and the value is complete.
        /// </summary>
        public void SetProgressValue(double value)
        {
            Application.Current.Dispatcher.Invoke((() =>
            {
                if (Application.Current.MainWindow == null || Application.Current.MainWindow is null)
                {
                    return;
                }

                Application.Current.MainWindow.Activated -= MainWindow_Activated;
                Application.Current.MainWindow.Activated += MainWindow_Activated;
                if (Application.Current.MainWindow.TaskbarItemInfo is null)
                {
                    Application.Current.MainWindow.TaskbarItemInfo = new TaskbarItemInfo();
                }

                Application.Current.MainWindow.TaskbarItemInfo.ProgressValue = Math.Max(Math.Min(value, 1), 0);
                if (Application.Current.MainWindow.IsActive && Application.Current.MainWindow.TaskbarItemInfo.ProgressValue >= 1)
                {
                    ResetProgress();
                }
            }));
        }

        /// <summary>
        /// Runs when the main window gets focus. An Error state or completed Normal progress is
        /// cleared and the handler detaches itself. Other states, such as Indeterminate, Paused or
        /// Normal below 1, stay and leave the handler attached for the next activation.
        /// </summary>
        private static void MainWindow_Activated(object sender, EventArgs e)
        {
            if (Application.Current == default || Application.Current.MainWindow == null)
            {
                return;
            }

            if (Application.Current.MainWindow.TaskbarItemInfo is null)
            {
                Application.Current.MainWindow.TaskbarItemInfo = new TaskbarItemInfo();
            }

            if (Application.Current.MainWindow.TaskbarItemInfo.ProgressState == TaskbarItemProgressState.Error ||
                (Application.Current.MainWindow.TaskbarItemInfo.ProgressState == TaskbarItemProgressState.Normal &&
                 Application.Current.MainWindow.TaskbarItemInfo.ProgressValue >= 1))
            {
                Application.Current.MainWindow.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                Application.Current.MainWindow.TaskbarItemInfo.ProgressValue = 0;
                Application.Current.MainWindow.Activated -= MainWindow_Activated;
            }
        }

        #endregion

        #region DialogContextCache

        /// <summary>
        /// Only IDialogModel view models take part. The key is IExtendedDialogModel.ContextEntityId
        /// when available, otherwise the view model's EntityId, and a default id adds nothing.
        /// </summary>
        private void AddDialogToCache(ViewModel viewModel)
        {
            if (!(viewModel is IDialogModel))
                return;

            var contextEntityId = viewModel is IExtendedDialogModel extendedDialogModel ? extendedDialogModel.ContextEntityId : viewModel.EntityId;

            if (contextEntityId == default(EntityId))
                return;

            DialogContextCache.AddDialogContext(contextEntityId);
        }

        /// <summary>
        /// Derives the key the same way as AddDialogToCache, so the entry added on Loaded is the
        /// one removed on Closed, as long as the id has not changed meanwhile.
        /// </summary>
        private void RemoveDialogFromCache(ViewModel viewModel)
        {
            if (!(viewModel is IDialogModel))
                return;

            var contextEntityId = viewModel is IExtendedDialogModel extendedDialogModel ? extendedDialogModel.ContextEntityId : viewModel.EntityId;

            if (contextEntityId == default(EntityId))
                return;

            DialogContextCache.RemoveDialogContext(contextEntityId);
        }
        #endregion
    }
}
