/*
 * User selection dialog payload: a name and a list of UserViewData rows. Each row gives a user's
 * name, database login and id, and parent organization id and name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class SelectUsersDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public ViewDataCollection<UserViewData> Users { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class UserViewData : ViewData
    {
        /// <summary>
        /// The login is a string, while DatabaseUserId is an EntityId.
        /// ResourcePoolDialogResourcePoolUserViewData carries the same DatabaseUserId but no login.
        /// </summary>
        [DataMember]
        public string DatabaseUserLogin { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ParentOrganizationId { get; set; }

        [DataMember]
        public string ParentOrganizationName { get; set; }

        [DataMember]
        public EntityId DatabaseUserId { get; set; }
    }
}
