using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// Root of the requirements backlog screen; packages hold requirements, use cases, references
    /// and activities as child collections.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsBacklogViewData : ViewData
    {
        /// <summary>
        /// dictionary containing a flattend version of the viewdata for a backlog
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogPackageViewData> RequirementsBacklogs { get; set; }

        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the backlogs
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Grid columns that should be shown in the backlog besides the standard headers (ALWAYS visible standard headers)
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        /// <summary>
        /// Stored as a single string, so any separator convention is shared between producer and
        /// client.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// The activity backlog settings of the actual user.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ActivityBacklogSettingsViewData ViewSettings { get; set; }
    }

    /// <summary>
    /// One package node in the backlog tree, carrying its own children and workload totals.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsBacklogPackageViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }
        
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogRequirementViewData> Requirements { get; set; }

        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the activity backlogs
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// The use cases that are contained in the analysis package.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogUseCaseViewData> UseCases { get; set; }

        /// <summary>
        /// Lets the client tell the package the backlog was opened from apart from packages pulled
        /// in through relations.
        /// </summary>
        [DataMember]
        public bool IsSourceBacklog { get; set; }

        /// <summary>
        /// position of object in tree (relative to parent)
        /// </summary>
        [DataMember]
        public long Position { get; set; }     

        /// <summary>
        /// If the element has one or more references, these are grouped inside a subnode.
        /// This could be grouped inside the package or activity node but within an analysis
        /// it can also occur directly as children of the analysis.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogRequirementReferenceViewData> RequirementReferences { get; set; }

        /// <summary>
        /// If the element has one or more references, these are grouped inside a subnode.
        /// This could be grouped inside the package or activity node but within an analysis
        /// it can also occur directly as children of the analysis.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogUseCaseReferenceViewData> UseCaseReferences { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogActivityViewData> Activities { get; set; }

        /// <summary>
        /// PlannedWorkload is the value set on the package, while AccumulatedWorkload holds a
        /// summed figure; the two may differ and are kept separately.
        /// </summary>
        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        [ViewDataChildView]
        public RequirementsBacklogPackageSettingsViewData ViewSettings { get; set; }

        /// <summary>
        /// Kept as long so sums over many requirements do not overflow an int.
        /// </summary>
        [DataMember]
        public long AccumulatedWorkload { get; set; }

        /// <summary>
        /// List with variation configuration project ids for all projects that were branched transitively.
        /// By Branching the Branched projects element (System of Interest) locate package is sett to fixed
        /// in order to prevent the removal.
        /// </summary>
        [DataMember]
        public List<EntityId> VariationConfigurationFromHierarchyIds { get; set; }

        /// <summary>
        /// List with variation asset ids for all projects that were branched transitively.
        /// By Branching the Branched projects element (System of Interest) locate package is sett to fixed
        /// in order to prevent the removal.
        /// </summary>
        [DataMember]
        public List<EntityId> VariationAssetFromHierarchyIds { get; set; }

        /// <summary>
        /// Sent back with changes so the server can compare it against the stored element.
        /// </summary>
        [DataMember]
        public System.DateTime TimeStamp { get; set; }

        /// <summary>
        /// Needed because backlog packages may come from several projects, including branched ones.
        /// </summary>
        [DataMember]
        public EntityId ProjectId { get; set; }

        [DataMember]
        public string ProjectName { get; set; }


        /// <summary>
        /// Forms the client may offer for creating new elements inside this package.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsBacklogAvailableFormViewData> AvailableFormsForCreate { get; set; }

        /// <summary>
        /// If present hyperlinks are shown in the backlog to corresponding application elements.
        /// It is currently set for all element of type Activity, UseCase and SystemOfInterest.
        /// For all other highlighted projects this property is set to false.
        /// In case the element is highlighted, but itself under change, the property is sett to false as well.
        /// </summary>
        [DataMember]
        public bool CanNavigateToOtherViews { get; set; }
    }

    /// <summary>
    /// A requirement row in the backlog; the id lists describe its relations so the client can link
    /// rows without another request.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsBacklogRequirementViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        /// <summary>
        /// Workload units are not carried on this type; the unit travels with the scheduling
        /// activity instead.
        /// </summary>
        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the requirement backlog
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the requirements that this use case contains.
        /// This must be the id of the concrete requirement and not the base requirement.
        /// </summary>
        [DataMember]
        public List<EntityId> ContainedRequirementIds { get; set; }

        /// <summary>
        /// Inverse of ContainedRequirementIds: the requirements that contain this one.
        /// </summary>
        [DataMember]
        public List<EntityId> ContainedInRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the use cases that this requirement is a DirectBaseRequirement for. This denotes that 
        /// the use cases this requirement is connected to should be given as backlogs too. This must be the id of the concrete use case 
        /// and not the base use case.
        /// </summary>
        [DataMember]
        public List<EntityId> BaseRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the requirements that this requirement is a base requirement for.This denotes that 
        /// the requirement this requirement is connected to should be given as backlogs too. This must be the id of the concrete requirement 
        /// and not the base requirement.
        /// </summary>
        [DataMember]
        public List<EntityId> DerivedRequirementIds { get; set; }

        /// <summary>
        /// DependsOnRequirementIds and DependentRequirementIds are inverse directions of the same
        /// relation; keep both in step when building the row.
        /// </summary>
        [DataMember]
        public List<EntityId> DependsOnRequirementIds { get; set; }

        [DataMember]
        public List<EntityId> DependentRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the use cases that this requirement is a base requirement for. This denotes that 
        /// the use cases this requirement is connected to should be given as backlogs too. This must be the id of the concrete use case
        /// and not the base use case.
        /// </summary>
        [DataMember]
        public List<EntityId> BaseUseCaseIds { get; set; }

        /// <summary>
        /// Display string of the users; AssociatedProjectUserViews below carries the structured
        /// entries.
        /// </summary>
        [DataMember]
        public string AssociatedProjectUsers { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Order of the current state within its state sequence, used for sorting rather than the
        /// state name.
        /// </summary>
        [DataMember]
        public long CurrentStatePosition { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// position of object in tree (relative to parent)
        /// </summary>
        [DataMember]
        public long RelativeRank { get; set; }

        /// <summary>
        /// Identifies the rank record behind RelativeRank, so a reordering can be written back to
        /// that record.
        /// </summary>
        [DataMember]
        public EntityId ElementRankId { get; set; }

        /// <summary>
        /// whether the requirement is fixed or not, i.e., cannot be removed in the actual sprint
        /// </summary>
        [DataMember]
        public bool IsFixed { get; set; }

        /// <summary>
        /// A list of variation asset IDs that a requirement is assigned to.
        /// </summary>
        [DataMember]
        public List<EntityId> VariationAssetIds { get; set; }

        /// <summary>
        /// Uses AssociatedProjectUserDetailViewData, a different element type than the history
        /// view's user collection.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssociatedProjectUserDetailViewData> AssociatedProjectUserViews { get; set; }

        [DataMember]
        public System.DateTime TimeStamp { get; set; }
    }
    
    /// <summary>
    /// A use case row in the backlog, parallel to the requirement row but with fewer relation
    /// lists.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsBacklogUseCaseViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the usecase backlog
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// The requirements derived from this use case.
        /// </summary>
        [DataMember]
        public List<EntityId> DerivedRequirementIds { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public long CurrentStatePosition { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// position of object in tree (relative to parent)
        /// </summary>
        [DataMember]
        public long RelativeRank { get; set; }

        /// <summary>
        /// Identifies the rank record behind RelativeRank, as for requirement rows.
        /// </summary>
        [DataMember]
        public EntityId ElementRankId { get; set; }

        /// <summary>
        /// whether the requirement is fixed or not, i.e., cannot be removed in the actual sprint
        /// </summary>
        [DataMember]
        public bool IsFixed { get; set; }

        /// <summary>
        /// A list of variation asset IDs that a requirement is assigned to.
        /// </summary>
        [DataMember]
        public List<EntityId> VariationAssetIds { get; set; }

        [DataMember]
        public System.DateTime TimeStamp { get; set; }
    }
}
