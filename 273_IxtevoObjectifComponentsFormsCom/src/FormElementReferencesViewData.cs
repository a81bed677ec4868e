/*
 * Holds a list of FormReferenceQueryInstanceIdViewData entries, the short form of
 * FormReferenceViewData with only control name, query instance id and kind.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class FormElementReferencesViewData : ViewData {
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<FormReferenceQueryInstanceIdViewData> ChildFormReferences { get; set; }
    }
}
