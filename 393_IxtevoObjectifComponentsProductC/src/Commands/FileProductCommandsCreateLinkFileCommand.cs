/*
 * Command for FileProduct entities, requiring read access and placed at position 1800, that passes
 * the context view model and the inherited DevianceContextEntityId to
 * LinkCreatorService.TrySaveArtefactAsLinkFile and keeps no state of its own.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(1800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    public class FileProductCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }
}
