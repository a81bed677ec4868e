/*
 * Offers a package-context command that creates an actor through an ActorDialogModel dialog, built
 * on GenericCreateViewWithDialogCmd. The base command drives the dialog and creation. This class
 * adds redirection keyed by "Actor" and a guard in the three-argument Execute that does nothing
 * unless the context entity is an IPackage. Availability requires the base check, create access on
 * the context entity, and workspace-menu permission for the IActor type.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 200 places it before the persona (300), persona scenario (400) and use case diagram
    /// (500) create commands on the same package type.
    /// </summary>
    [CommandPosition( 200 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor" )]
    public class SystemPackageViewUseCaseCmdExtCreateActorCommand : GenericCreateViewWithDialogCmd<ActorDialogModel>
    {
        public override bool IsViewModelCommandRedirected( ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand )
        {
            // The shared helper decides redirection from the "Actor" element name, the deviance
            // context entity and the modifier-key state, and fills redirectionCommand.
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected( contextViewModel, DevianceContextEntityId, "Actor", areModifierKeysPressed, out redirectionCommand );
        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel, ActorDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // Passes null as the result callback straight to the base three-argument overload.
            base.Execute( contextViewModel, contextView, null );
        }

        public override void Execute( ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction )
        {
            // A null DevianceContextEntityId makes the null-conditional comparison true, so the
            // command also returns silently when no context entity is set.
            if( DevianceContextEntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )
            {
                return;
            }

            base.Execute( contextViewModel, contextView, processResultAction );
        }

        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // contextViewModel is tested for null before EntityId is read, so the short-circuit
            // keeps a null context from being dereferenced.
            return base.CanExecute( contextViewModel ) &&
                   contextViewModel != null &&
                   contextViewModel.EntityId.HasCreateAccessKind() &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor", null );
        }
    }
}
