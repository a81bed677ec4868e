/*
 * Maps a receiving user's status on a message to its view and back: the received, read and
 * notified-externally flags plus the receiving user. Reading takes the user's name and id only
 * when ReceivedByUser is an IElement. The owner id comes from the message, falling back to the
 * parent when no entity is given. Writing copies the flags and reconciles the user link against
 * the view's id. Creation adds the new status to a parent Message, unwrapping a domain wrapper
 * first.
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
	public class ReceivingUserMessageNotificationStatusViewDataService : EntityViewDataServiceBase<ReceivingUserMessageNotificationStatusViewData, EntityComponent.Entities.ReceivingUserMessageNotificationStatus>
	{
		protected override void CopyFromEntity(RiaSession session, ReceivingUserMessageNotificationStatusViewData resultViewData, object parentEntity, EntityComponent.Entities.ReceivingUserMessageNotificationStatus sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.WasReceived = sourceEntity.WasReceived;
				resultViewData.WasRead = sourceEntity.WasRead;
				resultViewData.WasNotifiedExternally = sourceEntity.WasNotifiedExternally;
				var receivedByUserOwner = sourceEntity.ReceivedByUser as EntityComponent.Entities.IElement;
				if (receivedByUserOwner != null)
				{
					resultViewData.ReceivedByUserFullName = sourceEntity.ReceivedByUser.FullName;
					resultViewData.ReceivedByUserId = EntityService.GetEntityId(session, sourceEntity.ReceivedByUser);
				}

				if (sourceEntity.Message != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Message);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, EntityComponent.Entities.ReceivingUserMessageNotificationStatus targetEntity, ReceivingUserMessageNotificationStatusViewData sourceViewData)
		{
			targetEntity.WasReceived = sourceViewData.WasReceived;
			targetEntity.WasRead = sourceViewData.WasRead;
			targetEntity.WasNotifiedExternally = sourceViewData.WasNotifiedExternally;
			var receivedByUserOwner = targetEntity.ReceivedByUser as EntityComponent.Entities.IElement;
			// Null when the current user is absent or not an IElement, mirroring the read side.
			var existingReceivedByUserId = receivedByUserOwner == null ? null : EntityService.GetEntityId(session, targetEntity.ReceivedByUser);
			// A null view id clears the user, and an id of another user (versions ignored) loads
			// that DatabaseUser. The same user with ids also equal under == gets its FullName
			// updated and saved. The same user not equal under == throws EntityVersionConflict.
			// Example: the entity links user A and the view sends B's id, so A is replaced with B
			// and the view's name is ignored.
			if (sourceViewData.ReceivedByUserId == null)
			{
				targetEntity.ReceivedByUser = null;
			}
			else if (!sourceViewData.ReceivedByUserId.EqualsIgnoreVersion(existingReceivedByUserId))
			{
				targetEntity.ReceivedByUser = EntityService.QueryEntity<EntityComponent.Entities.DatabaseUser>(session, sourceViewData.ReceivedByUserId);
			}
			else if (existingReceivedByUserId == sourceViewData.ReceivedByUserId)
			{
				targetEntity.ReceivedByUser.FullName = sourceViewData.ReceivedByUserFullName;
				session.SaveOrUpdate(targetEntity.ReceivedByUser);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// The status itself is saved last, after any change to the linked user.
			session.SaveOrUpdate(targetEntity);
		}

		protected override EntityComponent.Entities.ReceivingUserMessageNotificationStatus CreateEntity(RiaSession session, object parentEntity)
		{
			// Stays null for parents that are neither a Message nor a wrapper.
			EntityComponent.Entities.ReceivingUserMessageNotificationStatus targetEntity = null;
			if (parentEntity is EntityComponent.Entities.Message)
			{
				EntityComponent.Entities.Message parentElement = (EntityComponent.Entities.Message)parentEntity;
				targetEntity = new EntityComponent.Entities.ReceivingUserMessageNotificationStatus();
				parentElement.AddItemToReceivingUserMessageNotificationStatus(targetEntity);
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
				targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return targetEntity;
		}
	}
}
