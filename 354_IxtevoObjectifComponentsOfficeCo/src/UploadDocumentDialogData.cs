/*
 * Carries a content string and a system Guid for an upload dialog as a serializable data contract.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class UploadDocumentDialogData : ViewData
    {
        [DataMember]
        public string Content { get; set; }

        [DataMember]
        public Guid SystemUuid { get; set; }
    }
}
