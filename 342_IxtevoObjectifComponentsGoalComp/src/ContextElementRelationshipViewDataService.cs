using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    /// <summary>
    /// Encapsulates the actual context element of a ContextElementRelationship for client display (DVCM).
    /// </summary>
    public class ContextElementRelationshipViewDataService
        : EntityAndRevisionViewDataServiceBase<ContextElementRelationshipViewData, ContextElementRelationship, ContextElementRelationshipRevision>
    {
        /// <summary>
        /// Called to copy an entity into a context element relationship view data object.
        /// </summary>
        /// <param name="session"> The current session. </param>
        /// <param name="resultViewData"> The view data that must be filled. </param>
        /// <param name="parentEntity"> The parent entity. </param>
        /// <param name="sourceEntity"> The entity to copy in the context element relationship view data
        /// object. </param>
        /// <param name="entityType">Entity type of the given entity.</param>
        /// <param name="depth">Depth of the element tree that has to be query. The zero depth should only
        /// query the name of the given entity.</param>
        /// <param name="filter">The filter to restrict the query results.</param>
        protected override void CopyFromEntity(
            RiaSession session,
            ContextElementRelationshipViewData resultViewData,
            object parentEntity,
            ContextElementRelationship sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // A null source means a new, unsaved relationship is being initialised; only the owner
            // id can be filled then, taken from the parent entity.
            if (sourceEntity != null)
            {
                resultViewData.Input = sourceEntity.Input;
                resultViewData.Output = sourceEntity.Output;
                // The name lives on the wrapped instance, not on the relationship itself; copying
                // reads it from there and CopyToEntity writes it back there.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                resultViewData.Caption = sourceEntity.Caption;

                if (sourceEntity.PlannedSystem != null)
                {
                    // Each reference is copied only when set, so an unset planned system, context
                    // element or stereotype leaves the matching view data id at its default.
                    resultViewData.PlannedSystemId = EntityService.GetEntityId(session, sourceEntity.PlannedSystem);

                }
                if (sourceEntity.SystemContextElement != null)
                {
                    resultViewData.SystemContextElementId = EntityService.GetEntityId(session, sourceEntity.SystemContextElement);

                }

                // The stereotype name is copied with its id so the client can show it without a
                // second query.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The owner id is taken from Parent here; the revision copy has no such step, so
                // revision view data keeps its default owner id.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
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


        protected override void CopyToEntity(RiaSession session, ContextElementRelationship targetEntity, ContextElementRelationshipViewData sourceViewData)
        {
            // Query-only view data is never written back: the method returns before any default
            // stereotype lookup, property copy or save.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }
            // A missing stereotype is filled with the global "ContextElementRelationship"
            // stereotype, and the id is written into the view data too, so the lookup below always
            // has an id to resolve.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session,
                session.GetGlobalStereoTypeByName("ContextElementRelationship"));
            }
            // The entity's own name is always cleared; the displayed name is stored on the
            // instance one step below.
            targetEntity.Name = String.Empty;
            targetEntity.Input = sourceViewData.Input;
            targetEntity.Output = sourceViewData.Output;
            targetEntity.Instance.Name = sourceViewData.Name;
            // Unlike the copy from the entity, these references are assigned without a null check,
            // so a null id is passed straight to QueryEntity.
            targetEntity.PlannedSystem =
                EntityService.QueryEntity<PlannedSystem>(
                    session, sourceViewData.PlannedSystemId);


            targetEntity.SystemContextElement =
                EntityService.QueryEntity<SystemContextElement>(
                    session, sourceViewData.SystemContextElementId);

            targetEntity.Instance.StereoType =
                EntityService.QueryEntity<IStereoType>(
                    session, sourceViewData.StereoTypeId);
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Caption = sourceViewData.Caption;

            // Saving comes last so that all references and the stereotype are set in the same
            // persisted state.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ContextElementRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            ContextElementRelationship result = null;
            // SystemContextElement is tested before the general IElement case, so a context
            // element becomes the relationship's Parent and not only its instance parent.
            if (parentEntity is SystemContextElement)
            {
                // Attention!
                // ContextElementRelationship has to be derived from DependsRelationship, otherwise the diagram service cannot create new diagram
                // elements in context element relationships.

                SystemContextElement element = (SystemContextElement)parentEntity;
                result = new ContextElementRelationship(session);
                result.Parent = element;

            }
            else if (parentEntity is IElement)
            {
                // Attention!
                // ContextElementRelationship has to be derived from DependsRelationship, otherwise the diagram service cannot create new diagram
                // elements in context element relationships.

                IElement element = (IElement)parentEntity;
                result = new ContextElementRelationship(session);
                result.Instance.Parent = element;

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a stored revision but leaves OwnerEntityId unset, and does
        /// nothing when the revision is null.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ContextElementRelationshipViewData resultViewData, object parentEntity, ContextElementRelationshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Input = sourceEntity.Input;
                resultViewData.Output = sourceEntity.Output;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                resultViewData.Caption = sourceEntity.Caption;

                if (sourceEntity.PlannedSystem != null)
                {
                    resultViewData.PlannedSystemId = EntityService.GetEntityId(session, sourceEntity.PlannedSystem);

                }
                if (sourceEntity.SystemContextElement != null)
                {
                    resultViewData.SystemContextElementId = EntityService.GetEntityId(session, sourceEntity.SystemContextElement);

                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

            }
        }


    }
}
