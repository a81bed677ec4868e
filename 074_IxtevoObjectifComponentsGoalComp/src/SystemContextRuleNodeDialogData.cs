/*
 * Pairs a rule node's position, size, stacking order and compartment height string with its
 * SystemContextRuleDialogData in SemanticElement, mirroring the context element node dialog data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextRuleNodeDialogData : ViewData
    {
        /// <summary>
        /// ZIndex is a long, while the coordinates and size are doubles.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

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
        [ViewDataChildView]
        public SystemContextRuleDialogData SemanticElement { get; set; }
    }
}
