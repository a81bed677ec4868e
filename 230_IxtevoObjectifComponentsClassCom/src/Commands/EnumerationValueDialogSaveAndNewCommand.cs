/*
 * Saves an enumeration value dialog and replaces it in its window with a freshly initialised one,
 * so further values can be entered. SaveDialogAndInitNew inserts the current model under its
 * parent, then creates a new model for the same owner entity and the same parent. Execute copies
 * the static dialog data over, points the window at the new model and focuses its first element.
 * Only then is the old model removed from the factory. The window is not closed, and IsWorking is
 * reset only by BeginExecute's continuation.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class EnumerationValueDialogSaveAndNewCommand : ViewModelCommand<EnumerationValueDialogModel>, IAsyncViewModelCommand
	{
		#region Constants
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = "InsertAndInitViewData";
		#endregion

		#region public Methods
		public override void Execute(EnumerationValueDialogModel contextViewModel, object contextView)
		{
			// The save must succeed before anything in the window changes; if it throws, the old
			// dialog stays as it was.
			var newDialogModel=this.SaveDialogAndInitNew(contextViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);
            PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			PaneService.FocusFirstElement(newDialogModel);
            // Removing the old model last keeps it valid while the window still refers to it.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		public EnumerationValueDialogModel SaveDialogAndInitNew(EnumerationValueDialogModel contextViewModel)
		{
			// This path always inserts and never checks EntityId, so every call stores the current
			// model as a new entry.
			ViewModelService.InsertViewModel(contextViewModel.ParentViewModel, contextViewModel);
			// The new model uses the same OwnerEntityId, so the next value belongs to the same
			// owner as the one just saved.
			var newDialogModel = ViewModelService.InitViewModel<EnumerationValueDialogModel>(contextViewModel.OwnerEntityId);
			newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
			return newDialogModel;
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			this.IsWorking = true;
			var task = Task.Factory.StartNew(() => this.Execute((EnumerationValueDialogModel)contextViewModel, contextView));
			task.ContinueWith(a =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					foreach (var error in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(error);
					}
				}
				this.IsWorking = false;
			});
		}
		#endregion
	}
}
