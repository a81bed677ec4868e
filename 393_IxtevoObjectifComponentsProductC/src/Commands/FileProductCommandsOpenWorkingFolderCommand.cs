/*
 * Opens the working folder of a file product, available with read access, by passing the command's
 * DevianceContextEntityId to the file-product service.
 */
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using ILog = log4net.ILog;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FileProductCommandsOpenWorkingFolderCommand : GenericViewModelCommand
    {
        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            // Unlike the directory command, this command itself reads, expands and creates no
            // path; it only forwards the entity id.
            Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services.FileProductService.OpenWorkingFolder(DevianceContextEntityId);
        }
    }
}
