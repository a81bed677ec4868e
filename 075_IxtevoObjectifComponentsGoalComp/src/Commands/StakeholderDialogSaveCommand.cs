/*
 * Saves a stakeholder edited in a dialog and then closes that dialog. Execute branches on the
 * dialog's parent. A StakeholderNodeDialogModel parent has its node removed from the view model
 * factory and then either inserted through InsertNodeViewModel when it has no entity id, or
 * updated when it has one. Any other parent uses the generic ExecuteSaveAction.
 * InsertNodeViewModel sends the insert to a requirements diagram service operation when the node
 * belongs to a lane of a requirements diagram. BeginExecute runs Execute as a task and reports any
 * exceptions through ErrorProvider. GetOwnerCollectionName maps the type of the context window to
 * a collection name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Saves stakeholder.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(2500)]
    public class StakeholderDialogSaveCommand : ViewModelCommand<StakeholderDialogModel>, IAsyncViewModelCommand
    {
        /// <see cref="IViewModelCommand.Execute(ViewModel, object)"/>
        public override void Execute(StakeholderDialogModel contextViewModel, object contextView)
        {
            // A node dialog parent means the stakeholder appears on a diagram, so the node model
            // is what gets inserted or updated.
            if (contextViewModel.ParentViewModel is StakeholderNodeDialogModel)
            {
                var stakeholderNode = contextViewModel.ParentViewModel as StakeholderNodeDialogModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(stakeholderNode, true);
                // A null EntityId marks a node that is not stored yet and must be inserted; a node
                // with an id is updated instead.
                if (stakeholderNode.EntityId == null)
                {
                    InsertNodeViewModel(stakeholderNode);
                }
                else
                {
                    ViewModelService.UpdateViewModel(stakeholderNode);
                }
            }
            else
            {
                // Any other parent takes the shared save path, typed from StakeholderDialogModel
                // to StakeholderViewModel.
                contextViewModel.ExecuteSaveAction<StakeholderDialogModel, StakeholderViewModel>();
            }

            // Both branches end here. The dialog is marked clean and not working, and then its
            // view is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        /// <summary>
        /// Picks how a new stakeholder node is inserted, based on the diagram that holds it.
        /// </summary>
        private void InsertNodeViewModel(StakeholderNodeDialogModel nodeDialogModel)
        {
            var contextViewModel = nodeDialogModel.ParentViewModel;
            // The operation path needs both a container lane and a parent of type
            // RequirementsDiagramWindowModel. A node without a lane, or with any other parent
            // type, takes the plain insert below.
            if ((nodeDialogModel.ContainerDiagramLane != null) &&
                (contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel"))
            {
                // The named service operation runs with the requirements diagram as context. It
                // receives the node and its lane in the first list and the diagram in the second,
                // so the node is inserted together with its lane.
                ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService",
                    "InsertNodeWithNodeReferences", contextViewModel,
                    new System.Collections.Generic.List<ViewModel>
                    {
                        nodeDialogModel, nodeDialogModel.ContainerDiagramLane
                    }, new System.Collections.Generic.List<ViewModel>
                    {
                        contextViewModel
                    });
            }
            else
            {
                // Plain path: the node is inserted and the result is read back as a
                // StakeholderNodeViewModel.
                ViewModelService.InsertViewModelAndQueryResult<StakeholderNodeViewModel>(nodeDialogModel);
            }
        }

        /// <summary>
        /// Gets the (owner) collection name.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // The match is on the full type name. A goal diagram window gives "StakeholderNodes",
            // a requirements diagram window gives "AdditionalNodes", and any other type gives
            // "AdditionalChildren".
            switch (contextViewModel.GetType().FullName)
            {
                case "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDiagramWindowModel":
                    return "StakeholderNodes";
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel":
                    return "AdditionalNodes";
                default:
                    return "AdditionalChildren";
            }
        }

        /// <summary>
        /// Execute command in another thread.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is raised before the task starts, so the command shows as busy for the
            // whole save.
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
                Execute((StakeholderDialogModel)contextViewModel, contextView));

            // The continuation runs after success and after a fault alike. Each inner exception of
            // a faulted task goes to ErrorProvider, and IsWorking is cleared in every case.
            task.ContinueWith(a =>
            {
                if (task.IsFaulted)
                {
                    if (task.Exception != null)
                    {
                        foreach (var ex in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                }

                IsWorking = false;
            });
        }
    }
}
