/*
 * Command for FileProduct entities, requiring read access and placed at position 2000, that passes
 * the context view model and the inherited DevianceContextEntityId to
 * LinkCreatorService.TryCreateLinkMail, keeping no state.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(2000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class FileProductCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
