#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The elementgroup viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class ElementGroupViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the Name of the viewdata.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeName of the viewdata.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeId of the viewdata.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the items of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementGroupItemViewData> GroupItems { get; set; }

        /// <summary>
        /// Gets or sets the StereoTypeHierarchy of the viewdata.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the current ElementStateViewData of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalChildren of the viewdata.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewExtensionCollection]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }
        #endregion
    }
}
