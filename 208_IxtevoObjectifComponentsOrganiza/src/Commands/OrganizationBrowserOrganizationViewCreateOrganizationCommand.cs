/*
 * Offers a create-organization command on an organization node of the organization browser. It is
 * visible only to database or organization administrators and requires the Create access right.
 * Execute asks the backstage create-organization service for a prefilled view model built around
 * the clicked organization. It stops if nothing comes back or creation is not allowed; otherwise
 * it wraps the model in a dialog model, preselects the organization, shows the dialog modally and
 * then removes the dialog from the view-model factory.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class OrganizationBrowserOrganizationViewCreateOrganizationCommand : ExecuteCmd<OrganizationBrowserOrganizationViewModel>
    {
        #region Constructors

        public OrganizationBrowserOrganizationViewCreateOrganizationCommand()
        { }

        #endregion

        #region Public methods

        public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
        {
            // The service and operation ids come from the ModelServiceId and OperationId overrides
            // below. The context organization is both the target and the only input view model.
            // The result is cast with as, so any other type becomes null.
            var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                new List<ViewModel> { contextViewModel }, null, false) as CreateOrganizationViewModel;

            // Short-circuiting means AssertCanCreateOrganization only sees a non-null model;
            // either failure ends the command without showing anything.
            if (dialogModel == null
                || !CreateProjectOrOrganizationDialogExtension.AssertCanCreateOrganization(dialogModel, false, true))
            { return; }


            var dialog = ViewModelService.InitViewModel<CreateOrganizationDialogModel>(contextViewModel, ExecutionMode.Synchronous);
            dialog.CreateOrganizationView = dialogModel;
            // Runs before ShowDialog, so the organization tree opens with the selected
            // organization preselected and expanded.
            CreateProjectOrOrganizationDialogExtension.PreselectAndExpandOrganization(dialogModel.Organizations, dialogModel.SelectedOrganizationId);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
            // Runs once ShowDialog returns and removes the dialog model that InitViewModel created
            // from the view-model factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true);

        }

        #endregion

        #region Private methods

        /// <summary>
        /// Depth-first search that compares each organization before searching its children, takes
        /// siblings in order and returns the first match. Null input at any level, including a null
        /// child list, yields null.
        /// </summary>
        private OrganizationViewModel FindOrganization(IEnumerable<OrganizationViewModel> organizations, EntityId entityIdToFind)
        {
            if (organizations == null || entityIdToFind == null)
            {
                return null;
            }

            foreach (OrganizationViewModel organization in organizations)
            {
                if (organization.EntityId.Equals(entityIdToFind))
                {
                    return organization;
                }

                OrganizationViewModel subOrganization = FindOrganization(organization.ChildOrganizations, entityIdToFind);
                if (subOrganization != null)
                {
                    return subOrganization;
                }
            }

            return null;
        }

        #endregion

        #region Protected properties

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CreateOrganizationService"; }
        }

        protected override string OperationId
        {
            get { return "GetCreateOrganizationDialogInContextOrganization"; }
        }

        #endregion

        #region Protected methods

        protected override bool GetExecuteAsync(OrganizationBrowserOrganizationViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion

        #region Public overrides

        public override bool IsVisible(OrganizationBrowserOrganizationViewModel contextViewModel)
        {
            // The checks short-circuit, so the admin flag is read only after a context and an
            // application service instance exist.
            return contextViewModel != null
                && ApplicationService.Instance != null
                && ApplicationService.IsActiveUserDatabaseOrOrgAdmin;
        }

        #endregion
    }
}
