/*
 * Source value data for one property: a key, a source type and mandatory and validation-error
 * fields.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class PropertySourceValueViewData : ViewData {
        [DataMember()]
        public string PropertyKey { get; set; }
        [DataMember()]
        public bool IsMandatory { get; set; }
        /// <summary>
        /// Plain string, null until set; no check here ties it to IsMandatory.
        /// </summary>
        [DataMember()]
        public string ValidationError { get; set; }
        [DataMember()]
        public PropertySourceType Type { get; set; }
    }
}
