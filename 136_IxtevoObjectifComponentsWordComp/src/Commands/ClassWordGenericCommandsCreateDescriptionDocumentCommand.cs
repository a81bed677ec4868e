using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    /// <summary>
    /// Command that creates a new description document for classes and opens it.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ClassWordGenericCommandsCreateDescriptionDocumentCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Creation and opening are delegated, passing the deviating context entity id so the
            // service can target the right class.
            DescriptionService.CreateAndOpenElementDescriptionDocument(contextViewModel, contextView, DevianceContextEntityId);
        }

    }
}
