/*
 * Creates new packages on a package diagram. A temporary node follows the mouse, and then a dialog
 * or a form lets the user finish the package before it is created. The temporary node carries a
 * new package semantic element, and the add-view-model processing saves it, so Save itself sends
 * nothing. When the active form and diagram allow it, a form dialog is used and kept in sync
 * through name and stereotype callbacks. Otherwise the plain PackageNodeDialogModel is used.
 * Cancelling removes the temporary node and any other unsaved nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Handlers
{
    [AddNodeHandlerDiagramContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDiagramWindowModel", "PackageNodes")]
    public class AddPackageNodeStateMachine : AddNodeStateMachine<PackageNodeViewModel>
    {
        /// <summary>
        /// Copies the temporary node's bounds and z-order so the dialog opens at the node's place.
        /// </summary>
        private void SetNodeDialogPosition(PackageNodeViewModel tmpNodeViewModel, PackageNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }

        /// <summary>
        /// A package is attached only when the diagram is a PackageDiagramWindowModel. Otherwise
        /// the node is returned without one.
        /// </summary>
        protected override PackageNodeViewModel CreateTmpNode()
        {
            var retVal = base.CreateNode();

            var diagram = Diagram as PackageDiagramWindowModel;
            if (diagram != null)
            {

                // initialize new package
                retVal.Package = new PackageNodePackageViewModel();
                retVal.Package.InitNew(Diagram.OwnerEntityId, retVal);
                // The color comes from the active form's context stereotype when there is one, and
                // otherwise from the IPackage type.
                retVal.StereoTypeCustomColor = ActiveForm?.FormContextStereoTypeId != null
                    ? ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm.FormContextStereoTypeId.Id)
                    : ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByObjectifTypeFromCache(SemanticEntityType);
                Diagram.BringToFront(retVal);
            }

            return retVal;
        }

        protected override List<ViewModel> Save()
        {
            // no service-call is necessary, since the EntityCreate-AddViewModelProcessor will save the semantic instance used by the tmp node
            return new List<ViewModel>();
        }

        protected override void SetTmpNodePosition(SemanticPoint mousePosition)
        {
            // Math.Round uses banker's rounding: 12.6 becomes 13, and 12.5 becomes 12.
            TmpNode.X = Math.Round(mousePosition.X);
            TmpNode.Y = Math.Round(mousePosition.Y);
            // Workaround for the GraphNodeViewModel BringToFront fake-mutation
            TmpNode.IsExpanded = false;
        }

        /// <summary>
        /// Gives the base dialog as a PackageNodeDialogModel, or null when the base dialog is of
        /// another type.
        /// </summary>
        private PackageNodeDialogModel Dialog => base.Dialog as PackageNodeDialogModel;

        protected override ViewModel CreateNodeDialog()
        {
            var nodeDialogModel = ViewModelService.InitViewModel<PackageNodeDialogModel>(Diagram, 0, GetFilters());

            SetNodeDialogPosition(TmpNode, nodeDialogModel);

            // attach onto the TmpNode's property-changed events, and forward the changes to the dialog
            TmpNode.AttachTmpNodeToPropertyChanged(nodeDialogModel);

            // apply the color of the tmpNode, otherwise we will see the default value issued by the PackageNodeDialog
            nodeDialogModel.StereoTypeCustomColor = TmpNode.StereoTypeCustomColor;

            return nodeDialogModel;
        }

        protected override void DeleteTmpNodeFromDiagram()
        {
            base.DeleteTmpNodeFromDiagram();
            // Every node with no EntityId counts as unsaved and is removed. ToList takes a
            // snapshot first so that Nodes is not changed while it is being enumerated.
            foreach (var node in Diagram.Nodes.Where((node) => node.EntityId == null).ToList())
            {
                Diagram.RemoveNode(node);
            }
        }

        public override bool HasRightToCreateSemanticElement()
        {
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", null);
        }

        protected override string SemanticEntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

        /// <summary>
        /// Falls back to the plain node dialog when the diagram has no owner, when no form is
        /// found, or when the form is not an IFormDialogModel. Otherwise it wires the form's Name
        /// and StereoType edits back to the temporary node.
        /// </summary>
        protected override ViewModel CreateFormNodeDialog()
        {
            if (!TryGetFormContextEntityIds(out var semanticElementOwnerEntityId, out var containingRegionOrLaneEntityId))
            {
                return CreateNodeDialog();
            }

            if (!_formDiagramService.TryGetFormByEntityId(ActiveForm.FormEntityId, semanticElementOwnerEntityId, Diagram, OwnerPropertyName, out var formView))
            {
                return CreateNodeDialog();
            }

            var formDialogModel = formView as IFormDialogModel;
            if (formDialogModel == null)
            {
                return CreateNodeDialog();
            }

            formDialogModel.GetFormNodeView(TmpNode, Diagram.EntityId, containingRegionOrLaneEntityId);
            var stereoTypeName = _formDiagramService.GetStereoTypeNameByFullTypeName(SemanticEntityType);
            formDialogModel.AddPropertyChangedAction<string>("Name", NameChangedAction, string.Empty);
            formDialogModel.AddEnumPropertyChangedAction("StereoType", StereoTypeChangedAction, stereoTypeName);
            formDialogModel.CreateNewNodeFunction = CreateNewNode;
            formDialogModel.SetPropertyChangedActions(TmpNode);
            return formView;
        }

        /// <summary>
        /// The region or lane id is always null here, and the method fails only when the diagram
        /// has no owner.
        /// </summary>
        private bool TryGetFormContextEntityIds(out EntityId semanticElementOwnerEntityId, out EntityId containingRegionOrLaneEntityId)
        {
            semanticElementOwnerEntityId = Diagram.OwnerEntityId;
            containingRegionOrLaneEntityId = null;
            return semanticElementOwnerEntityId != null;
        }

        /// <summary>
        /// Nodes that are not packages are ignored.
        /// </summary>
        private void NameChangedAction(string name, IGraphNodeElementViewModel node)
        {
            var package = node as PackageNodeViewModel;
            if (package == null)
            {
                return;
            }
            package.Package.Name = name;
        }

        /// <summary>
        /// An unknown stereotype name resolves to null, which clears the package's StereoTypeId.
        /// </summary>
        private void StereoTypeChangedAction(string stereoTypeName, IGraphNodeElementViewModel node)
        {
            var target = node as PackageNodeViewModel;
            if (target == null)
            {
                return;
            }

            var stereoType = StereoTypeCacheHelper.GetCachedStereoType(stereoTypeName);
            target.Package.StereoTypeId = stereoType?.EntityId;
        }

        /// <summary>
        /// The form calls this to create extra nodes. Each node gets a new package owned by
        /// semanticElementOwnerId, not by the diagram's owner.
        /// </summary>
        private GraphNodeViewModel CreateNewNode(EntityId semanticElementOwnerId)
        {
            var newNode = new PackageNodeViewModel();
            newNode.InitNew(Diagram.EntityId, Diagram);
            newNode.Package = new PackageNodePackageViewModel();
            newNode.Package.InitNew(semanticElementOwnerId, newNode);
            // apply stereotypeCustomColor
            newNode.StereoTypeCustomColor = ApplicationService.WorkspaceMenu.GetStereotypeCustomColorByStereoTypeIdFromCache(ActiveForm?.FormContextStereoTypeId?.Id);

            return newNode;
        }

        /// <summary>
        /// The dialog opens in a form pane when possible and as the base dialog otherwise.
        /// </summary>
        protected override void ShowDialog(LeftButtonDownEventParams eventParams)
        {
            if (!WpfViewService.PaneService.TryOpenFormPane(base.Dialog))
            {
                base.ShowDialog(eventParams);
            }
        }
    }
}
