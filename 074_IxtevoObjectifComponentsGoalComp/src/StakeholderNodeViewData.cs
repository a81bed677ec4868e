/*
 * Holds a stakeholder node's layout and styling on a diagram: z-index, position, size, relative
 * compartment heights as one string, stereotype, an intermediary id, an optional custom color, and
 * the nested semantic data.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
    public class StakeholderNodeViewData : ViewData
    {
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Compartment heights travel as a single string that this class does not split or
        /// validate.
        /// </summary>
        [DataMember]
        public string RelativeCompartmentHeightsAsString { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public StakeholderNodeSemanticViewData Stakeholder { get; set; }

        [DataMember]
        public string IntermediaryId { get; set; }

        /// <summary>
        /// This is nullable, so null stands for no custom color, which is distinct from zero.
        /// </summary>
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
    }
}
