using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a Unit to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",
        "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData",
        "AdditionalChildren")]
    public class UnitViewData : ViewData
    {
        /// <summary>
        /// Name of the unit; the ViewDataExtension attributes let this view be hooked in as an
        /// additional child of the system package and pattern views.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public string StereoTypeName { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Stereotype hierarchy text sent ready-made for display, next to the plain StereoTypeName.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        // Used for CurrentElementState
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }
    }
}
