/*
 * Serializable view data for a dialog that carries a collection of assignable functional scope
 * entries, each held as a child view of this object.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableFunctionalScopesDialogData: ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssignableFunctionalScopeViewData> FunctionalScopes { get; set; }
    }
}
