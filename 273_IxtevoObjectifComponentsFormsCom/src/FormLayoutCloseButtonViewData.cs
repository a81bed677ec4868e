/*
 * Close button data adding CancelCaption and CloseCaption beside the inherited Caption; each of
 * the three is serialized independently.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormLayoutCloseButtonViewData : FormLayoutButtonViewData {
        [DataMember()]
        public string CancelCaption { get; set; }
        [DataMember()]
        public string CloseCaption { get; set; }
    }
}
