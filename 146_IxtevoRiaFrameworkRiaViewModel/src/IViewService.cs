/*
 * Declares the UI-side service that view models use to show and activate views, open dialogs, ask
 * questions, show messages, close views, dispatch work and report progress. Dialog and question
 * calls come in two styles: some return a bool or a DialogResult, while the void overloads hand
 * the DialogResult to an IViewServiceDelegates.DialogCallback instead.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Windows;
using System.Windows.Threading;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public interface IViewService
    {
        // all
        object Show(ViewModel viewModel);
        object Activate(ViewModel viewModel);
        bool ShowDialog(ViewModel viewModel, object contextView = null);
        bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel);
        bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, object resourceKey);
        /// <summary>
        /// Places the dialog by a SemanticPoint rather than by a context view model.
        /// </summary>
        bool ShowDialogAtPosition(ViewModel viewModel, object contextView, SemanticPoint contextPosition);
        void ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result);
        DialogResult ConfirmOrCancel(string question, string caption);
        DialogResult ConfirmOrCancel(string question, string caption, DialogResult defaultDialogResult);
        void ConfirmOrCancel(string question, string caption, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result);
        bool Confirm(string question, string caption, object contextView = null);
        bool Confirm(string question, string caption, ConfirmImage icon, object contextView);
        void Confirm(string question, string caption, ViewModel contextViewModel, IViewServiceDelegates.DialogCallback result);
        void ShowMessageBox(string text, string caption, object contextView);
        void ShowErrorMessageBox(string text, string caption, object contextView = null);
        // WPF
        void CloseView(object view);
        /// <summary>
        /// The second CloseView overload also passes a bool dialog result.
        /// </summary>
        void CloseView(object view, bool dialogResult);
        // Windows
        void Dispatch(Delegate action, params object[] args);
        void Dispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args);
        void AsyncDispatch(Delegate action, params object[] args);
        void AsyncDispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args);
        bool CheckAccess();
        void UpdateAllViews();

        void LoadTemplateAndMeasure(ViewModel viewModel);

        bool IsWindowOpen(ViewModel contextViewModel);
		/// <summary>
		/// Progress is driven both by a ProgressState, declared below, and by a double value; the
		/// interface sets no range for that value.
		/// </summary>
		void ResetProgress();
		void SetProgressState(ProgressState state);
        void SetProgressValue(double value);
	}

    /// <summary>
    /// Denotes the current state of the progress.
    /// </summary>
    public enum ProgressState : int
    {
        /// <summary>
        /// There is no progress.
        /// </summary>
        None = 0,

        /// <summary>
        /// The progress state is indeterminate.
        /// </summary>
        Indeterminate = 1,

        /// <summary>
        /// Normal progress is occuring.
        /// </summary>
        Normal = 2,

        /// <summary>
        /// An error has occured during the progress.
        /// </summary>
        Error = 3,

        /// <summary>
        /// The progress is paused awaiting user input.
        /// </summary>
        Paused = 4,
    }

    /// <summary>
    /// A static holder class, so the callback overloads above name the delegate type as
    /// IViewServiceDelegates.DialogCallback.
    /// </summary>
    public static class IViewServiceDelegates
    {
        public delegate void DialogCallback(DialogResult dialogResult);
    }
}
