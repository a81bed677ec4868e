using Ixtevo.RiaFramework.RiaViewData;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Registered as an extension child of system packages and of view group references, so these
    /// parents serialize it through their extension collections. Name holds the revision point
    /// name. The stereotype id, name and hierarchy describe the type of the chart element.
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class EarnedValueChartInstanceViewData : ViewData
    {
        /// <summary>
        /// Revision point name
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the name of the stereo type.
        /// </summary>
        /// <value>
        /// The name of the stereo type.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the stereo type id.
        /// </summary>
        /// <value>
        /// The stereo type id.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the stereo type hierarchy.
        /// </summary>
        /// <value>
        /// The stereo type hierarchy.
        /// </value>
        [System.Runtime.Serialization.DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
