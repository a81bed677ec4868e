/*
 * Holds a single FullName string for a predicate, and serves as the element type of the predicate
 * collections in DocumentContextViewData and ElementContextViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class PredicateViewData : ViewData
    {
        [DataMember]
        public string FullName { get; set; }
    }
}
