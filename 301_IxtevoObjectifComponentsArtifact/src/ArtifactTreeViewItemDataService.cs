/*
 * Fills a tree-node view data object for an Artifact with its name, stereotype details, owner id,
 * element state, child artifacts and extension-point children. On save, CopyToEntity writes the
 * name back to the entity. Child artifacts are loaded through GetItems when depth is above 0 or no
 * precomputed "Artifacts" count exists; otherwise only that count is carried into the child
 * collection. Grandchild counts are queried only at depth 1 and are handed to the nested
 * collection queries. With no source entity, only the owner id and an initialized element state
 * view are set. CreateEntity attaches a new Artifact to an IElement parent, and the static
 * LoadExtendingEntities pairs each filtered child artifact with the ArtifactTreeViewItemData type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDataServices
{
    public class ArtifactTreeViewItemDataService : EntityViewDataServiceBase<ArtifactTreeViewItemData, Artifact>
    {
        protected override void CopyFromEntity(RiaSession session, ArtifactTreeViewItemData resultViewData, object parentEntity, Artifact sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {           
            IEnumerable<Artifact> artifactViewDatas = new List<Artifact>();
            long? childCount = null;

            if (sourceEntity != null)
            {
                // Example: at depth 0 with a known count of 5, the query is skipped and childCount
                // becomes 5. At depth 0 with no known count, the items are loaded anyway and
                // childCount stays null.
                if (depth > 0 || !childCounts.GetChildCount("Artifacts").HasValue)
                {
                    artifactViewDatas =
                       GetItems(session, sourceEntity.Artifacts, "Artifacts",
                        filter);
                }
                else
                {
                    childCount = childCounts.GetChildCount("Artifacts");
                }
            }


            IEnumerable<StereoTypeAggregation> stereoTypeAggregations = new List<StereoTypeAggregation>();
            // The stereotype's ParentElementStereoTypeAggregations feed OwnerStereoTypes below.
            // Without a stereotype that list stays empty.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                stereoTypeAggregations = sourceEntity.StereoType.ParentElementStereoTypeAggregations.Select(itemIn_ParentElementStereoTypeAggregations =>
                itemIn_ParentElementStereoTypeAggregations);
            }

            IEnumerable<KeyValuePair<object, Type>> extendingEntities = new List<KeyValuePair<object, Type>>();

            Dictionary<string, long> extensionChildCounts = null;
            // At depth above 0, extensions are loaded without counts and extensionChildCounts
            // stays null. At depth 0, the "AdditionalChildren" counts are read and passed both to
            // the loader and to the AdditionalChildren collection.
            if (sourceEntity != null && depth > 0)
            {
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<ArtifactTreeViewItemData>(session, "AdditionalChildren", sourceEntity, filter);
            }
            else if (sourceEntity != null)
            {
                extensionChildCounts =
                childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                extendingEntities = ViewDataServiceFactory.LoadExtendingEntities<ArtifactTreeViewItemData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }

            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // At any depth other than 1, null grandchild counts are passed to the nested
                // collection queries.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                resultViewData.CurrentElementStateView =
                    ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType,
                        depth, filter);

                resultViewData.OwnerStereoTypes =
                    ViewDataServiceFactory.QueryViewDataCollection<StereoTypeAggregationViewData>(session,
                        stereoTypeAggregations, depth, filter, grandChildCounts);

                // At depth 0 the collection is built from childCount and whatever items were
                // loaded. Otherwise the loaded items are queried with depth, filter and grandchild
                // counts.
                if (depth == 0)
                {
                    resultViewData.Artifacts =
                        ViewDataServiceFactory.QueryLazyViewDataCollection<ArtifactTreeViewItemData>(session,
                            childCount, artifactViewDatas);
                }
                else
                {
                    resultViewData.Artifacts =
                        ViewDataServiceFactory.QueryLazyViewDataCollection<ArtifactTreeViewItemData>(session,
                            artifactViewDatas,
                            depth, filter, grandChildCounts);
                }

                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session,
                    extendingEntities, depth, filter, grandChildCounts, extensionChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no entity, the owner id falls back to parentEntity's id, and the element
                // state view is initialized against parentEntity instead of queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                resultViewData.CurrentElementStateView =
                   ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, Artifact targetEntity, ArtifactTreeViewItemData sourceViewData)
        {
            // Only Name is copied from the view data. No other field of the view data is written
            // to the entity before it is saved through the session.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Artifact CreateEntity(RiaSession session, object parentEntity)
        {
            Artifact r = null;
            // An IElement parent becomes ArtifactParent directly. A wrapper is unwrapped through
            // GetInstance and the method recurses on the inner object. Any other parent type
            // returns null.
            if (parentEntity is IElement)
            {
                IElement typedParent = (IElement)parentEntity;
                r = new Artifact() { ArtifactParent = typedParent };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                r = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return r;
        }

        /// <summary>
        /// Because this is an iterator method, GetItems runs only when the result is first
        /// enumerated. parentEntity must be an IElement, or the cast throws.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName,
           object parentEntity, IEnumerable<Filter> filter)
        {           
            IEnumerable<Artifact> artifact =
                      GetItems(session, ((IElement)parentEntity).Artifacts, "Artifacts",
                       filter);
            foreach (var item in artifact)
            {
               yield return new KeyValuePair<object, Type>(item, typeof(ArtifactTreeViewItemData));
            }
        }

    }
}
