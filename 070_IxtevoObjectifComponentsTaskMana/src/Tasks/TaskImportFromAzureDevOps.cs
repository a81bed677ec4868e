/*
 * Describes a project-scoped task that imports through the ImportFromAzureDevOps operation of the
 * AzureDevOpsService. The simple selection dialog queries that same service through
 * QuerySelectRestApiConfigurationDialog to pick the context element. The configuration's own id is
 * the context element id and no input view models are passed. Synchronization flags come from the
 * extended XML configuration below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
	public class TaskImportFromAzureDevOps : ObjectifTaskBase
	{
		private const string SERVICE = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOpsService";
		private const string OPERATION = "ImportFromAzureDevOps";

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
		/// Same SERVICE constant as the import run, so selection and import hit one service.
		/// </summary>
		public override string ServiceIdForSelectContextElement => SERVICE;

		public override string OperationIdForSelectContextElement => "QuerySelectRestApiConfigurationDialog";

		public override bool SupportsExtendedTaskConfigurationAsXml => true;

		/// <summary>
		/// Each {0} becomes Environment.NewLine; DeleteRemovedItems and OnlyUpdateExistingItems
		/// both default to false, matching the export task's template exactly.
		/// </summary>
		public override string DefaultExtendedTaskConfigurationAsXml =>
			string.Format(
				"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?> {0}<ObjectifTaskConfiguration>{0} \t<SynchronizationSettings DeleteRemovedItems=\"false\" OnlyUpdateExistingItems=\"false\" />{0}</ObjectifTaskConfiguration>",
				Environment.NewLine);
	}
}
