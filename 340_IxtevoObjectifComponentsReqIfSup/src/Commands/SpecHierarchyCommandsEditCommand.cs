using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsEditCommand.
    /// <see cref="SpecHierarchyCommandsEditCommand"/>
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SpecHierarchyCommandsEditCommand : GenericUpdateViewWithDialogCmd<SpecHierarchyDialogModel>
    {

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandEditCommand.
        /// </param>
        /// <param name="inputViewModel">
        /// InputViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandEditCommand.
        /// </param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SpecHierarchyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>Method, to execute ReqIfSupportComponent.SpecificationHierarchyCommandEditCommand.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        /// <summary>
        /// Sets up the dialog and makes it read-only without write access.
        /// </summary>
        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandEditCommand.
        /// </param>
        /// <param name="dialogModel">Dialog to setup.</param>
        protected override void SetupDialog(ViewModel contextViewModel, SpecHierarchyDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Edit needs only read access; users without write access still open the dialog, but
            // read-only.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
