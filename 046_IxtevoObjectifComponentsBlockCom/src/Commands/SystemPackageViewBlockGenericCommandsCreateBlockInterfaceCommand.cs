/*
 * Creates a BlockInterface from a package through the generic create-with-dialog base, leaving the
 * base Execute and async choice as they are. It is enabled only when the base CanExecute passes,
 * the context is non-null, its EntityId has create access, and the workspace menu allows creating
 * BlockInterface or a sub-stereotype. IsViewModelCommandRedirected defers to
 * DefaultCommandExtension with the "BlockInterface" key and the modifier-key state, which may
 * supply another command to run.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#pragma warning disable
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(0)]
    [GenericeCommandForEntityType(Id="Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes(TypeNames="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
    public class SystemPackageViewBlockGenericCommandsCreateBlockInterfaceCommand : GenericCreateViewWithDialogCmd<BlockInterfaceDialogModel>, IGenericConfigurableCommand 
    {
        public override bool IsViewModelCommandRedirected(
            ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(
                contextViewModel, DevianceContextEntityId, "BlockInterface", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockInterfaceDialogModel inputViewModel) {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        
        public override void Execute(ViewModel contextViewModel, object contextView) {

            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// Also offers the command on the references control.
        /// </summary>
        public override bool IsAvailableOnReferencesControl {

            get {
                return true;
            }
        }
        
        public override bool CanExecute(ViewModel contextViewModel) {

            // Order matters in this short-circuit chain: the null check comes before EntityId is
            // read, and the workspace permission is asked only after create access on the entity
            // holds.
            return base.CanExecute(contextViewModel) && (contextViewModel != null) && (contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface", null));
        }
    }
}
