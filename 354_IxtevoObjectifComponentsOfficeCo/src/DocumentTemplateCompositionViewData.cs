/*
 * Describes one composition entry of a document template as a serializable data contract, with the
 * same eleven member names and types as DocumentCompositionViewData in a different declaration
 * order.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentTemplateCompositionViewData : ViewData
    {
        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string ClientElementName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ClientElementId { get; set; }

        [DataMember]
        public EntityId ServerElementId { get; set; }

        /// <summary>
        /// When no Order is set, DataContractSerializer writes members alphabetically, so the
        /// declaration order here does not change the serialized layout.
        /// </summary>
        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId LockedByUser { get; set; }

        [DataMember]
        public bool CurrentUserIsAdminForDocument { get; set; }
    }
}
