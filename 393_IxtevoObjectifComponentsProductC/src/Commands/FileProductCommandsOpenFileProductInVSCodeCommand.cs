/*
 * Offers a command for file products and their revisions that opens the file in Visual Studio
 * Code. Execute ignores its context arguments and hands the command's DevianceContextEntityId to
 * FileProductService, with the flag set to true.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using System;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(2200)]
    [IsSessionContextIndependent()]
    public class FileProductCommandsOpenFileProductInVSCodeCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            FileProductService.OpenFileWithVisualStudioCode(DevianceContextEntityId, true);
        }
    }
}
