/*
 * Maps the mailbox settings of a project for a configuration dialog: the configuration text and
 * the directory product used as the mail attachment inbox. CopyFromEntity reads these plus the
 * owner id. CopyToEntity writes the configuration, relinks or renames the inbox and saves the
 * project. CreateEntity makes a project under an organization or element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class ProjectMailboxConfigurationDialogDataService : EntityViewDataServiceBase<ProjectMailboxConfigurationDialogData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectMailboxConfigurationDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				// The configuration is copied as an opaque value, with no parsing here.
				resultViewData.MailboxConfiguration = sourceEntity.MailboxConfiguration;
				if (sourceEntity.MailAttachmentInbox != null)
				{
					resultViewData.MailAttachmentInboxId = EntityService.GetEntityId(session, sourceEntity.MailAttachmentInbox);
					resultViewData.MailAttachmentInboxName = sourceEntity.MailAttachmentInbox.Name;
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// With no project yet, only the owner id is filled, and it comes from the parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectMailboxConfigurationDialogData sourceViewData)
		{
			targetEntity.MailboxConfiguration = sourceViewData.MailboxConfiguration;

			// Null when the project has no inbox yet.
			EntityId targetMailAttachmentInboxEntityId = targetEntity.MailAttachmentInbox == null ? null : EntityService.GetEntityId(session, targetEntity.MailAttachmentInbox);
			// A null id detaches the inbox; a different entity is loaded as the new inbox; the
			// same entity where == also holds renames the current inbox and saves it; the same
			// entity where == fails raises a multi-user exception.
			if (sourceViewData.MailAttachmentInboxId == null)
			{
				targetEntity.MailAttachmentInbox = null;
			}
			else if (!sourceViewData.MailAttachmentInboxId.EqualsIgnoreVersion(targetMailAttachmentInboxEntityId))
			{
				targetEntity.MailAttachmentInbox = EntityService.QueryEntity<DirectoryProduct>(session, sourceViewData.MailAttachmentInboxId);
			}
			else if (targetMailAttachmentInboxEntityId == sourceViewData.MailAttachmentInboxId)
			{
				targetEntity.MailAttachmentInbox.Name = sourceViewData.MailAttachmentInboxName;
				session.SaveOrUpdate(targetEntity.MailAttachmentInbox);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.ParentEntityDeleted);
			}

			// The project is saved last, after any change to the inbox.
			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project result = null;

			// Organization is tested before IElement; a wrapper is unwrapped and retried, and
			// other parents yield null.
			if (parentEntity is Organization)
			{
				Organization parentOrganization = (Organization)parentEntity;
				result = new Project();
				result.ParentOrganization = parentOrganization;
			}
			else if (parentEntity is IElement)
			{
				IElement parentOwnedEntity = (IElement)parentEntity;
				result = new Project();
				parentOwnedEntity.AddItemToOwnedElements(result);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return result;
		}
	}
}
