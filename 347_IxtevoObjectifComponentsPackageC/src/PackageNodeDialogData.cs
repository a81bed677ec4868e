namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a PackageNodeDlg.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageNodeDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the z index.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        [DataMember]
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the semantic element.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public PackageDialogData SemanticElement { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        [DataMember]
        public double Height { get; set; }
    }
}
