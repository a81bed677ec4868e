using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Contains the data required to render a BlockValueTypeNode dialog.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockValueTypeNodeDialogData : ViewData
    {
        /// <summary>
        /// Stacking order of the node, kept in the dialog data along with its bounds.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        // Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that
        // contains the necessary information about properties of the semantic Element.
        [DataMember]
        [ViewDataChildView]
        public BlockValueTypeDialogData SemanticElement { get; set; }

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
    }
}
