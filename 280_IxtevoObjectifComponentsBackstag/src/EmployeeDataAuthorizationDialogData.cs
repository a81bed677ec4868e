/*
 * Serializable dialog payload with two employee-data permission flags and the EntityId of the user
 * they are granted for.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class EmployeeDataAuthorizationDialogData : ViewData
    {
        [DataMember]
        public bool CanAccessEmployeePresence { get; set; }

        /// <summary>
        /// Only the grantee is carried here. The row type EmployeeDataAuthorizationViewData also
        /// holds the granting user's id and the grantee's name.
        /// </summary>
        [DataMember]
        public EntityId AuthorizedForDatabaseUserId { get; set; }

        [DataMember]
        public bool CanEditEmployeeCalendar { get; set; }
    }
}
