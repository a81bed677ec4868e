/*
 * Binds a task definition to the export operation of the service in SERVICE, in project context,
 * with the task configuration's own id as its context id. Selecting a context element goes through
 * a simple dialog served by the same service's QuerySelectRestApiConfigurationDialog operation. An
 * extended XML configuration holding synchronization settings is enabled, and no input view models
 * are supplied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
	/// <summary>
	/// Task implementation for exporting elements to Jira.
	/// </summary>
	public class TaskExportToJira : ObjectifTaskBase
    {
        /// <summary>
        /// Feeds both Service and ServiceIdForSelectContextElement, so the task and its selection
        /// dialog always name the same service.
        /// </summary>
        private const string SERVICE = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.JiraService";
        private const string OPERATION = "ExportToJira";

		public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ObjectifTaskConfigurationId;
        }
		
        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Switches selection to the simple dialog, whose content comes from the service and
        /// operation given in the next two properties.
        /// </summary>
        public override bool UseSimpleDialogForSelectContextElement => true;

        public override string ServiceIdForSelectContextElement => SERVICE;

        public override string OperationIdForSelectContextElement => "QuerySelectRestApiConfigurationDialog";

        public override bool SupportsExtendedTaskConfigurationAsXml => true;

        /// <summary>
        /// Both synchronization flags default to false; NewLine makes line endings
        /// platform-dependent, and the string is rebuilt on each read.
        /// </summary>
        public override string DefaultExtendedTaskConfigurationAsXml =>
            $"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?> {Environment.NewLine}"
            + $"<ObjectifTaskConfiguration>{Environment.NewLine}"
            + $" \t<SynchronizationSettings DeleteRemovedItems=\"false\" OnlyUpdateExistingItems=\"false\" />{Environment.NewLine}"
            + $"</ObjectifTaskConfiguration>";
    }
}
