/*
 * Places a new persona node on a use-case or requirements diagram at the point the user clicked.
 * CreateTmpNode builds a temporary node with its persona view model and colour, and
 * SetTmpNodePosition snaps it to the click point. A creation dialog is then built:
 * CreateFormNodeDialog uses a form from the active form context when one can be found and wires
 * the form's Name and StereoType edits back into the persona, and otherwise it falls back to
 * CreateNodeDialog. Both dialog paths throw if the temporary node overlaps the diagram's regions.
 * ShowDialog first tries to open the dialog in a form pane. DeleteTmpNodeFromDiagram also removes
 * every node on the diagram that has no entity id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    /// <summary>
    /// Defines a non-ridable State Machine to create a Node Element
    /// The Point is provided by an MouseClickEvent from the UI (View)
    /// </summary>
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel", "PersonaNodes")]
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", "AdditionalNodes")]
    public class AddPersonaNodeStateMachine : AddNodeStateMachine<PersonaNodeViewModel>
    {
        protected override PersonaNodeViewModel CreateTmpNode()
        {
            // The persona is initialised with the diagram's owner entity id and the node itself.
            // Its colour comes from the active form's stereotype when that id is set, and
            // otherwise from the persona entity type named by SemanticEntityType.
            var node = CreateNode();
            node.Persona = new PersonaNodePersonaViewModel();
            node.Persona.InitNew(Diagram.OwnerEntityId, node);

            node.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);

            Diagram.BringToFront(node);

            return node;
        }

        /// <summary>
        /// Always returns an empty list, so no view models are handed back from this class's Save.
        /// </summary>
        protected override List<ViewModel> Save()
        {
            return new List<ViewModel>();
        }

        /// <summary>
        /// Coordinates are rounded with Math.Round, which rounds midpoints to even: a click at
        /// 12.6, 12.5 is stored as 13, 12 and a click at 13.5 becomes 14. The node always starts
        /// collapsed.
        /// </summary>
        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            TmpNode.IsExpanded = false;
        }

        private PersonaNodeDialogModel Dialog => base.Dialog as PersonaNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            // The dialog takes the temporary node's position, size and z-order before the overlap
            // check runs, so it is placed where the node would be created.
            var dialog = ViewModelService.InitViewModel<PersonaNodeDialogModel>(Diagram, 0, GetFilters());
            SetNodeDialogPosition(TmpNode, dialog);

            // The temporary node is checked against every region of the diagram. If it overlaps,
            // an exception carrying a message key aborts the dialog creation.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            // The first lane that contains the node becomes the dialog's container, or null if
            // there is none. Write access is validated only when a lane was found.
            dialog.ContainerDiagramLane = Diagram.GetNodeContainingRegionOrLane(TmpNode).OfType<LaneViewModel>().FirstOrDefault();
            dialog.ContainerDiagramLane?.ValidateSemanticElementWriteAccess();

            // The node is tied to the dialog's property changes, and the dialog takes the node's
            // stereotype colour.
            TmpNode.AttachTmpNodeToPropertyChanged(dialog);
            dialog.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;
            return dialog;
        }

        private void SetNodeDialogPosition(PersonaNodeViewModel tmpNodeViewModel, PersonaNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();
            // After the base removal, every node on the diagram whose EntityId is null is removed,
            // not only the temporary node. The query is materialised with ToList before the loop
            // because RemoveNode changes Diagram.Nodes.
            foreach (var node in Diagram.Nodes
                .Where(node =>
                    node.EntityId == null)
                .ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona", null);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona";

        /// <summary>
        /// Methods for the ability 'generic dialog creation based on entitytype'
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            // CreateFormNodeDialog falls back to the plain node dialog in three cases: no owner
            // entity id is available, no form is found for the active form's entity id, or the
            // found form is not an IFormDialogModel.
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out var formViewModel))
            {
                return CreateNodeDialog();
            }

            if (!(formViewModel is IFormDialogModel formDialogModel))
            {
                return CreateNodeDialog();
            }

            // The form receives the temporary node together with the diagram and lane ids. Name
            // and StereoType edits are routed into the persona, and the form can create further
            // nodes through CreateNewNode. The default stereotype name is looked up from the
            // persona entity type name.
            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
            formDialogModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, stereoTypeName);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;

            // The same overlap check as in CreateNodeDialog. Here it runs after the form has been
            // wired but before SetPropertyChangedActions is applied to the temporary node.
            if (!TmpNode.SatisfiesNodeOverlapConstraint(Diagram.Regions.ToList()))
            {
                throw new Exception("_MESSAGE_|Diagram_CreateNewNode_Message_NoFreeSpace");
            }

            formDialogModel.SetPropertyChangedActions(TmpNode);

            return formViewModel;
        }

        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            // The owner always comes from the diagram's owner entity. A containing lane is looked
            // up only when the diagram's entity type is the requirements diagram; on any other
            // diagram the lane id stays null. The method succeeds whenever the owner id is
            // non-null, with or without a lane.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;
            LaneViewModel diagramLane = null;

            if (Diagram.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                diagramLane = Diagram.GetNodeContainingLane(TmpNode, "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramLaneViewModel");
            }

            if (diagramLane != null)
            {
                diagramLane.ValidateSemanticElementWriteAccess();
                containingRegionOrLaneEntityId = diagramLane.EntityId;
            }

            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // Nodes that are not persona nodes are ignored, so the typed name is written only to a
            // persona's name.
            if (!(node is PersonaNodeViewModel personaNodeViewModel))
            {
                return;
            }
            personaNodeViewModel.Persona.PersonaName = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            if (!(node is PersonaNodeViewModel personaNodeViewModel))
            {
                return;
            }
            // The stereotype is looked up by name in the cache. When no cached stereotype matches,
            // the persona's StereoTypeId is set to null.
            personaNodeViewModel.Persona.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            // Builds a fresh persona node on this diagram whose persona is owned by the id passed
            // in. Unlike CreateTmpNode, the colour is taken only from the active form's stereotype
            // id, which may be null, with no fallback to the entity type and no BringToFront.
            var node = new PersonaNodeViewModel();
            node.InitNew(Diagram.EntityId, Diagram);

            node.Persona = new PersonaNodePersonaViewModel();
            node.Persona.InitNew(semanticElementOwnerId, node);

            node.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return node;
        }

        [SuppressMessage("Microsoft.ReSharper", "CognitiveComplexity",
            Justification = "ignorieren")]
        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            // When the form pane service opens the dialog as a pane, the base dialog display is
            // skipped entirely.
            if (WpfViewService.PaneService.TryOpenFormPane(base.Dialog)) { return; }
            base.ShowDialog(eventParams);
        }
    }
}
