/*
 * Asks for confirmation when nodes are dropped onto a requirements diagram lane that is bound to a
 * package. It checks whether a dropped node's semantic owner differs from that package, comparing
 * ids without their version. Init must store the diagram window before GetConfirmMessage runs,
 * because the owner lookup goes through it. The insert itself is run as a named operation on the
 * requirements diagram service.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    public class RequirementsDiagramDragDropInsertHandler : IDiagramDragDropInsertHandler
    {
        #region Fields

        private RequirementsDiagramWindowModel _requirementsDiagramWindow;

        #endregion Fields

        #region Public methods

        public bool GetConfirmMessage(ViewModel targetViewModel, IEnumerable<ViewModel> nodesAndLinksToInsert, out string message, out string title)
        {
            message = null;
            title = null;
            // Both outputs are null and no confirmation is requested when the drop target is not a
            // lane or the lane has no package.
            if (!(targetViewModel is RequirementsDiagramLaneViewModel laneViewModel) ||
                laneViewModel.PackageId == null)
            {
                return false;
            }

            var affectedNodesToMove = new List<GraphNodeViewModel>();
            // Links are skipped. Only graph nodes can be affected by the lane's package.
            foreach (var nodeViewModel in nodesAndLinksToInsert.OfType<GraphNodeViewModel>())
            {
                if (IsNodeAffectedByMoveToLanePackage(nodeViewModel, laneViewModel.PackageId))
                {
                    affectedNodesToMove.Add(nodeViewModel);
                }
            }

            if (affectedNodesToMove.Any())
            {
                // The count chooses the message. One affected node uses Message1, and for example
                // three use MessageN.
                if (affectedNodesToMove.Count() == 1)
                {
                    message = @"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Message1";
                }
                else
                {
                    message = @"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_MessageN";
                }
                // The localized text receives the lane's package name in its placeholder.
                message = string.Format(LocalizationManager.Instance.LocalizeString(message), laneViewModel.PackageName);
                title = LocalizationManager.Instance.LocalizeString(@"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Title");
                return true;
            }

            return false;
        }

        #endregion Public methods

        #region Private methods

        private bool IsNodeAffectedByMoveToLanePackage(GraphNodeViewModel nodeViewModel, EntityId packageId)
        {
            EntityId testedElementId = _requirementsDiagramWindow.GetRequirementsDiagramNodeSemanticElementOwnerId(nodeViewModel);

            // A node whose owner cannot be resolved counts as unaffected. A node already owned by
            // the lane's package counts as unaffected, even when the two ids differ in version.
            return testedElementId != null && packageId != null && !EntityId.AreEqualIgnoreVersion(packageId, testedElementId);
        }

        public void InsertAndQueryChangedViewModels(ViewModel targetViewModel, IEnumerable<ViewModel> nodesAndLinksToInsert, IEnumerable<ViewModel> viewModelsToRefresh)
        {
            // The target, the inserted items and the collection of view models to refresh are
            // passed unchanged to the service operation.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService",
                "InsertIntermediaryNodesAndSubNodesAndEdges",
                targetViewModel, nodesAndLinksToInsert, viewModelsToRefresh);
        }

        #endregion Private methods

        #region Construction Destruction

        internal void Init(RequirementsDiagramWindowModel diagramViewModel)
        {
            _requirementsDiagramWindow = diagramViewModel;
        }

        #endregion Construction Destruction
    }
}
