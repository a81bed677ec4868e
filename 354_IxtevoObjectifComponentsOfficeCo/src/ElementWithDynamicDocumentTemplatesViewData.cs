/*
 * Wraps one element's list of AvailableDynamicDocumentTemplateViewData entries as a serialized
 * child collection, forming the middle level between the plural container type and the single
 * template entries.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class ElementWithDynamicDocumentTemplatesViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableDynamicDocumentTemplateViewData> AvailableDynamicDocumentTemplates
        { get; set; }
    }
}
