/*
 * Asks the user board service for a board that contains all tiles. When a board comes back, it
 * becomes the backstage content in editing mode and is cached.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
  using System.Linq;

  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(1200)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependentAttribute]
  public class DashBoardWindowShowUserBoardWithAllTilesCommand : ViewModelCommand<DashBoardWindowModel>
  {
    private string ModelServiceId => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.UserBoardService";
    private string OperationId => "GetUserBoardWithAllTiles";

    public override void Execute(DashBoardWindowModel contextViewModel, object contextView)
    {
      // The view-facing overload discards the returned model; callers that need the board use the
      // single-argument overload.
      _ = Execute(contextViewModel);
    }

    public ViewModel Execute(DashBoardWindowModel contextViewModel)
    {
      var viewModels = Enumerable.Empty<ViewModel>();
      var userBoardModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                      contextViewModel, contextViewModel, viewModels);

      // A null result leaves the backstage and the cache untouched, and null is returned.
      if (userBoardModel is not null)
      {
        ApplicationService.Backstage.BackstageContent = userBoardModel;
        // The content is assigned before editing mode is switched on, so editing applies to the
        // newly loaded board.
        ApplicationService.Backstage.IsEditingUserBoard = true;
        ViewModelCache.CacheViewModel(userBoardModel);
      }

      return userBoardModel;
    }
  }
}
