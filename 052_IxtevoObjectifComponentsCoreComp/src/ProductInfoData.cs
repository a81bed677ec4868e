/*
 * Gathers what describes one product as serializable view data: names and versions, file system
 * paths, product and upgrade codes, license numbers, and nested view data for components,
 * templates, SQL script files, snapshots, binary files, consumed variations and user properties.
 * Single nested objects carry ViewDataChildView and lists carry ViewDataChildViewCollection, so
 * the view-data framework sees them as child views rather than plain values.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProductInfoData : ViewData
    {
        /// <summary>
        /// Each entry is a full ComponentInfoData, which itself holds child collections of
        /// variation data.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ComponentInfoData> ComponentInfos { get; set; }

        [DataMember]
        public string CurrentName { get; set; }

        [DataMember]
        public string CurrentVersion { get; set; }

        [DataMember]
        public string ReleaseName { get; set; }

        [DataMember]
        public string ReleaseVersion { get; set; }

        [DataMember]
        public string ProductName { get; set; }

        [DataMember]
        public String AbsolutePath { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DevTemplateInfoData> DevTemplateInfos { get; set; }

        [DataMember]
        public string AbsoluteTmpPath { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TextFileInfoData> SqlScriptFileInfos { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public string PreConditionXml { get; set; }

        /// <summary>
        /// A non-nullable long, so it always has a value and reads 0 when never set, unlike the
        /// nullable License* codes below.
        /// </summary>
        [DataMember]
        public long InstallerKind { get; set; }

        [DataMember]
        public string ClientProductCode { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProductionSnapshotInfoData> PatchingSnapshotInfos { get; set; }

        /// <summary>
        /// PreviousSnapshotInfo and CurrentSnapshotInfo are single child views, while
        /// PatchingSnapshotInfos above holds any number of the same type.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ProductionSnapshotInfoData PreviousSnapshotInfo { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ProductionSnapshotInfoData CurrentSnapshotInfo { get; set; }

        [DataMember]
        public string AbsoluteSetupPath { get; set; }

        [DataMember]
        public string ServerProductCode { get; set; }

        [DataMember]
        public string UpgradeCode { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData LicenseFile { get; set; }

        /// <summary>
        /// Nullable, so null means no code was given; 0 is a separate, real value.
        /// </summary>
        [DataMember]
        public long? LicenseFirmCode { get; set; }

        [DataMember]
        public long? LicenseServerProductCode { get; set; }

        [DataMember]
        public long? LicenseClientProductCode { get; set; }

        [DataMember]
        public string WebClientProductCode { get; set; }

        [DataMember]
        public long? LicenseWebClientProductCode { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BinaryFileInfoData> SystemTemplateUpdateFileInfos { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<VariationConfigurationInfoData> ConsumedVariations { get; set; }

        /// <summary>
        /// SignCertificate, LicenseFileEN and the two Wix images are each one BinaryFileInfoData
        /// child view, not a collection.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData SignCertificate { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData LicenseFileEN { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData WixDialogBackground { get; set; }

        [DataMember]
        [ViewDataChildView]
        public BinaryFileInfoData WixTopBanner { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProductUserPropertyInfoData> UserProperties { get; set; }
    }
}
