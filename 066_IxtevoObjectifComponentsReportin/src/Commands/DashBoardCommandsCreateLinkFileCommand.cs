/*
 * Saves a dashboard artefact as a link file through LinkCreatorService, passing the context view
 * model and DevianceContextEntityId; the view object is not used.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// It has the same DashBoard entity type and Read access as the hyperlink and mail commands;
    /// only the position value (600) and the service method called differ.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DashBoardCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, this.DevianceContextEntityId);
        }
    }
}
