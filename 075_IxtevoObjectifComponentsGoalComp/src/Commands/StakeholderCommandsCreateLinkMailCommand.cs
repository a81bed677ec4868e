/*
 * Adds a write-access command for Stakeholder entities that passes the context view model to
 * LinkCreatorService to create a link mail.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Position 1100 is above this entity's link-file command at 900 and its hyperlink command at
    /// 1000.
    /// </summary>
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId is passed through unchanged, and no geographical region is
            // given.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, geographicalRegion: null);
        }
    }
}
