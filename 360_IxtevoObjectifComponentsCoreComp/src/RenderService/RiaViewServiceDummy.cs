/*
 * Implements the view-service contract with no visible UI. Dialog, message-box, view-closing and
 * progress members throw NotSupportedException, while the two Dispatch overloads run the given
 * delegate immediately on the calling thread, CheckAccess reports true and IsWindowOpen reports
 * false. RiaViewModelServiceDummy installs an instance of this class when SetViewService receives
 * null.
 */
using System;
using System.Windows.Threading;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService
{
	public class RiaViewServiceDummy : IViewService
	{
		public object Show(ViewModel viewModel)
		{
			throw new NotSupportedException();
		}

		public object Activate(ViewModel viewModel)
		{
			throw new NotSupportedException();
		}

		public bool ShowDialog(ViewModel viewModel, object contextView)
		{
			throw new NotSupportedException();
		}

		public bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel)
		{
			throw new NotSupportedException();
		}

		public bool ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, object resourceKey)
		{
			throw new NotSupportedException();
		}

		public bool ShowDialogAtPosition(ViewModel viewModel, object contextView, SemanticPoint contextPosition)
		{
			throw new NotSupportedException();
		}

		public void ShowDialog(ViewModel viewModel, object contextView, ViewModel contextViewModel, DialogCallback result)
		{
			throw new NotSupportedException();
		}

		public DialogResult ConfirmOrCancel(string question, string caption)
		{
			throw new NotSupportedException();
		}

		public DialogResult ConfirmOrCancel(string question, string caption, DialogResult defaultResult)
		{
			throw new NotSupportedException();
		}

		public void ConfirmOrCancel(string question, string caption, ViewModel contextViewModel, DialogCallback result)
		{
			throw new NotSupportedException();
		}

		public bool Confirm(string question, string caption, object contextView)
		{
			throw new NotSupportedException();
		}

		public bool Confirm(string question, string caption, ConfirmImage icon, object contextView)
		{
			throw new NotSupportedException();
		}

		public void Confirm(string question, string caption, ViewModel contextViewModel, DialogCallback result)
		{
			throw new NotSupportedException();
		}

		public void ShowMessageBox(string text, string caption, object contextView)
		{
			throw new NotSupportedException();
		}

		public void ShowErrorMessageBox(string text, string caption, object contextView)
		{
			throw new NotSupportedException();
		}

		public void CloseView(object view)
		{
			throw new NotSupportedException();
		}

		public void CloseView(object view, bool dialogResult)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Runs the delegate synchronously through DynamicInvoke, so the call returns only after
		/// the action finishes. An exception thrown inside the action arrives wrapped in a
		/// TargetInvocationException, and a null action raises NullReferenceException.
		/// </summary>
		public void Dispatch(Delegate action, params object[] args)
		{
			action.DynamicInvoke(args);
		}

		/// <summary>
		/// The priority is ignored, so delegates given High or Background priority both run
		/// immediately, in call order.
		/// </summary>
		public void Dispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args)
		{
			action.DynamicInvoke(args);
		}

		/// <summary>
		/// Asynchronous dispatch has no fallback and throws, so only the synchronous Dispatch
		/// overloads are usable.
		/// </summary>
		public void AsyncDispatch(Delegate action, params object[] args)
		{
			throw new NotSupportedException();
		}

		public void AsyncDispatch(Delegate action, DispatcherPriority dispatcherPriority, params object[] args)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returning true tells callers they are already on the right thread, so code following the
		/// usual CheckAccess-then-Dispatch pattern calls directly, which matches what Dispatch does
		/// anyway.
		/// </summary>
		public bool CheckAccess()
		{
			return true;
		}

		public void UpdateAllViews()
		{
			throw new NotSupportedException();
		}

		public void LoadTemplateAndMeasure(ViewModel viewModel)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reports false for every argument, null included, since Show and ShowDialog throw and no
		/// window is opened through this service.
		/// </summary>
		public bool IsWindowOpen(ViewModel contextViewModel)
		{
			return false;
		}

		public void ResetProgress()
		{
			throw new NotSupportedException();
		}

		public void SetProgressState(ProgressState state)
		{
			throw new NotSupportedException();
		}

		public void SetProgressValue(double value)
		{
			throw new NotSupportedException();
		}
	}
}
