/*
 * Describes one component as serializable view data: identity and path strings, version and kind
 * flags, entity references, and two child collections of variation data. Every property is a
 * DataMember, so it travels with the contract. Nested variation entries sit in ViewDataCollection
 * properties marked as child view collections, while ProjectFilter is a plain list of Guids
 * without that marking.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// The contract namespace determines the serialized XML names, so both ends of the exchange
    /// must agree on it; changing it breaks the match.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ComponentInfoData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string AbsolutePath { get; set; }

        [DataMember]
        public string ModelPath { get; set; }

        [DataMember]
        public string ComponentVersion { get; set; }

        [DataMember]
        public string StereotypeName { get; set; }

        [DataMember]
        public string DeploymentTargetKind { get; set; }

        /// <summary>
        /// Zeigt an ob die gleiche Komponente in verschiedenen Versionen installiert werden kann
        /// </summary>
        [DataMember]
        public bool CanInstallMultipleVersions { get; set; }

        [DataMember]
        public EntityId ComponentEntityId { get; set; }

        [DataMember]
        public string ComponentInstallPath { get; set; }

        [DataMember]
        public string ComponentRegistryPath { get; set; }

        [DataMember]
        public string Language { get; set; }

        [DataMember]
        public EntityId SnapshotForContent { get; set; }

        [DataMember]
        public bool IsResourceComponent { get; set; }
        
        [DataMember]
        public bool HasOnlyAssemblyReferences { get; set; }

        /// <summary>
        /// A plain List&lt;Guid&gt; rather than a child view collection; it may be null or empty,
        /// and nothing here tells those two apart.
        /// </summary>
        [DataMember]
        public List<Guid> ProjectFilter { get; set; }

        [DataMember]
        public string ComponentKind { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<VariationConfigurationInfoData> ConsumedVariations { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<VariationInfoData> AssignedVariations { get; set; }
        
        [DataMember]
        public Boolean IsAppComponent { get; set; }

        [DataMember]
        public Boolean DisableOptimization { get; set; }

        [DataMember]
        public Boolean IsEmbededInteropComponent { get; set; }
    }
}
