/*
 * Fills the view data of one package for a relationship-selection dialog from an IPackage: its
 * name, stereotype, owner id and two lazily loaded child collections, requirements and
 * sub-packages. Each child collection gets either a precomputed count from childCounts or a
 * filtered query built by GetItems. Depth decides which QueryLazyViewDataCollection overload
 * receives them. At depth 1 the grand child counts of this package are also fetched and handed
 * down with the queries. With no source entity, only the owner id is taken from the parent entity.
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
    public class SelectRelationshipDialogPackageViewDataService : EntityViewDataServiceBase<SelectRelationshipDialogPackageViewData, IPackage>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRelationshipDialogPackageViewData resultViewData,
                                               object parentEntity, IPackage sourceEntity, System.Type entityType, int depth,
                                               IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // Starts as an empty list rather than null, so the collection calls below still get a
            // sequence when the count branch is taken; at depth 0 with a stored requirement count
            // of 12, the query stays empty and only the 12 is passed on.
            IEnumerable<Requirement> requirementQuery = new List<Requirement>();
            // Stays null unless depth is not above zero and childCounts holds a value for this
            // key.
            long? requirementCount = null;
            if (sourceEntity != null)
            {
                //request requirement count only at first level (depth = 0):
                if (depth > 0 || !childCounts.GetChildCount("Requirements").HasValue)
                {
                    requirementQuery = GetItems(session, sourceEntity.GetRequirements(session), "Requirements", filter);
                }
                else
                {
                    requirementCount = childCounts.GetChildCount("Requirements");
                }
            }
            IEnumerable<IPackage> packageQuery = new List<IPackage>();
            long? packageCount = null;
            if (sourceEntity != null)
            {
                //request package count only at first level (depth = 0):
                if (depth > 0 || !childCounts.GetChildCount("Packages").HasValue)
                {
                    packageQuery = GetItems(session, sourceEntity.Packages, "Packages", filter);
                }
                else
                {
                    packageCount = childCounts.GetChildCount("Packages");
                }
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand child counts are fetched only at depth 1; at every other depth null is
                // passed along with the queries.
                if (depth == 1)
                {
                    //we must request childcounts at next level:
                    EntityId itemId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, itemId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // At the top level the collections are built from the count and query chosen
                // above; below it the query is passed with depth, filter and the grand child
                // counts instead of a count.
                if (depth == 0)
                {
                    resultViewData.Requirements = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectRelationshipDialogRequirementViewData>(session, requirementCount, requirementQuery);
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectRelationshipDialogPackageViewData>(session, packageCount, packageQuery);
                }
                else
                {
                    resultViewData.Requirements = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectRelationshipDialogRequirementViewData>(session, requirementQuery, depth, filter, grandChildCounts);
                    resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<SelectRelationshipDialogPackageViewData>(session, packageQuery, depth, filter, grandChildCounts);
                }
                // The owner id points to the package's Owner and is left unset for a package
                // without one.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
                if (parentEntity != null)
            {
                // With no package, the parent entity's id stands as owner, so the view data still
                // carries the id of its container.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
