/*
 * Describes a project-scoped task that exports through the ExportToAzureDevOps operation of the
 * AzureDevOpsService. The same service, through its QuerySelectRestApiConfigurationDialog
 * operation, also backs the simple dialog used to pick the context element. The configuration's
 * own id stands as context element id and no input view models are passed. Synchronization options
 * come from the extended XML configuration, whose default is built below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
	public class TaskExportToAzureDevOps : ObjectifTaskBase
	{
		private const string SERVICE = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService";
		private const string OPERATION = "ExportToAzureDevOps";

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

		public override bool UseSimpleDialogForSelectContextElement => true;

		/// <summary>
		/// Reuses the SERVICE constant, so the dialog query and the export run go to the same
		/// service.
		/// </summary>
		public override string ServiceIdForSelectContextElement => SERVICE;

		public override string OperationIdForSelectContextElement => "QuerySelectRestApiConfigurationDialog";

		public override bool SupportsExtendedTaskConfigurationAsXml => true;

		/// <summary>
		/// Each {0} becomes Environment.NewLine; both synchronization flags default to false, and
		/// the text matches the template of TaskImportFromAzureDevOps character for character.
		/// </summary>
		public override string DefaultExtendedTaskConfigurationAsXml =>
			string.Format(
				"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?> {0}<ObjectifTaskConfiguration>{0} \t<SynchronizationSettings DeleteRemovedItems=\"false\" OnlyUpdateExistingItems=\"false\" />{0}</ObjectifTaskConfiguration>",
				Environment.NewLine);
	}
}
