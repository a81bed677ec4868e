/*
 * Data for a control on the labeled base with add and remove button visibility flags and a source
 * type enum.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlVariationsViewData : FormControlLabeledViewData {
        /// <summary>
        /// Add and remove visibility are separate flags, so either button can be shown without the
        /// other.
        /// </summary>
        [DataMember()]
        public bool IsAddButtonVisible { get; set; }
        [DataMember()]
        public bool IsRemoveButtonVisible { get; set; }
        [DataMember()]
        public FormControlVariationsSourceType SourceType { get; set; }
    }
}
