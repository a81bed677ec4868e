using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    /// <summary>
    /// Pairs a stakeholder node's layout on the diagram (z-index, expanded flag, position and size)
    /// with the stakeholder's dialog data, which is nested as SemanticElement.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class StakeholderNodeDialogData : ViewData
    {
        /// <summary>
        /// The z-index is a 64-bit integer, while the other geometry members are doubles.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Nothing here enforces a non-negative width or height.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        [ViewDataChildView]
        public StakeholderDialogData SemanticElement { get; set; }
    }
}
