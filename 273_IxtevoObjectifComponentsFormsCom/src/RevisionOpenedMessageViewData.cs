/*
 * Two plain strings, Title and Message, sent as one data contract with no logic or validation.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class RevisionOpenedMessageViewData : ViewData {
        [DataMember()]
        public string Title { get; set; }
        [DataMember()]
        public string Message { get; set; }
    }
}
