/*
 * Text block data derived directly from FormControlViewData, carrying caption text and border and
 * multi-line flags; it has no label, value or validation fields.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlTextBlockViewData : FormControlViewData {
        [DataMember()]
        public string Caption { get; set; }
        [DataMember()]
        public bool ShowBorder { get; set; }
        [DataMember()]
        public bool IsMultiLine { get; set; }
    }
}
