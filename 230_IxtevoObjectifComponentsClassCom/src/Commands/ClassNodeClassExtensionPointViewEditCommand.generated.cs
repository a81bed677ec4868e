using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Command for editing a node or symbol of type "ClassNodeClassExtensionPoint"
    /// It is "pseudo"-generic by using the node class and a name. It can be used for all node classes in the model.
    /// Errors within the generic arguments with different node and dialog classes will be caught by the VM transformations.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ClassNodeClassExtensionPointViewEditCommand : UpdateViewWithDialogCmd<ClassNodeClassExtensionPointViewModel, ClassExtensionPointDialogModel>
    {
        /// <summary>
        /// Only forwards to the base choice of sync or async execution; kept as the override point
        /// for this node type.
        /// </summary>
        protected override bool GetExecuteAsync(ClassNodeClassExtensionPointViewModel contextViewModel, ClassExtensionPointDialogModel inputViewModel)
        {
            // Do by default stored user settings...
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// As the default implementation of the UpdateViewWithDialogCmd is using ViewModelService.ShowDialogAndInvokeOperationAsync explicitly a copy of the implementation is done here.
        /// </summary>
        public override void Execute(ClassNodeClassExtensionPointViewModel contextViewModel, object contextView)
        {
            // The dialog model is queried fresh by entity id to the configured depth, so it
            // reflects stored data rather than the diagram view model.
            ClassExtensionPointDialogModel dialogModel = ViewModelService.QueryViewModel<ClassExtensionPointDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
            // Read-only mirrors the lack of write access, so a user without write rights can still
            // open and view the dialog.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
            // Only shows the dialog here; unlike the base path through
            // ShowDialogAndInvokeOperationAsync, no update operation is invoked from this method.
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
