/*
 * Links two functional scopes in the project users view, one that includes and one that is
 * included, each given by name and entity id, so a single record describes one inclusion edge.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectUsersViewIncludedFunctionalScopeViewData: ViewData
    {
        [DataMember]
        public string IncludingFunctionalScopeName { get; set; }
        [DataMember]
        public string IncludedFunctionalScopeName { get; set; }
        [DataMember]
        public EntityId IncludingFunctionalScopeId { get; set; }
        [DataMember]
        public EntityId IncludedFunctionalScopeId { get; set; }
    }
}
