using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	/// <summary>
	/// Saves the cost center and replaces the dialog with a new one prefilled from the saved data.
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandPosition(500)]
	public class CostCenterDialogSaveAndNewCommand : ViewModelCommand<CostCenterDialogModel>, IAsyncViewModelCommand
	{
		public override void Execute(CostCenterDialogModel contextViewModel, object contextView)
		{
			CostCenterDialogModel newContextViewModel = SaveDialogAndInitNew(contextViewModel);

			// if no new dialog model could be created, nothing is changed
			if (newContextViewModel == null)
			{
				// The current dialog stays open and unchanged.
				return;
			}

			// change datacontext of window to new creation dialog
			// ChangeWindowDataContext will close old dialog and open new dialog
			// always take care that in both dialogs a method "CanCloseWindow" exists !!!
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, (newContextViewModel));

			// The new dialog gets the focus after replacing the old one in the same window.
			WpfViewService.PaneService.FocusFirstElement(newContextViewModel);

			//remove closed dialog
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary>
		/// Saves a cost center and creates a new cost center dialog model with copied data
		/// </summary>
		/// <param name="contextViewModel">CostCenterDialogModel with all properties set for a cost center to be saved</param>
		/// <returns>CostCenterDialogModel with copied data and IsDirty false</returns>
		public CostCenterDialogModel SaveDialogAndInitNew(CostCenterDialogModel contextViewModel)
		{
			//execute safe command from cost center dialog
			var dialogSaveCommand = new CostCenterDialogSaveCommand();
			// A null view means the save command does not close any window; a failed save throws,
			// so no new dialog is created.
			dialogSaveCommand.Execute(contextViewModel, null);

			//init new cost center dialog model
			CostCenterDialogModel clientViewModel = CostCenterHelper.InitializeCostCenterDialog(contextViewModel.CostCentersView);
			clientViewModel.SetParentViewModel(contextViewModel.ParentViewModel);

			// copy all fields from old to new viewmodel
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, clientViewModel);
			
			// The copied data leaves the new dialog not dirty.
			return clientViewModel;
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			base.IsWorking = true;

			var task = Task.Factory.StartNew(() =>
			{
				Execute((CostCenterDialogModel)contextViewModel, contextView);
			});
			// Exceptions from the save, such as validation failures, are reported here and the old
			// dialog remains.
			task.ContinueWith((Task t) =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					foreach (var innerException in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(innerException);
					}
				}

				base.IsWorking = false;
			});
		}
	}
}
