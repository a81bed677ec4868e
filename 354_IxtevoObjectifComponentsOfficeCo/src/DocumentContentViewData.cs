/*
 * Carries a document's content string and data format as a serializable data contract. Alongside
 * it travel the context element and stereotype, tables of existing query instances, bookmarks and
 * dashboard items, a startup kind, a file path, an error message, a name and a checksum.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentContentViewData : ViewData
    {
        [DataMember]
        public string DataFormat { get; set; }
        
        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public string ContextElementName { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }

        /// <summary>
        /// A Dictionary cannot hold duplicate keys, and a null dictionary and an empty one are
        /// serialized as different values.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> ExistingQueryInstances { get; set; }

        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }

        [DataMember]
        public StartupKind StartupKind { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingBookmarks { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The accessors are written set-then-get, and that order has no effect on serialization.
        /// </summary>
        [DataMember]
        public string CalculatedChecksum { set; get; }

        [DataMember]
        public Dictionary<string, string> ExistingDashBoardItems { get; set; }
    }
}
