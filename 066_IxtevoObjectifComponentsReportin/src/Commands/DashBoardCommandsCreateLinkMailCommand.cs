/*
 * Creates a link mail for a dashboard by forwarding the context view model and
 * DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail; the view object is not used.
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
    /// It has the highest position value (800) of the three link commands and, like them, needs
    /// only Read access on the DashBoard entity type.
    /// </summary>
    [CommandPosition(800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DashBoardCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, this.DevianceContextEntityId);
        }
    }
}
