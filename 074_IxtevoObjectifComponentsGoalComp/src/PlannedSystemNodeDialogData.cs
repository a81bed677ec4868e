/*
 * Pairs a node's position, size and stacking order with the PlannedSystemDialogData it edits, so
 * one object carries both layout and dialog content.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class PlannedSystemNodeDialogData : ViewData
    {
        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// Layout lives on this object; name, description and settings live only on
        /// SemanticElement.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PlannedSystemDialogData SemanticElement { get; set; }
    }
}
