/*
 * Acts as the default read command for organization road-map chart instances. It gets the road map
 * by running the "QueryOrganizationRoadMap" operation of the road map query service through
 * ViewModelService.ExecuteOperation. The wait cursor stays on during the whole base Execute.
 * Before opening the result, it reports a localized error if the view model carries
 * InvalidDateNowExceedsMaxDateError.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(0)]
    [DefaultCommand]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationRoadMapChartInstanceCommandsShowCommand : GenericProceedToNextViewCmd<OrganizationRoadMapViewModel>
    {
        public override OrganizationRoadMapViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // Empty lists are passed for the three list arguments. The result is cast with "as",
            // so a returned object of another type becomes null and nothing is shown.
            return ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, this.DevianceContextEntityId, new List<ViewModel>(), new List<Filter>(), new List<ViewModel>(), false, null) as OrganizationRoadMapViewModel;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The cursor is reset in finally, so a failing operation does not leave the wait
            // cursor set.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowView(OrganizationRoadMapViewModel viewModelToShow)
        {
            // The error is written to the output, but the view still opens. The stored error key
            // goes through LocalizationService before it is displayed.
            if (viewModelToShow is not null && viewModelToShow.InvalidDateNowExceedsMaxDateError is not null)
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(viewModelToShow.InvalidDateNowExceedsMaxDateError));
            if (viewModelToShow is not null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
        }

        /// <summary>
        /// These two identifiers select the service and the operation called in
        /// QueryViewModelToProceed.
        /// </summary>
        protected string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RoadMapQueryService";

        protected string OperationId => "QueryOrganizationRoadMap";
    }
}
