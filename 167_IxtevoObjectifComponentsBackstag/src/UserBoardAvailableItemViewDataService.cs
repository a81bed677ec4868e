/*
 * Builds the view data for one element offered as a tile on the current user's board: its name,
 * state, owner, owner path, tile kind, color and whether it is already on that board. Only the
 * first board returned for the session's database user is considered, and tile membership is
 * tested by comparing board ids. Organizations, projects and other elements take different
 * branches for tile kind and color.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class UserBoardAvailableItemViewDataService : EntityViewDataServiceBase<UserBoardAvailableItemViewData, IElement>
  {
    /// <summary>
    /// Builds a backslash-separated path of the element's owners from the top down, leaving out the
    /// element itself, and an owner without a name contributes " - ". Example: an element owned by
    /// project P, which is owned by organization O, collects [P, O], reversed to O\P. A null
    /// element or one with no owner gives an empty string.
    /// </summary>
    private string CalculateOwnerPath(IElement element)
    {
      if (element == null)
        return string.Empty;

      var components = new List<string>();

      var owner = element.Owner;

      while (owner != null)
      {
        if (string.IsNullOrEmpty(owner.Name))
          components.Add(" - ");
        else
          components.Add(owner.Name);

        owner = owner.Owner;
      }

      if (components.Count == 0)
        return string.Empty;

      components.Reverse();

      return string.Join(@"\", components);
    }

    protected override void CopyFromEntity(RiaSession session, UserBoardAvailableItemViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      var currentUser = session.GetDatabaseUser();
      var currentUserBoard = currentUser.GetUserBoards(session).FirstOrDefault();

      // Without a board the flag keeps its default value; otherwise it is true when any of the
      // element's tiles sits in a group on that board.
      if (sourceEntity != null && currentUserBoard != null)
      {
        resultViewData.IsUserBoardTile = sourceEntity.GetUserBoardTiles(session).Count(tile => tile.UserBoardTileGroup.UserBoard.Id == currentUserBoard.Id) > 0;
      }

      if (sourceEntity != null)
      {
        resultViewData.ElementOwnerPath = CalculateOwnerPath(sourceEntity);

        if (sourceEntity is Organization)
        {
          // The top-level organization kind gets the large top tile and every other kind gets the
          // sub-organization tile; organizations always have the color set to 0.
          resultViewData.ContentKind = (((Organization)sourceEntity).OrganizationKind == OrganizationKind.Organization) ?
            UserBoardTileContentKind.LargeTopOrganizationTile : UserBoardTileContentKind.LargeSubOrganizationTile;
          resultViewData.TileOrProjectCustomColor = 0;
        }
        else if (sourceEntity is Project)
        {
          var project = (Project)sourceEntity;

          switch (project.ProjectKind)
          {
            case ProjectKind.StandardProject:
              resultViewData.ContentKind = UserBoardTileContentKind.LargeProgramTile;
              break;
            case ProjectKind.StrategicPortfolio:
              resultViewData.ContentKind = UserBoardTileContentKind.StrategicPortfolioTile;
              break;
            default:
              resultViewData.ContentKind = UserBoardTileContentKind.LargeProjectTile;
              break;
          }

          resultViewData.IsDeleted = project.IsDeleted;           

          // Color precedence is the tile's own color on this board, then the project color when
          // the tile's color is 0. Example: tile 0 and project color 5 give 5; tile 3 gives 3
          // whatever the project has.
          if (resultViewData.IsUserBoardTile)
          {
            // Uses the same board test as the flag, so a tile is found whenever IsUserBoardTile
            // was set true above.
            var tile = sourceEntity.GetUserBoardTiles(session).FirstOrDefault(t => t.UserBoardTileGroup.UserBoard.Id == currentUserBoard.Id);
            resultViewData.TileOrProjectCustomColor = tile.CustomColor;

            if (project.CustomColor.HasValue && resultViewData.TileOrProjectCustomColor == 0)
              resultViewData.TileOrProjectCustomColor = project.CustomColor.Value;
          }
          else if (project.CustomColor.HasValue)
            resultViewData.TileOrProjectCustomColor = project.CustomColor.Value;
        }
        else
          resultViewData.ContentKind = UserBoardTileContentKind.LargeProjectTile;
      }

      if (sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;

        if (sourceEntity.CurrentState != null)
        {
          resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
          resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
          resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
        }

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else if (parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }
  }
}
