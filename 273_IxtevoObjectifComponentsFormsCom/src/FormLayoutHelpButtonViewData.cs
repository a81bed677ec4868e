/*
 * Help button data adding one Url string to the inherited button fields; the string is not
 * validated in this class.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormLayoutHelpButtonViewData : FormLayoutButtonViewData {
        [DataMember()]
        public string Url { get; set; }
    }
}
