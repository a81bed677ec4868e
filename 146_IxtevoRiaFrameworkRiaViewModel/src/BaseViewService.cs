/*
 * Provides a view service whose display, dialog, confirmation, pane, view-closing, layout and
 * progress members all throw NotImplementedException, while its dispatch members run delegates
 * directly. The class keeps no state, so instances are interchangeable. Synchronous dispatch
 * invokes the delegate inline on the calling thread. Asynchronous dispatch queues the same inline
 * call through a delegate's BeginInvoke, and the priority overloads only forward to the plain
 * ones.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Windows;
using System.Windows.Threading;
namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Only members marked virtual can be overridden by a derived service; the non-virtual ones,
    /// such as ShowDialogAtPosition, ShowInPane, ClearPane and the progress setters, can only be
    /// hidden with new, which a caller holding IViewService will not reach.
    /// </summary>
    public class BaseViewService : IViewService
    {
        public BaseViewService()
        {
        }

        /// <summary>
        /// Each throwing member fails on every call, whatever its arguments, so a derived class
        /// must override it before anything calls it.
        /// </summary>
        public virtual object Show(ViewModel viewModel)
        {
            throw new NotImplementedException();
        }

        public virtual object Activate(ViewModel viewModel)
        {
            throw new NotImplementedException();
        }

        public virtual bool ShowDialog(ViewModel viewModel, object contextView)
        {
            throw new NotImplementedException();
        }

        public virtual bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel)
        {
            throw new NotImplementedException();
        }

        public virtual bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, object resourceKey)
        {
            throw new NotImplementedException();
        }

        public bool ShowDialogAtPosition(ViewModel viewModel, object contextView, SemanticPoint contextPosition)
        {
            throw new NotImplementedException();
        }

        public virtual void ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result)
        {
            throw new NotImplementedException();
        }

        public void ShowInPane(ViewModel viewModel, string paneName)
        {
            throw new NotImplementedException();
        }

        public void ClearPane(string paneName)
        {
            throw new NotImplementedException();
        }

        public DialogResult ConfirmOrCancel(string question, string caption)
        {
            throw new NotImplementedException();
        }

        public DialogResult ConfirmOrCancel(string question, string caption, DialogResult defaultDialogResult)
        {
            throw new NotImplementedException();
        }

        public virtual void ConfirmOrCancel(string question, string caption, ViewModel contextViewModel,IViewServiceDelegates.DialogCallback result)
        {
            throw new NotImplementedException();
        }

        public virtual bool Confirm(string question, string caption, object contextView)
        {
            throw new NotImplementedException();
        }

        public virtual bool Confirm(string question, string caption, ConfirmImage icon, object contextView)
        {
            throw new NotImplementedException();
        }

        public virtual void Confirm(string question, string caption, ViewModel contextViewModel,
            IViewServiceDelegates.DialogCallback result)
        {
            throw new NotImplementedException();
        }

        public virtual void ShowMessageBox(string text, string caption, object contextView)
        {
            throw new NotImplementedException();
        }

        public virtual void ShowErrorMessageBox(string text, string caption, object contextView)
        {
            throw new NotImplementedException();
        }

        public virtual void CloseView(object view)
        {
            throw new NotImplementedException();
        }

        public virtual void CloseView(object view, bool dialogResult)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DynamicInvoke binds args at run time. A wrong count or type raises an exception here,
        /// and an exception thrown by the target arrives wrapped in a TargetInvocationException.
        /// </summary>
        public virtual void Dispatch(Delegate action, params object[] args)
        {
            action.DynamicInvoke(args);
        }

        /// <summary>
        /// The priority is ignored, so a call at any priority behaves exactly like the overload
        /// without one.
        /// </summary>
        public virtual void Dispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args)
        {
            action.DynamicInvoke(args);
        }

        public virtual void AsyncDispatch(Delegate action, params object[] args)
        {
            Action asyncAction = delegate { Dispatch(action, args); };
            // BeginInvoke runs the wrapper on a thread-pool thread, and the callback's EndInvoke
            // rethrows any exception from the action on that thread, where it is caught and discarded.
            // The call returns before the action runs, so callers must not rely on its effects
            // right after it.
            asyncAction.BeginInvoke(ar => { try { asyncAction.EndInvoke(ar); } catch (Exception) { } }, null);
        }

        /// <summary>
        /// Forwarding through the virtual two-argument overload means an override of that overload
        /// also handles calls made with a priority.
        /// </summary>
        public virtual void AsyncDispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args)
        {
            AsyncDispatch(action, args);
        }

        /// <summary>
        /// Always true, so code that checks access before choosing how to dispatch will treat every
        /// thread as the right one, matching Dispatch running inline.
        /// </summary>
        public bool CheckAccess()
        {
            return true;
        }

        public virtual void UpdateAllViews()
        {
            throw new NotImplementedException();
        }

        public void LoadTemplateAndMeasure(ViewModel viewModel)
        {
            throw new NotImplementedException();
        }

        public object ArrangeDiagramToSize(ViewModel diagramViewModel, Size size)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false for every argument, including null, so no window is ever reported as open.
        /// </summary>
        public bool IsWindowOpen(ViewModel contextViewModel)
        {
            return false;
        }

        public void ResetProgress()
        {
            throw new NotImplementedException();
        }

        public void SetProgressState(ProgressState state)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Like the other progress members, this throws and is not virtual.
        /// </summary>
        public void SetProgressValue(double value)
        {
            throw new NotImplementedException();
        }
    }
}
