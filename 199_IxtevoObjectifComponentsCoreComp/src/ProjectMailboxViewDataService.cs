/*
 * Maps a project to a view of its single mailbox and writes that mailbox back. Reading delegates
 * the mailbox to MailboxViewData at one level less depth, or initialises an empty mailbox view for
 * a new project. Writing either clears the link, inserts a new mailbox and links it, or relinks
 * and updates an existing one; the project is saved after each of these.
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
	public class ProjectMailboxViewDataService : EntityViewDataServiceBase<ProjectMailboxViewData, Project>
	{
		protected override void CopyFromEntity(RiaSession session, ProjectMailboxViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			object childParentEntity = parentEntity;

			if (sourceEntity != null)
			{
				// True only for a non-null, non-empty configuration string.
				resultViewData.HasMailboxConfiguration = !string.IsNullOrEmpty(sourceEntity.MailboxConfiguration);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// At depth 1 the grandchild counts are fetched once for this project and passed to
				// the mailbox query.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				if (sourceEntity.Mailbox != null)
				{
					resultViewData.Mailbox = ViewDataServiceFactory.QueryViewData<MailboxViewData>(session, sourceEntity.Mailbox, childDepth, filter, grandChildCounts);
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
				// For a new project the mailbox view is initialised under the same parent the
				// project will get.
				resultViewData.Mailbox = ViewDataServiceFactory.InitViewData<MailboxViewData>(session, childParentEntity, childDepth, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectMailboxViewData sourceViewData)
		{
			if (sourceViewData.Mailbox == null)
			{
				targetEntity.Mailbox = null;
			}
			else
			{
				// A transient mailbox needs an owner id before insertion; if it has none, the
				// project is saved first while still transient, so that it has an id to give.
				if (sourceViewData.Mailbox.IsTransient)
				{
					if (sourceViewData.Mailbox.OwnerEntityId == null)
					{
						if (targetEntity.IsEntityTransient)
						{
							session.Save(targetEntity);
						}
						sourceViewData.Mailbox.OwnerEntityId = EntityService.GetEntityId(session, targetEntity);
					}
					EntityId insertedEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Mailbox);
					// The inserted mailbox is loaded back by its new id so the project links the
					// persisted entity.
					targetEntity.Mailbox = EntityService.QueryEntity<Mailbox>(session, insertedEntityId);
				}
				else
				{
					// Relinks only when the project has no mailbox or a different one; in both
					// cases the mailbox's own fields are then updated.
					if (targetEntity.Mailbox == null || sourceViewData.Mailbox.EntityId != EntityService.GetEntityId(session, targetEntity.Mailbox))
					{
						targetEntity.Mailbox = EntityService.QueryEntity<Mailbox>(session, sourceViewData.Mailbox.EntityId);
					}

					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Mailbox);
				}
			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project result = null;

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
