using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Action for Save&New button on a dialog that saves the dialog, and init a new dialog for inserting an entity of similar kind.
	/// </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class DelegateDialogSaveAndNewCommand : ViewModelCommand<DelegateDialogModel>, IAsyncViewModelCommand
	{
		// ReSharper disable InconsistentNaming
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		/// <summary>
		/// Used with ModelServiceId below to save the dialog and build the next one.
		/// </summary>
		private const string OperationId = "InsertAndInitViewData";
		// ReSharper restore InconsistentNaming

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(DelegateDialogModel contextViewModel, object contextView)
		{
			// Create a "new and improved" dialog model
			var ownerElement = new List<ViewModel>();
			// A null parent gives an empty owner list rather than one with a null entry.
			if (contextViewModel.ParentViewModel != null)
			{
				ownerElement.Add(contextViewModel.ParentViewModel);
			}

			// The "as" cast gives null for an unexpected result type, and the next line would then
			// throw NullReferenceException.
			var newDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, ownerElement) as DelegateDialogModel;
			newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
			// Static dialog data is carried over to the new model before the window shows it.
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);

			// Figure out the window showing the dialog, and change the data context on it
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			// Focus moves only after the data context switch, so it lands on the new dialog.
			WpfViewService.PaneService.FocusFirstElement(newDialogModel);

			// Gets rid of the oldDialog model.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			// Execute runs on a pool thread; the continuation clears IsWorking and reports faults.
			Task beginExecute = Task.Factory.StartNew(() => Execute((DelegateDialogModel) contextViewModel, contextView));

			beginExecute.ContinueWith(
				(a) =>
				{
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							// Every inner exception of the fault is reported separately.
							ErrorProvider.Instance.AddError(exception);
						}
					}

					// IsWorking is reset whatever the outcome.
					IsWorking = false;
				});
		}
	}
}
