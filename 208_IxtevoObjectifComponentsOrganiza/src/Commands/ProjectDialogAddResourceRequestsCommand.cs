/*
 * Adds resource requests to a project dialog from a resource-pool selection dialog. QueryDialog
 * asks the project dialog service for the selection dialog. For a project that is not yet stored,
 * it passes the project dialog model itself. ProcessSelection then turns each selected pool into a
 * new resource request with default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// Describes the ControlProjectSettingsAddResourceRequests of the ProjectDialog.
    /// </summary>
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogAddResourceRequestsCommand : SelectFromDialogAndProcessCmd<ProjectDialogModel, SelectResourcePoolsDialogModel>
    {
        /// <inheritdoc />
        public override SelectResourcePoolsDialogModel QueryDialog(ProjectDialogModel contextViewModel)
        {
            // For an existing project this list stays empty, so the service works from the context
            // view model alone.
            List<ViewModel> input = new List<ViewModel>();

            // When creating a new project, the entity is not yet set.
            // A transient version is provided to the model service, in order to later create a reference in database.
            if (contextViewModel.EntityId == null)
            {
                input.Add(contextViewModel);
            }

            // The explicit cast throws InvalidCastException if the operation returns another
            // non-null type. The last argument is an empty ViewModel array.
            return (SelectResourcePoolsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                     OperationId,
                                                                                     contextViewModel,
                                                                                     input,
                                                                                     new ViewModel[0]);
        }

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(ProjectDialogModel contextViewModel, SelectResourcePoolsDialogModel dialogModel)
        {
            // OfType skips any selected element that is not a resource-pool entry, so mixed
            // selections add requests only for pools.
            foreach (SelectResourcePoolsDialogResourcePoolViewModel resourcePoolViewModel in dialogModel.SelectedElements.OfType<SelectResourcePoolsDialogResourcePoolViewModel>())
            {
                // The new request is created inside the project dialog model's resource request
                // collection before its fields are filled.
                ProjectDialogResourceRequestViewModel addedResourceRequest = contextViewModel.CreateItemInResourceRequests(true);
                // The default work time is stored as ticks: 8 h × 3,600 s × 10,000,000 ticks/s =
                // 288,000,000,000.
                addedResourceRequest.WorkTime = TimeSpan.FromHours(8).Ticks;
                // Both dates are cleared, so a new request has no date range until the user enters
                // one.
                addedResourceRequest.DateTo = null;
                addedResourceRequest.DateFrom = null;
                EntityId resourcePoolEntityId = resourcePoolViewModel.EntityId;
                // Links the request to the selected pool by its EntityId and shows the pool's
                // name.
                addedResourceRequest.Init(resourcePoolEntityId, resourcePoolViewModel.Name);
            }

            // The requests are added straight into the dialog model, so no view models are
            // returned.
            return null;
        }

        /// <inheritdoc />
        protected override string ModelServiceId { get; } = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.ProjectDialogService";
        
        /// <inheritdoc />
        protected override string OperationId { get; } = "QuerySelectResourcePoolsDialog";
    }
}
