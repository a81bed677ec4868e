/*
 * Fills package-diagram view data from either a live diagram entity or a revision of one, and
 * supplies a pattern's package diagrams as extra children of the pattern's view. Both copy methods
 * follow the same path. They load the "AdditionalChildren" extension entities, copy the name and
 * stereotype fields, and query the nested element-state view. They then wrap the extension
 * entities in a lazy collection whose loading depends on depth. The static lookup switches on the
 * parent view data type name and the extension point name, and yields entity/type pairs only for a
 * pattern's AdditionalChildren.
 */
using PackageViewDatas = Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using PackageEntityWrappers = Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using PackageEntityWrappersRevisions = Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using EntityViewDatas = Ixtevo.RiaFramework.RiaViewData;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;
using RiaServices = Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    /// <summary>
    /// Fills package-diagram view data from a live entity or a revision of it; a null source entity
    /// means a new view data is being initialised under its parent.
    /// </summary>
    public class PackageDiagramViewDataService : RiaServices.EntityAndRevisionViewDataServiceBase<PackageViewDatas.PackageDiagramViewData, PackageEntityWrappers.PackageDiagram, PackageEntityWrappersRevisions.PackageDiagramRevision>
    {
        protected override void CopyFromEntity(RiaServices.RiaSession session, PackageViewDatas.PackageDiagramViewData resultViewData, object parentEntity, PackageEntityWrappers.PackageDiagram sourceEntity, Type entityType, int depth, IEnumerable<RiaFilter.Filter> filter, RiaServices.ChildCounts childCounts)
        {
            int childDepth = Math.Max(0, depth - 1);
            // Starts as an empty list so the lazy collection below never receives null.
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenCounts = null;
            // With positive depth the extension entities are loaded without counts; at depth 0 or
            // below the per-extension child counts are read from childCounts and passed along.
            // That path needs childCounts to be non-null.
            if(sourceEntity != null && depth > 0)
            {
                additionalChildren = RiaServices.ViewDataServiceFactory.LoadExtendingEntities<PackageViewDatas.PackageDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if(sourceEntity != null)
            {
                additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                additionalChildren = RiaServices.ViewDataServiceFactory.LoadExtendingEntities<PackageViewDatas.PackageDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            // The stereotype hierarchy is resolved only when the diagram has a stereotype;
            // otherwise StereoTypeHierarchy keeps whatever value it had.
            if(sourceEntity != null && sourceEntity.Instance.StereoType != null)
                resultViewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
            if(sourceEntity != null)
            {
                RiaServices.GrandChildCounts childrenGrandCc = null;
                // Grand-child counts are fetched by the entity's id only when depth is exactly 1.
                // They feed the lazy AdditionalChildren collection; at any other depth the
                // collection gets null here.
                if(depth == 1)
                {
                    EntityViewDatas.EntityId entId = RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    childrenGrandCc = GetGrandChildCounts(session, entId);
                }
                (resultViewData).Name = sourceEntity.Instance.Name;
                if(sourceEntity.Instance.StereoType != null)
                {
                    // Id and name both come from the stereotype, so they are set together or not
                    // at all.
                    resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The nested element-state view is queried with the same depth and filter as this
                // view, so its loading follows the caller's depth.
                resultViewData.CurrentElementStateView = RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.AdditionalChildren = RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<EntityViewDatas.ViewData>(session, additionalChildren, depth, filter, childrenGrandCc, additionalChildrenCounts);
                // The owner is the containing package if there is one, else the parent pattern. If
                // neither is set, OwnerEntityId is left untouched.
                if((sourceEntity.Package) != null)
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Package);
                else if((sourceEntity.ParentAsPattern) != null)
                    resultViewData.OwnerEntityId = RiaServices.EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            }
            else
            {
                // With no source entity, the owner id and the element-state view are both taken
                // from parentEntity, and the view is initialised rather than queried.
                if(parentEntity != null)
                    (resultViewData).OwnerEntityId = RiaServices.EntityService.GetEntityId(session, parentEntity);
                resultViewData.CurrentElementStateView = RiaServices.ViewDataServiceFactory.InitViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Same steps as the live-entity copy, with three differences. The stereotype hierarchy
        /// comes from the revision extension. The state-view query passes no entity type. No owner
        /// id is set, and a null source leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaServices.RiaSession session, PackageViewDatas.PackageDiagramViewData resultViewData, object parentEntity, PackageEntityWrappersRevisions.PackageDiagramRevision sourceEntity, int depth, IEnumerable<RiaFilter.Filter> filter, RiaServices.ChildCounts childCounts)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable<KeyValuePair<object, Type>> additionalChildren = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenCounts = null;
            if(sourceEntity != null && depth > 0)
            {
                additionalChildren = RiaServices.ViewDataServiceFactory.LoadExtendingEntities<PackageViewDatas.PackageDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if(sourceEntity != null)
            {
                // As in the live-entity copy, depth 0 or below reads the extension counts from
                // childCounts, which then must not be null.
                additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                additionalChildren = RiaServices.ViewDataServiceFactory.LoadExtendingEntities<PackageViewDatas.PackageDiagramViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            if(sourceEntity != null && sourceEntity.Instance.StereoType != null)
                resultViewData.StereoTypeHierarchy = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevisionAdditionalExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
            if(sourceEntity != null)
            {
                RiaServices.GrandChildCounts childrenGrandCc = null;
                if(depth == 1)
                {
                    EntityViewDatas.EntityId entId = RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    childrenGrandCc = GetGrandChildCounts(session, entId);
                }
                (resultViewData).Name = sourceEntity.Instance.Name;
                if(sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = RiaServices.EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                resultViewData.CurrentElementStateView = RiaServices.ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.AdditionalChildren = RiaServices.ViewDataServiceFactory.QueryLazyViewDataCollection<EntityViewDatas.ViewData>(session, additionalChildren, depth, filter, childrenGrandCc, additionalChildrenCounts);
            }
        }

        /// <summary>
        /// Iterator method: nothing runs until the result is enumerated. Any other view data type,
        /// extension point or parent type yields an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaServices.RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFilter.Filter> filter)
        {
            // Matches on the full type name as a string, so a renamed or moved view data type no
            // longer matches any case.
            switch (parentViewDataType.FullName)
            {
                case "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData":
                    switch (extensionPointName)
                    {
                        case "AdditionalChildren":
                            // A parent that is not a Pattern falls through and yields nothing,
                            // even for the matching view type and extension point.
                            if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)
                            {
                                // The pattern's package diagrams are the candidate children before
                                // filtering.
                                var patternAdditionalChildrendataSource = Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageEntityWrappersPatternExt.GetPatternPackageDiagrams(((Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity), session);
                                // GetItems applies the caller's filter to the source under the
                                // "PatternPackageDiagrams" name. Each surviving item is paired
                                // with the package-diagram view data type, which tells the caller
                                // what view to build for it.
                                foreach (object entity in GetItems< PackageEntityWrappers.PackageDiagram>(session, patternAdditionalChildrendataSource, "PatternPackageDiagrams", filter))
                                    yield return new KeyValuePair<object, Type>(entity, typeof(PackageViewDatas.PackageDiagramViewData));
                            }
                            break;
                    }
                    break;
            }
        }
    }
}
