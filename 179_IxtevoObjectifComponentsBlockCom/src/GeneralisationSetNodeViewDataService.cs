/*
 * Maps a generalisation-set diagram node to and from its view data, and also reads stored
 * revisions of such a node. The node's position, size, z-order and compartment heights are copied
 * both ways. Its linked generalisation set is handled as nested view data one depth level lower.
 * On save, that nested set is created, re-linked or updated as needed, and then the node is saved.
 * New nodes are attached to a block node or to an element parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices;

public class GeneralisationSetNodeViewDataService : EntityAndRevisionViewDataServiceBase<GeneralisationSetNodeViewData, GeneralisationSetNode, GeneralisationSetNodeRevision>
{
    protected override void CopyFromEntity(RiaSession session, GeneralisationSetNodeViewData resultViewData,
                                           object parentEntity, GeneralisationSetNode sourceEntity,
                                           Type entityType, int depth, IEnumerable<Filter> filter)
    {
        // Nested data is queried one level shallower, and never below zero: a depth of 2 gives 1,
        // while a depth of 1 or 0 gives 0.
        int childDepth = Math.Max(0, depth - 1);
        object businessObject = parentEntity;
        if (sourceEntity != null)
        {
            GrandChildCounts grandChildCounts = null;
            // Grand-child counts are fetched only for a top-level query at depth 1, and are passed
            // on to the nested set query; at any other depth they stay null.
            if (depth == 1)
            {
                var entityId = EntityService.GetEntityId(session, sourceEntity);
                grandChildCounts = GetGrandChildCounts(session, entityId);
            }

            resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
            resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
            resultViewData.Width = sourceEntity.Instance.Width;
            resultViewData.X = sourceEntity.Instance.X;
            resultViewData.Y = sourceEntity.Instance.Y;
            resultViewData.Height = sourceEntity.Instance.Height;
            if (sourceEntity.GeneralisationSet != null)
            {
                resultViewData.GeneralisationSet = ViewDataServiceFactory.QueryViewData<GeneralisationSetNodeGeneralisationSetViewData>(session, sourceEntity.GeneralisationSet, childDepth, filter, grandChildCounts);
            }

            if (sourceEntity.BlockNode != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockNode);
            }
        }
        else
        {
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            resultViewData.GeneralisationSet = ViewDataServiceFactory.InitViewData<GeneralisationSetNodeGeneralisationSetViewData>(session, businessObject, childDepth, filter);
        }
    }

    protected override void CopyToEntity(RiaSession session, GeneralisationSetNode targetEntity, GeneralisationSetNodeViewData sourceViewData)
    {
        // The node's name is always cleared, and its stereotype is looked up by the fixed name
        // "GeneralisationSetNode" on every save.
        targetEntity.Instance.Name = "";
        targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("GeneralisationSetNode");

        targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
        targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
        targetEntity.Instance.Width = sourceViewData.Width;
        targetEntity.Instance.X = sourceViewData.X;
        targetEntity.Instance.Y = sourceViewData.Y;
        targetEntity.Instance.Height = sourceViewData.Height;
        // The nested set is handled in three cases: null removes the link; a transient set is
        // inserted first and then loaded by the id the insert returns; a stored set is re-linked
        // only when its id differs from the current link, and is then updated.
        if (sourceViewData.GeneralisationSet == null)
        {
            targetEntity.GeneralisationSet = null;
        }
        else if (sourceViewData.GeneralisationSet.IsTransient)
        {
            var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.GeneralisationSet);
            targetEntity.GeneralisationSet = EntityService.QueryEntity<GeneralisationSet>(session, entityId);
        }
        else
        {
            // The null check comes first, so GetEntityId is never called on a missing link; in
            // that case the stored set is loaded by its id.
            if (targetEntity.GeneralisationSet == null || sourceViewData.GeneralisationSet.EntityId != EntityService.GetEntityId(session, targetEntity.GeneralisationSet))
            {
                targetEntity.GeneralisationSet = EntityService.QueryEntity<GeneralisationSet>(session, sourceViewData.GeneralisationSet.EntityId);
            }
           ViewDataServiceFactory.UpdateViewData(session, sourceViewData.GeneralisationSet);
        }

        session.SaveOrUpdate(targetEntity);
    }


    protected override GeneralisationSetNode CreateEntity(RiaSession session, object parentEntity)
    {
        GeneralisationSetNode entity = null;
        // A block node parent becomes the node's owner, and an element parent becomes the parent
        // of its instance. A wrapper is unwrapped and dispatched again, and null is returned when
        // no case matches.
        if (parentEntity is BlockNode)
        {
            var blockNode = (BlockNode)parentEntity;
            entity = new GeneralisationSetNode(session);
            entity.BlockNode = blockNode;
        }
        else if (parentEntity is IElement)
        {
            var parent = (IElement)parentEntity;
            entity = new GeneralisationSetNode(session);
            entity.Instance.Parent = parent;
        }
        else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
            entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }

        return entity;
    }

    /// <summary>
    /// A revision is read in the same way as the live node, except that no owner id is set. When
    /// the revision is null, the view data is left unchanged.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, GeneralisationSetNodeViewData resultViewData,
                                                   object parentEntity, GeneralisationSetNodeRevision sourceEntity,
                                                   int depth, IEnumerable<Filter> filter)
    {
        int childDepth = Math.Max(0, depth - 1);
        if (sourceEntity != null)
        {
            GrandChildCounts grandChildCounts = null;
            if (depth == 1)
            {
                var entityId = EntityService.GetEntityId(session, sourceEntity);
                grandChildCounts = GetGrandChildCounts(session, entityId);
            }

            resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
            resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
            resultViewData.Width = sourceEntity.Instance.Width;
            resultViewData.X = sourceEntity.Instance.X;
            resultViewData.Y = sourceEntity.Instance.Y;
            resultViewData.Height = sourceEntity.Instance.Height;
            if (sourceEntity.GeneralisationSet != null)
            {
                resultViewData.GeneralisationSet = ViewDataServiceFactory.QueryViewData<GeneralisationSetNodeGeneralisationSetViewData>(session, sourceEntity.GeneralisationSet, childDepth, filter, grandChildCounts);
            }
        }
    }
}
