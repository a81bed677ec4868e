/*
 * Adds a write-access command for Stakeholder entities that passes the context view model to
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
    /// Position 900 is below this entity's hyperlink command at 1000 and its link-mail command at
    /// 1100.
    /// </summary>
    [CommandPosition(900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId is passed through unchanged, and no geographical region is
            // given.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId, geographicalRegion: null);
        }
    }
}
