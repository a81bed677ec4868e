/*
 * Saves the custom element dialog through a dialog service operation that inserts the data and
 * returns a fresh dialog model, then switches the open window to that new model so entry can
 * continue. Execute runs SaveDialogAndInitNew first and copies static dialog data across. It then
 * rebinds and focuses the window, and finally clears the old model's dirty flag and removes it
 * from the factory. BeginExecute runs Execute on a background task and keeps IsWorking true until
 * the task ends.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// The ViewModelCommand for saving the model with the view data
	/// changed within the view
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(900)]
	public class CustomElementDialogSaveAndNewCommand : ViewModelCommand<CustomElementDialogModel>, IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

		private const string OperationId = "InsertAndInitViewData";

		public CustomElementDialogModel SaveDialogAndInitNew(CustomElementDialogModel contextViewModel)
		{
			// The parent goes into the list only when one exists, so a dialog without a parent
			// sends an empty list to the operation.
			var parentList = new List<ViewModel>();
			if (contextViewModel.ParentViewModel != null)
			{
			   parentList.Add(contextViewModel.ParentViewModel);
			}

			var newViewModel =
				ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, parentList)
					as CustomElementDialogModel;
			// The new model takes the saved dialog's parent and Element, so the next entry is
			// created in the same context.
			newViewModel.SetParentViewModel(contextViewModel.ParentViewModel);
			newViewModel.Element = contextViewModel.Element;
			return newViewModel;
		}

		public override void Execute(CustomElementDialogModel contextViewModel, object contextView)
		{
			var newViewModel = SaveDialogAndInitNew(contextViewModel);

			CoreComponent.CoreViewModels.Services.DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newViewModel);
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newViewModel);
			WpfViewService.PaneService.FocusFirstElement(newViewModel);
			// The old model's dirty flag is cleared through the view's dispatcher rather than on
			// the calling thread, because Execute may be running on the background task started by
			// BeginExecute.
			ViewModelService.ViewService.AsyncDispatch(() => { contextViewModel.IsDirty = false; });
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			this.IsWorking = true;
			var task = Task.Factory.StartNew(delegate
				{
					this.Execute((CustomElementDialogModel)contextViewModel, contextView);
				});
			// The continuation runs whether or not the task failed: it reports each inner
			// exception of a faulted task to ErrorProvider and always resets IsWorking.
			task.ContinueWith(c =>
			{
				if ((task.IsFaulted) && (task.Exception != null))
				{
					foreach (var e in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(e);
					}
				}
				this.IsWorking = false;
			});
		}
	}
}
