/*
 * One row of a database user list, with the login, full name, e-mail, organization user path and
 * flags for disabled, administrator, current user, login permission and named-user licence. It
 * holds fewer fields than DatabaseUserDialogData, with no password, photo, phone numbers or
 * password rules.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DatabaseUserViewData : ViewData
    {
        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public bool IsDisabled { get; set; }

        [DataMember]
        public bool IsAdministrator { get; set; }

        [DataMember]
        public bool IsCurrentUser { get; set; }

        [DataMember]
        public bool CanLogin { get; set; }

        [DataMember]
        public string OrganizationUserPath { get; set; }

        [DataMember]
        public bool IsNamedUserLicenseAssigned { get; set; }
        
        [DataMember]
        public string EMail { get; set; }
    }
}
