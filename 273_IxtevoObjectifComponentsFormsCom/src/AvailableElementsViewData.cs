/*
 * Wraps one collection of AvailableElementViewData items, so a whole set of elements travels as a
 * single data contract object with no other fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class AvailableElementsViewData : ViewData {
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<AvailableElementViewData> AvailableElements { get; set; }
    }
}
