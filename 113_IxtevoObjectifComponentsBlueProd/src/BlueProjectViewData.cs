/*
 * Describes one project entry as a data contract derived from ViewData, with a numeric id, a name
 * and a numeric state. It is the item type of the BlueProjects collection in
 * BlueProductImportDialogData.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlueProductImportComponent/BlueProductImportViewDatas")]
    public class BlueProjectViewData : ViewData
    {
        [DataMember]
        public long ProjectId { get; set; }
        [DataMember]
        public string ProjectName { get; set; }
        [DataMember]
        public long ProjectState { get; set; }
    }
}
