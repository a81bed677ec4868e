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
    /// View data service for <see cref="ValueStreamProjectViewData"/> and <see cref="Project"/>.
    /// </summary>
    	public class ValueStreamProjectViewDataService : EntityViewDataServiceBase<ValueStreamProjectViewData, Project>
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
		protected override void CopyFromEntity(RiaFramework.RiaServices.RiaSession session, ValueStreamProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
                {

            if (sourceEntity != null && sourceEntity.StereoType != null)
			{
                // The stereotype hierarchy is only read when the project has a stereotype.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
			{

                resultViewData.Name = sourceEntity.Name;
                resultViewData.ProjectStatus = sourceEntity.ProjectStatus;				
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;
                }	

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

		/// <summary>
		/// Copies the properties of the specified source view data object to the
		/// corresponding properties in the target entity.
		/// </summary>
		/// <param name="session">A RiaSession object.</param>
		/// <param name="targetEntity">The target entity.</param>
		/// <param name="sourceViewData">The source view data object.</param>
		protected override void CopyToEntity(RiaFramework.RiaServices.RiaSession session, Project targetEntity, ValueStreamProjectViewData sourceViewData)
		{

            targetEntity.Name = sourceViewData.Name;
            targetEntity.ProjectStatus = sourceViewData.ProjectStatus;
            // Current id of the linked state, or null when none is set, compared below against the
            // id the client sent.
            EntityId generalCurrentStateEntityId = targetEntity.CurrentState == null ? null : EntityService.GetEntityId(session, targetEntity.CurrentState);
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
                // Same id but a different version means the state changed in the meantime; this is
                // reported as a multi-user conflict instead of overwriting it.
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity of type <see cref="Project"/>.
		/// </summary>
		/// <returns>A new entity of type <see cref="Project"/>.</returns>
		protected override Project CreateEntity(RiaFramework.RiaServices.RiaSession session, object parentEntity)
		{
			Project result = null; 
			// An organization becomes the project's parent; other elements take the project as an
			// owned element.
			if (parentEntity is Organization)
			{
				Organization parent = (Organization)parentEntity;			
				result = new Project();			
				result.ParentOrganization = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement element = (IElement)parentEntity;

				result = new Project();
				element.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and handled by the same rules; any other parent type
				// yields null.
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}
	}
}
