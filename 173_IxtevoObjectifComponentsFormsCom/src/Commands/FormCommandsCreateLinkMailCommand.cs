/*
 * Adds a Form-entity command that needs write access and sits at position 800. It passes the
 * context view model and DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(800)]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    public class FormCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // The third argument is passed as null, and the result of the service call is not
            // checked here.
            LinkCreatorService.TryCreateLinkMail( contextViewModel, DevianceContextEntityId, null);
        }
    }
}
