/*
 * Pairs a context element node's position, size, stacking order and compartment height string with
 * its SystemContextElementDialogData in SemanticElement.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextElementNodeDialogData : ViewData
    {
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Kept as a string; nothing here parses or checks it, so its format is set by the code
        /// that writes and reads it.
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
        [ViewDataChildView]
        public SystemContextElementDialogData SemanticElement { get; set; }
    }
}
