/*
 * Describes one element listed in a multi review: its id, name, stereotype id, name and hierarchy,
 * current state icon, id and name, and owner. Without a source entity, only the owner id is
 * filled, taken from the parent. Saving writes no view data fields back and only persists the
 * entity. A new element is created only under an IElement parent or an unwrapped domain wrapper.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class MultiReviewElementViewDataService : EntityViewDataServiceBase<MultiReviewElementViewData, IElement>
    {
		protected override void CopyFromEntity(RiaSession session, MultiReviewElementViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null) 
			{
                resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity); 

				// When the element has no stereotype, the hierarchy, id and name stay unset.
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
				}
			}

			if (sourceEntity != null)
			{

				resultViewData.Name = sourceEntity.Name;

				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}

				// The three state fields are filled only when the element has a current state.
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
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// None of the view data fields are copied back, so edits to them are not applied to the
		/// entity here.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, IElement targetEntity, MultiReviewElementViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Only IElement parents or wrappers around one yield an entity. Any other parent type
		/// returns null.
		/// </summary>
		protected override IElement CreateEntity(RiaSession session, object parentEntity)
		{
			IElement result = null;
				
			if (parentEntity is IElement)
			{
				IElement targetElement = parentEntity as IElement;
				result = new IElement();
				targetElement.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
    }
}
