/*
 * Describes one composition entry of a document as a serializable data contract, with display
 * names, several EntityId references, a 64-bit Position and two flags. It has the same eleven
 * member names and types as DocumentTemplateCompositionViewData, declared in a different order.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// The Namespace string is part of the contract's identity on the wire, and every type in these
    /// files uses the same value.
    /// </summary>
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentCompositionViewData : ViewData
    {
        /// <summary>
        /// DataMember is used here without Name or Order, so each member is serialized under its
        /// property name, and renaming a property changes its wire name.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ServerElementId { get; set; }

        [DataMember]
        public string ClientElementName { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ClientElementId { get; set; }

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
