/*
 * Describes one item inside a file for display: its name, the id of its element, a numeric
 * position, and its stereotype as a name, an id and a hierarchy string. It has no behaviour. No
 * DataMember sets an explicit Name, so each property is serialized under its own name, and
 * renaming a property changes the data contract.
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
    ///  A FileItemViewData is a ViewData representation for a FileItem.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class FileItemViewData : ViewData
    {
        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public EntityId ElementId { get; set; }

        /// <summary>
        /// A plain long that defaults to 0 when unset; this class neither computes nor checks it.
        /// </summary>
        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
