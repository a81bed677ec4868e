/*
 * Builds and saves the dialog data for configuring an AI assistant. CopyFromEntity gathers the
 * lists the dialog offers as choices, such as assistants, extension schemas, properties and parent
 * types, and copies the assistant's scalar settings, referenced stereotypes, schemas and storage
 * location, with each reference shown as an id plus a name. It also maps the ordered prompts of
 * the configured chain of thought. CopyToEntity goes the other way: references are looked up again
 * by id, the assistant is saved, and then its prompt list is synchronised. Creating through the
 * view data path also gives the new assistant the global stereotype for its type.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
	public class ConfigurableAiAssistantDialogDataService : EntityViewDataServiceBase<ConfigurableAiAssistantDialogData, ConfigurableAiAssistant>
	{
		protected override void CopyFromEntity(RiaSession session, ConfigurableAiAssistantDialogData resultViewData, object parentEntity, ConfigurableAiAssistant sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Every choice list starts as an empty list, so a dialog opened for a new assistant
			// with no source entity still gets empty Available collections from the mapping at the
			// end.
			IEnumerable<object> availableAiAssistants = new List<object>();
			IEnumerable<ExtensionSchema> availableExtensionSchemas = new List<ExtensionSchema>();
			IEnumerable<object> contextElementAvailableProperties = new List<object>();
			IEnumerable<ExtensionSchema> availableResponseExtensionSchemas = new List<ExtensionSchema>();
			IEnumerable<object> targetElementAvailableProperties = new List<object>();
			IEnumerable<object> targetElementAvailableOwnerProperties = new List<object>();
			IEnumerable<object> targetElementAvailableArtifactParentTypes = new List<object>();
			if (sourceEntity != null)
			{
				// Each list is computed by an extension query on the assistant in the current
				// session, so it reflects the assistant's present settings.
				availableAiAssistants = sourceEntity.GetAvailableAiAssistants(session);
				availableExtensionSchemas = sourceEntity.QueryAvailableExtensionSchemas(session);
				availableResponseExtensionSchemas = sourceEntity.QueryAvailableResponseExtensionSchemas(session);
				contextElementAvailableProperties = sourceEntity.QueryContextElementAvailableProperties(session);
				targetElementAvailableProperties = sourceEntity.QueryTargetElementAvailableProperties(session);

				var contextCulture = LanguageService.GetContextCulture(session, sourceEntity);

				// The null-conditional leaves the super stereotype id null when no target element
				// stereotype is set.
				resultViewData.TargetElementHierarchicalSuperStereoTypeId = sourceEntity.TargetElementStereoType?.HierarchicalSuperStereotypeId;
				targetElementAvailableArtifactParentTypes = sourceEntity.TargetElementStereoType?.GetAvailableStereoTypeAggregations();
			}

			// Only a parent that is an IElement is passed on; any other parent arrives as null,
			// and ContextLanguage is then set only from the source entity.
			InitViewDataProperties(session, resultViewData, sourceEntity, parentEntity as IElement);

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only for a depth of 1; at any other depth null is
				// passed to the prompt mapping below.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
				resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = sourceEntity.Name;
				resultViewData.ContextEntityOrWrapperTypeFullName = sourceEntity.ContextEntityOrWrapperTypeFullName;
				resultViewData.ConfigurableAiAssistantTypeFullName = sourceEntity.ConfigurableAiAssistantTypeFullName;
				resultViewData.AiAssistantStorageLocationCanBeChanged = sourceEntity.AiAssistantStorageLocationCanBeChanged;
				resultViewData.CanUserPromptsBeAppended = sourceEntity.CanUserPromptsBeAppended;
				resultViewData.TargetEntityOrWrapperTypeFullName = sourceEntity.TargetEntityOrWrapperTypeFullName;
				resultViewData.RShipEntityOrWrapperTypeFullName = sourceEntity.RShipEntityOrWrapperTypeFullName;
				resultViewData.ConfiguredInstruction = sourceEntity.ConfiguredInstruction;
				resultViewData.GenerationTargetLanguage = sourceEntity.GenerationTargetLanguage;
				resultViewData.ContextElementDescriptionPropertyName = sourceEntity.ContextElementDescriptionPropertyName;
				resultViewData.TargetElementDescriptionPropertyName = sourceEntity.TargetElementDescriptionPropertyName;
				// Each reference fills its id and name only when it is set; otherwise both view
				// data fields keep their defaults.
				if (sourceEntity.TargetElementStereoType != null)
				{
					resultViewData.TargetElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetElementStereoType);
					resultViewData.TargetElementStereoTypeName = sourceEntity.TargetElementStereoType.Name;
				}
				if (sourceEntity.TargetRshipStereoType != null)
				{
					resultViewData.TargetRshipStereoTypeId = EntityService.GetEntityId(session, sourceEntity.TargetRshipStereoType);
					resultViewData.TargetRshipStereoTypeName = sourceEntity.TargetRshipStereoType.Name;
				}
				if (sourceEntity.AiAssistantStorageLocation != null)
				{
					resultViewData.AiAssistantStorageLocationId = EntityService.GetEntityId(session, sourceEntity.AiAssistantStorageLocation);
					resultViewData.AiAssistantStorageLocationName = sourceEntity.AiAssistantStorageLocation.Name;
				}
				if (sourceEntity.RequestContextSchema != null)
				{
					resultViewData.RequestContextSchemaId = EntityService.GetEntityId(session, sourceEntity.RequestContextSchema);
					resultViewData.RequestContextSchemaName = sourceEntity.RequestContextSchema.Name;
				}
				if (sourceEntity.ContextElementStereoType != null)
				{
					resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextElementStereoType);
					resultViewData.ContextElementStereoTypeName = sourceEntity.ContextElementStereoType.Name;
				}
				if (sourceEntity.ResponseSchema != null)
				{
					resultViewData.ResponseSchemaId = EntityService.GetEntityId(session, sourceEntity.ResponseSchema);
					resultViewData.ResponseSchemaName = sourceEntity.ResponseSchema.Name;
				}
				IEnumerable<ConfigurableAiAssistantPrompt> promptEntities;
				// The prompts are read from ConfiguredChainOfThought through GetItems under that
				// collection name, with the caller's filter applied, and then mapped at the same
				// depth.
				promptEntities = GetItems(session, sourceEntity.ConfiguredChainOfThought, "ConfiguredChainOfThought", filter);
				resultViewData.Prompts = ViewDataServiceFactory.QueryViewDataCollection<ConfigurableAiAssistantDialogPromptViewData>(session, promptEntities, depth, filter, grandChildCounts);
				// An assistant with no owner leaves OwnerEntityId at its default; the parent is
				// only used when there is no source entity.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

			// All seven lists are mapped with the same session, depth and filter. The owner
			// property list is never filled above, so it always maps from an empty list.
			resultViewData.AvailableAiAssistants = ViewDataServiceFactory.QueryViewDataCollection<AvailableAiAssistantViewData>(session, availableAiAssistants, depth, filter);
			resultViewData.AvailableExtensionSchemas = ViewDataServiceFactory.QueryViewDataCollection<AvailableExtensionSchemaViewData>(session, availableExtensionSchemas, depth, filter);
			resultViewData.AvailableContextElementProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailablePropertyViewData>(session, contextElementAvailableProperties, depth, filter);
			resultViewData.AvailableResponseExtensionSchemas = ViewDataServiceFactory.QueryViewDataCollection<AvailableExtensionSchemaViewData>(session, availableResponseExtensionSchemas, depth, filter);
			resultViewData.AvailableTargetElementProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailablePropertyViewData>(session, targetElementAvailableProperties, depth, filter);
			resultViewData.AvailableOwnerProperties = ViewDataServiceFactory.QueryViewDataCollection<AvailableOwnerPropertyViewData>(session, targetElementAvailableOwnerProperties, depth, filter);
			resultViewData.AvailableTargetElementArtifactParentTypes = ViewDataServiceFactory.QueryViewDataCollection<ArtifactParentTypeData>(session, targetElementAvailableArtifactParentTypes, depth, filter);
		}

		protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistant targetEntity, ConfigurableAiAssistantDialogData sourceViewData)
		{
			// Only ids come back from the dialog. The display names set in CopyFromEntity are not
			// read, and each reference is resolved again through EntityService.QueryEntity.
			targetEntity.Description = sourceViewData.Description;
			targetEntity.Name = sourceViewData.Name;
			targetEntity.ContextEntityOrWrapperTypeFullName = sourceViewData.ContextEntityOrWrapperTypeFullName;
			// Every reference is replaced on each save, so clearing an id in the dialog clears
			// whatever the query returns for it.
			targetEntity.ContextElementStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextElementStereoTypeId);
			targetEntity.ConfigurableAiAssistantTypeFullName = sourceViewData.ConfigurableAiAssistantTypeFullName;
			targetEntity.AiAssistantStorageLocationCanBeChanged = sourceViewData.AiAssistantStorageLocationCanBeChanged;
			targetEntity.CanUserPromptsBeAppended = sourceViewData.CanUserPromptsBeAppended;
			targetEntity.RequestContextSchema = EntityService.QueryEntity<ExtensionSchema>(session, sourceViewData.RequestContextSchemaId);
			targetEntity.TargetEntityOrWrapperTypeFullName = sourceViewData.TargetEntityOrWrapperTypeFullName;
			targetEntity.RShipEntityOrWrapperTypeFullName = sourceViewData.RShipEntityOrWrapperTypeFullName;
			targetEntity.AiAssistantStorageLocation = EntityService.QueryEntity<IElement>(session, sourceViewData.AiAssistantStorageLocationId);
			targetEntity.TargetRshipStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.TargetRshipStereoTypeId);
			targetEntity.TargetElementStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.TargetElementStereoTypeId);
			targetEntity.ConfiguredInstruction = sourceViewData.ConfiguredInstruction;
			targetEntity.GenerationTargetLanguage = sourceViewData.GenerationTargetLanguage;
			targetEntity.ContextElementDescriptionPropertyName = sourceViewData.ContextElementDescriptionPropertyName;
			targetEntity.ResponseSchema = EntityService.QueryEntity<ExtensionSchema>(session, sourceViewData.ResponseSchemaId);
			targetEntity.TargetElementDescriptionPropertyName = sourceViewData.TargetElementDescriptionPropertyName;
			// The assistant is passed to the session before its prompts are synchronised, so
			// SaveOwnedEntityList receives it as owner after SaveOrUpdate.
			session.SaveOrUpdate(targetEntity);

			// Matches the prompt view data against the existing ConfiguredChainOfThought entries
			// of the target assistant.
			ViewDataServiceFactory.SaveOwnedEntityList<ConfigurableAiAssistantPrompt, ConfigurableAiAssistantDialogPromptViewData>(session, targetEntity, targetEntity.ConfiguredChainOfThought, sourceViewData.Prompts);
		}

		protected override ConfigurableAiAssistant CreateEntity(RiaSession session, object parentEntity)
		{
			ConfigurableAiAssistant entity = null;
			// Package is tested before element, and a wrapper is unwrapped and checked again.
			// parentEntity must not be null, since the last branch reads its type, and a parent
			// matching no branch gives null.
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

		/// <summary>
		/// Used when the create request carries view data. It relies on the simpler overload to
		/// return an assistant before assigning the stereotype.
		/// </summary>
		protected override ConfigurableAiAssistant CreateEntity(RiaSession session, object parentEntity, ConfigurableAiAssistantDialogData sourceViewData, object parentViewDataContextEntity)
		{
			ConfigurableAiAssistant entity = CreateEntity(session, parentEntity);
			// The stereotype is the global one registered for the ConfigurableAiAssistant type,
			// looked up through the session.
			entity.StereoType = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions.SessionExtension.GetGlobalStereoTypeByType(session, typeof(ConfigurableAiAssistant));
			return entity;
		}

		/// <summary>
		/// Sets ContextLanguage from the culture of the source entity, or of the parent when there
		/// is no source. If both are null, it leaves the value unset.
		/// </summary>
		private static void InitViewDataProperties(RiaSession session, ConfigurableAiAssistantDialogData resultViewData, IElement sourceEntity, IElement parentEntity)
		{
			var contextElement = sourceEntity ?? parentEntity;
			if (contextElement == null)
			{
				return;
			}

			resultViewData.ContextLanguage = LanguageService.GetContextCulture(session, contextElement);
		}
	}
}
