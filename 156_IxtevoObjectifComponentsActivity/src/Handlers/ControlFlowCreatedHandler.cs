/*
 * Makes one activity the predecessor of another. It builds a new PredecessorViewModel under the
 * target activity and runs AddControlFlow on the project plan service, then notifies the project
 * plan's children. Unlike the date and workload handlers, it tolerates a missing plan: no plan is
 * then added for re-query.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
    public class ControlFlowCreatedHandler
    {
        private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";
        private const string OPERATION_ID = "AddControlFlow";

        public void CreatePredecessor(IActivityView targetActivityViewModel, IActivityView sourceActivityViewModel)
        {
            CreatePredecessor((ViewModel)targetActivityViewModel, (ViewModel)sourceActivityViewModel);
        }

        private void CreatePredecessor(ViewModel targetActivityViewModel, ViewModel sourceActivityViewModel)
        {
            // The new predecessor is initialised under the target's id, and the source becomes its
            // SourceActivityId. The relationship is always finish-to-start, so the target follows
            // the source.
            var predecessorViewModel = new PredecessorViewModel();
            predecessorViewModel.InitNew(targetActivityViewModel.EntityId, targetActivityViewModel);
            predecessorViewModel.SourceActivityId = sourceActivityViewModel.EntityId;
            predecessorViewModel.RelationshipType = ControlFlowRelationshipType.FinishToStart;

            var projectPlanViewModelToRefresh = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(targetActivityViewModel, out var refreshOnlyChanged);
            var additionalViewModelsForQuery = new List<ViewModel>();
            // The plan is re-queried only when it exists and a full refresh is wanted; otherwise
            // the list stays empty.
            if (projectPlanViewModelToRefresh != null && refreshOnlyChanged == false)
            {
                additionalViewModelsForQuery.Add(projectPlanViewModelToRefresh);
            }

            // The target activity is the operation's context, and the predecessor is its
            // parameter.
            ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, OPERATION_ID, targetActivityViewModel, predecessorViewModel, additionalViewModelsForQuery);
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(projectPlanViewModelToRefresh);
        }
    }
}
