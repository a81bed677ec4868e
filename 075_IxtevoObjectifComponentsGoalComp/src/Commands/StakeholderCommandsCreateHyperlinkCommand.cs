/*
 * Adds a write-access command for Stakeholder entities that passes the context view model to
 * LinkCreatorService to save the artefact as a hyperlink.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Position 1000 lies between this entity's link-file command at 900 and its link-mail command
    /// at 1100.
    /// </summary>
    [CommandPosition(1000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId is passed through unchanged, and no geographical region is
            // given.
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, geographicalRegion: null);
        }
    }
}
