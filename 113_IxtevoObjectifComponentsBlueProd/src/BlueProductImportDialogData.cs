/*
 * Carries a flat set of values as a serializable data contract derived from ViewData: a collection
 * of project entries, Oracle connection settings held as strings, a selected project id, boolean
 * flags, and text fields for a path and a status. All properties carry DataMember, so each one is
 * written into the serialized form under the namespace set on the class.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlueProductImportComponent/BlueProductImportViewDatas")]
    public class BlueProductImportDialogData : ViewData
    {
        /// <summary>
        /// Stays null until assigned; each entry is a BlueProjectViewData holding an id, a name and
        /// a state.
        /// </summary>
        [DataMember]
        public ViewDataCollection<BlueProjectViewData> BlueProjects { get; set; }

        [DataMember]
        public string OracleUser { get; set; }
        [DataMember]
        public string OracleHost { get; set; }
        [DataMember]
        public string OraclePort { get; set; }
        [DataMember]
        public string OracleService { get; set; }
        [DataMember]
        public string OracleUserPassword { get; set; }
        [DataMember]
        public string OracleSchema { get; set; }
        /// <summary>
        /// A long, like BlueProjectViewData.ProjectId; defaults to 0 if never set.
        /// </summary>
        [DataMember]
        public long SelectedProjectId { get; set; }
        [DataMember]
        public bool IsConnected { get; set; }
        [DataMember]
        public bool IsConnecting { get; set; }
        [DataMember]
        public bool IsImportInProgress { get; set; }
        [DataMember]
        public string ContentPath { get; set; }
        [DataMember]
        public bool ImportSucceeded { get; set; }
        [DataMember]
        public bool ImportFailed { get; set; }
        [DataMember]
        public string ImportStatus { get; set; }
        [DataMember]
        public bool ImportHasWarnings { get; set; }
    }
}
