using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDataServices
{
    /// <summary>
    /// ViewData service for the ProcessBrowser component's type
    /// Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData.
    /// </summary>
    public class OrganizationProcessViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization>
    {
        /// <summary>
        /// Copies all properties of a Entities.Organization into a OrganizationProcessViewData view data.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="resultViewData">The result view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the source entity.</param>
        /// <param name="depth">The depth to which the object graph should be cloned.</param>
        /// <param name="filter">Array of filters to apply on result entities</param>
        /// <param name="childCounts">The child counts for this entity</param>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData resultViewData, object parentEntity, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter, Ixtevo.RiaFramework.RiaServices.ChildCounts childCounts)
        {
            // Starts as an empty list so the Packages collection is still built from an empty
            // sequence when the source entity is null or nothing is loaded.
            IEnumerable<KeyValuePair<object, Type>> symbolEntities = new List<KeyValuePair<object, Type>>();
            // Stays null unless the shallow branch runs; only then are precomputed package counts
            // passed on to the lazy collection.
            Dictionary<string, long> counts = null;
            // At depth above zero the packages are loaded in full, without using the supplied
            // child counts.
            if (sourceEntity != null && depth > 0)
            {
                symbolEntities = ViewDataServiceFactory.LoadExtendingEntities<global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData>(session, "Packages", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                // When depth is zero or negative only the precomputed counts for the Packages
                // relation are used, so the children are not walked here; childCounts must not be
                // null on this path.
                counts = childCounts.GetExtensionChildrenCounts("Packages"); //When !(depth > 0) load only what is needed
                symbolEntities = ViewDataServiceFactory.LoadExtendingEntities<global::Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas.OrganizationProcessViewData>(session, "Packages", sourceEntity, filter, childCounts);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only worked out at depth 1, the last level that is loaded,
                // so the client can tell which packages have further children without loading
                // them.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // A lazy collection is used so packages that were only counted, not loaded, can be
                // fetched later; counts is null on the full-load path.
                resultViewData.Packages = ViewDataServiceFactory.QueryLazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, symbolEntities, depth, filter, grandChildCounts, counts);
                // An organization without an owner leaves OwnerEntityId unset.
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no source entity the owner id comes from the parent the view data hangs
                // under, so new or missing entities still get an owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Append additional filters that should be applied to child entities.
        /// </summary>
        /// <param name="session">The current session of the user.</param>
        /// <param name="parentEntity">The parent entity or null.</param>
        /// <param name="sourceEntity">The source entity of the component's view data.</param>
        /// <param name="entityType">Type of the source entity.</param>
        /// <param name="alreadyExistingFilter">Filters that are already prepared for execuation and should be supplemented with new, additional filters.</param>
        /// <returns>New Filters that should be used when executing the query.</returns>
        protected override IEnumerable<Filter> AppendAdditionalFilter(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity, global::Ixtevo.Objectif.Components.EntityComponent.Entities.Organization sourceEntity, System.Type entityType, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> alreadyExistingFilter)
        {
            // The filter is added at most once per query; if a filter with this id already exists,
            // nothing is appended, which keeps repeated calls from stacking duplicates.
            if (!alreadyExistingFilter.Any(f => string.Equals(f.Id, "ProcessBrowserPackageFilter")))
            {
                // Applies to every child collection and to any IPackage whose hierarchy carries
                // one of these stereotypes, so configuration packages are handled apart from the
                // process content.
                yield return new Ixtevo.RiaFramework.RiaFilter.Filter("ProcessBrowserPackageFilter")
                {
                    CollectionName = "*",
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                        Param = "SpecificationTemplates,Templates,Settings,Forms,QueryType,DocumentTemplate,Form",

                    },
                };
            }
        }
    }
}
