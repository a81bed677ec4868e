/*
 * Stores a pattern project group dialog. When it has no EntityId, a new project group is inserted
 * into the parent's AdditionalChildren collection; otherwise the existing one is updated. The
 * command then clears the dirty flag and closes the view. BeginExecute runs Execute as a task,
 * reports every inner exception of a fault and clears IsWorking at the end.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
	/// <summary>Command to store the data of a project group dialog.</summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(200)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write | Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class PatternProjectGroupDialogSaveCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel>, global::Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		public override void Execute(global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.PatternProjectGroupDialogModel contextViewModel, object contextView)
		{
			// The dialog model is removed from the factory before it is saved, whereas the
			// save-and-new command removes it last.
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

			// A null EntityId selects the insert. Its result is queried back as a
			// ProjectGroupViewModel under the collection name from GetOwnerCollectionName.
			if (contextViewModel.EntityId == null)
			{
				global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InsertViewModelAndQueryResult<ProjectGroupViewModel>(contextViewModel.ParentViewModel, contextViewModel, GetOwnerCollectionName(contextViewModel.ParentViewModel));
			}
			else
			{
				global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModel(contextViewModel);
			}

			contextViewModel.IsDirty = false;
			base.IsWorking = false;
			global::Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
		}

		/// <summary>
		/// Gets the name of the collection the specified <paramref name="contextViewModel" /> belongs to.
		/// </summary>
		/// <param name="contextViewModel">The specified context view model.</param>
		public string GetOwnerCollectionName(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
		{
			// The parent's type name is read but not used. The collection name is
			// AdditionalChildren for every parent type.
			_ = contextViewModel.GetType().FullName;
			return "AdditionalChildren";
		}

		public void BeginExecute(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// The continuation runs whether Execute succeeded or faulted, so IsWorking is cleared
			// even when Execute throws before reaching its own reset.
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
