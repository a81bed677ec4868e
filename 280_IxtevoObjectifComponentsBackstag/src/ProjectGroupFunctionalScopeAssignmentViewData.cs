/*
 * Records one functional scope for a project group by its name and entity id; it has the same two
 * fields as the pattern dialog record.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectGroupFunctionalScopeAssignmentViewData: ViewData
    {
        [DataMember]
        public string FunctionalScopeName { get; set; }
        [DataMember]
        public EntityId FunctionalScopeId { get; set; }
    }
}
