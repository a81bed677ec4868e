/*
 * Command for package elements that creates and opens a description document through
 * DescriptionService.
 */
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
	[CommandPosition(100)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
	[CommandRequiredAccessRight(AccessKind.Delete)]
   public class PackageWordGenericCommandsCreateDescriptionDocumentCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Passes the view model, view and DevianceContextEntityId unchanged;
            // DescriptionService does all the work.
            DescriptionService.CreateAndOpenElementDescriptionDocument(contextViewModel, contextView, DevianceContextEntityId);
        }
    }
}
