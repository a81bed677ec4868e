/*
 * Binds a task definition to the SendEvents operation of the task manager service in SERVICE, in
 * project context, with the element interface as its context entity type. It reports the task
 * configuration's own id and supplies no input view models. An extended XML configuration is
 * enabled, and its default holds a single Event element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskSendEvent : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService";
        private const string OPERATION = "SendEvents";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        // Has to be the lowest relevant interface for <SelectContextElement> to work!
        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

        public override bool SupportsExtendedTaskConfigurationAsXml => true;

        /// <summary>
        /// Starts with the placeholder Name "EventName" and Hierarchical "False"; NewLine makes
        /// line endings platform-dependent, and the string is rebuilt on each read.
        /// </summary>
        public override string DefaultExtendedTaskConfigurationAsXml =>
            $"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>{Environment.NewLine}"
            + $"<ObjectifTaskConfiguration>{Environment.NewLine}"
            + $"\t<Event Name=\"EventName\" Hierarchical=\"False\" />{Environment.NewLine}"
            + $"</ObjectifTaskConfiguration>";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Returns ObjectifTaskConfigurationId rather than ContextElementId, so the reported id is
        /// the configuration's own id and not a selected element.
        /// </summary>
        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ObjectifTaskConfigurationId;
        }

        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }
    }
}
