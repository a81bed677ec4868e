/*
 * Holds the data for inserting a document as a serializable data contract: its name, content and
 * data format, the context element id, a nested element view, tables of existing bookmarks, query
 * instances and dashboard items, and a checksum.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class InsertDocumentDialogData : ViewData
    {
        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildView]
        public ElementViewData ElementView { get; set; }

        [DataMember]
        public string DataFormat { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingBookmarks { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingQueryInstances { get; set; }

        /// <summary>
        /// CalculatedChecksum is only a string carried alongside the content; this type neither
        /// computes nor compares it.
        /// </summary>
        [DataMember]
        public string CalculatedChecksum { get; set; }

        [DataMember]
        public Dictionary<string, string> ExistingDashBoardItems { get; set; }
    }
}
