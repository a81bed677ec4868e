/*
 * Supplies earned value figures for a user board tile and plugs its tile contents into the
 * backstage user board tile view data. Reading asks the agile earned value service's
 * CalculateEarnedValueTileContent command for the figures and copies them over. It then sets the
 * owner from the tile or, with no source, from the parent. LoadExtendingEntities matches the
 * extension point by type and point names given as strings, and yields each earned value tile
 * content paired with the view data type that renders it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	public class UserBoardTileEarnedValueViewDataService : EntityViewDataServiceBase<UserBoardTileEarnedValueViewData, UserBoardEarnedValueTileContent>
	{
		#region EntityViewDataServiceBase<UserBoardTileEarnedValue,UserBoardEarnedValueTileContent> overrides

		protected override void CopyFromEntity(RiaSession session, UserBoardTileEarnedValueViewData resultViewData, Object parentEntity, UserBoardEarnedValueTileContent sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The command is resolved by name; a result of any other type becomes null and
				// leaves every figure at its default.
				UserBoardTileEarnedValueViewData evResult = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService", "CalculateEarnedValueTileContent", sourceEntity, new ViewData[] { }, filter) as UserBoardTileEarnedValueViewData;

				if (evResult != null)
				{
					resultViewData.ActivityName = evResult.ActivityName;	
					resultViewData.PlannedValue = evResult.PlannedValue;
					resultViewData.EarnedValue = evResult.EarnedValue;
					resultViewData.ActualCost = evResult.ActualCost;
                    resultViewData.CostPerformanceIndex = evResult.CostPerformanceIndex;
					resultViewData.SchedulePerformanceIndex = evResult.SchedulePerformanceIndex;
					resultViewData.EarnedValueUnit = evResult.EarnedValueUnit;
				}
			}

            // The owner is set whether or not the calculation returned a result.
            if (sourceEntity != null)
            {
                if (sourceEntity.UserBoardTile != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.UserBoardTile);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

        }
		#endregion
		
        #region IEntityViewDataServiceExtension implementation

		/// <summary>
		/// As an iterator, this runs only when enumerated; for any other view data type, extension
		/// point or parent type, it yields nothing.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			// The backstage view data and wrapper types are matched by their full names as strings
			// rather than by type references.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.UserBoardTileViewData"
				&& extensionPointName == "TileContents"
				&& parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
			{
				// The cast throws if the matched UserBoardTile is not an
				// AbstractDomainEntityWrapper.
				AbstractDomainEntityWrapper ownerEntityWrapper = (AbstractDomainEntityWrapper)parentEntity;
				// The tile's child wrappers pass through GetItems with the filter before each one
				// is yielded.
				IEnumerable<UserBoardEarnedValueTileContent> eLocal = GetItems<UserBoardEarnedValueTileContent>(session, ownerEntityWrapper.GetDomainElementChildWrappers<UserBoardEarnedValueTileContent>(session), "DomainElementChildWrappers", filter);

				foreach (UserBoardEarnedValueTileContent content in eLocal)
				{
					yield return new KeyValuePair<Object, Type>(content, typeof(UserBoardTileEarnedValueViewData));
				}

            }
        }

        #endregion

    }
}
