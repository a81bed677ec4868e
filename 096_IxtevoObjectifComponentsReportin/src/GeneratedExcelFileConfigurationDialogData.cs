/*
 * Carries the settings of an Excel generation dialog as a data contract. It holds the file, query
 * and context it refers to, the target worksheet and start row, and two switches for headings and
 * for opening the file.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
    public class GeneratedExcelFileConfigurationDialogData : ViewData
    {
        [DataMember]
        public EntityId FileProductId
        { get; set; }

        [DataMember]
        public EntityId QueryInstanceId
        { get; set; }

        [DataMember]
        public EntityId HierarchicalQueryId
        { get; set; }

        [DataMember]
        public string QueryInstanceName
        { get; set; }

        [DataMember]
        public string HierarchicalQueryName
        { get; set; }

        [DataMember]
        public string ElementContextName
        { get; set; }

        /// <summary>
        /// WorksheetName below is a separate string, and nothing here ties it to an entry of this
        /// list.
        /// </summary>
        [DataMember]
        public List<string> AvailableWorksheets
        { get; set; }

        [DataMember]
        public string WorksheetName
        { get; set; }

        /// <summary>
        /// A plain long, and this class does not check its range.
        /// </summary>
        [DataMember]
        public long StartRow
        { get; set; }

        [DataMember]
        public bool CreateHeadings
        { get; set; }

        [DataMember]
        public bool OpenFileAfterGeneration
        { get; set; }
    }
}
