/*
 * Holds the simple view of a requirements diagram: its name and stereotype, typed collections of
 * requirement nodes and derived, contains and depends links, and an extension collection for
 * children from other parts. The attribute registers this diagram under the AdditionalChildren
 * member of the package preview window data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData", "AdditionalChildren")]
    public class RequirementsDiagramSimpleViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Nodes and links are kept in separate typed collections, so every link type needs its own
        /// collection or must go through AdditionalChildren.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementNodeSimpleViewData> SimpleRequirementNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDerivedLinkSimpleViewData> SimpleReqDerivedLinks { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementContainsLinkSimpleViewData> SimpleReqContainsLinks { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RequirementDependsLinkSimpleViewData> RequirementDependsLinks { get; set; }

        /// <summary>
        /// Typed as the base ViewData, so it can hold view data of any type, unlike the typed
        /// collections above.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
    }
}
