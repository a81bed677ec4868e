/*
 * Describes one unique part hanging off a shared part. It holds its own waypoint string, the
 * visibility, position and anchor of a single label, a stereotype id, the node it reaches as both
 * an EntityId and a string intermediary id, and a nested GoalOrRelationshipViewData.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class GoalOrUniquePartViewData : ViewData
    {
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// This part has only one label, so there are no separate edge, source and target label
        /// sets as on the link view datas.
        /// </summary>
        [DataMember]
        public bool IsUniqueLabelVisible { get; set; }

        [DataMember]
        public double UniqueLabelX { get; set; }

        [DataMember]
        public double UniqueLabelY { get; set; }

        [DataMember]
        public LabelAnchorKind UniqueLabelAnchor { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// This pairs with UniqueNodeIntermediaryId below, and neither value is derived from the
        /// other here.
        /// </summary>
        [DataMember]
        public EntityId UniqueNodeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public GoalOrRelationshipViewData GoalOrRelationship { get; set; }
        
        [DataMember]
        public string UniqueNodeIntermediaryId { get; set; }
    }
}
