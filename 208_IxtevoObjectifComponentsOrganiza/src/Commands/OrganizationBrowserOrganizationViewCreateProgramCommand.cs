/*
 * Adds a command to the organization view of the organization browser that opens the
 * create-project dialog limited to programs. Execute builds a one-element filter list from
 * CreateMenuViewCreateProgramCommand.GetProgramFilter. It passes that list, with this command's
 * model service id, operation id and the Program stereotype, to the shared helper
 * OrganizationBrowserOrganizationViewCreateProjectCommand.ShowCreateProjectDialog. IsVisible shows
 * the command only to database or organization administrators.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// Position 1000 places it before the portfolio command (1100) in the same view.
    /// AccessKind.None asks for no access right, and the admin check is done in IsVisible.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class OrganizationBrowserOrganizationViewCreateProgramCommand :
        ExecuteCmd<OrganizationBrowserOrganizationViewModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        protected override string OperationId => "GetCreateProjectDialogInContextOrganization";


        protected override bool GetExecuteAsync(OrganizationBrowserOrganizationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }


        public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
        {
            // The program filter is handed to the dialog helper as an extra filter, next to the
            // Program stereotype.
            var additionalFilter = new List<Filter>
            {
                CreateMenuViewCreateProgramCommand.GetProgramFilter()
            };
            OrganizationBrowserOrganizationViewCreateProjectCommand.ShowCreateProjectDialog(contextViewModel,
                contextView,
                ModelServiceId,
                OperationId, ProjectStereoType.Program, additionalFilter);
        }


        public override bool IsVisible(OrganizationBrowserOrganizationViewModel contextViewModel)
        {
            // The short-circuit reads the static admin flag only once both the view model and the
            // application service instance exist. A null view model hides the command.
            return contextViewModel != null && ApplicationService.Instance != null &&
                   (ApplicationService.IsActiveUserDatabaseOrOrgAdmin);
        }
    }
}
