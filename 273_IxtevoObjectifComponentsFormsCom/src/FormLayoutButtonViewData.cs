/*
 * Base data for layout buttons, derived from FormControlViewData; the close and help button
 * classes below extend it with their own fields.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormLayoutButtonViewData : FormControlViewData {
        /// <summary>
        /// A plain bool on each button, so nothing here stops several buttons from being marked
        /// default.
        /// </summary>
        [DataMember()]
        public bool IsDefault { get; set; }
        [DataMember()]
        public string Caption { get; set; }
        [DataMember()]
        public FormLayoutButtonType Type { get; set; }
    }
}
