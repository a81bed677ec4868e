/*
 * Asks the in-step workspace navigation bar service for the navigation bar of an organization
 * view, and opens it in the navigation pane when one is returned.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services
{
  public static class ShowNavigationBarService
  {
    public static void ShowOrganizationNavigationBar(ViewModel organizationView)
    {
      var inStepWorkspaceNavigationService = "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.NavigationBarService";
      var queryOrganizationNavigationBarOperationId = "QueryOrganizationNavigationBar";
      // The organization view is passed as both context and sole input, with no filters. A null
      // result leaves the pane unchanged.
      var navigationBarViewModel = ViewModelService.QueryViewModel(inStepWorkspaceNavigationService, queryOrganizationNavigationBarOperationId, organizationView, new ViewModel[] { organizationView }, Enumerable.Empty<RiaFramework.RiaFilter.Filter>(), true);

      if (navigationBarViewModel != null)
        WpfViewService.PaneService.OpenNavigationPane(navigationBarViewModel, false);
    }
  }
}
