/*
 * Holds the import view's inputs: the file path, the selected mapping and the list of available
 * mappings, and a name plus EntityId for each target package (requirements, ReqIF exchange,
 * specifications, relation groups, state machines).
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfImportDialogImportViewData : ViewData
    {
        [DataMember] public EntityId SelectedMappingId { get; set; }

        [DataMember] public string FilePath { get; set; }

        [DataMember] public string RequirementsPackageName { get; set; }

        [DataMember] public EntityId RequirementsPackageId { get; set; }

        [DataMember] public string ReqIfExchangePackageName { get; set; }

        [DataMember] public EntityId ReqIfExchangePackageId { get; set; }

        [DataMember] public string SpecificationsPackageName { get; set; }

        [DataMember] public EntityId SpecificationsPackageId { get; set; }

        [DataMember] public string RelationGroupsPackageName { get; set; }

        [DataMember] public EntityId RelationGroupsPackageId { get; set; }

        /// <summary>
        /// Each ReqIfMappingViewData carries only Name and IsInUse, so nothing in this type ties
        /// SelectedMappingId to an entry here.
        /// </summary>
        [DataMember, ViewDataChildViewCollection] public ViewDataCollection<ReqIfMappingViewData> ReqIfMappings { get; set; }

        [DataMember]
        public string LastDirectory { get; set; }

        [DataMember] public EntityId StatemachinesPackageId { get; set; }

        [DataMember] public string StatemachinesPackageName { get; set; }
    }
}
