/*
 * A named list of LocalizationViewData entries; nothing in this class prevents two entries from
 * carrying the same Culture.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class LocalizationTargetViewData : ViewData {
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<LocalizationViewData> Values { get; set; }
        [DataMember()]
        public string Name { get; set; }
    }
}
