/*
 * Binds a task definition to the export operation of the query grid service named in SERVICE, in
 * project context, with a query instance as its context entity type. It enables an extended XML
 * configuration and supplies a default document with export, common and colour settings. The id it
 * reports is the task configuration's own id, not a selected element, and it supplies no input
 * view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskExportQuery : ObjectifTaskBase
    {
        private const string SERVICE = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";
        private const string OPERATION = "ExportQuery";

        public override TaskContextKind TaskContextKind => TaskContextKind.Project;

        // Has to be the lowest relevant interface for <SelectContextElement> to work!
        public override string ContextEntityTypeFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance";

        /// <summary>
        /// Turns on the extended XML configuration whose starting content comes from
        /// DefaultExtendedTaskConfigurationAsXml below.
        /// </summary>
        public override bool SupportsExtendedTaskConfigurationAsXml => true;

        /// <summary>
        /// Built from Environment.NewLine, so line endings follow the host platform, and as an
        /// expression-bodied property the string is rebuilt on each read. The escaped quotes become
        /// plain quotes in the resulting XML; the colour attributes hold hex values and
        /// CsvSeperator is spelled as the attribute name expects.
        /// </summary>
        public override string DefaultExtendedTaskConfigurationAsXml =>
            $"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>{Environment.NewLine}"
            + $"<ObjectifTaskConfiguration>{Environment.NewLine}"
            + $"\t<!-- Format: [Excel, Word, Csv, Pdf, Xml] -->{Environment.NewLine}"
            + $"\t<Export Format=\"Excel\" Path=\"%Temp%\" OverrideOutputFile=\"true\" CsvSeperator=\",\"/>{Environment.NewLine}"
            + $"\t<CommonSettings MaxColumnWidthForExcel=\"150\" IgnoreRTF=\"false\"/>{Environment.NewLine}"
            + $"\t<ColorSettings Active=\"true\" MasterHeaderBackColor=\"#666666\" MasterHeaderForeColor=\"#f2f2f2\"{Environment.NewLine}"
            + $"\t                                                DetailHeaderBackColor=\"#cccccc\" DetailHeaderForeColor=\"#000000\"/>{Environment.NewLine}"
            + $"</ObjectifTaskConfiguration>";

        public override string Service => SERVICE;

        public override string ServiceOperation => OPERATION;

        /// <summary>
        /// Returns ObjectifTaskConfigurationId rather than ContextElementId, so the configuration
        /// itself, not the selected query instance, is the id reported.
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
