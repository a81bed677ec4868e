/*
 * Write-access command for cumulative flow diagrams that passes the context view model and the
 * command's context entity id to LinkCreatorService, which creates a link mail.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command CumulativeFlowDiagramCommandsCreateLinkMailCommand.
    /// </summary>  
    [CommandPosition(400)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The entity id comes from DevianceContextEntityId rather than from contextViewModel,
            // and contextView is not used.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }

    }
}
