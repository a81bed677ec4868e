/*
 * Maps a configurable AI assistant to list-level view data with its name, stereotype, stereotype
 * hierarchy and owner id, and writes only the name back. CreateEntity places a new assistant in a
 * package or an owning element, and it unwraps a wrapped parent first. LoadExtendingEntities adds
 * the assistants stored in a package as extra children when a system package view asks for its
 * additional children.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
	public class ConfigurableAiAssistantViewDataService : EntityViewDataServiceBase<ConfigurableAiAssistantViewData, ConfigurableAiAssistant>
	{
		protected override void CopyFromEntity(RiaSession session, ConfigurableAiAssistantViewData resultViewData, object parentEntity, ConfigurableAiAssistant sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The cast with a null-conditional keeps this safe when sourceEntity is null, which
			// happens while a new assistant is being prepared.
			if ((sourceEntity as IElement)?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				// With a source entity, the owner id comes only from its owner; an assistant
				// without owner leaves it unset even if a parent is given.
				if (sourceEntity.Owner != null)
				{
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

		protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistant targetEntity, ConfigurableAiAssistantViewData sourceViewData)
		{
			// Name is the only value copied back; stereotype and owner stay as they are on the
			// entity.
			targetEntity.Name = sourceViewData.Name;
			session.SaveOrUpdate(targetEntity);
		}

		protected override ConfigurableAiAssistant CreateEntity(RiaSession session, object parentEntity)
		{
			ConfigurableAiAssistant entity = null;
			// Package wins over element for a parent that is both. parentEntity must not be null,
			// since the last branch reads its type, and an unmatched parent gives null.
			if (parentEntity is IPackage)
			{
				var package = parentEntity as IPackage;
				entity = new ConfigurableAiAssistant();
				entity.Package = package;
			}
			else if (parentEntity is IElement)
			{
				var owner = parentEntity as IElement;
				entity = new ConfigurableAiAssistant();
				owner.AddItemToOwnedElements(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		//Method returns the ConfigurableAiAssistant child elements, which are defined to extend the SystemPackage viewdata.
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Load additional children for SystemPackage
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren")
			{
				if (parentEntity is IPackage package)
				{
					// GetItems filters the package's ConfigurableAiAssistants under that
					// collection name with the caller's filter.
					var dataList = GetItems(session, package.ConfigurableAiAssistants, "ConfigurableAiAssistants", filter);

					foreach (var entity in dataList)
					{
						// Each assistant is paired with the view data type it should be shown as.
						yield return new KeyValuePair<object, Type>(entity, typeof(ConfigurableAiAssistantViewData));
					}
				}
			}
		}
	}
}
