/*
 * Maps a mailbox to its view data with its mails as a nested collection, writes that collection
 * back, and creates mailboxes under a project, another mailbox or an element. At depth 1 the
 * grandchild counts are loaded once and handed to the mail collection query.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	public class MailboxViewDataService : EntityViewDataServiceBase<MailboxViewData, Mailbox>
	{
		protected override void CopyFromEntity(RiaSession session, MailboxViewData resultViewData, object parentEntity, Mailbox sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				// Mails go through GetItems with the "Mails" name and the caller's filter before
				// being turned into mail view data.
				IEnumerable<Mail> mailItems = GetItems(session, sourceEntity.Mails, "Mails", filter);
				resultViewData.Mails = ViewDataServiceFactory.QueryViewDataCollection<MailViewData>(session, mailItems, depth, filter, grandChildCounts);

				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else
			{
				// Without an entity, only the owner id is set, and it comes from the parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, Mailbox targetEntity, MailboxViewData sourceViewData)
		{
			// The mailbox is saved before its mail list is reconciled against the view data's
			// mails.
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Mails, sourceViewData.Mails);
		}

		protected override Mailbox CreateEntity(RiaSession session, object parentEntity)
		{
			Mailbox result = null;

			// Project, then Mailbox, then IElement is tested; a wrapper is unwrapped and the
			// wrapped instance tried again, and any other parent leaves the result null.
			if (parentEntity is Project)
			{
				Project parentProject = (Project)parentEntity;
				result = new Mailbox();
				result.Project = parentProject;
			}
			else if (parentEntity is Mailbox)
			{
				Mailbox parentMailbox = (Mailbox)parentEntity;
				result = new Mailbox();
				result.ParentMailbox = parentMailbox;
			}
			else if (parentEntity is IElement)
			{
				IElement parentOwnedEntity = (IElement)parentEntity;
				result = new Mailbox();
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
