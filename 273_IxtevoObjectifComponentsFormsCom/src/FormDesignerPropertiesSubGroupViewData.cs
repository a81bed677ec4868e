/*
 * Named group of FormDesignerPropertiesItemViewData items sent as one contract object; Items has
 * no initializer and is null until assigned.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormDesignerPropertiesSubGroupViewData : ViewData {
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<FormDesignerPropertiesItemViewData> Items { get; set; }
        [DataMember()]
        public string Name { get; set; }
    }
}
