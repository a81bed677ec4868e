/*
 * Describes an element for document building as a serializable data contract. It holds its
 * predicates as a child view collection, its element type full name, two lists of word property
 * info for public and for public comparable properties, and a map of document templates.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class ElementContextViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<PredicateViewData> Predicates { get; set; }

        [DataMember]
        public List<WordPropertyInfo> PublicPropertiesWithType { get; set; }

        [DataMember]
        public string ElementTypeFullName { get; set; }

        [DataMember]
        public Dictionary<string, string> DocumentTemplates { get; set; }

        [DataMember]
        public List<WordPropertyInfo> PublicComparablePropertiesWithType { get; set; }
    }
}
