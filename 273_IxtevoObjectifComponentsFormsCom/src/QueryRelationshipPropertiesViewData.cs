/*
 * Pairs a context element id with a list of QueryPropertiesViewData entries, sent together as one
 * contract object.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class QueryRelationshipPropertiesViewData : ViewData {
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryPropertiesViewData> QueryProperties { get; set; }
        [DataMember()]
        public EntityId ContextElementId { get; set; }
    }
}
