/*
 * Short form of a form reference: control name, query instance id and reference kind, with
 * FormReferenceKind taken from the EntityEnums namespace.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormReferenceQueryInstanceIdViewData : ViewData {
        [DataMember()]
        public string ControlName { get; set; }
        [DataMember()]
        public EntityId QueryInstanceId { get; set; }
        [DataMember()]
        public FormReferenceKind ReferenceKind { get; set; }
    }
}
