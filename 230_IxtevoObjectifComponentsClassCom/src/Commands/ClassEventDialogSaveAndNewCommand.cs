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
	public class ClassEventDialogSaveAndNewCommand : ViewModelCommand<ClassEventDialogModel>, IAsyncViewModelCommand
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
		public override void Execute(ClassEventDialogModel contextViewModel, object contextView)
		{
			// Create a "new and improved" dialog model
			var ownerElement = new List<ViewModel>();
			// The owner list gets the parent only when there is one, so it never holds a null
			// entry.
			if (contextViewModel.ParentViewModel != null)
			{
				ownerElement.Add(contextViewModel.ParentViewModel);
			}

			// A result of another type becomes null through "as", and the next line would then
			// throw.
			var newDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, ownerElement) as ClassEventDialogModel;
			newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
			// Static dialog data is copied from the old model to the new one before the window is
			// switched.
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

			// Execute runs on a pool thread; the continuation reports faults and clears IsWorking.
			Task beginExecute = Task.Factory.StartNew(() => Execute((ClassEventDialogModel) contextViewModel, contextView));

			beginExecute.ContinueWith(
				(a) =>
				{
					if (beginExecute.IsFaulted && beginExecute.Exception != null)
					{
						foreach (Exception exception in beginExecute.Exception.InnerExceptions)
						{
							// Each inner exception is added to ErrorProvider on its own.
							ErrorProvider.Instance.AddError(exception);
						}
					}

					// IsWorking is reset on every outcome.
					IsWorking = false;
				});
		}
	}
}
