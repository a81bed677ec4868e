/*
 * Link control data on the labeled base: a link type, the link text held in Value, and read-only,
 * mandatory and validation-error fields.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlLinkViewData : FormControlLabeledViewData {
        [DataMember()]
        public LinkType Type { get; set; }
        /// <summary>
        /// Held as a plain string; no format check against Type is made here.
        /// </summary>
        [DataMember()]
        public string Value { get; set; }
        [DataMember()]
        public bool IsReadOnly { get; set; }
        [DataMember()]
        public bool IsMandatory { get; set; }
        [DataMember()]
        public string ValidationError { get; set; }
    }
}
