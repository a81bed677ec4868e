using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// Root of the scheduling screen, listing activities and the requirements each realises.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsSchedulingViewData : ViewData
    {
        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the activity backlogs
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
        /// The activities that are contained in an analysis package.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsSchedulingActivityViewData> Activities { get; set; }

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
    /// One activity in the schedule with its workload figures and realised requirements.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsSchedulingActivityViewData : ViewData
    {  
        /// <summary>
        /// Unit for the workload fields of this activity; the long values carry no unit of their
        /// own.
        /// </summary>
        [DataMember]
        public WorkloadUnit WorkloadUnit { get; set; }

        /// <summary>
        /// Workload, FixedPlannedWorkload and WorkloadFromRequirements are separate figures for the
        /// same activity and are not derived from each other here.
        /// </summary>
        [DataMember]
        public long Workload { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public long FixedPlannedWorkload { get; set; }

        /// <summary>
        /// Expressed in WorkloadUnit like the other workload values of this activity.
        /// </summary>
        [DataMember]
        public long WorkloadFromRequirements { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Needed because scheduled activities may belong to different projects.
        /// </summary>
        [DataMember]
        public EntityId ProjectId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// The requirements this activity realises, one row per realise relationship.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementsSchedulingActivityRealizeReqRshipViewData> ActivityRealizeReqRships { get; set; }

        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the activity under change
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        /// <summary>
        /// Marks the activity the schedule was opened from, as IsSourceBacklog does for packages.
        /// </summary>
        [DataMember]
        public bool IsSourceActivity { get; set; }

        /// <summary>
        /// position of object in tree (relative to parent)
        /// </summary>
        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        [ViewDataChildView]
        public RequirementsSchedulingActivitySettingsViewData ViewSettings { get; set; }

        [DataMember]
        public System.DateTime TimeStamp { get; set; }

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
    /// A realise relationship between an activity and a requirement, carrying the requirement's
    /// data for display.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsSchedulingActivityRealizeReqRshipViewData : ViewData
    {
        /// <summary>
        /// Double rather than long, because this is a share of workload rather than an absolute
        /// amount.
        /// </summary>
        [DataMember]
        public double RelativeWorkload { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public long PlannedWorkload { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// The realised requirement; the row's own entity id refers to the relationship.
        /// </summary>
        [DataMember]
        public EntityId RequirementId { get; set; }

        /// <summary>
        /// The tree query this row was read by (server side only, not sent); its child queries are keyed from it.
        /// </summary>
        public TreeQuery DataServiceQuery { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// list of additionally returned values that have no view data considered for the reference configuration
        /// this is mainly used for containing generic information about the requirement backlog
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

        [DataMember]
        public long CurrentStatePosition { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the requirements that this use case contains.
        /// </summary>
        [DataMember]
        public List<EntityId> ContainedRequirementIds { get; set; }

        [DataMember]
        public List<EntityId> ContainedInRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the use cases that this requirement is a DirectBaseRequirement for. This denotes that
        /// the use cases this requirement is connected to should be given as backlogs too.
        /// </summary>
        [DataMember]
        public List<EntityId> BaseRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the requirements that this requirement is a base requirement for.This denotes that
        /// the requirement this requirement is connected to should be given as backlogs too.
        /// </summary>
        [DataMember]
        public List<EntityId> DerivedRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the requirements that this requirement depends on.This denotes that
        /// the requirement this requirement is connected to should be given as backlogs too.
        /// </summary>
        [DataMember]
        public List<EntityId> DependsOnRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the requirements that depend on this requirement.This denotes that
        /// the requirement this requirement is connected to should be given as backlogs too.
        /// </summary>
        [DataMember]
        public List<EntityId> DependentRequirementIds { get; set; }

        /// <summary>
        /// A list containing the EntityIds of the use cases that this requirement is a base requirement for. This denotes that
        /// the use cases this requirement is connected to should be given as backlogs too.
        /// </summary>
        [DataMember]
        public List<EntityId> BaseUseCaseIds { get; set; }

        /// <summary>
        /// TimeStamp belongs to the relationship and RequirementTimeStamp to the requirement; each
        /// is checked against its own element when saving.
        /// </summary>
        [DataMember]
        public System.DateTime TimeStamp { get; set; }

        [DataMember]
        public System.DateTime RequirementTimeStamp { get; set; }
    }
}
