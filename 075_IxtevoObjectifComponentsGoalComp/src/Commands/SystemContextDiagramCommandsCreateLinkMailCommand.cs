/*
 * Adds a write-access command for SystemContextDiagram entities that passes the context view model
 * to LinkCreatorService to create a link mail.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Position 900 is above this entity's link-file command at 700 and its hyperlink command at
    /// 800.
    /// </summary>
    [CommandPosition(900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SystemContextDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // DevianceContextEntityId is passed through unchanged, and no geographical region is
            // given.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, geographicalRegion: null);
        }
    }
}
