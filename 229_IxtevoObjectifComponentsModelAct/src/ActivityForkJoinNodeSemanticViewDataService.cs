/*
 * Maps fork/join control nodes between ModelActivityElement entities, their revisions and
 * ActivityForkJoinNodeSemanticViewData. Reads copy the name, note, fork/join kind and stereotype
 * into the view data. The owner id comes from the entity or, when there is none yet, from the
 * parent. Writes go back through CopyToEntity and a session save. New nodes are created under a
 * parent by the two-argument CreateEntity before being given the fork/join kind and stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Provides services for reading, copying and saving the ActivityForkJoinNodeSemanticViewData
    /// </summary>
    public class ActivityForkJoinNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityForkJoinNodeSemanticViewData, ModelActivityElement, ModelActivityElementRevision>
    {
        /// <summary>
        /// When sourceEntity is null but a parent is given, only OwnerEntityId is set, from the
        /// parent. When both are null, nothing is copied.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, ActivityForkJoinNodeSemanticViewData resultViewData, 
            object parentEntity, ModelActivityElement sourceEntity, Type entityType,
            Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                // ForkJoinKind passes through unchanged on reads, revision reads and writes.
                resultViewData.ForkJoinKind = sourceEntity.ForkJoinKind;

                // A null stereotype leaves both stereotype fields unset rather than cleared.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes the name, note and fork/join kind back and saves; stereotype and owner are not
        /// written. Unlike the action and object node services, this method schedules no automatic
        /// revision when the name changes.
        /// </summary>
        protected override void CopyToEntity(
            RiaSession session, ModelActivityElement targetEntity, 
            ActivityForkJoinNodeSemanticViewData sourceViewData)
        {
            // Query-only view data returns before any write or save.
            if (sourceViewData.IsQueryOnly)
                return;            
            
            // A null name becomes an empty string on the entity and in the view data object
            // itself.
            if (sourceViewData.Name == null)
                sourceViewData.Name = "";

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            targetEntity.ForkJoinKind = sourceViewData.ForkJoinKind;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the node through the two-argument overload. It then sets the kind to
        /// Control_ForkJoin and attaches the global fork/join stereotype found by name in the
        /// session.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, 
            object parentEntity, ActivityForkJoinNodeSemanticViewData sourceViewData)
        {
            ModelActivityElement newElement = CreateEntity(session, parentEntity);
            newElement.Kind = ActivityElementKind.Control_ForkJoin;
            newElement.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_FORK_JOIN);

            return newElement;
        }

        /// <summary>
        /// Picks how to attach the new element from the parent's runtime type. Returns null if the
        /// parent matches none of the branches.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityElement newElement = null;

            // The ModelActivity check comes before IElement, so a parent of both kinds is linked
            // through the ModelActivity property.
            if (parentEntity is ModelActivity)
            {
                ModelActivity parentActivity = (ModelActivity)parentEntity;

                newElement = new ModelActivityElement();

                newElement.ModelActivity = parentActivity;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                newElement = new ModelActivityElement();
                // Other elements take the new node into their owned elements collection.
                parentElement.AddItemToOwnedElements(newElement);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses on the inner instance until a
                // ModelActivity or IElement is reached.
                newElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newElement;
        }

        /// <summary>
        /// Revision reads copy the same fields as live reads, except the owner id, which is not
        /// filled from revisions.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session, ActivityForkJoinNodeSemanticViewData resultViewData, 
            object parentEntity, ModelActivityElementRevision sourceEntity, Int32 depth, 
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.ForkJoinKind = sourceEntity.ForkJoinKind;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
