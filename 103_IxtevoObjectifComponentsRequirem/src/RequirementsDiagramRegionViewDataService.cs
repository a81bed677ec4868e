/*
 * Converts requirements-diagram regions to view data and back. CopyFromEntity and
 * CopyFromEntityRevision read the geometry, stereotype and lanes of either the current entity or a
 * stored revision. They hand the lanes to ViewDataServiceFactory so that each lane is mapped by
 * its own service. Only the current-entity path fills OwnerEntityId. CopyToEntity writes geometry
 * and stereotype to the current entity, saves it, then saves the owned lane list. The two
 * CreateEntity overloads build a new region attached to a diagram or element; the view-data
 * overload also sets an empty name and the region type's global stereotype.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Maps requirements-diagram regions, current or historical, to view data and writes client edits back
    /// to the current entity.
    /// </summary>
    public class RequirementsDiagramRegionViewDataService : EntityAndRevisionViewDataServiceBase<RequirementsDiagramRegionViewData, RequirementsDiagramRegion, RequirementsDiagramRegionRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramRegionViewData resultViewData, object parentEntity, RequirementsDiagramRegion sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Grandchild counts are fetched only when depth is exactly 1; at any other depth (0,
            // 2, and so on) null goes to the lane collection below.
            GrandChildCounts grandChildCounts = null;

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.DX = sourceEntity.Instance.DX;
                resultViewData.DY = sourceEntity.Instance.DY;
                // Without a stereotype, StereoTypeId and StereoTypeName keep whatever the view
                // data already held.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Lanes pass through GetItems with the same filter under the property name
                // RequirementsDiagramLanes. They are then mapped at the same depth this region was
                // asked for, not one level shallower.
                IEnumerable<RequirementsDiagramLane> requirementsDiagramLanes = GetItems(session, sourceEntity.RequirementsDiagramLanes, "RequirementsDiagramLanes", filter);
                resultViewData.RequirementsDiagramLanes = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramLaneViewData>(session, requirementsDiagramLanes, depth, filter, grandChildCounts);

                // The owner is the diagram that holds the region; a region with no diagram leaves
                // OwnerEntityId unset.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity, the view data describes a region still to be created, so its
                // owner is the parent it will go under.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyFromEntityRevision(RiaSession session, RequirementsDiagramRegionViewData resultViewData, object parentEntity, RequirementsDiagramRegionRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            GrandChildCounts grandChildCounts = null;

            if (sourceEntity != null)
            {
                // This follows the same depth rule as CopyFromEntity: counts only at depth 1,
                // keyed by the revision's own id.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.DX = sourceEntity.Instance.DX;
                resultViewData.DY = sourceEntity.Instance.DY;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Lane revisions are mapped into the same RequirementsDiagramLaneViewData type
                // used for current lanes. Unlike CopyFromEntity, this path never touches
                // OwnerEntityId and does nothing when sourceEntity is null.
                IEnumerable<RequirementsDiagramLaneRevision> requirementsDiagramLanes = GetItems(session, sourceEntity.RequirementsDiagramLanes, "RequirementsDiagramLanes", filter);
                resultViewData.RequirementsDiagramLanes = ViewDataServiceFactory.QueryViewDataCollection<RequirementsDiagramLaneViewData>(session, requirementsDiagramLanes, depth, filter, grandChildCounts);
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementsDiagramRegion targetEntity, RequirementsDiagramRegionViewData sourceViewData)
        {
            // A client that sends no stereotype gets the region type's global stereotype. Its id
            // is written back into sourceViewData itself, so the caller's object changes too, and
            // the lookup below then has an id to resolve.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(RequirementsDiagramRegion)));
            }
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.DX = sourceViewData.DX;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.DY = sourceViewData.DY;
            session.SaveOrUpdate(targetEntity);
            // Save list fields after the item is saved.
            ViewDataServiceFactory.SaveOwnedEntityList<RequirementsDiagramLane, RequirementsDiagramLaneViewData>(session, targetEntity, targetEntity.RequirementsDiagramLanes, sourceViewData.RequirementsDiagramLanes);
        }

        /// <summary>
        /// Delegates to the parent-based overload, then gives the region an empty name and the
        /// region type's global stereotype. This is the same default CopyToEntity uses when no
        /// stereotype is sent.
        /// </summary>
        protected override RequirementsDiagramRegion CreateEntity(RiaSession session, object parentEntity, RequirementsDiagramRegionViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementsDiagramRegion));
            return result;
        }

        /// <summary>
        /// Parents are tested in order (diagram, element, then wrapper) and the first match wins; a
        /// parent of any other type yields null.
        /// </summary>
        protected override RequirementsDiagramRegion CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementsDiagramRegion result = null;
            if (parentEntity is RequirementsDiagram)
            {
                RequirementsDiagram requirementsDiagram = parentEntity as RequirementsDiagram;
                result = new RequirementsDiagramRegion(session) { RequirementsDiagram = requirementsDiagram };

            }
            else if (parentEntity is IElement)
            {
                IElement instance = parentEntity as IElement;
                // The nested initializer sets Parent on the Instance object the constructor
                // created, instead of assigning a new Instance.
                result = new RequirementsDiagramRegion(session) { Instance = { Parent = instance } };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Goes back through this override with the unwrapped instance.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
