/*
 * One employee-data authorization row: who grants access, who receives it, and the two permission
 * flags.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeeDataAuthorizationViewData : ViewData
    {
        [DataMember]
        public bool CanAccessEmployeePresence { get; set; }

        /// <summary>
        /// The granting user. AuthorizedForDatabaseUserId below is the user receiving the rights.
        /// </summary>
        [DataMember]
        public EntityId AuthorizedDatabaseUserId { get; set; }

        [DataMember]
        public EntityId AuthorizedForDatabaseUserId { get; set; }

        /// <summary>
        /// The grantee's display name, carried as text beside the id.
        /// </summary>
        [DataMember]
        public string AuthorizedForDatabaseUserFullName { get; set; }

        [DataMember]
        public bool CanEditEmployeeCalendar { get; set; }
    }
}
