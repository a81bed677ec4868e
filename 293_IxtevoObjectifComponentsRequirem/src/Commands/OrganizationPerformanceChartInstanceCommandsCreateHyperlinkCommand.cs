/*
 * Saves an organization performance chart instance as a hyperlink, leaving all the work to the
 * link creator service.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(400)]
	[GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance))]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationPerformanceChartInstanceCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Passes the command's DevianceContextEntityId together with the context view model;
            // no view model is refreshed by this command.
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId, null);
        }
    }
}
