/*
 * Saves a dashboard artefact as a hyperlink by handing the current view model and
 * DevianceContextEntityId to LinkCreatorService; the view argument is not passed on.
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
    /// The attributes bind the command to the DashBoard entity-wrapper type with Read access, and
    /// its position value 700 lies between those of the link-file (600) and link-mail (800)
    /// commands.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DashBoardCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, this.DevianceContextEntityId) ;
        }
    }
}
