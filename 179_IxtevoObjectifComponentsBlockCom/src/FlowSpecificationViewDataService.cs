using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// ViewDataService for Flow Specification
    /// </summary>
    public class FlowSpecificationViewDataService : EntityViewDataServiceBase<FlowSpecificationViewData, FlowSpecification>
    {

        /// <summary>
        /// Creates a new ViewData instance initialized from a given domain entity.
        /// </summary>
        /// <param name="session">The RIA server session object</param>
        /// <param name="resultViewData">The created ViewData instance.</param>
        /// <param name="parentEntity">Parent Entity of the given domain entity</param>
        /// <param name="sourceEntity">The source domain entity.</param>
        /// <param name="entityType">Type of parent entity</param>
        /// <param name="depth">Depth of children included in view data</param>
        /// <param name="filter">Filtering out non-matching entities from Action<FlowSpecification> property</param>
        /// <param name="childCounts">Child counts of entity</param>
        /// <returns>The created ViewData instance.</returns>
        protected override void CopyFromEntity(RiaSession session, FlowSpecificationViewData resultViewData, object parentEntity, FlowSpecification sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // Children are queried one level shallower than this view data, never below zero, so a
            // depth of 0 gives 0 rather than -1.
            int childDepth = Math.Max(0, depth - 1);
            // Starts as an empty list so the lazy collection below still gets a non-null source
            // when the entity is missing.
            IEnumerable<FlowProperty> lazyCollection_FlowProperties = new List<FlowProperty>();

            // Stays null unless the items are skipped, in which case it carries only the count the
            // caller already knows.
            long? childCountsfield_FlowProperties = null;

            if (sourceEntity != null)
            {
                // Items are loaded when children are wanted (depth above 0) or when no count is
                // known; at depth 0 with a known count, only that count is sent and the items are
                // left to load later.
                if (depth > 0 || !childCounts.GetChildCount("FlowProperties").HasValue)
                {
                    lazyCollection_FlowProperties = GetItems(session, sourceEntity.FlowProperties, "FlowProperties", filter);
                }
                else
                {
                    childCountsfield_FlowProperties = childCounts.GetChildCount("FlowProperties");
                }
            }

            // The hierarchy is only filled when a stereotype is set; otherwise the view data keeps
            // its default.
            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1, where children are the last level
                // loaded and the client needs the counts to show what lies below them.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Depth 0 passes the known count with the possibly empty list, so the client can
                // page in later; deeper levels build full child view data down to the given depth.
                if (depth == 0)
                {
                    resultViewData.FlowProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<FlowPropertyViewData>(session, childCountsfield_FlowProperties, lazyCollection_FlowProperties);
                }
                else
                {
                    resultViewData.FlowProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<FlowPropertyViewData>(session, lazyCollection_FlowProperties, depth, filter, grandChildCounts);
                }

                // The package owner wins when both a package and a pattern are set; with neither,
                // OwnerEntityId is left unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no entity, this builds a blank view data for a new child, so the owner
                // comes from the parent instead.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Loads the collection of items found in the given abstract entity from the database.
        /// </summary>
        /// <param name="session">A RIA server session</param>
        /// <param name="parentViewDataType">logical type of parent ViewData</param>
        /// <param name="parentEntity">The entity.</param>
        /// <param name="extensionPointName">Name of the extension point where the items are mapped to</param>
        /// <param name="filter">The result is filtered based on the specified filter criteria if this is not null</param>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // The parent is matched by the full type name as a string, so renaming or moving that
            // view data type silently stops flow specifications from showing under system
            // packages.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                IPackage entity = parentEntity as IPackage;
                IEnumerable<FlowSpecification> collection = entity.GetFlowSpecifications(session);
                // Yields lazily, so the filter and the database read run only as the caller
                // enumerates.
                foreach (var item in GetItems<FlowSpecification>(session, collection, "FlowSpecifications", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(FlowSpecificationViewData));
                }
            }
            // Both checks run in turn with no else; a parent matching both would get both sets of
            // children.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                Pattern entity = parentEntity as Pattern;
                IEnumerable<FlowSpecification> collection = entity.GetPatternFlowSpecifications(session);
                foreach (var item in GetItems<FlowSpecification>(session, collection, "PatternFlowSpecifications", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(FlowSpecificationViewData));
                }
            }
        }
    }
}
