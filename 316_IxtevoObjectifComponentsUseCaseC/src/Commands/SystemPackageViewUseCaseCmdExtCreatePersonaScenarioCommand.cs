/*
 * Offers a package-context command that creates a persona scenario through a
 * PersonaScenarioDialogModel dialog, built on GenericCreateViewWithDialogCmd. The base command
 * runs the dialog and the creation. This class contributes redirection keyed by "PersonaScenario"
 * and an availability rule. That rule needs the base check, create access on the context entity,
 * and workspace-menu permission for the PersonaScenario wrapper type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 400 follows the persona command (300) and precedes the use case diagram command
    /// (500).
    /// </summary>
    [CommandPosition( 400 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario" )]
    public class SystemPackageViewUseCaseCmdExtCreatePersonaScenarioCommand : GenericCreateViewWithDialogCmd<PersonaScenarioDialogModel>
    {
        public override bool IsViewModelCommandRedirected( ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand )
        {
            // Redirection is resolved by the shared helper from "PersonaScenario", the deviance
            // context entity and whether modifier keys are held.
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected( contextViewModel, DevianceContextEntityId, "PersonaScenario", areModifierKeysPressed, out redirectionCommand );
        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel, PersonaScenarioDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // Hands execution to the base overload unchanged, without checking the context entity
            // type.
            base.Execute( contextViewModel, contextView);
        }

        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // Short-circuit order matters: the null test guards the EntityId access that follows
            // it.
            return base.CanExecute( contextViewModel ) &&
                   contextViewModel != null &&
                   contextViewModel.EntityId.HasCreateAccessKind() &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario", null );
        }
    }
}
