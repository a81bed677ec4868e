/*
 * Fills the dialog data for choosing from a hierarchical query. It records the query's context
 * entity type name and the stereo type hierarchy for that type, the query name and the owner's
 * entity id. It then nests a grid view data built from the same query one level deeper. If the
 * query carries no context stereo type, one is looked up by the full type name. A null query gives
 * empty strings for both context fields and no name or grid, and the owner id then comes from the
 * parent entity.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;



namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    /// <summary>
    /// ViewDataService for the <see cref="SelectFromHierarchicalQueryDialogData"/>.
    /// </summary>
    	
    public class SelectFromHierarchicalQueryDialogDataService : EntityViewDataServiceBase<SelectFromHierarchicalQueryDialogData, HierarchicalQuery>
    {
        protected override void CopyFromEntity(RiaSession session, SelectFromHierarchicalQueryDialogData resultViewData, object parentEntity, HierarchicalQuery sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The grid gets one level less than this call, floored at zero: depth 2 gives 1, and
            // depth 1 or 0 gives 0.
            int childDepth = System.Math.Max(0, depth - 1);
			HierarchicalQuery entity = null;
						entity = sourceEntity;
                        // A null query and a null type name both end up as an empty string, so
                        // this field is never null after this line.
                        resultViewData.QueryContextEntityTypeName = sourceEntity?.EntityOrWrapperTypeFullName ?? string.Empty;
            // Setting this to empty first keeps the value empty when the query is null.
            resultViewData.QueryContextEntityStereoTypeHierarchy = string.Empty;
            if (sourceEntity != null)
            {
                IStereoType queryContextEntityStereoType = sourceEntity.ContextStereoType;
                if (queryContextEntityStereoType == null && !string.IsNullOrEmpty(sourceEntity.EntityOrWrapperTypeFullName))
                {
                    // The lookup runs only when the query has no context stereo type of its own
                    // and names a non-empty type. A null result from it ends as an empty hierarchy
                    // on the next assignment.
                    queryContextEntityStereoType = session.TryGetGlobalStereoTypeByFullTypeName(sourceEntity.EntityOrWrapperTypeFullName);
                }

                resultViewData.QueryContextEntityStereoTypeHierarchy = queryContextEntityStereoType?.GetStereoTypeHierarchy(session) ?? string.Empty;
            }

			
            if (sourceEntity != null)
            {
                // Grand-child counts are requested only when the dialog is queried at a depth of
                // exactly 1.
                if (depth == 1)
                {
                    EntityId entityIdOfSourceEntity = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityIdOfSourceEntity);
                }
			                // Name is copied only from a non-null query; otherwise it keeps its
			                // prior value.
			                resultViewData.Name=sourceEntity.Name;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // Without a query, the parent's entity id becomes the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

						if (entity  != null)
			{
				// entity holds the same reference as sourceEntity, so the grid is built only when
				// a query was supplied, using the reduced child depth.
				resultViewData.HierarchicalQueryGridView = ViewDataServiceFactory.QueryViewData<HierarchicalQueryGridViewData>(session, entity , childDepth, filter);
			}
			
			
        }

    }
}
