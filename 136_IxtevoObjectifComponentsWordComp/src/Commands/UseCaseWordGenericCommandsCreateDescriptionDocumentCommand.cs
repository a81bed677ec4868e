using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    /// <summary>
    /// Command that creates a new description document for use cases and opens it.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseWordGenericCommandsCreateDescriptionDocumentCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Creation and opening are delegated; the deviating context entity id lets the service
            // target an element other than the context view model.
            DescriptionService.CreateAndOpenElementDescriptionDocument(contextViewModel, contextView, DevianceContextEntityId);
        }

    }
}
