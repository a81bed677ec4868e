/*
 * Holds a generated document's name, the entity id of its target directory and its export
 * file-extension kind, as a view data object serialized by data contract.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewDatas
{
    /// <summary>
    /// Serialized data uses this contract namespace, so changing it breaks exchange with any peer
    /// that still expects the old one.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WordComponent/WordViewDatas")]
    public class GeneratedDynamicDocumentViewData : ViewData
    {
        public GeneratedDynamicDocumentViewData() { }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId TargetDirectoryProductId { get; set; }

        [DataMember]
        public FileExtensionKind ExportFormatExtension { get; set; }
    }
}
