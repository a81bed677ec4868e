namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a package diagram.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDiagramDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the system package name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///The gets or sets the system package diagram's Description.
        /// </summary>
        [DataMember]
        public string DiagramDescription { get; set; }

        /// <summary>
        ///The gets or sets the system package diagram settings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// The gets or sets the diagram dialog settings.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        /// <summary>
        /// Gets or sets the diagram context element identifier.
        /// </summary>
        [DataMember]
        public EntityId DiagramContextId { get; set; }

        /// <summary>
        /// Gets or sets the diagram context element name.
        /// </summary>
        [DataMember]
        public string DiagramContextName { get; set; }

        /// <summary>
        /// The gets or sets the system package diagram's document state.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }
    }
}
