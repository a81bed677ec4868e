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
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class ClassPropertyDialogSaveAndNewCommand : ViewModelCommand<ClassPropertyDialogModel>, IAsyncViewModelCommand
	{
		// ReSharper disable InconsistentNaming
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		/// <summary>
		/// The operation id is passed to ViewModelService together with the dialog service id to
		/// save and build the next dialog.
		/// </summary>
		private const string OperationId = "InsertAndInitViewData";
		// ReSharper restore InconsistentNaming

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(ClassPropertyDialogModel contextViewModel, object contextView)
		{
			// Create a "new and improved" dialog model
			var ownerElement = new List<ViewModel>();
			// The owner list is left empty when there is no parent, instead of holding a null
			// entry.
			if (contextViewModel.ParentViewModel != null)
			{
				ownerElement.Add(contextViewModel.ParentViewModel);
			}

			// The cast through "as" yields null if the service returns another type, and the next
			// line would then throw.
			var newDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, ownerElement) as ClassPropertyDialogModel;
			// The parent is set again on the new model so that it stays under the same owner as
			// the old dialog.
			newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
			// Static dialog data is copied only after the new model exists, and before the window
			// shows it.
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);

			// Figure out the window showing the dialog, and change the data context on it
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			WpfViewService.PaneService.FocusFirstElement(newDialogModel);

			// Gets rid of the oldDialog model.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}



		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;

			// Execute runs on a pool thread; the continuation reports any fault and clears
			// IsWorking.
			Task beginExecute = Task.Factory.StartNew(() => Execute((ClassPropertyDialogModel) contextViewModel, contextView));

			beginExecute.ContinueWith(
				(a) =>
				{
					// Each inner exception of the fault is handed to ErrorProvider instead of
					// being rethrown.
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(exception);
						}
					}

					// IsWorking is reset whatever the outcome.
					IsWorking = false;
				});
		}
	}
}
