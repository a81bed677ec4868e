/*
 * Describes a reference to a package diagram: the reference's name and stereotype, plus
 * PackageDiagramId, which identifies the diagram it points at.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A PackageDiagramReferenceViewData is a ViewData representation for a PackageDiagramReference.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class PackageDiagramReferenceViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        /// <summary>
        /// Read this id to reach the referenced diagram; the other members carry only the name and
        /// the stereotype.
        /// </summary>
        [DataMember]
        public EntityId PackageDiagramId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }
    }
}
