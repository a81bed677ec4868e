/*
 * Sends operations to the backstage user board service to recalculate a tile's content and to pin
 * a newly created project to the user board as a tile.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Services
{
  public static class UserBoardTileService
  {
    private const string ModelServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService";
    
    public static void RefreshUserBoardTile(this UserBoardTileViewModel userBoardTileViewModel)
    {
      // A null tile is ignored. The tile is passed as both context and input, with an empty list
      // of other view models.
      if (userBoardTileViewModel != null)
      {
        string operationId = "CalculateTileContent";
        ViewModelService.ExecuteOperation(ModelServiceId, operationId, userBoardTileViewModel, userBoardTileViewModel, new List<ViewModel>(), false);
      }
    }

    public static void TryToPinNewProjectToUserBoard(EntityId newProjectId)
    {
      // Passes an empty list as the view models to refresh.
      TryToPinNewProjectToUserBoard(newProjectId, new List<ViewModel>());
    }

    public static void TryToPinNewProjectToUserBoard(EntityId newProjectId, IList<ViewModel> viewModelsToRefresh)
    {
      try
      {
        // Wraps the project id in a new available-item view model and asks the service to pin it.
        // Any exception is caught and ignored, so callers get no signal when pinning fails.
        var availableUserBoardTileItemForNewProject = new UserBoardAvailableItemViewModel();
        availableUserBoardTileItemForNewProject.Init(newProjectId, null);
        ViewModelService.ExecuteOperation(ModelServiceId, "PinTileToUserBoard", availableUserBoardTileItemForNewProject, availableUserBoardTileItemForNewProject, viewModelsToRefresh, false);
      }
      catch (System.Exception)
      {
      }
    }
  }
}
