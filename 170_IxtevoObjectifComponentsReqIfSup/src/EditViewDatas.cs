using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    /// <summary>
    /// The view data for specification hierarchy
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecHierarchyViewData : ViewData
    {
        /// <summary>
        /// Description of the specification hierarchy
        /// </summary>
        [DataMember]
        public string Description
        {
            // Every DataMember is matched by name between server and client. Renaming a property
            // breaks the exchange unless both sides change together.
            get;
            set;
        }

        /// <summary>
        /// Requirement id of the specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId RequirementId
        {
            // The id and the name of the requirement travel side by side. Keep them in step when
            // either one is set.
            get;
            set;
        }

        /// <summary>
        /// Requirement name of the specification hierarchy
        /// </summary>
        [DataMember]
        public string RequirementName
        {
            get;
            set;
        }

        /// <summary>
        /// Name of the specification hierarchy
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// RequirementTypeName  of the specification hierarchy
        /// </summary>
        [DataMember]
        public string RequirementStereoTypeName
        {
            // This class calls the type name RequirementStereoTypeName, while the dialog and
            // system classes call it StereoTypeName. Mapping code must pair them by hand.
            get;
            set;
        }

        /// <summary>
        /// Child collection for specHierarchies
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SpecHierarchyViewData> SpecHierarchies
        {
            // This collection has the same type as its owner, so the tree nests to any depth. Code
            // that walks it has to recurse, and it must handle a null collection because nothing
            // here sets one.
            get;
            set;
        }

        /// <summary>
        /// CurrentStateIcon of the specification hierarchy
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon
        {
            // Raw icon bytes go across the wire with each node. The value may be null when a node
            // has no state icon.
            get;
            set;
        }

        /// <summary>
        /// CurrentStateName of the specification hierarchy
        /// </summary>
        [DataMember]
        public string CurrentStateName
        {
            get;
            set;
        }

        /// <summary>
        /// StereoTypeHierarchy of the specification hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// Position of the specification hierarchy
        /// </summary>
        [DataMember]
        public long Position
        {
            // Position is a plain ordering number. ElementPositionId below is a separate entity
            // reference, so changing one does not update the other.
            get;
            set;
        }

        /// <summary>
        /// PositionId of the specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId ElementPositionId
        {
            get;
            set;
        }
    }

    /// <summary>
    /// The view data for specification hierarchy dialog
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecHierarchyDialogData : ViewData
    {
        /// <summary>
        /// Description of the specificatiomn hierarchy
        /// </summary>
        [DataMember]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Retrieves whether the specification hierarchy can be edited
        /// </summary>
        [DataMember]
        public bool IsEditable
        {
            // This flag is only carried to the client. These classes enforce nothing when
            // IsEditable is false.
            get;
            set;
        }

        /// <summary>
        /// Name of the specification hierarchy
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Requirement id of the specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId RequirementId
        {
            get;
            set;
        }

        /// <summary>
        /// Requirement name of the specification hierarchy
        /// </summary>
        [DataMember]
        public string RequirementName
        {
            get;
            set;
        }

        /// <summary>
        /// RequirementTypeName of the specification hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// RequirementTypeName for specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId
        {
            // The type travels as both a name and an id. Code that changes the type should update
            // both so the dialog does not show a stale name.
            get;
            set;
        }

        /// <summary>
        /// Child view data for element view data
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element
        {
            // This one child element, unlike the collections, is a single nested view.
            get;
            set;
        }
    }

    /// <summary>
    /// The view data for SystemSpecHierarchy
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SystemSpecHierarchyViewData : ViewData
    {
        /// <summary>
        /// Name of the specification hierarchy
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// RequirementTypeName of the specification hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// RequirementTypeName for specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// Child collection for specHierarchies
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemSpecHierarchyViewData> SpecHierarchies
        {
            // This tree also recurses, but it carries no description, icon or state. It is not
            // interchangeable with SpecHierarchyViewData.
            get;
            set;
        }

        /// <summary>
        /// StereoTypeHierarchy of the specification hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// Position of the specification hierarchy
        /// </summary>
        [DataMember]
        public long Position
        {
            get;
            set;
        }

        /// <summary>
        /// PositionId of the specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId ElementPositionId
        {
            get;
            set;
        }

        /// <summary>
        /// Requirement id of the specification hierarchy
        /// </summary>
        [DataMember]
        public EntityId RequirementId 
        { 
            // RequirementId is the last member here but the second one in SpecHierarchyViewData.
            // Data contracts order members alphabetically unless Order is set, so this placement
            // has no effect on the wire.
            get; 
            set; 
        }
    }

    /// <summary>
    /// The view data for SpecHierarchyHistoryDialog
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecHierarchyHistoryDialogData : ViewData
    {
        /// <summary>
        /// Name of the specification hierarchy
        /// </summary>
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Child collection for HistoryEntryViewData
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SpecHierarchyHistoryEntryViewData> HistoryEntryView
        {
            // There is one wrapper entry per history item, and each wrapper holds a single
            // ElementHistoryEntryViewData.
            get;
            set;
        }
    }

    /// <summary>
    /// View data for SpecHierarchyHistory
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecHierarchyHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// Child view for ElementHistoryEntryView
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView
        {
            // This may be null if the history source supplies no element entry.
            get;
            set;
        }
    }
}
