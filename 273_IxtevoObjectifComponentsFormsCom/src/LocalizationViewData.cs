/*
 * One localized value: a culture string, an object-typed value and a flag marking it as an enum
 * value; the object's runtime type must be known to the serializer.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class LocalizationViewData : ViewData {
        [DataMember()]
        public string Culture { get; set; }
        [DataMember()]
        public object Value { get; set; }
        [DataMember()]
        public bool IsEnumValue { get; set; }
    }
}
