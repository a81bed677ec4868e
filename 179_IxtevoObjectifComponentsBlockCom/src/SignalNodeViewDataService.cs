/*
 * Maps a SignalNode, a positioned and sized box on a block diagram, to and from
 * SignalNodeViewData, and creates new nodes under a parent. Reads copy the layout fields and ask
 * ViewDataServiceFactory for the nested SignalNodeSignalViewData one depth level shallower. Writes
 * copy the layout back, then insert, relink or update the nested signal before saving the node.
 * CreateEntity hooks a new node to a block diagram or a generic element, unwrapping entity
 * wrappers first. The nested signal always travels through the factory, so its own view data
 * service does the per-field work.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class SignalNodeViewDataService :
        EntityAndRevisionViewDataServiceBase<SignalNodeViewData, SignalNode, SignalNodeRevision>
    {
        #region Methods

        protected override void CopyFromEntity(
            RiaSession session,
            SignalNodeViewData resultViewData,
            object parentEntity,
            SignalNode sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // The child depth is one less than the current depth but never negative: depth 3 gives
            // 2, depth 1 gives 0, and depth 0 also gives 0.
            int depth2 = Math.Max(0, depth - 1);
            // The parent is kept so the nested signal view data can be initialised from it when
            // there is no source node.
            object signalInit = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts? grandChildCounts = null;
                // Grandchild counts are only computed when exactly one level is requested. They
                // are then handed to the nested signal query, which is called at depth 0 in that
                // case; at any other depth it receives null.
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                // The nested signal is queried only when the node references one, leaving Signal
                // unset otherwise.
                if (sourceEntity.Signal is {})
                    resultViewData.Signal = ViewDataServiceFactory.QueryViewData<SignalNodeSignalViewData>(session, sourceEntity.Signal, depth2, filter, grandChildCounts);

                // A node's owner is its block diagram; a node without one gets no owner id from
                // this branch.
                if (sourceEntity.BlockDiagram != null)
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.BlockDiagram);
            }
            else
            {
                // For a new node, the owner id comes from the parent, and an initialised (empty)
                // nested signal view data is still created so the client always has a Signal
                // object to edit.
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);

                resultViewData.Signal = ViewDataServiceFactory.InitViewData<SignalNodeSignalViewData>(session, signalInit, depth2, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, SignalNode targetEntity, SignalNodeViewData sourceViewData)
        {
            // Name and stereotype are not taken from the view data: every save blanks the name and
            // sets the global stereotype looked up by the name "SignalNode".
            targetEntity.Instance.Name = "";
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("SignalNode");
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;

            // There are three cases for the nested signal. Null unlinks the node. Transient means
            // the signal does not exist yet: it is inserted first and the node is linked to the
            // entity loaded by the returned id. Otherwise the link is checked and the signal's
            // edits are pushed through.
            if (sourceViewData.Signal is null)
                targetEntity.Signal = null;
            else if (sourceViewData.Signal.IsTransient)
            {
                EntityId newID = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Signal);
                targetEntity.Signal = session.QueryEntity<Signal>(newID);
            }
            else
            {
                // The link is only replaced when the ids differ. For example, a node linked to
                // signal A whose view data now names signal B is relinked to B; if it still names
                // A, the existing reference is kept.
                if (targetEntity.Signal == null || sourceViewData.Signal.EntityId != session.GetEntityId(targetEntity.Signal))
                    targetEntity.Signal = session.QueryEntity<Signal>(sourceViewData.Signal.EntityId);
                // The signal's own changes are applied through its service even when the link
                // itself did not change.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Signal);
            }

            // The node is saved last, after its Signal reference points at a persisted entity.
            session.SaveOrUpdate(targetEntity);
        }

        protected override SignalNode CreateEntity(RiaSession session, object parentEntity)
        {
            SignalNode? targetEntity = null;

            // Parent types are tested in order and the first match wins. A block diagram becomes
            // the node's BlockDiagram, while any other IElement becomes the instance's Parent
            // instead.
            if (parentEntity is BlockDiagram parentBlockDiagram)
            {
                targetEntity = new SignalNode(session)
                {
                    BlockDiagram = parentBlockDiagram
                };
            }
            else if (parentEntity is IElement parentElement)
            {
                targetEntity = new SignalNode(session);
                targetEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            // When the parent matches none of the cases, the result is null.
            return targetEntity;
        }

        /// <summary>
        /// The revision path copies the same layout fields and nested signal but never sets
        /// OwnerEntityId; a null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            SignalNodeViewData resultViewData,
            object parentEntity,
            SignalNodeRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            int depth2 = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts? grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.Signal != null)
                    resultViewData.Signal = ViewDataServiceFactory.QueryViewData<SignalNodeSignalViewData>(session, sourceEntity.Signal, depth2, filter, grandChildCounts);
            }
        }

        #endregion Methods
    }
}
