/*
 * Saves an actor edit dialog and closes its view. When the dialog's parent is an
 * ActorNodeDialogModel, the node model is removed from the factory. It is then inserted as a
 * UseCaseDiagramActorNodeViewModel if it has no EntityId yet, or updated otherwise. Any other
 * parent is saved through ExecuteSaveAction into an ActorViewModel. BeginExecute runs Execute on a
 * background task and reports its exceptions to ErrorProvider.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ActorDialogSaveCommand : ViewModelCommand<ActorDialogModel>, IAsyncViewModelCommand
	{

		public override void Execute(ActorDialogModel contextViewModel, object contextView)
		{
			if (contextViewModel.ParentViewModel is ActorNodeDialogModel)
			{
				ActorNodeDialogModel actorNodeDialogModel = contextViewModel.ParentViewModel as ActorNodeDialogModel;
				ViewModelFactory.RemoveViewModelInstanceFromFactory(actorNodeDialogModel, true);
				// A null EntityId marks a node that is not yet stored, so it is inserted rather
				// than updated.
				if (actorNodeDialogModel.EntityId == null)
				{
					ViewModelService.InsertViewModelAndQueryResult<UseCaseDiagramActorNodeViewModel>(actorNodeDialogModel, 0, null);
				}
				else
				{
					ViewModelService.UpdateViewModel(actorNodeDialogModel, false, null);
				}
			}
			else
			{
				contextViewModel.ExecuteSaveAction<ActorDialogModel, ActorViewModel>(false);
			}
			contextViewModel.IsDirty = false;
			this.IsWorking = false;
			ViewModelService.ViewService.CloseView(contextView);
		}


		/// <summary>
		/// Maps the container window's full type name to a collection name. For example, a
		/// UseCaseDiagramWindowModel gives "ActorNodes", and any unlisted type gives
		/// "AdditionalChildren".
		/// </summary>
		public string GetOwnerCollectionName(ViewModel contextViewModel)
		{
			string fullName = contextViewModel.GetType().FullName;
			string result;
			switch (fullName)
			{
				case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel":
					result = "ActorNodes";
					break;
				case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextDiagramWindowModel":
					result = "AdditionalNodes";
					break;
				default:
					result = "AdditionalChildren";
					break;
			}
			return result;
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			this.IsWorking = true;
			Task beginExecute = Task.Factory.StartNew(delegate
			{
				// The cast goes through object, so any ViewModel compiles. A dialog that is not an
				// ActorDialogModel throws inside the task, and the continuation then reports it.
				Execute((ActorDialogModel)(object)contextViewModel, contextView);
			});
			beginExecute.ContinueWith(delegate (Task _)
			{
				// Each inner exception is reported separately. IsWorking is cleared afterwards
				// whether or not the task failed.
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (Exception innerException in beginExecute.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(innerException);
					}
				}
				this.IsWorking = false;
			});
		}
	}
}
