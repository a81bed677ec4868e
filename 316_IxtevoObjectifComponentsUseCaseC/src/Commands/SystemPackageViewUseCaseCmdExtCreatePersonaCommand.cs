/*
 * Offers a package-context command that creates a persona through a PersonaDialogModel dialog,
 * built on GenericCreateViewWithDialogCmd. The base command drives the dialog and the creation.
 * This class adds redirection keyed by "Persona" and an availability test. That test combines the
 * base check, create access on the context entity, and workspace-menu permission for the Persona
 * wrapper type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 300 orders it after the actor command (200) and before the persona scenario command
    /// (400).
    /// </summary>
    [CommandPosition( 300 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" )]
    public class SystemPackageViewUseCaseCmdExtCreatePersonaCommand : GenericCreateViewWithDialogCmd<PersonaDialogModel>
    {
        public override bool IsViewModelCommandRedirected( ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand )
        {
            // Uses the same redirection helper as the other package create commands, keyed here by
            // "Persona".
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected( contextViewModel, DevianceContextEntityId, "Persona", areModifierKeysPressed, out redirectionCommand );
        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel, PersonaDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // Delegates directly to the base two-argument Execute, with no entity type test of its
            // own.
            base.Execute( contextViewModel, contextView);
        }

        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // The null test comes before EntityId is read; menu permission is checked for the
            // Persona wrapper type or any of its sub-stereotypes.
            return base.CanExecute( contextViewModel ) &&
                   contextViewModel != null &&
                   contextViewModel.EntityId.HasCreateAccessKind() &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona", null );
        }
    }
}
