/*
 * Converts package merge shared edge parts, and their stored revisions, into view data and writes
 * edited view data back to the entity. A shared part is a link in a chain: it owns a list of
 * following shared parts and a list of unique parts. Each child list is filtered and then handed
 * to the view data service factory for conversion. Reading resolves the owner id from the merge
 * link or from the previous shared part. Writing saves the entity before its owned lists, and new
 * entities are attached to whatever parent they are created under.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Priritro.Components.PackageComponent.PackageViewDataServices
{
    public class PackageMergeLinkSharedPartViewDataService : EntityAndRevisionViewDataServiceBase<PackageMergeLinkSharedPartViewData, PackageMergeSharedPart, PackageMergeSharedPartRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageMergeLinkSharedPartViewData resultViewData, object parentEntity, PackageMergeSharedPart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int nextdepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only when depth is exactly 1, and that one counts
                // object is shared by both child collection queries below; at any other depth null
                // is passed.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;

                // Each list goes through GetItems together with its property name and the filters
                // before it is converted.
                var newFollowingMergeSharedParts = 
					GetItems(session, sourceEntity.FollowingMergeSharedParts, "FollowingMergeSharedParts", filter);
				var newUniqueMergeParts = 
					GetItems(session, sourceEntity.UniqueMergeParts, "UniqueMergeParts", filter);

                // Both collections are queried with the depth this method received. Following
                // shared parts map back to this same view data type, so the chain is read part by
                // part through the factory.
                resultViewData.FollowingMergeSharedParts = 
					ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkSharedPartViewData>(session, newFollowingMergeSharedParts, depth, filter, grandChildCounts);
                resultViewData.UniqueMergeParts = 
					ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkUniquePartViewData>(session, newUniqueMergeParts, depth, filter, grandChildCounts);

                // The merge link is checked first, so a part that has both a link and a previous
                // shared part reports the link as its owner. If neither is set, OwnerEntityId is
                // left as it was.
                if (sourceEntity.PackageMergeLink != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PackageMergeLink);
                }
                else if (sourceEntity.PreviousMergeSharedPart != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousMergeSharedPart);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }


        protected override void CopyToEntity(RiaSession session, PackageMergeSharedPart targetEntity, PackageMergeLinkSharedPartViewData sourceViewData)
        {
			targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;

            // The entity is saved before its owned lists, so the list items are saved against an
            // owner that is already in the session.
            session.SaveOrUpdate(targetEntity);
            // Each owned list is matched against the view data collection of the same name, with
            // this entity as owner.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FollowingMergeSharedParts, sourceViewData.FollowingMergeSharedParts);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.UniqueMergeParts, sourceViewData.UniqueMergeParts);
        }

        protected override PackageMergeSharedPart CreateEntity(RiaSession session, object parentEntity, PackageMergeLinkSharedPartViewData sourceViewData)
        {
            var result = this.CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            // Shared parts get an empty name and the global "PackageMergeLink" stereotype, the
            // same stereotype that unique parts receive.
            result.StereoType = session.GetGlobalStereoTypeByName("PackageMergeLink");
            return result;
        }

        protected override PackageMergeSharedPart CreateEntity(RiaSession session, object parentEntity)
        {
            PackageMergeSharedPart newEntity = null;
            // Parent types are tested in this order, and the first match decides which reference
            // the new part gets. The merge link and the previous shared part are set on the part
            // itself; the multi edge, the previous shared edge part and the parent element are set
            // on its Instance.
            if (parentEntity is PackageMergeLink)
            {
                var parent = (PackageMergeLink)parentEntity;

                newEntity = new PackageMergeSharedPart(session);
                newEntity.PackageMergeLink = parent;
            }
			else if (parentEntity is PackageMergeSharedPart)
            {
                var parent = (PackageMergeSharedPart)parentEntity;

                newEntity = new PackageMergeSharedPart(session);
                newEntity.PreviousMergeSharedPart = parent;
            }
            else if (parentEntity is IAbstractDiagramEdge)
			{
				var parent = (IAbstractDiagramEdge)parentEntity;

				newEntity = new PackageMergeSharedPart(session);
				newEntity.Instance.MultiEdge = parent;
			}
			else if (parentEntity is IAbstractSharedEdgePart)
			{
				var parent = (IAbstractSharedEdgePart)parentEntity;

				newEntity = new PackageMergeSharedPart(session);
				newEntity.Instance.PreviousSharedPart = parent;
			}
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;

                newEntity = new PackageMergeSharedPart(session);
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null when the parent matched none of the tested types.
            return newEntity;
        }


        /// <summary>
        /// Fills the same fields as CopyFromEntity, but from a revision. It resolves no owner id
        /// and leaves the view data untouched when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageMergeLinkSharedPartViewData resultViewData, object parentEntity, PackageMergeSharedPartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int nextdepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }
				resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;

                var newFollowingMergeSharedParts = 
					GetItems(session, sourceEntity.FollowingMergeSharedParts, "FollowingMergeSharedParts", filter);
				var newUniqueMergeParts = 
					GetItems(session, sourceEntity.UniqueMergeParts, "UniqueMergeParts", filter);

                resultViewData.FollowingMergeSharedParts = 
					ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkSharedPartViewData>(session, newFollowingMergeSharedParts, depth, filter, grandChildCounts);
                resultViewData.UniqueMergeParts = 
					ViewDataServiceFactory.QueryViewDataCollection<PackageMergeLinkUniquePartViewData>(session, newUniqueMergeParts, depth, filter, grandChildCounts);

            }
        }
    }
}
