/*
 * Maps a ValueStream entity to ValueStreamsViewValueStreamViewData and back, and creates new value
 * streams under a parent. Reading copies the scalar and current-state fields and hands the linked
 * project to the ValueStreamProjectViewData service through ViewDataServiceFactory at one level
 * less depth; without an entity it only fills the owner id and an initialized empty project view
 * data. Writing copies the scalars, reconciles the current state by id, then inserts, swaps or
 * updates the project before saving the value stream itself.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// View data service for <see cref="ValueStreamsViewValueStreamViewData"/> and <see cref="ValueStream"/>.
    /// </summary>
    	public class ValueStreamsViewValueStreamViewDataService : EntityViewDataServiceBase<ValueStreamsViewValueStreamViewData, ValueStream>
	{
		/// <summary>
		/// Copies the properties from an entity to it's view data class.
		/// </summary>
		/// <param name="session">A RiaSession object.</param>
		/// <param name="resultViewData">The result view data.</param>
		/// <param name="parentEntity">The parent entity.</param>
		/// <param name="sourceEntity">The source entity.</param>
		/// <param name="entityType">The entity type.</param>
		/// <param name="depth">The depth.</param>
		/// <param name="filter">The filter.</param>
		protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, ValueStreamsViewValueStreamViewData resultViewData, object parentEntity, ValueStream sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
                {

            // The depth to pass on to composition items
            int childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null && sourceEntity.StereoType != null)
			{
                // The stereotype hierarchy is only filled in when a stereotype is assigned.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
			{

                // Grandchild counts are fetched only at depth 1 and passed on to the project
                // query; at any other depth they stay null. For example depth 1 gives childDepth 0
                // with counts for this value stream's id, while depth 3 gives childDepth 2 with
                // null counts.
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Identifier = sourceEntity.Identifier;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }	

                if (sourceEntity.ValueStreamProject != null)
                {
                    // The project is read one level shallower than this value stream, so a depth
                    // of 0 here still passes 0 because childDepth is clamped by Math.Max.
                    resultViewData.ValueStreamProject = ViewDataServiceFactory.QueryViewData<ValueStreamProjectViewData>(session, sourceEntity.ValueStreamProject, childDepth, filter, grandChildCounts);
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
                // For a view data with no backing entity, the project part is initialized from the
                // same parent entity, which may be null.
                resultViewData.ValueStreamProject = ViewDataServiceFactory.InitViewData<ValueStreamProjectViewData>(session, parentEntity, childDepth, filter);
            }
        }

		/// <summary>
		/// Copies the properties of the specified source view data object to the
		/// corresponding properties in the target entity.
		/// </summary>
		/// <param name="session">A RiaSession object.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data object.</param>
		protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, ValueStream targetEntity, ValueStreamsViewValueStreamViewData sourceViewData)
		{

            targetEntity.Identifier = sourceViewData.Identifier;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Name = sourceViewData.Name;
            // Null when the value stream has no current state, so any non-null incoming id then
            // counts as a different state.
            EntityId generalCurrentStateEntityId = targetEntity.CurrentState == null ? null : EntityService.GetEntityId(session, targetEntity.CurrentState);
            // A null incoming id clears the state; an id that differs even ignoring version loads
            // that state entity instead.
            if (sourceViewData.CurrentStateId == null)
            {
                targetEntity.CurrentState = null;
            }
            else if (!sourceViewData.CurrentStateId.EqualsIgnoreVersion(generalCurrentStateEntityId))
            {
                targetEntity.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
            }
            else if (generalCurrentStateEntityId == sourceViewData.CurrentStateId)
            {
                targetEntity.CurrentState.Icon = sourceViewData.CurrentStateIcon;
                targetEntity.CurrentState.Name = sourceViewData.CurrentStateName;
                session.SaveOrUpdate(targetEntity.CurrentState);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            // The project link is handled after the state: null unlinks it, a transient view data
            // is inserted first and the inserted entity is loaded by the returned id.
            if (sourceViewData.ValueStreamProject == null)
            {
                targetEntity.ValueStreamProject = null;
            }
            else if (sourceViewData.ValueStreamProject.IsTransient) 
            {
                // Newly created entity
                EntityId insertedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ValueStreamProject);
                targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, insertedEntityId); 
            }
            else 
            {
                // The project entity is reloaded only when no project is linked or the incoming id
                // differs; either way its edited fields are then pushed through UpdateViewData.
                if (targetEntity.ValueStreamProject == null || sourceViewData.ValueStreamProject.EntityId != EntityService.GetEntityId(session, targetEntity.ValueStreamProject))
		    	{
			   	targetEntity.ValueStreamProject = EntityService.QueryEntity<Project>(session, sourceViewData.ValueStreamProject.EntityId);
			   }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ValueStreamProject);
            }
            // The value stream is saved last, so it is stored with the state and project entities
            // chosen above.
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity of type <see cref="ValueStream"/>.
		/// </summary>
		/// <returns>A new entity of type <see cref="ValueStream"/>.</returns>
		protected override ValueStream CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
		{
			ValueStream result = null; 
			// Project is tested before IElement, so a parent matching both becomes the Container
			// rather than being added to owned elements.
			if (parentEntity is Project)
			{
				Project parent = (Project)parentEntity;			
				result = new ValueStream();			
				result.Container = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;

				result = new ValueStream();
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapped parent is unwrapped and the same checks run on the inner instance; a
				// parent matching none of the cases yields null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
