/*
 * Fills the available-tiles view data with two collections of UserBoardAvailableItemViewData, one
 * for organizations and one for projects. Each collection is produced by
 * ViewDataServiceFactory.QueryViewDataCollection with the caller's depth and filter.
 */
using System;
using System.Collections.Generic;
using NHibernate.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class UserBoardAvailableTilesViewDataService : EntityViewDataServiceBase<UserBoardAvailableTilesViewData, object>
  {
    protected override void CopyFromEntity(RiaSession session, UserBoardAvailableTilesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // The source and parent entities are not read, and both source lists are created empty and
      // passed on as they stand.
      var availableOrganizations = new List<IElement>();
      var availableProjects = new List<IElement>();

      resultViewData.AvailableOrganizations = ViewDataServiceFactory.QueryViewDataCollection<UserBoardAvailableItemViewData>(session, availableOrganizations, depth, filter);
      resultViewData.AvailableProjects = ViewDataServiceFactory.QueryViewDataCollection<UserBoardAvailableItemViewData>(session, availableProjects, depth, filter);
    }
  }
}
