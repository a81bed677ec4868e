/*
 * Top of a three-level serialized tree: a collection of
 * ElementWithDynamicDocumentTemplatesViewData, each holding its own collection of available
 * dynamic document templates.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class ElementsWithDynamicDocumentTemplatesViewData : ViewData
    {
        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementWithDynamicDocumentTemplatesViewData> ElementsWithDocumentTemplates { get; set; }
    }
}
