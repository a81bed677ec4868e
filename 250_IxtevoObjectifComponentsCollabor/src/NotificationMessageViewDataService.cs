/*
 * Maps a notification message to its view and back. Reading copies the content, the shared
 * element's id and name, and the parent's id as owner. Writing copies the content, then reconciles
 * the shared-element link against the id sent in the view, and saves the message.
 */
using CollaborationComponent = Ixtevo.Objectif.Components.CollaborationComponent;
using EntityComponent = Ixtevo.Objectif.Components.EntityComponent;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices
{
	public class NotificationMessageViewDataService : EntityViewDataServiceBase<NotificationMessageViewData, EntityComponent.Entities.NotificationMessage>
	{
		protected override void CopyFromEntity(RiaSession session, NotificationMessageViewData resultViewData, object parentEntity, EntityComponent.Entities.NotificationMessage sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Content = sourceEntity.Content;
				if (sourceEntity.SharedElement != null)
				{
					resultViewData.SharedElementId = EntityService.GetEntityId(session, sourceEntity.SharedElement);
					resultViewData.SharedElementName = sourceEntity.SharedElement.Name;
				}

				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, EntityComponent.Entities.NotificationMessage targetEntity, NotificationMessageViewData sourceViewData)
		{
			targetEntity.Content = sourceViewData.Content;
			// Null when no element is linked; it is compared below with the view's id to decide
			// whether to clear, replace, rename or reject.
			var existingSharedElementId = targetEntity.SharedElement == null ? null : EntityService.GetEntityId(session, targetEntity.SharedElement);
			if (sourceViewData.SharedElementId == null)
			{
				targetEntity.SharedElement = null;
			}
			else if (!sourceViewData.SharedElementId.EqualsIgnoreVersion(existingSharedElementId))
			{
				targetEntity.SharedElement = EntityService.QueryEntity<EntityComponent.Entities.IElement>(session, sourceViewData.SharedElementId);
			}
			else if (existingSharedElementId == sourceViewData.SharedElementId)
			{
				targetEntity.SharedElement.Name = sourceViewData.SharedElementName;
				session.SaveOrUpdate(targetEntity.SharedElement);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override EntityComponent.Entities.NotificationMessage CreateEntity(RiaSession session, object parentEntity)
		{
			EntityComponent.Entities.NotificationMessage targetEntity = new EntityComponent.Entities.NotificationMessage();
			return targetEntity;
		}
	}
}
