/*
 * Serializable view data holding one placeholder value and a flag that marks it as the default.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternDialogPlaceholderValueViewData : ViewData {

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }


}
}
