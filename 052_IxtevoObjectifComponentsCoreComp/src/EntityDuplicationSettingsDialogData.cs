/*
 * Holds the choices of an entity duplication settings dialog. It first names the entity and its
 * stereotype, then holds one bool for each part that may be copied: user-defined properties,
 * requirement assignments, resources, sub-activities, current state, successors and predecessors.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class EntityDuplicationSettingsDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Every Duplicate flag is false in a new instance until it is set.
        /// </summary>
        [DataMember]
        public bool DuplicateUserDefinedProperties { get; set; }

        [DataMember]
        public bool DuplicateRequirementAssignments { get; set; }

        [DataMember]
        public bool DuplicateActivityResources { get; set; }

        [DataMember]
        public bool DuplicateSubActivities { get; set; }

        [DataMember]
        public bool DuplicateCurrentState { get; set; }

        [DataMember]
        public bool DuplicateSuccessors { get; set; }

        [DataMember]
        public bool DuplicatePredecessors { get; set; }

        /// <summary>
        /// The SubActivity-prefixed flags repeat the predecessor, successor, resource and
        /// requirement choices for sub-activities.
        /// </summary>
        [DataMember]
        public bool DuplicateSubActivityPredecessors { get; set; }

        [DataMember]
        public bool DuplicateSubActivitySuccessors { get; set; }

        [DataMember]
        public bool DuplicateSubActivityResources { get; set; }

        [DataMember]
        public bool DuplicateSubActivityRequirementAssignments { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Unlike the Duplicate flags, this one names a date adjustment for activities started in
        /// the past rather than a part to copy.
        /// </summary>
        [DataMember]
        public bool SetCurrentDateForActivitiesStartedInPast { get; set; }
    }
}
