/*
 * Adds a command to the top-level organization browser view that opens the create-project dialog
 * limited to programs. Execute wraps the program filter of CreateMenuViewCreateProgramCommand in a
 * one-element list. It hands that list, the create-project service and operation ids and the
 * Program stereotype to OrganizationBrowserViewCreateProjectCommand.ShowCreateProjectDialog. Only
 * database or organization administrators see it.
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
    /// Position 400 places it before the portfolio command (500) in this view. The admin
    /// restriction comes from IsVisible, not from the access attribute.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class OrganizationBrowserViewCreateProgramCommand : ExecuteCmd<OrganizationBrowserViewModel>
    {
        protected override string ModelServiceId =>
            "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateProjectService";

        protected override string OperationId => "GetCreateProjectDialogInContextOrganization";


        protected override bool GetExecuteAsync(OrganizationBrowserViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }


        public override void Execute(OrganizationBrowserViewModel contextViewModel, object contextView)
        {
            // The filter list is the only input this command adds beyond the stereotype.
            var additionalFilter = new List<Filter>
            {
                CreateMenuViewCreateProgramCommand.GetProgramFilter()
            };
            OrganizationBrowserViewCreateProjectCommand.ShowCreateProjectDialog(contextViewModel, contextView,
                ModelServiceId, OperationId, ProjectStereoType.Program, additionalFilter);
        }


        public override bool IsVisible(OrganizationBrowserViewModel contextViewModel)
        {
            // A null view model or a missing application service instance hides the command before
            // the admin flag is read.
            return contextViewModel != null && ApplicationService.Instance != null &&
                   (ApplicationService.IsActiveUserDatabaseOrOrgAdmin);
        }
    }
}
