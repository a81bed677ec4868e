/*
 * Describes one incoming control flow shown in an activity dialog: the source activity, the flow's
 * stereotype, its relationship type, a delay and a loop-back flag. Its members match
 * ActivityDialogOutputControlFlowViewData, with a source where that class has a target.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityDialogInputControlFlowViewData : ViewData
    {
        [DataMember]
        public ControlFlowRelationshipType RelationshipType { get; set; }

        [DataMember]
        public TimeUnit DelayDurationUnit { get; set; }

        [DataMember]
        public String SourceActivityName { get; set; }

        [DataMember]
        public EntityId SourceActivityId { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// DelayDuration is a bare Int64 count whose meaning depends on DelayDurationUnit, so the
        /// two must be read and set together.
        /// </summary>
        [DataMember]
        public Int64 DelayDuration { get; set; }

        [DataMember]
        public Boolean IsLoopBack { get; set; }

    }
}
