/*
 * Saves a class extension point dialog and puts a fresh dialog model into the same window, so
 * another entry can follow without reopening it. A single dialog-service operation, named by the
 * two constants, stores the current model and returns the new one. The new model then takes the
 * old parent, the copied static data, the window's data context and the focus. Only after that is
 * the old model removed from the factory. The window is never closed here, and IsWorking is
 * cleared only by BeginExecute's continuation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ClassExtensionPointDialogSaveAndNewCommand : ViewModelCommand<ClassExtensionPointDialogModel>, IAsyncViewModelCommand
	{
		#region Constants
		/// <summary>
		/// Service and operation ids that ExecuteOperation in Execute resolves. Both must match a
		/// registered dialog-service operation.
		/// </summary>
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = "InsertAndInitViewData";
		#endregion

		#region public Methods
		public override void Execute(ClassExtensionPointDialogModel contextViewModel, object contextView)
		{
			var parentViewModels = new List<ViewModel>();
			// Without a parent the list stays empty, and SetParentViewModel below receives null.
			if (contextViewModel.ParentViewModel != null)
			{
				parentViewModels.Add(contextViewModel.ParentViewModel);
			}
			// The as cast gives null if the operation returns another type. The next line then
			// throws, and BeginExecute reports that error.
			var newDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, parentViewModels, false, null) as ClassExtensionPointDialogModel;
			newDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);
            PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			PaneService.FocusFirstElement(newDialogModel);
            // The old model is removed last, after the window already shows the new one.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			this.IsWorking = true;
			var task = Task.Factory.StartNew(() => this.Execute((ClassExtensionPointDialogModel)contextViewModel, contextView));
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
