/*
 * Acts as the default read command for organization resource chart instances. It leaves the query
 * to the base class and wraps the whole base Execute in a wait cursor.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance")]
    [DefaultCommand]
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationResourceChartInstanceCommandsShowCommand : GenericProceedToNextViewCmd<OrganizationResourcePlanningChartViewModel>
    {
        protected override void ShowView(OrganizationResourcePlanningChartViewModel viewModelToShow)
        {
            // Only a non-null view model is opened as a document, with true as the second
            // argument.
            if (viewModelToShow is not null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Forcing the cursor around base.Execute covers both querying and showing. The finally
            // block resets it even if either step throws.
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
    }
}
