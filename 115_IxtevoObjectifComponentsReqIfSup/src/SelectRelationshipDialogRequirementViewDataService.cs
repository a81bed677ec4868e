/*
 * Fills the view data of one requirement for the same relationship-selection dialog from a
 * Requirement wrapper: name, stereotype, owner id and a lazily loaded collection of its
 * dependencies. The dependency collection receives either a precomputed count from childCounts at
 * depth 0 or a filtered query from GetItems. At depth 1 the grand child counts of this requirement
 * travel with the query. Name and stereotype id and name come from the wrapped Instance, while the
 * stereotype hierarchy is read from the wrapper's own StereoType.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SelectRelationshipDialogRequirementViewDataService : EntityViewDataServiceBase<SelectRelationshipDialogRequirementViewData, Requirement>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRelationshipDialogRequirementViewData resultViewData,
                                               object parentEntity, Requirement sourceEntity, System.Type entityType, int depth,
                                               IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<IDependsRelationship> dependsRelationshipQuery = new List<IDependsRelationship>();
            long? dependsRelationshipCount = null;
            if (sourceEntity != null)
            {
                //request dependency count only at first level (depth = 0):
                if (depth > 0 || !childCounts.GetChildCount("Dependencies").HasValue)
                {
                    // Reached for every depth above 0 and for depth 0 when childCounts has no
                    // Dependencies entry; otherwise, say with a stored count of 5, the query stays
                    // empty and only the 5 is passed on.
                    dependsRelationshipQuery = GetItems(session, sourceEntity.Instance.Dependencies, "Dependencies", filter);
                }
                else
                {
                    dependsRelationshipCount = childCounts.GetChildCount("Dependencies");
                }
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Only at depth 1 are grand child counts fetched; otherwise null goes along with
                // the query.
                if (depth == 1)
                {
                    //we must request childcounts at next level:
                    EntityId itemId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, itemId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Depth 0 hands over the count and query chosen above; deeper levels pass the
                // query with depth, filter and grand child counts instead.
                if (depth == 0)
                {
                    resultViewData.Dependencies = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectRelationshipDialogDependsRelationshipViewData>(session, dependsRelationshipCount, dependsRelationshipQuery);
                }
                else
                {
                    resultViewData.Dependencies = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectRelationshipDialogDependsRelationshipViewData>(session, dependsRelationshipQuery, depth, filter, grandChildCounts);
                }
                // The owner id comes from the containing package first and falls back to
                // ParentAsPattern; with neither set it stays unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else
                    if (sourceEntity.ParentAsPattern != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                    }
            }
            else
                if (parentEntity != null)
                {
                    // Without a requirement, the parent entity's id is used as owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
        }
    }
}
