/*
 * Deletes a lane from an activity diagram after confirmation, handling both lanes directly under a
 * region and lanes nested in another lane. DeleteViewModel first detaches the lane in the client
 * view models, removing the region from the diagram when its last lane goes, then sends one
 * DeleteLane operation to the lane model service with the lists of models to delete and save. Node
 * references collected while refreshing the region's node context are removed only after that
 * operation has been issued.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(600)]
    public class ActivityLaneViewDeleteCommand : DeleteViewCmd<ActivityLaneViewModel>
    {
        /// <summary>
        /// Service and operation identifiers passed to ViewModelService.ExecuteOperation in
        /// DeleteViewModel.
        /// </summary>
        protected string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.LaneModelService";
            }
        }

        protected string OperationId
        {
            get
            {
                return "DeleteLane";
            }
        }

        protected List<ViewModel> GetViewModelsToRefresh(ActivityLaneViewModel contextViewModel)
        {
            List<ViewModel> toSave = new List<ViewModel>();
            toSave.Add(contextViewModel);
            return toSave;
        }

        protected override bool GetExecuteAsync(ActivityLaneViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        protected override String GetConfirmCaption(ActivityLaneViewModel contextViewModel, object contextView)
        {
            String result = "" + LocalizationService.Localize("ActivityLaneViewDeleteCommand_ConfirmCaption");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override String GetConfirmQuestion(ActivityLaneViewModel contextViewModel, object contextView)
        {
            String result = "" + LocalizationService.Localize("ActivityLaneViewDeleteCommand_ConfirmQuestion");
            if (result.StartsWith("@", StringComparison.Ordinal))
            {
                result = "Are you sure you want to delete {0}?";
            }
            result = string.Format(result, contextViewModel.ActivityPartition.Name);
            return result;
        }

        /// <summary>
        /// Replaces the base flow: when the user confirms, the lane is deleted with the async flag
        /// from GetExecuteAsync; on cancel nothing changes.
        /// </summary>
        public override void Execute(ActivityLaneViewModel contextViewModel, object contextView)
        {
            if (Confirm(contextViewModel, contextView))
            {
                DeleteViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
            }
        }

        public override void DeleteViewModel(ActivityLaneViewModel contextViewModel, bool executeAsync)
        {

            // Set when removing this lane left its region with no lanes, which changes what is
            // saved and deleted further down.
            bool diagramWasDeleted = false;

            List<ViewModel> toSave = new List<ViewModel>();

            List<ViewModel> toDelete = new List<ViewModel>();
            
            // RefreshNodeContext fills these two sets: references to remove after the server
            // operation, and references already handled, which are passed on to each
            // RemoveNodeReference call.
            HashSet<NodeReferenceViewModel> nodeReferencesToProcess = new HashSet<NodeReferenceViewModel>();
            
            HashSet<NodeReferenceViewModel> nodeReferencesProcessed = new HashSet<NodeReferenceViewModel>();

            ViewModel parentLane = contextViewModel.ParentViewModel;

            // The cast throws InvalidCastException if the lane's region is not an
            // ActivityRegionViewModel.
            ActivityRegionViewModel region = (ActivityRegionViewModel)contextViewModel.Region;
            // Snapshot of the region's nodes taken before the lane is detached, for
            // RefreshNodeContext to work on after the layout changes.
            List<GraphNodeViewModel> allNodesAssignedToLane = region.RegionNodesRecursive.ToList();
            ActivityDiagramWindowModel diagram = (ActivityDiagramWindowModel)region.ParentDiagram;


            // A top-level lane hangs directly under its region; detaching the last one removes the
            // whole region from the diagram.
            if (parentLane is ActivityRegionViewModel)
            {
                toDelete.Add(contextViewModel.ActivityPartition);
                region.RemoveItemFromActivityLanes(contextViewModel);

                if(!region.Lanes.Any())
                {
                    diagram.RemoveItemFromActivityRegions(region);
                    diagramWasDeleted = true;
                }
            }
            else if (parentLane is ActivityLaneViewModel)
            {
                ActivityLaneViewModel parentActivityLane = parentLane as ActivityLaneViewModel;
                toDelete.Add(contextViewModel.ActivityPartition);
                parentActivityLane.RemoveItemFromChildActivityLanes(contextViewModel);
            }
            else
            {
                // A lane with no region or lane parent is reported as an error and the method
                // returns before anything is detached or sent.
                string msg = LocalizationService.BuildMessage("ModelActivityComponent_Exceptions_LaneToDeleteHasNoParent");
                ErrorProvider.Instance.AddError(new GeneralError(msg, ""));
                return;
            }
            if (!diagramWasDeleted)
            {
                // The remaining region is re-laid out so a sibling fills the freed space, then its
                // node context is refreshed, and the region goes into both lists sent to the
                // service.
                contextViewModel.FitSiblingToReplaceMe(true);
                region.RefreshNodeContext(allNodesAssignedToLane, nodeReferencesProcessed, nodeReferencesToProcess);
                toSave.Add(region);
                toDelete.Add(region);
            }
            else
            {
                // region.ParentDiagram and diagram are the same object, so when the region is gone
                // the diagram goes into both lists.
                toSave.Add(region.ParentDiagram);
                toDelete.Add(diagram);
            }

            // The partition itself was added to toDelete in either branch above, so the service
            // receives it together with the region or diagram.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, toDelete, toSave, executeAsync);
            
            // Each collected reference is removed from whichever region or lane holds it; any
            // other parent type throws NotSupportedException.
            foreach (NodeReferenceViewModel nodeRef in nodeReferencesToProcess)
            {
                
                ViewModel nodeRefParent = nodeRef.ParentViewModel;
                if (nodeRefParent is RegionViewModel)
                {
                    ((RegionViewModel)nodeRefParent).RemoveNodeReference(nodeRef, nodeReferencesProcessed);
                }
                else if (nodeRefParent is LaneViewModel)
                {
                    ((LaneViewModel)nodeRefParent).RemoveNodeReference(nodeRef, nodeReferencesProcessed);
                }
                else
                {
                    throw new NotSupportedException(string.Format("Delete a nodeReference from a object of type {0} is not supported.", nodeRefParent.GetType().Name));
                }
            }
        }
    }
}
