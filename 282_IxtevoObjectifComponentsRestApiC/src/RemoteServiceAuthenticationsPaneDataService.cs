/*
 * Builds the remote service authentications pane for a project and writes it back. CopyFromEntity
 * fills the authentications list only when a project is given, handing grand-child counts to the
 * factory when depth is 1. It records the owner id from the project or, without a project, from
 * the parent argument. CopyToEntity saves the project and then reconciles its owned
 * authentications with the view data's list through ViewDataServiceFactory.SaveOwnedEntityList.
 * CreateEntity links a new project to an organization or element.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System.ComponentModel.DataAnnotations;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices
{
	public class RemoteServiceAuthenticationsPaneDataService : EntityViewDataServiceBase<RemoteServiceAuthenticationsPaneData, Project>
	{

		protected override void CopyFromEntity(RiaSession session, RemoteServiceAuthenticationsPaneData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			var childrenDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts childrenCounts = null;
				// Counts are fetched only at depth 1. At any other depth childrenCounts stays
				// null, and null is what the collection query below receives.
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					childrenCounts = GetGrandChildCounts(session, id);
				}
				// The project's authentications pass through GetItems with the filter and the
				// property name RemoteServiceAuthentications before being mapped.
				var remoteServiceAuthentications = GetItems(session, sourceEntity.RemoteServiceAuthentications, "RemoteServiceAuthentications", filter);
                resultViewData.RemoteServiceAuthentications = ViewDataServiceFactory.QueryViewDataCollection<RemoteServiceAuthenticationViewData>(session, remoteServiceAuthentications, depth, filter, childrenCounts);
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// Without a project the authentications list is left unset, and only the owner id
				// is taken from the parent argument.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, RemoteServiceAuthenticationsPaneData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);

			// Runs after the project is saved, passing the project as owner along with its current
			// authentications and the list from the view data.
			ViewDataServiceFactory.SaveOwnedEntityList<RemoteServiceAuthentication, RemoteServiceAuthenticationViewData>(session, targetEntity, targetEntity.RemoteServiceAuthentications, sourceViewData.RemoteServiceAuthentications);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project entity = null;

			if (parentEntity is Organization)
			{
				var parent = (Organization)parentEntity;
				entity = new Project();
				entity.ParentOrganization = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new Project();
				parent.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and retried; a parent of no matching type gives null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
