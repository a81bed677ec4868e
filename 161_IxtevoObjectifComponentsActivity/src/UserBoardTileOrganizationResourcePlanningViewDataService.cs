/*
 * Supplies planning data for a user board tile and offers that tile content as an extension of a
 * board tile. CopyFromEntity asks the calculation service, by name, for the tile content, copies
 * only the resulting data points and returns. Otherwise it fills only the owner id and a point
 * list built from an empty source. LoadExtendingEntities finds a tile's organization resource
 * planning contents and pairs each with the view data type used to show it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using NHibernate.Linq;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class UserBoardTileOrganizationResourcePlanningViewDataService : EntityViewDataServiceBase<UserBoardTileOrganizationResourcePlanningViewData, UserBoardOrganizationResourcePlanningTileContent>
    {

        protected override void CopyFromEntity(RiaSession session, UserBoardTileOrganizationResourcePlanningViewData resultViewData, object parentEntity, UserBoardOrganizationResourcePlanningTileContent sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            // This list is never filled in this method, so the point collection built from it at
            // the end has no source items.
            IEnumerable<object> chartAxisIntervalsViewDataEnumerable = new List<object>();
            if ((sourceEntity!=null)){
                // Follows the same command pattern as the chart service but calls the tile content
                // method. The as cast turns any result of another type into null.
                UserBoardTileOrganizationResourcePlanningViewData userBoardTileOrganizationResourcePlanningViewData = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ResourcePlanningReportCalculationService", "CalculateResourcePlanningTileContent", sourceEntity, new ViewData[0], filter) as UserBoardTileOrganizationResourcePlanningViewData;
                if ((userBoardTileOrganizationResourcePlanningViewData!=null)){
                    //set OrganizationResourcePlanningDataPoints
                    resultViewData.OrganizationResourcePlanningDataPoints = userBoardTileOrganizationResourcePlanningViewData.OrganizationResourcePlanningDataPoints;
                    return;
                }
            }
            if ((sourceEntity!=null)){
                if(depth==1){
                    var entityId = EntityService.GetEntityId(session,sourceEntity);
                    base.GetGrandChildCounts(session, entityId);
                }
                // The owner is the tile the content belongs to. With no content, parentEntity
                // supplies the owner instead.
                if(!(sourceEntity.UserBoardTile==null)){
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UserBoardTile);
                }
            } else if ((parentEntity!=null)) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            //get OrganizationResourcePlanningDataPoints
            resultViewData.OrganizationResourcePlanningDataPoints = ViewDataServiceFactory.QueryViewDataCollection<OrganizationResourcePlanningDataPointViewData>(session, chartAxisIntervalsViewDataEnumerable, depth, filter);
        }
		
/// <summary>
/// This is an iterator, so no check runs until the result is enumerated. All three conditions
/// compare full type names and the extension point name as strings, and if any differs, nothing is
/// yielded. Because &amp;&amp; short-circuits, parentEntity.GetType() is reached only when the
/// first two conditions match. A null parentEntity would then throw.
/// </summary>
public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities (RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
{
    if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserBoardTileViewData") && (extensionPointName == "TileContents") && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile"))
    {
        // This cast relies on the matched tile type deriving from AbstractDomainEntityWrapper; if
        // it does not, the cast throws InvalidCastException.
        var parentWrapper = (AbstractDomainEntityWrapper)parentEntity;
        // The tile's child wrappers of the tile content type are passed through the filter under
        // the member name given as the third argument.
        var extendingEntities = GetItems<UserBoardOrganizationResourcePlanningTileContent>(session, parentWrapper.GetDomainElementChildWrappers<UserBoardOrganizationResourcePlanningTileContent>(session), "DomainElementChildWrappers", filter);
        foreach (var sourceEntity in extendingEntities)
        {
            // Each content is paired with its view data type, so the caller can tell which view
            // data to build for it.
            yield return new KeyValuePair<object, Type>(sourceEntity, typeof(UserBoardTileOrganizationResourcePlanningViewData));
        }
    }
}
    }
}
