using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Configuration.ServiceConfigurationManager;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// Adds a new endpoint entry.
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class EndpointSelectionViewAddEntryCommand : ViewModelCommand<EndpointSelectionViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(EndpointSelectionViewModel contextViewModel, object contextView)
        {
            // Creating and inserting the entry is left to the view model. The only precondition is
            // the Execute access right declared on the class.
            contextViewModel.CreateEndpointEntry();
        }
    }
}
