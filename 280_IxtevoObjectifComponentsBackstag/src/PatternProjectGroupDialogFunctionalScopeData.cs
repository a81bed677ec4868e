/*
 * Name and entity id of one functional scope as listed in the pattern project group dialog; a flat
 * record without child views.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class PatternProjectGroupDialogFunctionalScopeData: ViewData
    {
        [DataMember]
        public string FunctionalScopeName { get; set; }
        [DataMember]
        public EntityId FunctionalScopeId { get; set; }
    }
}
