/*
 * Supplies the dialog, the target rules, the cleanup and the permission check for the standard and
 * flow port handlers. CreateNodeDialog builds a port dialog from the target node and lays it over
 * the temporary sub node. It then subscribes to name and stereotype changes, so the temporary
 * node's port part mirrors what the user enters. A target must be a part or reference node and
 * must also pass the internal-diagram port check. Creating a port needs rights for both the port
 * part type and the port type. When the temporary sub node is discarded, any other unsaved sub
 * nodes of the target are removed too.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;



namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers
{
    public partial class AddStandardPortPartNodeCustomStateMachine
    {

        #region Dialog

        /// <summary>
        /// Hides the base Dialog behind a typed view. The as cast returns null when the base dialog
        /// is not a standard port dialog.
        /// </summary>
        private StandardPortNodeDialogModel Dialog => base.Dialog as StandardPortNodeDialogModel;

        /// <summary>
        /// Erstellt einen Knotendialog
        /// </summary>
        /// <returns>Erstellter Dialog</returns>
        /// <generated />
        protected override ViewModel CreateNodeDialog()
        {
            StandardPortNodeDialogModel dialogModel = ViewModelService.InitViewModel<StandardPortNodeDialogModel>(TargetNode);

            // Copies the temporary node's position, size and z-order onto the dialog, so
            // TmpSubNode must already exist when this runs.
            SetNodeDialogPosition(TmpSubNode, dialogModel);
            // The lambdas read TmpSubNode when the event fires, not when they are subscribed. They
            // write into whatever temporary node is current at that moment.
            dialogModel.SemanticElement.PropertyChanged += (_, e) => 
            {
                if (e.PropertyName == "Name")
                {
                    // Each rename in the dialog is copied into the port part, so the preview node
                    // shows the name as it is typed.
                    TmpSubNode.StandardPortPart.StandardPortName = dialogModel.SemanticElement.Name;
                }
            };
            dialogModel.SemanticElement.Element.PropertyChanged += (_, e) => 
            {
                if (e.PropertyName == "StereoTypeId")
                {
                    // Mirrors a stereotype change into the port part so the preview matches the
                    // chosen stereotype.
                    TmpSubNode.StandardPortPart.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };

            return dialogModel;
        }
        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            // Accepts part nodes and reference nodes only, the same two parent types named in the
            // attributes on the handler.
            return targetNode is PartNodeViewModel || targetNode is ReferenceNodeViewModel;
        }
        private void SetNodeDialogPosition(StandardPortPartNodeViewModel tmpNodeViewModel, StandardPortNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }
        #endregion
        /// <summary>
        /// This is a second check, separate from the type test in CanHaveAsTargetNode. It delegates
        /// to the CanBeTargetNodeForPortNodeInInternalDiagram extension.
        /// </summary>
        protected override bool HasTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            return targetNode.CanBeTargetNodeForPortNodeInInternalDiagram();
        }
        protected override void DeleteTmpSubNodeFromNode()
        {
            base.DeleteTmpSubNodeFromNode();

            // With no target node there are no sub nodes to clean up, so the method stops after
            // the base removal.
            if (TargetNode == null)
                return;

            // Sub nodes without an EntityId have not been saved. ToList takes a snapshot first, so
            // RemoveNode does not change the sequence being looped over. For example, if a target
            // has three sub nodes and one has a null EntityId, only that one is removed.
            foreach(var p in TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList())
            {
                TargetNode.RemoveNode(p);
            }
        }
        public override bool HasRightToCreateSemanticElement()
        {
            // Both checks must pass. The user needs rights to create the port part type, or a
            // sub-stereotype of it, and also the port type.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart", null)
                && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort", null);
        }
    }
    public partial class AddFlowPortPartNodeCustomStateMachine
    {

        #region Dialog

        /// <summary>
        /// A typed view of the base dialog that yields null if the base dialog is not a flow port
        /// dialog.
        /// </summary>
        private FlowPortNodeDialogModel Dialog => base.Dialog as FlowPortNodeDialogModel;

        /// <summary>
        /// Erstellt einen Knotendialog
        /// </summary>
        /// <returns>Erstellter Dialog</returns>
        /// <generated />
        protected override ViewModel CreateNodeDialog()
        {
            FlowPortNodeDialogModel dialogModel = ViewModelService.InitViewModel<FlowPortNodeDialogModel>(TargetNode);

            // The temporary flow port node must exist at this point, because the dialog takes its
            // bounds and z-order.
            SetNodeDialogPosition(TmpSubNode, dialogModel);
            dialogModel.SemanticElement.PropertyChanged += (_, e) => 
            {
                if (e.PropertyName == "Name")
                {
                    // Keeps the preview flow port's name in step with the dialog.
                    TmpSubNode.FlowPortPart.FlowPortName = dialogModel.SemanticElement.Name;
                }
            };
            dialogModel.SemanticElement.Element.PropertyChanged += (_, e) => 
            {
                if (e.PropertyName == "StereoTypeId")
                {
                    TmpSubNode.FlowPortPart.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };

            return dialogModel;
        }
        protected override bool CanHaveAsTargetNode(GraphNodeViewModel targetNode)
        {
            // Flow ports accept the same two parent node types as standard ports.
            return targetNode is PartNodeViewModel || targetNode is ReferenceNodeViewModel;
        }
        private void SetNodeDialogPosition(FlowPortPartNodeViewModel tmpNodeViewModel, FlowPortNodeDialogModel dialogModel)
        {
            dialogModel.X = tmpNodeViewModel.X;
            dialogModel.Y = tmpNodeViewModel.Y;
            dialogModel.Width = tmpNodeViewModel.Width;
            dialogModel.Height = tmpNodeViewModel.Height;
            dialogModel.ZIndex = tmpNodeViewModel.ZIndex;
        }
        #endregion
        protected override bool HasTargetNodeSemanticElementRequiredAccessKind(GraphNodeViewModel targetNode)
        {
            // Applies the same internal-diagram access check used for standard ports.
            return targetNode.CanBeTargetNodeForPortNodeInInternalDiagram();
        }
        protected override void DeleteTmpSubNodeFromNode()
        {
            base.DeleteTmpSubNodeFromNode();

            if (TargetNode == null)
                return;

            // Removes every unsaved sub node of the target, going through a snapshot so the
            // removal does not disturb the loop.
            foreach(var p in TargetNode.GetSubNodes().Where(node => node.EntityId == null).ToList())
            {
                TargetNode.RemoveNode(p);
            }
        }
        public override bool HasRightToCreateSemanticElement()
        {
            // Requires creation rights for both the flow port part type and the flow port type, or
            // their sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart", null)
                && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort", null);
        }
    }
}
