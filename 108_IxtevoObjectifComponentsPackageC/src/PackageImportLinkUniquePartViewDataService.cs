/*
 * Maps a PackageImportUniquePart, or its revision, to and from
 * PackageImportLinkUniquePartViewData. The mapped data is the layout held on the part's Instance
 * (waypoints, label visibility, position and anchor), the unique node id, the owning shared part,
 * and a nested PackageImportLinkUniqueSemanticViewData for the linked Import. That nested view
 * data is queried, initialised, inserted or updated through ViewDataServiceFactory, so reading and
 * writing both cascade into the semantic mapping one depth level down. Writing resolves ids back
 * to entities and saves the part last. CreateEntity attaches a new part to a shared part, a shared
 * edge part, an element or an unwrapped wrapper, and gives it an empty name and the
 * "PackageImportLink" stereotype.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageImportLinkUniquePartViewDataService : EntityAndRevisionViewDataServiceBase<PackageImportLinkUniquePartViewData, PackageImportUniquePart, PackageImportUniquePartRevision>
    {
        protected override void CopyFromEntity(RiaSession session, PackageImportLinkUniquePartViewData resultViewData, object parentEntity, PackageImportUniquePart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested view data is read one level shallower, clamped at zero: depth 2 gives 1, and
            // depth 1 and depth 0 both give 0.
            int childDepth = Math.Max(0, depth - 1);

            // parentToUse is read only in the empty-entity branch, where it passes the parent
            // unchanged to InitViewData.
            object parentToUse = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts uniqueConnectedOtherChildCounts = null;
                // Grandchild counts are fetched for this connection's id only at depth 1 and are
                // handed to the nested query; at any other depth null is passed instead.
                if (depth == 1)
                {
                    EntityId connectionId = EntityService.GetEntityId(session, sourceEntity);
                    uniqueConnectedOtherChildCounts = base.GetGrandChildCounts(session, connectionId);
                }

                // The layout fields live on the part's Instance, not on the part itself, so every
                // existing part read here needs a non-null Instance.
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
                resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
                resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
                resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                }
                if (sourceEntity.UniquePackageNode != null)
                {
                    resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniquePackageNode);
                }

                // A missing import leaves PackageImport unset; otherwise the factory builds the
                // nested semantic view data at childDepth, so depth 2 reads the import at depth 1.
                if (sourceEntity.PackageImport != null)
                {
                    resultViewData.PackageImport = ViewDataServiceFactory.QueryViewData<PackageImportLinkUniqueSemanticViewData>(
                        session, sourceEntity.PackageImport, childDepth, filter, uniqueConnectedOtherChildCounts);
                }

                // The owner is the preceding shared part, the same link CreateEntity sets when the
                // parent is a PackageImportSharedPart.
                if (sourceEntity.PreviousImportSharedPart != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PreviousImportSharedPart);
                }
            }
            else
            {
                // Without an entity the owner is the parent, and an empty nested semantic view
                // data is initialised for that same parent, so a new part arrives with an import
                // view data ready to be filled.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.PackageImport = ViewDataServiceFactory.InitViewData<PackageImportLinkUniqueSemanticViewData>(
                    session, parentToUse, childDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, PackageImportUniquePart targetEntity, PackageImportLinkUniquePartViewData sourceViewData)
        {
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.IsLabelVisible = sourceViewData.IsUniqueLabelVisible;
            targetEntity.Instance.LabelX = sourceViewData.UniqueLabelX;
            targetEntity.Instance.LabelY = sourceViewData.UniqueLabelY;
            targetEntity.Instance.LabelAnchor = sourceViewData.UniqueLabelAnchor;

            // UniqueNodeId is written every time; the node becomes whatever QueryEntity returns
            // for that id.
            targetEntity.UniquePackageNode = EntityService.QueryEntity<PackageNode>(session, sourceViewData.UniqueNodeId);

            // The nested import is handled in three ways: no view data clears the link; a
            // transient one is inserted first so that its new id can be resolved to an Import; a
            // persisted one is re-pointed only when its id differs from the current link, and is
            // then updated through its own service.
            if (sourceViewData.PackageImport == null)
            {
                targetEntity.PackageImport = null;
            }
            else if (sourceViewData.PackageImport.IsTransient)
            {
                // Insertion must come before the lookup, because the Import only has an id once
                // the factory has stored it.
                EntityId bidirectionalOtherPackageImportId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PackageImport);
                targetEntity.PackageImport = EntityService.QueryEntity<Import>(session, bidirectionalOtherPackageImportId);
            }
            else
            {
                if (targetEntity.PackageImport == null || sourceViewData.PackageImport.EntityId != EntityService.GetEntityId(session, targetEntity.PackageImport))
                {
                    targetEntity.PackageImport = EntityService.QueryEntity<Import>(session, sourceViewData.PackageImport.EntityId);
                }
                // The update runs even when the link is unchanged, so that edits to the import's
                // own fields are saved as well.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PackageImport);
            }

            // The part is saved after the nested import has been inserted or updated, so it refers
            // to a stored Import.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the part through the parent-only overload, then gives it an empty name and the
        /// global "PackageImportLink" stereotype.
        /// </summary>
        protected override PackageImportUniquePart CreateEntity(RiaSession session, object parentEntity, PackageImportLinkUniquePartViewData sourceViewData)
        {
            PackageImportUniquePart entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByName("PackageImportLink");
            return entity;
        }

        protected override PackageImportUniquePart CreateEntity(RiaSession session, object parentEntity)
        {
            PackageImportUniquePart newEntity = null;
            // The first matching branch wins, so a parent that matches more than one of these
            // types takes the earliest branch. A PackageImportSharedPart is linked on the part
            // itself, while shared edge parts and elements are set on its Instance. Wrappers are
            // unwrapped and passed back through this method, and an unmatched type reaches
            // Debug.Fail and yields null.
            if (parentEntity is PackageImportSharedPart)
            {
                PackageImportSharedPart parent = (PackageImportSharedPart)parentEntity;
                newEntity = new PackageImportUniquePart(session);
                newEntity.PreviousImportSharedPart = parent;
            }
            else if (parentEntity is IAbstractSharedEdgePart)
            {
                IAbstractSharedEdgePart parent = (IAbstractSharedEdgePart)parentEntity;
                newEntity = new PackageImportUniquePart(session);
                newEntity.Instance.PreviousSharedPart = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newEntity = new PackageImportUniquePart(session);
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            else
            {
                Debug.Fail("Unexpected parentEntity type");
            }
            return newEntity;
        }

        /// <summary>
        /// Performs the same read as CopyFromEntity on a revision, with the counts taken from the
        /// revision's id at depth 1. It sets no owner and has no empty-source branch, so a null
        /// revision changes nothing.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PackageImportLinkUniquePartViewData resultViewData, object parentEntity, PackageImportUniquePartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts uniqueConnectedOtherChildCounts = null;
                if (depth == 1)
                {
                    EntityId connectionId = EntityService.GetEntityId(session, sourceEntity);
                    uniqueConnectedOtherChildCounts = base.GetGrandChildCounts(session, connectionId);
                }

                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.IsUniqueLabelVisible = sourceEntity.Instance.IsLabelVisible;
                resultViewData.UniqueLabelX = sourceEntity.Instance.LabelX;
                resultViewData.UniqueLabelY = sourceEntity.Instance.LabelY;
                resultViewData.UniqueLabelAnchor = sourceEntity.Instance.LabelAnchor;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                }
                if (sourceEntity.UniquePackageNode != null)
                {
                    resultViewData.UniqueNodeId = EntityService.GetEntityId(session, sourceEntity.UniquePackageNode);
                }
                if (sourceEntity.PackageImport != null)
                {
                    resultViewData.PackageImport = ViewDataServiceFactory.QueryViewData<PackageImportLinkUniqueSemanticViewData>(
                        session, sourceEntity.PackageImport, childDepth, filter, uniqueConnectedOtherChildCounts);
                }
            }
        }
    }
}
