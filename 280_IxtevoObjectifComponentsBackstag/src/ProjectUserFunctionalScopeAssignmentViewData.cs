/*
 * Assignment of a project user to a functional scope, carrying the scope's name and id together
 * with the name and id of a parent project group.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectUserFunctionalScopeAssignmentViewData: ViewData
    {
        [DataMember]
        public string ParentProjectGroupName { get; set; }
        [DataMember]
        public string FunctionalScopeName { get; set; }
        [DataMember]
        public EntityId ParentProjectGroupId { get; set; }
        [DataMember]
        public EntityId FunctionalScopeId { get; set; }
    }
}
