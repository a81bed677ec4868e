/*
 * Adds a write-access command for Goal entities that passes the context view model to
 * LinkCreatorService to save the artefact as a link file.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Position 1000 is below the Goal hyperlink command at 1100 and the link-mail command at 1200.
    /// </summary>
    [CommandPosition(1000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GoalCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId is passed through unchanged, and no geographical region is
            // given.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, geographicalRegion: null);
        }
    }
}
