/*
 * Makes an element's workspace reachable. If the element is outside the current session context,
 * it tries to open the element's context workspace. On failure it reports any error message and
 * returns false. On success it makes sure the workspace is shown. The out view model stays null
 * when no new workspace had to be opened.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services{
  public static class DashBoardItemGotoService{
    
    public static bool OpenElementWorkspace(
      EntityId elementId, 
      out ViewModel newWorkspaceContextViewModel){
      newWorkspaceContextViewModel = null;

      string errorMessage = null;
      // The open attempt runs only when the element is not already in the current session context,
      // because && stops at the first false.
      if(!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(elementId, false) &&
         !WorkspaceService.TryOpenContextWorkspace(elementId.ContextKind, elementId.ContextId, out newWorkspaceContextViewModel, out errorMessage)){
        if(!string.IsNullOrWhiteSpace(errorMessage)){
          ErrorProvider.Instance.AddError(new System.Exception(errorMessage));
        }
        return false;
      }

      if(!ApplicationService.WorkspaceIsVisible){
        if(WpfViewService.PaneService != null){
          WpfViewService.PaneService.ShowFloatingPanes();
        }

        // Floating panes are shown in either case, but the workspace is marked visible only while
        // connected to the server.
        if(ApplicationService.ConnectedToServer){
          ApplicationService.WorkspaceIsVisible = true;
        }
      }
      return true;
    }
  }
}
