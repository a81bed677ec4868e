/*
 * One condition as data: the name of a bound property, an operator kind, a value to compare
 * against and a value to set.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class ConditionViewData : ViewData {
        /// <summary>
        /// Both object-typed values are serialized on their own; nothing here checks that they
        /// match the bound property's type or each other.
        /// </summary>
        [DataMember()]
        public object ValueToSet { get; set; }
        [DataMember()]
        public string BoundPropertyName { get; set; }
        [DataMember()]
        public object ValueToCompare { get; set; }
        [DataMember()]
        public ConditionOperatorKind Operator { get; set; }
    }
}
