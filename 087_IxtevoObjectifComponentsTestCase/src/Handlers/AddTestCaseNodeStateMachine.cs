/*
 * Runs the interactive creation of a new test case node on requirements and use-case diagrams. A
 * temporary node is created and positioned first. A dialog is then opened to fill in the test
 * case: a configured form pane where one exists, and otherwise the standard node dialog. Leftover
 * temporary nodes with no entity id are deleted from the diagram afterwards. The form path uses
 * callbacks that copy name and stereotype edits from the form into the node's test case, and a
 * factory for creating further nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "AdditionalNodes")]
    public class AddTestCaseNodeStateMachine : AddNodeStateMachine<TestCaseNodeViewModel>
    {
        /// <summary>
        /// The temporary node's test case is owned by the diagram's owner. Its color comes from the
        /// active form's context stereotype if one is set, and otherwise from the test case entity
        /// type.
        /// </summary>
        protected override TestCaseNodeViewModel CreateTmpNode()
        {
            var tmpNode = base.CreateNode();
            tmpNode.TestCase = new TestCaseNodeTestCaseViewModel();
            tmpNode.TestCase.InitNew(Diagram.OwnerEntityId, tmpNode);
            tmpNode.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);
            Diagram.BringToFront(tmpNode);

            return tmpNode;
        }

        /// <summary>
        /// Returns an empty list, so no view models are reported as saved by this handler.
        /// </summary>
        protected override List<ViewModel> Save()
        {
            return new List<ViewModel>();
        }

        /// <summary>
        /// Coordinates are rounded with Math.Round's default to-even rule, so 12.6 becomes 13 and
        /// 12.5 becomes 12. Every new node starts collapsed.
        /// </summary>
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Hides the base Dialog property with a typed view of it. The result is null when the base
        /// dialog is not a TestCaseNodeDialogModel.
        /// </summary>
        private new TestCaseNodeDialogModel Dialog => base.Dialog as TestCaseNodeDialogModel;

        /// <summary>
        /// The dialog copies the temporary node's geometry and color. Creation is aborted with a
        /// message-key exception if the node violates the overlap constraint against the diagram's
        /// regions.
        /// </summary>
        protected override ViewModel CreateNodeDialog()
        {
            var dialogModel = ViewModelService.InitViewModel<TestCaseNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialogModel);

            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }
            

            // The first lane containing the temporary node, if any, becomes the dialog's
            // container. Write access to that lane is validated before the dialog is returned.
            dialogModel.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<LaneViewModel>().FirstOrDefault();
            dialogModel.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();

            TmpNode.AttachTmpNodeToPropertyChanged(dialogModel);

            dialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;
            dialogModel.SemanticElement.IsReadOnly = false;
            return dialogModel;
        }

        private void SetNodeDialogPosition(TestCaseNodeViewModel tmpNodeViewModel, TestCaseNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        /// <summary>
        /// After the base removal, every node still without an entity id is removed as well. The
        /// matches are first copied to a list so the diagram's node collection is not changed while
        /// it is being enumerated.
        /// </summary>
        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();
            //Delete TmpNode Childs
            foreach (var tmpNode in Diagram.Nodes.Where(node => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(tmpNode);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", null);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase";

        #region FormDiagram

        /// <summary>
        /// Falls back to the standard node dialog in three cases: when there is no owner id, when
        /// no form is found for the active form, and when the found view model is not an
        /// IFormDialogModel.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out ViewModel viewModel))
            {
                return CreateNodeDialog();
            }

            if (!(viewModel is IFormDialogModel formDialogModel))
            {
                return CreateNodeDialog();
            }

            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            // The stereotype name derived from the entity type is passed as the initial value for
            // the StereoType enum property.
            string methodStereoType = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);

            formDialogModel.AddPropertyChangedAction("Name", NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, methodStereoType);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;

            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            formDialogModel.SetPropertyChangedActions(TmpNode);

            return viewModel;
        }

        /// <summary>
        /// The owner is always the diagram's owner. A containing lane is only looked up on
        /// requirements diagrams, and its write access is checked before its id is used. The method
        /// returns true exactly when the owner id is not null.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;
            LaneViewModel containingLane = null;

            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                containingLane = Diagram.GetNodeContainingLane<Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramLaneViewModel>(TmpNode);
            }

            if (containingLane != null)
            {
                containingLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = containingLane.EntityId;
            }

            return semanticElementOwnerEntityId != null;
        }

        /// <summary>
        /// Copies the form's name into the node's test case. Nodes of any other type are ignored.
        /// </summary>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            if (!(node is TestCaseNodeViewModel testCaseNode))
            {
                return;
            }

            testCaseNode.TestCase.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is TestCaseNodeViewModel testCaseNode))
            {
                return;
            }

            // Stores the cached stereotype's entity id, or null when no stereotype with that name
            // is cached.
            testCaseNode.TestCase.StereoTypeId = Components.WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        /// <summary>
        /// Used by the form dialog to create additional nodes. Unlike the temporary node, these
        /// take their owner from the caller, and their color comes only from the active form's
        /// stereotype id, which may be null.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var tmpNode = new TestCaseNodeViewModel();
            tmpNode.InitNew(Diagram.EntityId, Diagram);
            tmpNode.TestCase = new TestCaseNodeTestCaseViewModel();
            tmpNode.TestCase.InitNew(semanticElementOwnerId, tmpNode);
            tmpNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return tmpNode;
        }

        /// <summary>
        /// When a form pane opens for the dialog, the base modal display is skipped.
        /// </summary>
        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            var isPaneOpened = WpfViewService.PaneService.TryOpenFormPane(base.Dialog);
            if (isPaneOpened) return;

            base.ShowDialog(eventParams);
        }

        #endregion
    }
}
