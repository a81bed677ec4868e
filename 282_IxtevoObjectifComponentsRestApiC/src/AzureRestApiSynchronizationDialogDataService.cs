/*
 * Builds the data for a REST API synchronization dialog from a project. It lists the project's
 * REST API configurations as AvailableRestApiConfigurationViewData and records the id of the
 * project's owner, or of the given parent when there is no source project. Saving only persists
 * the project. CreateEntity attaches a new project to an organization or an element, unwrapping
 * domain-entity wrappers first.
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
	public class AzureRestApiSynchronizationDialogDataService : EntityViewDataServiceBase<AzureRestApiSynchronizationDialogData, Project>
	{

		protected override void CopyFromEntity(RiaSession session, AzureRestApiSynchronizationDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			var childrenDepth = Math.Max(0, depth - 1);
			// Starts as an empty list so that, when there is no source project, the collection
			// query at the end still receives a non-null sequence with no items.
			IEnumerable<RestApiConfiguration> restApiConfigurations = new List<RestApiConfiguration>();
			if (sourceEntity != null)
			{
				// Takes the project's configurations through GetItems together with the filter and
				// the property name RestApiConfigurations.
				restApiConfigurations = GetItems(session, sourceEntity.GetRestApiConfigurations(session), "RestApiConfigurations", filter);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts childrenCounts = null;
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					childrenCounts = GetGrandChildCounts(session, id);
				}
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				// When there is no source project, the owner id is taken from the parent argument
				// instead.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// Runs in both cases: with the filtered configurations when a project was given,
			// otherwise with the empty list.
			resultViewData.AvailableConfigurations = ViewDataServiceFactory.QueryViewDataCollection<AvailableRestApiConfigurationViewData>(session, restApiConfigurations, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, Project targetEntity, AzureRestApiSynchronizationDialogData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
		}

		protected override Project CreateEntity(RiaSession session, object parentEntity)
		{
			Project entity = null;

			// Organization is tested before IElement, so a parent of both types is linked through
			// ParentOrganization rather than added to owned elements.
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
				// A wrapper is unwrapped and the checks repeat on its instance; any other parent
				// type leaves the result null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
