namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a simple PackageNode.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageNodeSimpleViewData : ViewData
    {
        /// <summary>
        /// Gets or sets a value indicating whether is expanded.
        /// </summary>
        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the x-coordinate.
        /// </summary>
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y-coordinate.
        /// </summary>
        [DataMember]
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        /// <summary>
        /// Gets or sets the z index.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the package identifier.
        /// </summary>
        [DataMember]
        public EntityId PackageId { get; set; }

        /// <summary>
        /// The gets or sets the package node's stereotype name.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        ///Gets or sets the package node's stereotype identifier
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the stereotype custom color (if any).
        /// </summary>
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
    }
}
