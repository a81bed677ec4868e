/*
 * Maps configurable AI assistant commands and their prompts to dialog view data and back. A
 * command's view data nests the view data of its configurable assistant. Reading either queries
 * that nested data from the entity or, for a new command, initialises it from the parent. Writing
 * resolves the nested assistant in one of three ways before the command is saved: clearing it,
 * inserting a new one, or relinking and updating an existing one. New commands are created under a
 * Project, while prompts are owned by a configurable assistant and added to its chain of thought.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class ConfigurableAiAssistantCommandDialogDataService : EntityViewDataServiceBase<ConfigurableAiAssistantCommandDialogData, ConfigurableAiAssistantCommand>
    {
        protected override void CopyFromEntity(RiaSession session, ConfigurableAiAssistantCommandDialogData resultViewData, object parentEntity, ConfigurableAiAssistantCommand sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level is taken off for the nested assistant, floored at zero. For example, depth
            // 2 loads it at depth 1, and depth 0 stays 0.
            int newDepth = Math.Max(0, depth - 1);
            // With no source command, this parent is handed to InitViewData so the new command's
            // assistant view data starts from the same parent.
            object aiAssistantParent = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1 and passed to the nested assistant
                // query; at other depths null is passed.
                if (depth == 1)
                {
                    EntityId ownerEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, ownerEntityId);
                }
                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsTopLevelCommandInContextMenu = sourceEntity.IsTopLevelCommandInContextMenu;
                resultViewData.ContextMenuGroupName = sourceEntity.ContextMenuGroupName;
                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Localizations = sourceEntity.Localizations;
                resultViewData.Weight = sourceEntity.Weight;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.ConfigurableAiAssistant != null)
                {
                    // The nested assistant is queried only when the command has one, at the
                    // reduced depth.
                    resultViewData.ConfigurableAiAssistant = ViewDataServiceFactory.QueryViewData<ConfigurableAiAssistantContextTypeViewData>(session, sourceEntity.ConfigurableAiAssistant, newDepth, filter, grandChildCounts);
                }
                if (sourceEntity.Project != null)
                {
                    // The owner of an existing command is its Project.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A new command gets an initialised, not queried, assistant view data, so the
                // dialog has an assistant to fill in.
                resultViewData.ConfigurableAiAssistant = ViewDataServiceFactory.InitViewData<ConfigurableAiAssistantContextTypeViewData>(session, aiAssistantParent, newDepth, filter);
            }
        }
        protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistantCommand targetEntity, ConfigurableAiAssistantCommandDialogData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.IsTopLevelCommandInContextMenu = sourceViewData.IsTopLevelCommandInContextMenu;
            targetEntity.ContextMenuGroupName = sourceViewData.ContextMenuGroupName;
            targetEntity.Icon = sourceViewData.Icon;
            targetEntity.Localizations = sourceViewData.Localizations;
            targetEntity.Weight = sourceViewData.Weight;
            // A null nested assistant clears the link. A transient one is inserted first, and the
            // id the insert returns is used to load and link the new entity.
            if (sourceViewData.ConfigurableAiAssistant == null)
            {
                targetEntity.ConfigurableAiAssistant = null;
            }
            else if (sourceViewData.ConfigurableAiAssistant.IsTransient)
            {
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ConfigurableAiAssistant);
                targetEntity.ConfigurableAiAssistant = EntityService.QueryEntity<ConfigurableAiAssistant>(session, entityId);
            }
            else
            {
                // For an existing assistant, the link is replaced only when the command has none
                // or points at a different id. The nested view data is then written through
                // UpdateViewData in either case.
                if (targetEntity.ConfigurableAiAssistant == null
                    || sourceViewData.ConfigurableAiAssistant.EntityId != EntityService.GetEntityId(session, targetEntity.ConfigurableAiAssistant))
                {
                    targetEntity.ConfigurableAiAssistant = EntityService.QueryEntity<ConfigurableAiAssistant>(session, sourceViewData.ConfigurableAiAssistant.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ConfigurableAiAssistant);
            }
            // The command is saved only after its fields and its assistant link are settled.
            session.SaveOrUpdate(targetEntity);
        }
        protected override ConfigurableAiAssistantCommand CreateEntity(RiaSession session, object parentEntity)
        {
            ConfigurableAiAssistantCommand item = null;
            // Only a Project parent creates a command, added to its command collection. Wrappers
            // are unwrapped and retried, and any other parent returns null.
            if (parentEntity is Project prj)
            {
                item = new ConfigurableAiAssistantCommand();
                prj.AddItemToConfigurableAiAssistantCommands(item);

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                item = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); ;
            }
            return item;
        }


    }

    public class ConfigurableAiAssistantDialogPromptViewDataService : EntityViewDataServiceBase<ConfigurableAiAssistantDialogPromptViewData, ConfigurableAiAssistantPrompt>
    {
        protected override void CopyFromEntity(RiaSession session, ConfigurableAiAssistantDialogPromptViewData resultViewData, object parentEntity, ConfigurableAiAssistantPrompt sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A prompt maps only its position and text, and its owner is the configurable
            // assistant it belongs to.
            if (sourceEntity != null)
            {
                resultViewData.Position = sourceEntity.Position;
                resultViewData.Prompt = sourceEntity.Prompt;
                if (sourceEntity.ConfigurableAiAssistant != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ConfigurableAiAssistant);
                }
            }
            else
            {
                // A new prompt takes its owner id from the parent it will be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistantPrompt targetEntity, ConfigurableAiAssistantDialogPromptViewData sourceViewData)
        {
            targetEntity.Position = sourceViewData.Position;
            targetEntity.Prompt = sourceViewData.Prompt;
            session.SaveOrUpdate(targetEntity);
        }
        protected override ConfigurableAiAssistantPrompt CreateEntity(RiaSession session, object parentEntity)
        {
            ConfigurableAiAssistantPrompt item = null;
            // A new prompt is added to the assistant's ConfiguredChainOfThought. Wrapper parents
            // are unwrapped and retried, and other parents return null.
            if (parentEntity is ConfigurableAiAssistant caiassistant)
            {
                item = new ConfigurableAiAssistantPrompt();
                caiassistant.AddItemToConfiguredChainOfThought(item);

            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                item = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()); ;
            }
            return item;
        }
    }
}
