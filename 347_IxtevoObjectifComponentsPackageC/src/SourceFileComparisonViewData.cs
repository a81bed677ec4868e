/*
 * Describes one source file in a package comparison: its name, its stereotype as a name and an id,
 * and a hash held as raw bytes. It is the element type of PackageComparisonViewData.SourceFiles.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    ///  A SourceFileComparisonViewData is a ViewData representation for a SourceFile during a comparison operation.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class SourceFileComparisonViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Arrays compare by reference in C#, so two hashes need an element-wise check such as
        /// SequenceEqual, not ==.
        /// </summary>
        [DataMember]
        public byte[] Hash { get; set; }
    }
}
