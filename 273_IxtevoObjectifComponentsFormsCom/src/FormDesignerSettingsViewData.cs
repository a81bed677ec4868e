/*
 * Settings contract carrying one flag, ShowTechnicalPropertyNames, which reads as false when unset
 * or missing from the input.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormDesignerSettingsViewData : ViewData {
        [DataMember()]
        public bool ShowTechnicalPropertyNames { get; set; }
    }
}
