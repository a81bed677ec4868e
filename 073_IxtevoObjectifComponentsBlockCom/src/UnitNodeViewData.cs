using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a UnitNode to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class UnitNodeViewData : ViewData
    {
        /// <summary>
        /// Stacking order of the node; higher values are drawn on top.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Whether the node's compartments are shown expanded.
        /// </summary>
        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Relative heights of the compartments, carried as one string that both sides must parse
        /// the same way.
        /// </summary>
        [DataMember]
        public string RelativeCompartmentHeightsAsString { get; set; }

        // Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that
        // contains the necessary information about properties of the semantic Element.
        [DataMember]
        [ViewDataChildView]
        public UnitNodeUnitViewData Unit { get; set; }

        /// <summary>
        /// Node bounds are X, Y, Width and Height as doubles, in the diagram's own coordinates.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// String intermediary id of this node; links refer to it through their source and target
        /// intermediary ids.
        /// </summary>
        [DataMember]
        public string IntermediaryId { get; set; }
    }
}
