/*
 * Maps mail attachment relationships to and from the attachment view data, and creates new ones
 * under a parent. CopyFromEntity fills the stereotype, file product and owner fields, or only the
 * owner id from the parent when no entity exists yet. CopyToEntity writes the stereotype and file
 * product back and saves them through the session. CreateEntity links the new relationship to its
 * parent according to the parent's type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class MailDescriptionAttachmentViewDataService : EntityViewDataServiceBase<MailDescriptionAttachmentViewData, MailAttachmentRship>
	{
		protected override void CopyFromEntity(RiaSession session, MailDescriptionAttachmentViewData resultViewData, object parentEntity, MailAttachmentRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.FileProduct != null)
			{
				// The hierarchy comes from the file product's stereotype, not from the
				// relationship's own StereoType read below.
				resultViewData.StereoTypeHierarchy = sourceEntity.FileProduct.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.FileProduct != null)
				{
					resultViewData.FileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
					resultViewData.FileProductName = sourceEntity.FileProduct.Name;
				}

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no entity yet, the owner id is taken from the parent instead.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, MailAttachmentRship targetEntity, MailDescriptionAttachmentViewData sourceViewData)
		{
			// The stereotype is replaced from the view data id on every save, whether or not it
			// changed.
			targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			var targetFileProductEntityId = targetEntity.FileProduct == null ? null : EntityService.GetEntityId(session, targetEntity.FileProduct);
			// Four cases: a null id clears the link; an id of a different entity loads and links
			// that product; the same entity where == also holds renames the current product and
			// saves it; the same entity where == fails raises a multi-user exception.
			if (sourceViewData.FileProductId == null)
			{
				targetEntity.FileProduct = null;
			}
			else if (!sourceViewData.FileProductId.EqualsIgnoreVersion(targetFileProductEntityId))
			{
				targetEntity.FileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.FileProductId);
			}
			else if (targetFileProductEntityId == sourceViewData.FileProductId)
			{
				targetEntity.FileProduct.Name = sourceViewData.FileProductName;
				session.SaveOrUpdate(targetEntity.FileProduct);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.ParentEntityDeleted);
			}

			session.SaveOrUpdate(targetEntity);
		}

		protected override MailAttachmentRship CreateEntity(RiaSession session, object parentEntity)
		{
			MailAttachmentRship result = null;

			// The first matching parent type wins, and a parent matching none yields null.
			if (parentEntity is Mail)
			{
				Mail parentMail = (Mail)parentEntity;
				result = new MailAttachmentRship();
				result.ParentMail = parentMail;
			}
			else if (parentEntity is IElement)
			{
				IElement parentOwnedEntity = (IElement)parentEntity;
				result = new MailAttachmentRship();
				result.Parent = parentOwnedEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
