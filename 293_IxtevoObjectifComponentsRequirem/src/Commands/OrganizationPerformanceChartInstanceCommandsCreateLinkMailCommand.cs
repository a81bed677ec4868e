/*
 * Creates a link mail for an organization performance chart instance, leaving all the work to the
 * link creator service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(500)]
	[GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance))]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationPerformanceChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Passes the command's DevianceContextEntityId together with the context view model;
            // no view model is refreshed by this command.
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
