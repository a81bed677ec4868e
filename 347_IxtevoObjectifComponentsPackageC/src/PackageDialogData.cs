namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a SystemPackage.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDialogData : ViewData
    {
    /// <summary>
    /// The gets or sets the system package name.
    /// </summary>
    [DataMember]
        public string TechnicalName { get; set; }

        /// <summary>
        ///The gets or sets the system package name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///The gets or sets the SystemPackage's AssignedLanguage.
        /// </summary>
        [DataMember]
        public string AssignedLanguage { get; set; }

        /// <summary>
        ///The gets or sets the system package's Comment.
        /// </summary>
        [DataMember]
        public string Note { get; set; }

        /// <summary>
        ///The gets or sets the system package's IsProject.
        /// </summary>
        [DataMember]
        public bool Project { get; set; }

        /// <summary>
        ///The gets or sets the system customcolor.
        /// </summary>
        [DataMember]
        public long Color { get; set; }

        /// <summary>
        ///The gets or sets the system's available languages.
        /// </summary>
        [DataMember]
        public List<string> AvailableLanguages { get; set; }

        /// <summary>
        ///The gets or sets whether this system package is public.
        /// </summary>
        [DataMember]
        public bool Public { get; set; }

        /// <summary>
        ///The gets or sets whether this System package is a NameSpace.
        /// </summary>
        [DataMember]
        public bool NameSpace { get; set; }

        /// <summary>
        ///The gets or sets the System package's EnclosingLanguageName.
        /// </summary>
        [DataMember]
        public string EnclosingLanguageName { get; set; }

        /// <summary>
        /// Gets or sets the System Packages file path.
        /// </summary>
        /// <value>
        /// The file path.
        /// </value>
        [DataMember]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether System Packages file path is relative.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is relative path]; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool IsRelativePath { get; set; }

        /// <summary>
        /// Gets or sets the relative system package path.
        /// </summary>
        [DataMember]
        public string RelativePath { get; set; }

        /// <summary>
        /// Tells whether the package is a PSM package.
        /// </summary>
        [DataMember]
        public bool IsPsmPackage { get; set; }

        /// <summary>
        /// The get or sets the system package's document state.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Gets or sets the element variation.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementVariationViewData ElementVariation { get; set; }

        /// <summary>
        /// Gets or sets all additional child views.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// Gets or sets the tab positions settings.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }
        /// <summary>
        /// Gets or sets the element variation configurations view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementVariationConfigurationViewData ElementVariationConfigurationView { get; set; }

        /// <summary>
        /// Gets or sets the package sort kind.
        /// </summary>
        [DataMember]
        public PackageSortKind PackageSortKind { get; set; }

        /// <summary>
        /// Gets or sets the solution directory name.
        /// </summary>
        [DataMember]
        public string SolutionDirectoryName { get; set; }

        /// <summary>
        /// Gets or sets the solution directory id.
        /// </summary>
        [DataMember]
        public EntityId SolutionDirectoryId { get; set; }

        /// <summary>
        /// Gets or sets the package dialog settings.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public DialogSettingsViewData DialogSettings { get; set; }

        /// <summary>
        /// Gets or sets the element dialog history view data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }
}
