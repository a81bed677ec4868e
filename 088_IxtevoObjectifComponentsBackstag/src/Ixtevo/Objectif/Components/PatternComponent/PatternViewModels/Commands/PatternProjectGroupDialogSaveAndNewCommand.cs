/*
 * Saves a pattern project group dialog through the DialogService InsertAndInitViewData operation,
 * then puts the returned, freshly initialized dialog into the same window for the next project
 * group. SaveDialogAndInitNew does the insert and reattaches the parent. Execute copies static
 * data, swaps the window's data context, focuses the first field and removes the old model from
 * the factory. BeginExecute runs Execute as a task and reports its exceptions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>Command to save the data of a project group dialog and init the dialog with empty data to create new data.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(300)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class PatternProjectGroupDialogSaveAndNewCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel>, global::Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		/// <summary>
		/// These constants hold the same ids that SaveDialogAndInitNew writes out as literal
		/// strings.
		/// </summary>
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

		private const string OperationId = "InsertAndInitViewData";

		public PatternProjectGroupDialogModel SaveDialogAndInitNew(PatternProjectGroupDialogModel contextViewModel)
		{
			// The parent, when present, is the single related view model passed to the insert. A
			// dialog without a parent sends an empty list.
			List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> list = new List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
			if (contextViewModel.ParentViewModel != null)
			{
				list.Add(contextViewModel.ParentViewModel);
			}
			// The result is cast with as, so the operation has to return a
			// PatternProjectGroupDialogModel. The next line gives it the old dialog's parent.
			PatternProjectGroupDialogModel patternProjectGroupDialogModel = global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService", "InsertAndInitViewData", contextViewModel, contextViewModel, list) as PatternProjectGroupDialogModel;
			patternProjectGroupDialogModel.SetParentViewModel(contextViewModel.ParentViewModel);
			return patternProjectGroupDialogModel;
		}

		public override void Execute(PatternProjectGroupDialogModel contextViewModel, object contextView)
		{
			// The order matters: the old model is still the copy source and the window data
			// context until it is removed from the factory at the end.
			PatternProjectGroupDialogModel newDialogModel = SaveDialogAndInitNew(contextViewModel);
			DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);
			PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);
			PaneService.FocusFirstElement(newDialogModel);
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
		}

		/// <summary>
		/// Gets the name of the property on the top level project group that represents the owner hierarchy level.
		/// </summary>
		/// <param name="contextViewModel">The specified context view model.</param>
		public string GetOwnerPropertyName(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// Returns AdditionalChildren for any view model type. The type name is read and
			// discarded.
			_ = contextViewModel.GetType().FullName;
			return "AdditionalChildren";
		}

		public void BeginExecute(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// IsWorking stays true until the continuation, which runs after success or failure and
			// passes each inner exception to the ErrorProvider.
			base.IsWorking = true;
			Task beginExecute = Task.Factory.StartNew(delegate
			{
				Execute((global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel)contextViewModel, contextView);
			});
			beginExecute.ContinueWith(delegate (Task t)
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (Exception innerException in beginExecute.Exception.InnerExceptions)
					{
						global::Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(innerException);
					}
				}
				base.IsWorking = false;
			});
		}
	}
}
