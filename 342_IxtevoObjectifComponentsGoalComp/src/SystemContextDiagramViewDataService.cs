/*
 * Maps system context diagrams to view data for display, including the stereotype, the current
 * element state and a lazily built collection of extension children. It also writes the name and
 * stereotype back. CopyFromEntity uses depth to decide whether the extension children are loaded
 * directly or described through precomputed child counts, then passes both to the lazy collection
 * builder. CreateEntity attaches a new diagram to a package, pattern or element parent. The static
 * LoadExtendingEntities yields a package's or pattern's diagrams as extra children of that
 * parent's view data.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
    using GoalEntities = Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

    public class SystemContextDiagramViewDataService : EntityViewDataServiceBase<SystemContextDiagramViewData, GoalEntities.SystemContextDiagram>
    {
        /// <summary>
        /// childCounts is read only when depth is zero or below. At a positive depth the extension
        /// children are loaded without it.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemContextDiagramViewData resultViewData,
            object parentEntity, GoalEntities.SystemContextDiagram sourceEntity, System.Type entityType, int depth,
            IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // This starts as an empty list, and it is replaced only when a source entity exists.
            IEnumerable<KeyValuePair<object, System.Type>> viewDataCollLazyAdditionalChildren = new List<KeyValuePair<object, System.Type>>();

            Dictionary<string, long> childCountAdditionalChildren = null;
            // At depth 2, the extension children are loaded directly and the count dictionary
            // stays null. At depth 0, the AdditionalChildren counts are taken from childCounts,
            // and childCounts is also passed to the loader. The extension point name has to match
            // the one tested by the static LoadExtendingEntities methods in this namespace.
            if (sourceEntity != null && depth > 0)
            {
                viewDataCollLazyAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                childCountAdditionalChildren = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                viewDataCollLazyAdditionalChildren = ViewDataServiceFactory.LoadExtendingEntities<SystemContextDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }

            if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are computed only at depth 1. At any other depth, the default
                // value goes to the collection builder.
                GrandChildCounts grandChildCounts = default;
                if (depth == 1)
                {
                    EntityId resultId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, resultId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The current element state is queried from the wrapped instance at this call's
                // depth and filter.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The collection is built from the sequence chosen above and both count sources.
                // At depth 1 it therefore gets real grandchild counts and a null child-count
                // dictionary, and at depth 0 it gets default grandchild counts and the extension
                // counts.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, viewDataCollLazyAdditionalChildren, depth, filter, grandChildCounts, childCountAdditionalChildren);

                // The package takes precedence over the pattern when choosing the owner id, and if
                // neither is set the owner id is not assigned.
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
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Without a source entity, the element state is initialized from the parent, and
                // AdditionalChildren and the stereotype fields are not assigned.
                resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);

            }
        }

        protected override void CopyToEntity(RiaSession session, GoalEntities.SystemContextDiagram targetEntity, SystemContextDiagramViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is always replaced by the result of QueryEntity for StereoTypeId
            // before the diagram is saved.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The first matching parent type decides the owner link: package, pattern, then element.
        /// Wrappers are unwrapped and retried, and an unmatched parent gives null.
        /// </summary>
        protected override GoalEntities.SystemContextDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            GoalEntities.SystemContextDiagram result = null;

            if (parentEntity is IPackage)
            {
                IPackage parentPackage = (IPackage)(parentEntity);
                result = new GoalEntityWrapper.SystemContextDiagram(session);
                result.Package = parentPackage;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parentPattern = (Pattern)(parentEntity);
                result = new GoalEntityWrapper.SystemContextDiagram(session);
                result.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)(parentEntity);
                result = new GoalEntityWrapper.SystemContextDiagram(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }

        /// <summary>
        /// This lazy iterator matches the parent view data by its full type name. It yields only
        /// for the AdditionalChildren extension point, and at most one of the two blocks can match
        /// a given call.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (var item in GetItems(session, GoalEntityWrapper.GoalEntityWrapperPackageExt.GetSystemContextDiagrams((IPackage)(parentEntity), session), "SystemContextDiagrams", filter))
                {
                    // Each diagram is paired with SystemContextDiagramViewData so the caller knows
                    // which view data type to build for it.
                    yield return new KeyValuePair<object, System.Type>(item, typeof(SystemContextDiagramViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach (var item in GetItems(session, GoalEntityWrapper.GoalEntityWrapperPatternExt.GetPatternSystemContextDiagrams((Pattern)(parentEntity), session), "PatternSystemContextDiagrams", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(item, typeof(SystemContextDiagramViewData));
                }
            }
        }

    }
}
