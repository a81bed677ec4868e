/*
 * Carries a persona node's layout on a diagram (position, size, stacking order and expanded flag)
 * along with its stereotype and an optional custom color, as a serializable data contract.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Renaming the class changes its contract name on the wire.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class PersonaNodeSimpleViewData : ViewData {
        /// <summary>
        /// Nullable, so this value can be absent; the non-nullable members below fall back to zero
        /// or false when nothing sets them.
        /// </summary>
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
        /// <summary>
        /// ZIndex is a long, not an int, so both ends of the contract must use the same 64-bit
        /// type.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public bool IsExpanded { get; set; }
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
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
