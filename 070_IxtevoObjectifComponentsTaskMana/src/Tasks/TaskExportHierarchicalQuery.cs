/*
 * Describes a task that exports a hierarchical query by naming the HierarchicalQueryGridService
 * and its ExportHierarchicalQuery operation; the class itself holds only this metadata. The task
 * is project-scoped and targets the HierarchicalQuery entity type. It offers an XML template for
 * the export settings, uses the configuration's own id as context element and sends no input view
 * models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
	public class TaskExportHierarchicalQuery : ObjectifTaskBase
	{
		private const string SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService";
		private const string OPERATION = "ExportHierarchicalQuery";

		public override TaskContextKind TaskContextKind => TaskContextKind.Project;

		public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery";

		public override bool SupportsExtendedTaskConfigurationAsXml => true;
		/// <summary>
		/// string.Format replaces every {0} with Environment.NewLine, giving the XML platform line
		/// breaks; the embedded comment lists the accepted Format values, and the Export,
		/// CommonSettings and ColorSettings attributes are the defaults a user starts from.
		/// </summary>
		public override string DefaultExtendedTaskConfigurationAsXml =>
			string.Format(
				"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>{0}<ObjectifTaskConfiguration>{0}\t<!-- Format: [Excel, Word, Csv, Pdf] -->{0}\t<Export Format=\"Excel\" Path=\"%Temp%\" OverrideOutputFile=\"true\" CsvSeperator=\",\"/>{0}\t<CommonSettings MaxColumnWidthForExcel=\"150\" IgnoreRTF=\"false\"/>{0}\t<ColorSettings Active=\"true\" HeaderBackColor=\"#666666\" HeaderForeColor=\"#f2f2f2\"/>{0}</ObjectifTaskConfiguration>",
				Environment.NewLine);


		public override string Service => SERVICE;

		public override string ServiceOperation => OPERATION;

		/// <summary>
		/// Returns ObjectifTaskConfigurationId, not ContextElementId as the Excel import tasks do,
		/// so the configuration record itself serves as context.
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
