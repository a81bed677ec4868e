/*
 * Converts ModelActivityGroupElementReference entities and their revisions to and from
 * ActivityLaneNodeReferenceSemanticViewData, carrying the linked group, element and owner as
 * entity ids. On the read path, CopyFromEntity and CopyFromEntityRevision turn each set reference
 * into an id through EntityService. On the write path, CreateEntity first builds the entity under
 * a parent, and CopyToEntity then resolves the ids back into entities and saves through the
 * session.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using System.Resources;
using System.Reflection;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityLaneNodeReferenceSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityLaneNodeReferenceSemanticViewData, ModelActivityGroupElementReference, ModelActivityGroupElementReferenceRevision>
    {        
        /// <summary>
        /// When sourceEntity is null, the view data is an empty template, and only the owner id is
        /// filled from parentEntity so a new item can later be created under that parent. Each
        /// reference is copied only when it is set, so an unset reference leaves that id at
        /// whatever value the view data already holds.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityLaneNodeReferenceSemanticViewData resultViewData, object parentEntity, ModelActivityGroupElementReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.ModelActivityGroup != null)
                {
                    resultViewData.ModelActivityGroupId = EntityService.GetEntityId(session, sourceEntity.ModelActivityGroup);
                }
                if (sourceEntity.ModelActivityElement != null)
                {
                    resultViewData.ModelActivityElementId = EntityService.GetEntityId(session, sourceEntity.ModelActivityElement);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        protected override void CopyToEntity(RiaSession session, ModelActivityGroupElementReference targetEntity, ActivityLaneNodeReferenceSemanticViewData sourceViewData)
        {
            // Query-only view data return before any assignment, so the entity is neither changed
            // nor saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
            // Both references are reassigned from the view data ids on every write. SaveOrUpdate
            // comes last so the session stores the entity with its new links.
            targetEntity.ModelActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.ModelActivityElementId);
            targetEntity.ModelActivityGroup = EntityService.QueryEntity<AbstractModelActivityGroup>(session, sourceViewData.ModelActivityGroupId);
            session.SaveOrUpdate(targetEntity);
        }
        protected override ModelActivityGroupElementReference CreateEntity(RiaSession session, object parentEntity, ActivityLaneNodeReferenceSemanticViewData sourceViewData)
        {
            // Delegates creation and parent attachment to the parent-based overload, then gives
            // the new reference an empty name and the session's global stereotype for group
            // element references.
            ModelActivityGroupElementReference entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_GROUP_ELEMENT_REFERENCE);
            return entity;
        }
        protected override ModelActivityGroupElementReference CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityGroupElementReference newEntity = null;
            // Only an IElement parent gets a new entity directly. A domain entity wrapper is
            // unwrapped with GetInstance and the method recurses on the inner object. Any other
            // parent type leaves the result null.
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                newEntity = new ModelActivityGroupElementReference();
                // Adding the new reference to the parent's owned elements links it to its owner
                // before CopyToEntity saves it.
                parentElement.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
        /// <summary>
        /// Revisions copy only the group and element ids. Unlike the entity path, no owner id is
        /// set, and a null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityLaneNodeReferenceSemanticViewData resultViewData, object parentEntity, ModelActivityGroupElementReferenceRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.ModelActivityGroup != null)
                {
                    resultViewData.ModelActivityGroupId = EntityService.GetEntityId(session, sourceEntity.ModelActivityGroup);
                }
                if (sourceEntity.ModelActivityElement != null)
                {
                    resultViewData.ModelActivityElementId = EntityService.GetEntityId(session, sourceEntity.ModelActivityElement);
                }
            }
        }
}
}
