/*
 * Pairs one node's stacking order, width, height and X and Y values with a
 * GeneralisationSetDialogData in SemanticElement, so that a single serialized object carries both.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class GeneralisationSetNodeDialogData : ViewData
    {
        #region Managed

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
        /// This is null until it is assigned. Under default settings, DataContractSerializer writes
        /// a null member as a nil element rather than leaving it out.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public GeneralisationSetDialogData SemanticElement { get; set; }
        #endregion
    }
}
