/*
 * Fills a requirements diagram's simple view data from either a live diagram entity or a revision
 * of one. Both copy methods take the same path: they read the nodes and the derived, contains and
 * depends links through GetItems with the caller's filter, load extension children, and pass each
 * collection to ViewDataServiceFactory.QueryViewDataCollection. Grandchild counts are read only at
 * depth 1 and are shared by all five collection queries. The static LoadExtendingEntities works in
 * the other direction, offering a package's requirement diagrams as extra children of a package
 * preview window's view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// The generic arguments tie the simple view data to the diagram wrapper and its revision type,
    /// so each override below receives an already typed source.
    /// </summary>
    public  class RequirementsDiagramSimpleViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram, Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision>
    {
        /// <summary>
        /// When sourceEntity is null, no collection is loaded and no name or stereotype is set.
        /// Only OwnerEntityId is filled, from parentEntity, and only if parentEntity is non-null.
        /// If both are null, resultViewData is left untouched.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            RequirementsDiagramSimpleViewData resultViewData,
            object parentEntity,
            RequirementsDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);
            // Each collection starts as an empty list and is replaced only when a source exists.
            // The name string passed with each property tells GetItems which collection the filter
            // is applied to.
            IEnumerable<RequirementNode> requirementNodes = new List<RequirementNode>();
            if (sourceEntity != null)
                requirementNodes = GetItems(session, sourceEntity.RequirementNodes, "RequirementNodes", filter);
            IEnumerable<RequirementDerivedLink> requirementDerivedLinks = new List<RequirementDerivedLink>();
            if (sourceEntity != null)
                requirementDerivedLinks = GetItems(session, sourceEntity.RequirementDerivedLinks, "RequirementDerivedLinks", filter);
            IEnumerable<RequirementContainsLink> requirementContainsLinks = new List<RequirementContainsLink>();
            if (sourceEntity != null)
                requirementContainsLinks = GetItems(session, sourceEntity.RequirementContainsLinks, "RequirementContainsLinks", filter);
            IEnumerable<RequirementDependsLink> requirementDependsLinks = new List<RequirementDependsLink>();
            if (sourceEntity != null)
                requirementDependsLinks = GetItems(session, sourceEntity.RequirementDependsLinks, "RequirementDependsLinks", filter);
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();
            // Asks the factory for entities attached to this view data type under the
            // "AdditionalChildren" extension point. Each pair carries an entity and the view data
            // type it is to be shown as.
            if (sourceEntity != null)
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only when depth is exactly 1. At depth 0 or 2, for example,
                // grandChildCounts stays null, and null is what every collection query receives.
                if (depth==1)
                {
                    // The key is the diagram's own id, so the counts describe children of this
                    // diagram's children.
                    var key = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, key);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                // The stereotype is optional. When it is null, StereoTypeId and StereoTypeName
                // keep whatever values resultViewData already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // All five queries receive the unchanged depth, the same filter and the same
                // counts, so the child collections are built consistently with one another.
                resultViewData.SimpleRequirementNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementNodeSimpleViewData>(session, requirementNodes, depth, filter, grandChildCounts);
                resultViewData.SimpleReqDerivedLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDerivedLinkSimpleViewData>(session, requirementDerivedLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleReqContainsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementContainsLinkSimpleViewData>(session, requirementContainsLinks, depth, filter, grandChildCounts);
                resultViewData.RequirementDependsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDependsLinkSimpleViewData>(session, requirementDependsLinks, depth, filter, grandChildCounts);
                // These are queried as the base ViewData type, because each pair from the
                // extension lookup names its own concrete view data type.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
                // A Package owner takes precedence over ParentAsPattern. If the diagram has
                // neither, OwnerEntityId is not assigned here.
                if (sourceEntity.Package != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                else if (sourceEntity.ParentAsPattern != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision source, with one difference: it never sets
        /// OwnerEntityId, so parentEntity has no effect, even when the source is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
            RequirementsDiagramSimpleViewData resultViewData,
            object parentEntity,
            RequirementsDiagramRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);
            IEnumerable<RequirementNodeRevision> requirementNodes = new List<RequirementNodeRevision>();
            if (sourceEntity != null)
                requirementNodes = GetItems(session, sourceEntity.RequirementNodes, "RequirementNodes", filter);
            IEnumerable<RequirementDerivedLinkRevision> requirementDerivedLinks = new List<RequirementDerivedLinkRevision>();
            if (sourceEntity != null)
                requirementDerivedLinks = GetItems(session, sourceEntity.RequirementDerivedLinks, "RequirementDerivedLinks", filter);
            IEnumerable<RequirementContainsLinkRevision> requirementContainsLinks = new List<RequirementContainsLinkRevision>();
            if (sourceEntity != null)
                requirementContainsLinks = GetItems(session, sourceEntity.RequirementContainsLinks, "RequirementContainsLinks", filter);
            IEnumerable<RequirementDependsLinkRevision> requirementDependsLinks = new List<RequirementDependsLinkRevision>();
            if (sourceEntity != null)
                requirementDependsLinks = GetItems(session, sourceEntity.RequirementDependsLinks, "RequirementDependsLinks", filter);
            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<RequirementsDiagramSimpleViewData>(session, "AdditionalChildren", sourceEntity, filter);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // The same depth-1 rule applies. Here the id lookup is made on the revision object
                // itself, so counts are keyed by the revision's id.
                if (depth==1)
                {
                    var key = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, key);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                resultViewData.SimpleRequirementNodes = ViewDataServiceFactory.QueryViewDataCollection<RequirementNodeSimpleViewData>(session, requirementNodes, depth, filter, grandChildCounts);
                resultViewData.SimpleReqDerivedLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDerivedLinkSimpleViewData>(session, requirementDerivedLinks, depth, filter, grandChildCounts);
                resultViewData.SimpleReqContainsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementContainsLinkSimpleViewData>(session, requirementContainsLinks, depth, filter, grandChildCounts);
                resultViewData.RequirementDependsLinks = ViewDataServiceFactory.QueryViewDataCollection<RequirementDependsLinkSimpleViewData>(session, requirementDependsLinks, depth, filter, grandChildCounts);
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(session, extendingEntities, depth, filter, grandChildCounts);
            }
        }

        /// <summary>
        /// Because this is an iterator, nothing is evaluated until the result is enumerated. It
        /// yields nothing unless the parent view data type, the extension point name and the parent
        /// entity's runtime type all match one of the two blocks. Each yielded pair marks the
        /// diagram to be rendered as RequirementsDiagramSimpleViewData.
        /// </summary>
        public static IEnumerable<KeyValuePair<object,Type>> LoadExtendingEntities(
                RiaSession session,
                Type parentViewDataType,
                string extensionPointName,
                object parentEntity,
                IEnumerable<Filter> filter)
        {
            // The view data type is matched by its full name string, not by a type reference. A
            // null parentViewDataType throws NullReferenceException on FullName before the other
            // conditions are checked.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // The package's requirement diagrams pass through GetItems under the
                // "RequirementDiagrams" name, so the caller's filter can narrow which diagrams are
                // yielded.
                foreach (var extendEntity in GetItems(session, ((IPackage) parentEntity).GetRequirementDiagrams(session),
                    "RequirementDiagrams", filter))
                    yield return new KeyValuePair<object,Type>(extendEntity, typeof(RequirementsDiagramSimpleViewData));
            }
            // This second check is independent of the first, not an else branch. An object
            // implementing both IPackage and IPackageRevision would have its diagrams yielded by
            // both blocks.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackageRevision)
            {
                foreach (var extendEntity in GetItems(session, ((IPackageRevision) parentEntity).GetRequirementDiagrams(session),
                    "RequirementDiagrams", filter))
                    yield return new KeyValuePair<object,Type>(extendEntity, typeof(RequirementsDiagramSimpleViewData));
            }
        }
    }
}
