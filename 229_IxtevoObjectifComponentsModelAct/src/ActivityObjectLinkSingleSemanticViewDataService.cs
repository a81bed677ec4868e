/*
 * Maps a ModelActivityFlow, a flow between two activity elements, to and from
 * ActivityObjectLinkSingleSemanticViewData for both the live entity and its revision. Reading
 * copies name and note, then the id and name of the target element, the stereotype and the source
 * element, each only when it is set. Owner id is read only from the live entity. Writing resolves
 * the source and target ids back to entities and saves, unless the view data is query-only. A new
 * flow gets the ObjectFlow kind and the object-flow stereotype and is attached to an activity or
 * to a parent element.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using System;
    using System.Collections.Generic;

    public class ActivityObjectLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityObjectLinkSingleSemanticViewData, ModelActivityFlow, ModelActivityFlowRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityObjectLinkSingleSemanticViewData resultViewData, object parentEntity, ModelActivityFlow sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;

                // Each reference is copied only when present, so a missing end leaves its id and
                // name at the view data's defaults.
                if (sourceEntity.TargetModelActivityElement != null)
                {
                    resultViewData.TargetActivityElementId = EntityService.GetEntityId(session, sourceEntity.TargetModelActivityElement);
                    resultViewData.TargetActivityElementName = sourceEntity.TargetModelActivityElement.Name;
                }

				if (sourceEntity.StereoType != null)
                { 
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				
			    if (sourceEntity.SourceModelActivityElement != null)
				{
					resultViewData.SourceActivityElementId = EntityService.GetEntityId(session, sourceEntity.SourceModelActivityElement);
					resultViewData.SourceActivityElementName = sourceEntity.SourceModelActivityElement.Name;
				}

                // The owner id lets the client know which container the link belongs to.
                if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner); 
				}

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivityFlow targetEntity, ActivityObjectLinkSingleSemanticViewData sourceViewData)
        {
            // Query-only view data makes the write a no-op: the entity is neither changed nor
            // saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // A null name becomes an empty string, and the change is made on the view data itself,
            // not just on the entity.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            targetEntity.Name = sourceViewData.Name;
            // Both ends are looked up by id on every save; the stereotype and kind are not written
            // here, so they keep the values set at creation.
            targetEntity.TargetModelActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.TargetActivityElementId);
            targetEntity.SourceModelActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.SourceActivityElementId);
            targetEntity.Note = sourceViewData.Note;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the bare flow through the parent-only overload, then stamps the ObjectFlow kind
        /// and the global object-flow stereotype looked up by name.
        /// </summary>
        protected override ModelActivityFlow CreateEntity(RiaSession session, object parentEntity, ActivityObjectLinkSingleSemanticViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            result.Kind = ActivityFlowKind.ObjectFlow;
            result.StereoType = session.GetGlobalStereoTypeByName(ModelActivityCommon.STEREOTYPE.MODEL_ACTIVITY_OBJECT_FLOW);
            return result;
        }

        protected override ModelActivityFlow CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityFlow targetEntity = null;
            // The first matching branch wins; a parent of any other non-wrapper type yields null.
            if (parentEntity is ModelActivity)
            {
                var modelActivity = (ModelActivity)parentEntity;
                targetEntity = new ModelActivityFlow();

                targetEntity.ModelActivity = modelActivity;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                targetEntity = new ModelActivityFlow();

                // An element parent becomes the flow's Parent, rather than the flow being linked
                // to an activity.
                targetEntity.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is passed through the same type checks.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return targetEntity;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision, but sets no owner id and fills nothing when the
        /// revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityObjectLinkSingleSemanticViewData resultViewData, object parentEntity, ModelActivityFlowRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;

                if (sourceEntity.TargetModelActivityElement != null)
                {
                    resultViewData.TargetActivityElementId = EntityService.GetEntityId(session, sourceEntity.TargetModelActivityElement);
                    resultViewData.TargetActivityElementName = sourceEntity.TargetModelActivityElement.Name;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.SourceModelActivityElement != null)
                {
                    resultViewData.SourceActivityElementId = EntityService.GetEntityId(session, sourceEntity.SourceModelActivityElement);
                    resultViewData.SourceActivityElementName = sourceEntity.SourceModelActivityElement.Name;
                }
            }
        }
    }
}
