/*
 * Places a new persona scenario node on the use case diagram through a dialog, which does the
 * actual saving. CreateTmpNode builds a temporary node with its semantic view model and stereotype
 * colour. CreateNodeDialog or CreateFormNodeDialog then produces the dialog that edits that node.
 * When a form is available, the form dialog gets name and stereotype callbacks and a factory that
 * write into the temporary or new nodes. ShowDialog opens the dialog in a form pane when it can,
 * and DeleteTmpNodeFromDiagram removes every unsaved node when the operation ends.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Handlers
{
    /// <summary>
    /// Binds this handler by name to the use case diagram window model type and the
    /// PersonaScenarioNodes key.
    /// </summary>
    [AddNodeHandlerDiagramContext(
        "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramWindowModel",
        "PersonaScenarioNodes"
    )]
    public class AddPersonaScenarioNodeStateMachine : AddNodeStateMachine<PersonaScenarioNodeViewModel>
    {
        protected override PersonaScenarioNodeViewModel CreateTmpNode()
        {
            // Uses base.CreateNode for the view itself and then attaches a semantic view model
            // owned by the diagram's owner entity.
            var node = base.CreateNode();

            node.PersonaScenario = new PersonaScenarioNodePersonaScenarioViewModel();
            node.PersonaScenario.InitNew(Diagram.OwnerEntityId, node);

            // When the active form has a context stereotype, the colour comes from that
            // stereotype; otherwise it is looked up by SemanticEntityType.
            node.StereoTypeCustomColor = (ActiveForm?.FormContextStereoTypeId != null) ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id) : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache((SemanticEntityType));

            Diagram.BringToFront(node);

            return node;
        }

        protected override List<ViewModel> Save()
        {
            // no save - only diaglog does save
            return new List<ViewModel>();
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Coordinates are rounded to whole units; for example, a mouse position of (12.6,
            // 40.2) places the node at (13, 40).
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);

            // The node is placed collapsed.
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Yields null when base.Dialog is not a PersonaScenarioNodeDialogModel.
        /// </summary>
        private PersonaScenarioNodeDialogModel Dialog => base.Dialog as PersonaScenarioNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            // The dialog is initialised against this diagram with the current filters.
            var nodeDialog = ViewModelService.InitViewModel<PersonaScenarioNodeDialogModel>(this.Diagram, 0, GetFilters(), null);

            SetNodeDialogPosition(TmpNode, nodeDialog);
            // Keep properties in pace that affects node view
            TmpNode.AttachTmpNodeToPropertyChanged(nodeDialog);
            // The colour is copied once here, after the property change hookup, so the dialog
            // shows the same stereotype colour as the node.
            nodeDialog.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;
            return nodeDialog;
        }

        /// <summary>
        /// Copies the node's position, size and z-order so that the dialog sits exactly over the
        /// temporary node.
        /// </summary>
        private void SetNodeDialogPosition(PersonaScenarioNodeViewModel tmpNodeViewModel, PersonaScenarioNodeDialogModel dialogModel)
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

            // Collects every diagram node without an entity id, not only the temporary node. The
            // list is materialised with ToList before the loop because RemoveNode changes
            // Diagram.Nodes.
            var childrenTmpViewsWithoutSemanticElementId = Diagram.Nodes.Where(node => node.EntityId == null).ToList();

            foreach (var child in childrenTmpViewsWithoutSemanticElementId)
            {
                Diagram.RemoveNode(child);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            // Allows creation only when the workspace grants the persona scenario type or one of
            // its sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario");
        }

        protected override string SemanticEntityType
        {
            get
            {
                // This full type name is the key for the colour lookup, the stereotype name for
                // forms and the access check.
                return "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario";
            }
        }

        #region ICreateNodeHandler

        protected override ViewModel CreateFormNodeDialog()
        {
            // CreateFormNodeDialog falls back to the plain dialog when the diagram has no owner,
            // when no form is found for the active form id, or when the form is not an
            // IFormDialogModel.
            EntityId semanticElementOwnerEntityId;
            EntityId containingRegionOrLaneEntityId;
            if (!TryGetFormContextEntityIds(
                    out semanticElementOwnerEntityId,
                    out containingRegionOrLaneEntityId))
            {
                // No context, create usual dialog 
                return CreateNodeDialog();
            }

            ViewModel formNodeDialog;
            if (!_formDiagramService.TryGetFormByEntityId(
                    ActiveForm.FormEntityId,
                    semanticElementOwnerEntityId,
                    Diagram,
                    OwnerPropertyName,
                    out formNodeDialog))
            {
                return CreateNodeDialog();
            }

            var iFormDialog = formNodeDialog as IFormDialogModel;
            if (iFormDialog == null)
            {
                return CreateNodeDialog();
            }

            // ENSURE NODE IS IN PLACE
            iFormDialog.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);

            // Register action how the user input data should be used
            var fullTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(this.SemanticEntityType);

            // NODE ACTIONS START ##################################################

            // string version.
            iFormDialog.AddPropertyChangedAction<string>(
                "Name",
                NameChangedAction,
                string.Empty);

            // Enumeration version.
            iFormDialog.AddEnumPropertyChangedAction(
                "StereoType",
                StereoTypeChangedAction,
                fullTypeName);

            // The form calls this factory to add further nodes, each owned by the semantic owner
            // id that the form passes in.
            iFormDialog.CreateNewNodeFunction = CreateNewNode;

            // Hook up all properties to send changed notification  
            iFormDialog.SetPropertyChangedActions(TmpNode);

            // NODE ACTIONS END ####################################################

            // Node exists in the form. Reuse it to create semantic Elements
            return formNodeDialog;
        }

        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            // The owner entity id comes only from the diagram, and the region or lane id is always
            // null, so this returns false only when the diagram has no owner.
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;
            return semanticElementOwnerEntityId != null;
        }

        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            // Callbacks for node types other than persona scenario nodes are ignored.
            var myNode = node as PersonaScenarioNodeViewModel;
            if (myNode == null) return;
            myNode.PersonaScenario.Name = name;
        }

        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            var myNode = node as PersonaScenarioNodeViewModel;
            if (myNode == null) return;
            // When the stereotype name is not in the cache, the stereotype id becomes null.
            myNode.PersonaScenario.StereoTypeId = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName)?.EntityId;
        }

        // Create a new node for the form.
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var newNode = new PersonaScenarioNodeViewModel();
            // The view belongs to this diagram, while its semantic element belongs to the owner id
            // supplied by the form.
            newNode.InitNew(Diagram.EntityId, Diagram);
            newNode.PersonaScenario = new PersonaScenarioNodePersonaScenarioViewModel();
            newNode.PersonaScenario.InitNew(semanticElementOwnerId, newNode);

            // Unlike CreateTmpNode, there is no fallback by entity type here; without a form
            // context the lookup receives a null id.
            newNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return newNode;
        }

        #endregion ICreateNodeHandler

        /// <summary>
        ///  Open PersonaScenarioNode dialog in own paneservice
        /// </summary>
        /// <param name="eventParams"></param>
        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            // The form pane is tried first; the base dialog is shown only when the pane does not
            // open.
            var hasOpenedDialogPane = WpfViewService.PaneService.TryOpenFormPane(base.Dialog);
            if (!hasOpenedDialogPane)
            {
                base.ShowDialog(eventParams);
            }
        }
    }
}
