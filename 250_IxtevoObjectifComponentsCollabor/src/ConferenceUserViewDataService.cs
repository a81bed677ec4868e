/*
 * Maps a database user to the conference-user view and back, carrying only the full name. Reading
 * takes the owner id from the user's Owner, or from the parent when there is no user; writing
 * copies the name and saves the user. Creation attaches a new user to the parent's owned elements,
 * unwrapping a domain wrapper first.
 */
using CollaborationComponent = Ixtevo.Objectif.Components.CollaborationComponent;
using EntityComponent = Ixtevo.Objectif.Components.EntityComponent;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using System;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class ConferenceUserViewDataService : EntityViewDataServiceBase<ConferenceUserViewData, EntityComponent.Entities.DatabaseUser>
	{
		protected override void CopyFromEntity(RiaSession session, ConferenceUserViewData resultViewData, object parentEntity, EntityComponent.Entities.DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.FullName = sourceEntity.FullName;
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

		protected override void CopyToEntity(RiaSession session, EntityComponent.Entities.DatabaseUser targetEntity, ConferenceUserViewData sourceViewData)
		{
			targetEntity.FullName = sourceViewData.FullName;
			session.SaveOrUpdate(targetEntity);
		}

		protected override EntityComponent.Entities.DatabaseUser CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null when the parent is neither an IElement nor a wrapper, and that null is
			// returned.
			EntityComponent.Entities.DatabaseUser targetEntity = null;
			if (parentEntity is EntityComponent.Entities.IElement)
			{
				EntityComponent.Entities.IElement parentElement = (EntityComponent.Entities.IElement)parentEntity;
				targetEntity = new EntityComponent.Entities.DatabaseUser();
				parentElement.AddItemToOwnedElements(targetEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
				targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return targetEntity;
		}
	}
}
