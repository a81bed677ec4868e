/*
 * Data contract holding a single full-name string for a database user; FullName stays null until
 * it is set.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DatabaseUserViewData : ViewData
    {
        [DataMember]
        public string FullName { get; set; }
    }
}
