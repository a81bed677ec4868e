/*
 * Bundles what a production snapshot provides for setup. For the client, server and web client it
 * holds installer, patch and output files; it also carries a product image and version, the
 * snapshot's entity id, component paths and a nested binary info child view.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProductionSnapshotInfoData : ViewData
    {
        /// <summary>
        /// For each of client, server and web client, the installer and patch files are text file
        /// data, while the output file is binary file data.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public TextFileInfoData WixClientInstallerFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TextFileInfoData WixServerInstallerFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData WixServerOutputFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData WixClientOutputFile { get; set; }

        [DataMember]
        public EntityId SnapshotEntityId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TextFileInfoData WixServerPatchFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TextFileInfoData WixClientPatchFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData ProductImage { get; set; }

        [DataMember]
        public String ProductVersion { get; set; }

        /// <summary>
        /// A plain list of strings rather than a view data collection, and unlike its neighbours it
        /// carries no child view attribute.
        /// </summary>
        [DataMember]
        public List<String> ComponentsPaths { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData WixWebClientOutputFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TextFileInfoData WixWebClientInstallerFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public TextFileInfoData WixWebClientPatchFile { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ProductionSnapshotBinaryInfoData ProductionSnapshotBinaryInfo { get; set; }
    }
}
