/*
 * Holds the mapping view's state: the mapping to use or create, the file content in ReqIfFileView,
 * the spec type mappings, and, for each element kind (specification, requirement, relationship,
 * relation group), stereotype views, domain element property views and mapping rows. It repeats
 * several import view members, such as FilePath, LastDirectory and the package ids, as independent
 * properties. Nothing in these types copies them across, so each side has to be filled explicitly.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfImportDialogMappingViewData : ViewData
    {
        [DataMember]
        public string NewMappingName { get; set; }

        [DataMember]
        public EntityId SelectedMappingId { get; set; }

        /// <summary>
        /// CreateNewMapping, NewMappingName and SelectedMappingId are separate members, and nothing
        /// here ensures that only the one matching the flag is set.
        /// </summary>
        [DataMember]
        public bool CreateNewMapping { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        /// <summary>
        /// IsImportInProgress and IsImportFinished are independent booleans, so this type allows
        /// both to be true; keeping them consistent is left to the code that sets them.
        /// </summary>
        [DataMember]
        public bool IsImportInProgress { get; set; }

        [DataMember]
        public bool IsImportFinished { get; set; }

        [DataMember, ViewDataChildView]
        public ReqIfFileViewData ReqIfFileView { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecTypeMappingViewData> SpecTypeMappings { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfStereoTypeViewData> SpecificationStereoTypeViews { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfStereoTypeViewData> RelationshipStereoTypeViews { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfStereoTypeViewData> RequirementStereoTypeViews { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfDomainElementPropertyViewData> SpecificationPropertyViews { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfDomainElementPropertyViewData> RequirementPropertyViews { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfDomainElementPropertyViewData> RelationshipPropertyViews { get; set; }

        /// <summary>
        /// Uses the same element type as SpecTypeMappings but is a separate list, so an entry in
        /// one is not automatically in the other.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecTypeMappingViewData> AvailableSpecTypeMappings { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecTypeMappingRowData> SpecificationMappingRows { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecTypeMappingRowData> RequirementMappingRows { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecTypeMappingRowData> RelationshipMappingRows { get; set; }

        [DataMember]
        public string LastDirectory { get; set; }

        [DataMember] public EntityId StatemachinesPackageId { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecTypeMappingRowData> RelationGroupMappingRows { get; set; }

        [DataMember]
        public bool IsReqIfArchive { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfStereoTypeViewData> RelationGroupStereoTypeViews { get; set; }

        [DataMember] public EntityId RequirementsPackageId { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfDomainElementPropertyViewData> RelationGroupPropertyViews { get; set; }

        [DataMember] public EntityId ReqIfExchangePackageId { get; set; }

        [DataMember] public EntityId SpecificationsPackageId { get; set; }

        [DataMember] public EntityId RelationGroupsPackageId { get; set; }
    }
}
