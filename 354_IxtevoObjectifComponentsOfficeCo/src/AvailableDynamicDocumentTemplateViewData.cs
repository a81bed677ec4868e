/*
 * Holds one available dynamic document template as a data contract, giving the template, its
 * stereotype and a target directory product each as a name string and an EntityId.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    /// <summary>
    /// Both sides of the wire must share this namespace string to deserialize.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class AvailableDynamicDocumentTemplateViewData : ViewData
    {
        [DataMember]
        public string DocumentTemplateName { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId DocumentTemplateId { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string TargetDirectoryProductName { get; set; }

        [DataMember]
        public EntityId TargetDirectoryProductId { get; set; }
    }
}
