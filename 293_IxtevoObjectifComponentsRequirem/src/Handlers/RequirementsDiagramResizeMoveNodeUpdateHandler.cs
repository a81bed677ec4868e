/*
 * Decides whether resizing or moving nodes on a requirements diagram needs a confirmation, because
 * nodes now sit in lanes whose package is not their owner. Each added node reference is matched to
 * a node of the diagram window by id. A node is affected when its owner differs from the package
 * of the lane it lands in. The counts and package names found this way choose the message. The
 * update itself is run as a named service operation on the diagram window. Init must be called
 * first.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.Constants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers
{
    public class RequirementsDiagramResizeMoveNodeUpdateHandler : IDiagramResizeMoveNodeUpdateHandler
    {
        #region Fields

        private RequirementsDiagramWindowModel _requirementsDiagramWindow;

        #endregion Fields

        #region Public methods

        public bool GetConfirmMessage(IEnumerable<GraphNodeViewModel> movedNodes, IEnumerable<ViewModel> viewModelsToUpdate, HashSet<NodeReferenceViewModel> addedNodeRefs, HashSet<NodeReferenceViewModel> deletedNodeRefs, out string message, out string title)
        {
            var affectedLanePackageNames = new HashSet<string>();
            // return true, so the update is confirmed if any requirement node is moved to another lane with a package
            var affectedNodesToMove = new List<GraphNodeViewModel>();
            var result = 0;
            // Each added reference is cast to a lane node reference, and its parent is checked to
            // be a lane that has a package.
            foreach (RequirementsDiagramLaneNodeReferenceViewModel nodeReference in addedNodeRefs)
            {
                // find the corresponding is (will be) a real node in the new lane
                var nodeViewModel = _requirementsDiagramWindow.Nodes.FirstOrDefault(n => n.Id == nodeReference.NodeId.Id);

                if (nodeReference.ParentViewModel is RequirementsDiagramLaneViewModel laneViewModel &&
                    nodeViewModel != null &&
                    laneViewModel.PackageId != null &&
                    IsNodeAffectedByMoveToLanePackage(nodeViewModel, laneViewModel.PackageId))
                {
                    affectedNodesToMove.Add(nodeViewModel);
                    result ++;
                    // Package names go into a set, so two nodes moved into lanes of the same
                    // package still give a single name.
                    affectedLanePackageNames.Add(laneViewModel.PackageName);
                }
            }

            if (affectedLanePackageNames.Any())
            {
                // The && terms bind before the ||. The generic message is used when any moved node
                // is not affected, when a node with entity and semantic ids has an entity type
                // outside the synchronized set, or when more than one package is involved.
                if (movedNodes.Any(n => !affectedNodesToMove.Contains(n) || n.EntityId != null && n.SemanticElementId != null && !RequirementsDiagramConstants.SemanticTypeFullNamesToSynchronizeRequirementLanePackage.Contains(n.SemanticElementId.EntityTypeId)) || 
                    affectedLanePackageNames.Count != 1)
                {
                    // This message is not formatted with a package name, because several packages
                    // or mixed nodes are involved.
                    message = LocalizationManager.Instance.LocalizeString(@"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_MessageNWithNPackages");
                }
                else
                {
                    // Example: two synchronized nodes moved into lanes of the same package P give
                    // result 2, so MessageN is used and formatted with P.
                    if (result == 1)
                    {
                        message = @"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Message1";
                    }
                    else
                    {
                        message = @"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_MessageN";
                    }
                    message = string.Format(LocalizationManager.Instance.LocalizeString(message), affectedLanePackageNames.First());
                }
                title = LocalizationManager.Instance.LocalizeString(@"RequirementsDiagramResizeMoveNodeUpdateHandler_ConfirmMoveToPackage_Title");
                return true;
            }

            // Both outputs are null and false is returned when no added reference landed a node in
            // a lane of another package.
            message = null;
            title = null;
            return false;
        }

        #endregion Public methods

        #region Private methods

        private bool IsNodeAffectedByMoveToLanePackage(GraphNodeViewModel nodeViewModel, EntityId packageId)
        {
            EntityId testedElementId = _requirementsDiagramWindow.GetRequirementsDiagramNodeSemanticElementOwnerId(nodeViewModel);

            return testedElementId != null && packageId != null && !EntityId.AreEqualIgnoreVersion(packageId, testedElementId);
        }

        public void UpdateAndQueryChangedViewModels(IEnumerable<ViewModel> viewModelsToUpdate, IEnumerable<ViewModel> viewModelsToRefresh)
        {
            // The operation receives the diagram window together with the view models to update
            // and to refresh.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementsDiagramService", "UpdateElementsAfterResizeMoveNodes", _requirementsDiagramWindow, viewModelsToUpdate, viewModelsToRefresh);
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
