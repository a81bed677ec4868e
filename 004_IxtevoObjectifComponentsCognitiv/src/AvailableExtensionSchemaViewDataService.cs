/*
 * Maps extension schemas to view data holding the schema name and its owner's id, and writes the
 * name back before saving. For a schema that does not exist yet, the owner id is taken from the
 * parent instead. CreateEntity attaches a new schema to a package through its Package property or
 * to an owning element's owned elements. It unwraps a wrapped parent and checks again.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
	public class AvailableExtensionSchemaViewDataService : EntityViewDataServiceBase<AvailableExtensionSchemaViewData, ExtensionSchema>
	{
		protected override void CopyFromEntity(RiaSession session, AvailableExtensionSchemaViewData resultViewData, object parentEntity, ExtensionSchema sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.Owner != null)
				{
					// A schema with no owner leaves OwnerEntityId at its default, even when a
					// parent is passed in.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			//In case no SourceEntity is supplied we use parentEntity (if supplied)
			//e.g. when creating a new element for a given Package.
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ExtensionSchema targetEntity, AvailableExtensionSchemaViewData sourceViewData)
		{
			// Name is the only value written back; the owner is not changed from the view data.
			targetEntity.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override ExtensionSchema CreateEntity(RiaSession session, object parentEntity)
		{
			ExtensionSchema entity = null;
			// Package is tested before element, so a parent that is both only becomes the schema's
			// Package and is not given the schema as an owned element.
			if (parentEntity is IPackage)
			{
				var package = parentEntity as IPackage;
				entity = new ExtensionSchema();
				entity.Package = package;
			}
			else if (parentEntity is IElement)
			{
				var owner = parentEntity as IElement;
				entity = new ExtensionSchema();
				owner.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}
}
