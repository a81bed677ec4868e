/*
 * Write-access command for cumulative flow diagrams that hands the context view model and the
 * command's context entity id to LinkCreatorService, which saves the diagram as a hyperlink.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command CumulativeFlowDiagramCommandsCreateHyperlinkCommand.
    /// </summary>  
    [CommandPosition(500)]
    [GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CumulativeFlowDiagramCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // The entity id comes from the command's DevianceContextEntityId, not from
            // contextViewModel, and contextView is not used.
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }
}
