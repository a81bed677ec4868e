/*
 * Pairs two entity ids, FormEntityId and ContextStereoTypeId, in one data contract with no other
 * fields or logic.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class QueryFormDialogInfoData : ViewData {
        [DataMember()]
        public EntityId FormEntityId { get; set; }
        [DataMember()]
        public EntityId ContextStereoTypeId { get; set; }
    }
}
