/*
 * Maps a connector relationship to and from its dialog data and creates new relationships under a
 * given parent. Reading copies the name, the description and the nested element view data, and
 * resolves the owner from whichever parent reference is set. Writing stores the tab positions,
 * copies the same fields back and saves the entity. Tab-position settings are loaded per database
 * user and view-data type on every read and written back on every save. Creation attaches the new
 * relationship according to the parent's concrete type and recursively unwraps domain wrappers.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{

	/// <summary>
	/// Provides a <see cref="ConnectorRelationshipDialogData"/> for an <see cref="ConnectorRelationship"/>.
	/// </summary>
	public class ConnectorRelationshipDialogDataService : EntityViewDataServiceBase<ConnectorRelationshipDialogData, ConnectorRelationship>
	{
		/// <inheritdoc />
		protected override void CopyFromEntity(RiaSession session, ConnectorRelationshipDialogData resultViewData, object parentEntity, ConnectorRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			DatabaseUser user = session.GetDatabaseUser();
			// This is loaded before the null check, so a blank dialog for a new relationship also
			// gets the user's tab layout.
			resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());
            if (sourceEntity != null)
			{
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					this.GetGrandChildCounts(session, id);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				// The element data is queried from the underlying instance rather than the
				// wrapper, and the requested entity type is passed along.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

				// The owner checks run in a fixed order: block aggregation, standard port part,
				// standard port, flow port part, flow port, reference property. The first non-null
				// reference wins. If none is set, OwnerEntityId is left untouched.
				if (sourceEntity.BlockAggregation != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
				}
				else if (sourceEntity.StandardPortPart != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StandardPortPart);
				}
				else if (sourceEntity.StandardPort != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StandardPort);
				}
				else if (sourceEntity.FlowPortPart != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowPortPart);
				}
				else if (sourceEntity.FlowPort != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowPort);
				}
				else if (sourceEntity.ReferenceProperty != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				// For a new relationship, the element data is initialised against the parent
				// instead of being queried.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <inheritdoc />
		protected override void CopyToEntity(RiaSession session, ConnectorRelationship targetEntity, ConnectorRelationshipDialogData sourceViewData)
		{
			SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Description = sourceViewData.Description;
			// A null Element leaves the instance's element data as it was, but the name and
			// description have already been overwritten.
			if (sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			session.SaveOrUpdate(targetEntity);
		}

		/// <inheritdoc />
		protected override ConnectorRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			ConnectorRelationship newEntity = null;
			// The specific parent types are tested before the general IElement case, so a parent
			// that matches an earlier type never reaches the Instance.Parent branch.
			if (parentEntity is BlockAggregation blockAggregation)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.BlockAggregation = blockAggregation;
			}
			else if (parentEntity is StandardPortPart standardPortPart)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.StandardPortPart = standardPortPart;
			}
			else if (parentEntity is StandardPort standardPort)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.StandardPort = standardPort;
			}
			else if (parentEntity is FlowPortPart flowPortPart)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.FlowPortPart = flowPortPart;
			}
			else if (parentEntity is FlowPort flowPort)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.FlowPort = flowPort;
			}
			else if (parentEntity is ReferenceProperty referenceProperty)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.ReferenceProperty = referenceProperty;
			}
			else if (parentEntity is IElement element)
			{
				newEntity = new ConnectorRelationship(session);
				newEntity.Instance.Parent = element;
			}
			else
			{
				// Any other parent is checked for being a domain wrapper, and if so its inner
				// instance is retried through the same checks. A parent that matches none of these
				// yields null.
				if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
				{
					newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
				}
			}
			return newEntity;
		}
	}
}
