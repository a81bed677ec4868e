/*
 * Creates, edits and saves dashboard groups through a dialog model. The Init methods build a
 * dialog model parented to the dashboard, and the edit variant copies the group's GroupId, name
 * and size into it. Save matches the dialog's GroupId against the dashboard's groups. It updates a
 * matching group or inserts a new one, then refreshes the dashboard configuration. SaveAndInitNew
 * saves first, then returns a fresh dialog that carries over the static dialog data.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services{
  public static class DashBoardGroupDialogService{
    public static void SaveDashBoardGroup(DashBoardGroupDialogModel dialogModel){
      // The dialog model leaves the factory before any check, even when there is no dashboard and
      // nothing is saved.
      ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
    
      var dashBoard = dialogModel.DashBoard;
      if(dashBoard == null){
        return;
      }

      // A blank GroupId means the dialog came from InitNew. A GroupId that matches no group also
      // leads to a new group, which gets a fresh id rather than the dialog's id.
      var existingDashBoardGroup = string.IsNullOrWhiteSpace(dialogModel.GroupId)
        ? null
        : dashBoard.DashBoardGroups.FirstOrDefault(group => group.GroupId == dialogModel.GroupId);

      if(existingDashBoardGroup == null){
        var newDashBoardGroup = new DashBoardGroupViewModel();
        newDashBoardGroup.InitNew(dashBoard.EntityId, dashBoard);
        // The "D" format gives 32 hex digits with hyphens.
        newDashBoardGroup.GroupId = System.Guid.NewGuid().ToString("D");
        newDashBoardGroup.Name = dialogModel.Name;
        newDashBoardGroup.GroupSize = dialogModel.GroupSize;
        
        dashBoard.InsertItemInDashBoardGroups(newDashBoardGroup);
      }else{
        existingDashBoardGroup.Name = dialogModel.Name;
        existingDashBoardGroup.GroupSize = dialogModel.GroupSize;
      }
      
      // Runs for both the insert and the update path.
      DashboardLayoutService.UpdateDashDashboardConfiguration(dashBoard);
    }

    public static DashBoardGroupDialogModel SaveAndInitNewDashBoardGroup(DashBoardGroupDialogModel dialogModel){
      SaveDashBoardGroup(dialogModel);
      
      var dashBoard = dialogModel.DashBoard;
      if(dashBoard == null){
        return null;
      }

      // Returns null when the save found no dashboard, even though the save has already run.
      var newDialogModel = InitNewDashBoardGroupDialog(dashBoard);
      DialogSaveAndNewService.CopyStaticDialogData(dialogModel, newDialogModel);
      
      return newDialogModel;
    }

    public static DashBoardGroupDialogModel InitNewDashBoardGroupDialog(DashBoardWindowModel dashBoard){
      var dashBoardGroupDialogModel = ViewModelService.InitViewModel<DashBoardGroupDialogModel>(dashBoard, 0, null);
      if(dashBoardGroupDialogModel == null){
        return null;
      }
      
      dashBoardGroupDialogModel.SetParentViewModel(dashBoard);
      
      // New groups start with a size of 1.
      dashBoardGroupDialogModel.GroupSize = 1L;
      
      return dashBoardGroupDialogModel;
    }
    
    public static DashBoardGroupDialogModel InitEditDashBoardGroupDialog(DashBoardGroupViewModel contextViewModel){
      var dashBoard = contextViewModel.DashBoard;
      
      if(dashBoard == null){
        return null;
      }
      
      var dashBoardGroupDialogModel = ViewModelService.InitViewModel<DashBoardGroupDialogModel>(dashBoard, 0, null);
      if(dashBoardGroupDialogModel == null){
        return null;
      }
      
      dashBoardGroupDialogModel.SetParentViewModel(dashBoard);

      dashBoardGroupDialogModel.GroupSize = contextViewModel.GroupSize;
      // GroupId must be copied so that Save finds and updates this group instead of creating a new
      // one.
      dashBoardGroupDialogModel.GroupId = contextViewModel.GroupId;
      dashBoardGroupDialogModel.Name = contextViewModel.Name;

      return dashBoardGroupDialogModel;
    }
  }
}
