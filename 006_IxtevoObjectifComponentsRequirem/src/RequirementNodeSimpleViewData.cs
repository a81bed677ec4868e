/*
 * Holds the serializable state of one requirement node on a diagram's simple view: its bounds,
 * z-order, expanded flag, stereotype and an optional custom color. Four extension attributes
 * register it for the AdditionalChildren member of the class, block, internal block and goal
 * diagrams' simple view data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// Each attribute names a host type as a string and the member there that receives this data. A
    /// misspelt name is not caught at compile time.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramSimpleViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramSimpleViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramSimpleViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData", "AdditionalChildren")]
    public class RequirementNodeSimpleViewData : ViewData
    {
        [DataMember]
        public EntityId RequirementId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// ZIndex is a long. Nodes are compared by this value, so two nodes may share one.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }


        /// <summary>
        /// Width and Height with X and Y give the node's rectangle. For example, X 10, Y 20, Width
        /// 100 and Height 50 spans 10 to 110 across and 20 to 70 down, assuming the usual diagram
        /// axes.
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
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Nullable, so a node with no custom color serializes as null instead of 0.
        /// </summary>
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
    }
}
