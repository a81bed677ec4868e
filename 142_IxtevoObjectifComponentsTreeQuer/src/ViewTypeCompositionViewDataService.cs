using System;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDataServices
{
	/// <summary>
	/// View data service for ViewTypeComposition entities and ViewTypeCompositionViewData view data.
	/// </summary>
	public class ViewTypeCompositionViewDataService : EntityViewDataServiceBase<ViewTypeCompositionViewData, ViewTypeComposition>
	{
		/// <summary>
		/// Copies properties from ViewTypeComposition entity instance <paramref name="sourceEntity"/> to the corresponding ViewTypeCompositionViewData view data instance <paramref name="resultViewData"/>.
		/// </summary>
		/// <param name="session">
		///	The RIA session used to access the current database.
		/// </param>
		/// <param name="parentEntity">
		/// The parent entity of <paramref name="sourceEntity"/> or null if <paramref name="sourceEntity"/> is a root model object.
		/// </param>
		/// <param name="resultViewData">
		/// The view data instance whose properties are set to the corresponding property values of <paramref name="sourceEntity"/>.
		/// </param>
		/// <param name="sourceEntity">
		/// The ViewTypeComposition entity instance whose property values are copied to the corresponding properties of <paramref name="resultViewData"/>.
		/// </param>
		/// <param name="entityType">
		/// The interface type used to browse the ViewTypeComposition entity.
		/// </param>
		/// <param name="depth">
		/// The tree depth until which the tree should be browsed.
		/// </param>
		/// <param name="filter">
		/// An enumeration of filters to be applied to the view data to be queried from the <paramref name="sourceEntity"/>.
		/// </param>		
		protected override void CopyFromEntity(RiaSession session, ViewTypeCompositionViewData resultViewData, object parentEntity, ViewTypeComposition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
            // The child view type is queried one level shallower, never below zero.
            int neededDepth = Math.Max(0, depth - 1);
			object effectiveParent = parentEntity;
			ITreeQueryService service = null;
			// The tree query service is looked up by the child view's fully qualified name; if
			// none is found, or it is not a tree-grid service, the manual composition flags stay
			// at their defaults.
			if (sourceEntity != null && sourceEntity.ChildViewType != null)
				TreeQueryServiceFactory.TryGetTreeQueryService(session, sourceEntity.ChildViewType.FullyQualifiedName, out service);
			var tgs = service as TreeGridServiceBase;
			if (tgs != null)
			{
				resultViewData.ManualViewTypeCompositionCanBeSource = tgs.ManualViewTypeCompositionCanBeSource(sourceEntity);
				resultViewData.ManualViewTypeCompositionCanBeTarget = tgs.ManualViewTypeCompositionCanBeTarget(sourceEntity);
			}

            if (sourceEntity != null)
            {
                resultViewData.LocalizationKey = ViewTypeCompositionUtils.GetNavigationPathLocalizationKey(sourceEntity, session);
            }


            if (sourceEntity != null)
			{
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts only at depth 1, where the child view type is not expanded
                // further, so the client still knows whether more lies below.
                if (depth == 1)
                {
                    var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, sourceEntityId);
                }

                
                resultViewData.ChildRoleName = sourceEntity.ChildRoleName;
                resultViewData.CompositionUuid = sourceEntity.CompositionUuid;
                resultViewData.IsManualComposition = sourceEntity.IsManualComposition;

                if (sourceEntity.ChildViewType != null)
                {
                    resultViewData.ChildViewType = ViewDataServiceFactory.QueryViewData<ViewTypeViewData>(session, sourceEntity.ChildViewType, neededDepth, filter, grandChildCounts);
                }

                if (sourceEntity.ParentViewType != null)
                {
                    // The owner is the parent view type, not the passed parentEntity.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentViewType);
                }
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

                // For a new composition an empty child view type is prepared under the given
                // parent, so the client always receives a child view type to fill in.
                resultViewData.ChildViewType = ViewDataServiceFactory.InitViewData<ViewTypeViewData>(session, effectiveParent, neededDepth, filter);
			}
		}
	}
}
