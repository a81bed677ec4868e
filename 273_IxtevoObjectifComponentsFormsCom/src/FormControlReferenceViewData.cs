/*
 * Reference control data on the labeled base: two object-typed payloads, two button visibility
 * flags, a navigation kind and mandatory and validation-error fields.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormControlReferenceViewData : FormControlLabeledViewData {
        [DataMember()]
        public bool IsSelectButtonVisible { get; set; }
        /// <summary>
        /// Property and QueryInstanceSelection are typed object, so every runtime type stored in
        /// them must be known to the data contract serializer or serialization fails.
        /// </summary>
        [DataMember()]
        public object Property { get; set; }
        [DataMember()]
        public object QueryInstanceSelection { get; set; }
        [DataMember()]
        public bool IsNavigationButtonVisible { get; set; }
        [DataMember()]
        public FormControlReferenceNavigationKind NavigationKind { get; set; }
        [DataMember()]
        public bool IsMandatory { get; set; }
        [DataMember()]
        public string ValidationError { get; set; }
    }
}
