/*
 * Carries two serialized context values, a document template's EntityId and a stereotype name,
 * with no logic of its own.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DynamicDocumentTemplateRequestViewData : ViewData
    {
        [DataMember]
        public EntityId ContextDocumentTemplateId { get; set; }

        [DataMember]
        public string ContextStereoTypeName { get; set; }
    }
}
