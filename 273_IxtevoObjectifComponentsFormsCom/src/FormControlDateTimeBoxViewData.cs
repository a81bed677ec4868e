/*
 * View data for a date-time box control, extending the labeled control data with a current value,
 * default, lower and upper bounds, a box type, mandatory and read-only flags and a validation
 * error text.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlDateTimeBoxViewData : FormControlLabeledViewData {
        [DataMember()]
        public bool ShowCheckBox { get; set; }
        [DataMember()]
        public bool IsMandatory { get; set; }
        [DataMember()]
        public Nullable<DateTime> DefaultValue { get; set; }
        /// <summary>
        /// MinValue and MaxValue are both optional, and nothing in this class checks that MinValue
        /// is not after MaxValue or that Value or DefaultValue lies between them.
        /// </summary>
        [DataMember()]
        public Nullable<DateTime> MaxValue { get; set; }
        [DataMember()]
        public Nullable<DateTime> MinValue { get; set; }
        [DataMember()]
        public string ValidationError { get; set; }
        [DataMember()]
        public FormControlDateTimeBoxType Type { get; set; }
        [DataMember()]
        public Nullable<DateTime> Value { get; set; }
        [DataMember()]
        public bool IsReadOnly { get; set; }
    }
}
