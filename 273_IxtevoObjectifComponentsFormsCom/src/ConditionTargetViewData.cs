/*
 * Groups a named target with its object-typed default value and the list of ConditionViewData
 * entries that belong to it.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class ConditionTargetViewData : ViewData {
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<ConditionViewData> Conditions { get; set; }
        [DataMember()]
        public string Name { get; set; }
        /// <summary>
        /// Object-typed, so the serializer must know the runtime type of whatever is stored.
        /// </summary>
        [DataMember()]
        public object DefaultValue { get; set; }
    }
}
