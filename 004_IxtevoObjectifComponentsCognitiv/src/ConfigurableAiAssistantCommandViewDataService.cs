/*
 * Maps ConfigurableAiAssistantCommand entities to and from their view data and creates them under
 * a project. Reading copies the name, the stereotype and the owning project, and nests the
 * command's assistant as a context-type view data one level shallower. Writing copies the name and
 * stereotype back, then links, inserts or updates the nested assistant before saving the command.
 * LoadExtendingEntities supplies a project's commands as extra children of the configurable
 * commands pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Project = Ixtevo.Objectif.Components.EntityComponent.Entities.Project;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class ConfigurableAiAssistantCommandViewDataService : EntityViewDataServiceBase<ConfigurableAiAssistantCommandViewData, ConfigurableAiAssistantCommand>
    {
        protected override void CopyFromEntity(RiaSession session, ConfigurableAiAssistantCommandViewData resultViewData, Object parentEntity, ConfigurableAiAssistantCommand sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            var recursiveDepth = Math.Max(0, depth - 1);
            Object recusriveParentEntity = parentEntity;

            if (sourceEntity?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are looked up only when this command is rendered at depth 1
                // and are then handed to the nested assistant query; at any other depth null is
                // passed.
                if (depth == 1)
                {
                    var sourceEntityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.ConfigurableAiAssistant != null)
                {
                    // The nested assistant is queried at recursiveDepth, which is depth minus one
                    // but never below zero: depth 2 gives 1, and depth 1 and depth 0 both give 0.
                    resultViewData.ConfigurableAiAssistant = ViewDataServiceFactory.QueryViewData<ConfigurableAiAssistantContextTypeViewData>(session, sourceEntity.ConfigurableAiAssistant, recursiveDepth, filter, grandChildCounts);
                }

                if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Project);
                }
            }
            else
            {
                // With no source entity this builds the view data for a new command: the owner is
                // taken from the parent, and an empty nested assistant view data is initialized
                // against the same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                resultViewData.ConfigurableAiAssistant = ViewDataServiceFactory.InitViewData<ConfigurableAiAssistantContextTypeViewData>(session, recusriveParentEntity, recursiveDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistantCommand targetEntity, ConfigurableAiAssistantCommandViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            // The stereotype is re-queried from the id in the view data, whatever the entity held
            // before.
            targetEntity.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);

            if (sourceViewData.ConfigurableAiAssistant == null)
            {
                targetEntity.ConfigurableAiAssistant = null;
            }
            else if (sourceViewData.ConfigurableAiAssistant.IsTransient)
            {
                // A transient nested assistant is inserted first, and the command is then pointed
                // at the entity looked up by the id that the insert returns.
                var createdId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ConfigurableAiAssistant);
                targetEntity.ConfigurableAiAssistant = session.QueryEntity<ConfigurableAiAssistant>(createdId);
            }
            else
            {
                // An existing assistant is re-linked only when the command has none or holds a
                // different id; the nested view data is updated in either case.
                if (targetEntity.ConfigurableAiAssistant == null || sourceViewData.ConfigurableAiAssistant.EntityId != session.GetEntityId(targetEntity.ConfigurableAiAssistant))
                {
                    targetEntity.ConfigurableAiAssistant = session.QueryEntity<ConfigurableAiAssistant>(sourceViewData.ConfigurableAiAssistant.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ConfigurableAiAssistant);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ConfigurableAiAssistantCommand CreateEntity(RiaSession session, Object parentEntity)
        {
            ConfigurableAiAssistantCommand result = null;

            // A Project parent gets a new command added to its ConfigurableAiAssistantCommands. A
            // domain entity wrapper is unwrapped and the method is retried on the wrapped
            // instance. Any other parent yields null.
            if (parentEntity is Project project)
            {
                result = new ConfigurableAiAssistantCommand();
                project.AddItemToConfigurableAiAssistantCommands(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // Children are yielded only when the parent view data type, the extension point name
            // and a Project parent all match; otherwise the sequence is empty. Because this is an
            // iterator, none of it runs until the result is enumerated.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ConfigurableCommandsPaneData")
            {
                if (extensionPointName == "AdditionalChildren")
                {
                    if (parentEntity is Project project)
                    {
                        var children = GetItems(session, project.ConfigurableAiAssistantCommands, "ConfigurableAiAssistantCommands", filter);
                        foreach (var child in children)
                        {
                            yield return new KeyValuePair<object, Type>(child, typeof(ConfigurableAiAssistantCommandViewData));
                        }
                    }
                }
            }
        }
    }
}
