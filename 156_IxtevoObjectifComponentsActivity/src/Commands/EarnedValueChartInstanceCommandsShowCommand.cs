/*
 * Acts as the default read command for earned value chart instances. It queries the chart view
 * model for the deviance context entity and opens it in the document content host.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(0)]
    [DefaultCommand]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class EarnedValueChartInstanceCommandsShowCommand : GenericProceedToNextViewCmd<EarnedValueReportChartViewModel>
    {
        public override EarnedValueReportChartViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The wait cursor is forced for the query and reset in finally, so an exception from
            // QueryViewModel still restores the cursor.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // The context view model is not used here. Only DevianceContextEntityId selects
                // the chart, with 0 and null passed for the remaining arguments.
                return ViewModelService.QueryViewModel<EarnedValueReportChartViewModel>(this.DevianceContextEntityId, 0, null);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowView(EarnedValueReportChartViewModel viewModelToShow)
        {
            // A null query result opens nothing.
            if (viewModelToShow is not null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
        }
    }
}
