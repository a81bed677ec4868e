/*
 * Resource pool dialog payload and its user rows. The dialog carries the pool name, the parent
 * organization's id and currency unit, HourlyRates typed as ViewData, and a collection of user
 * rows. Each row gives one user's relative availability, stereotype, administrator flag and two
 * ids.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ParentOrganizationCurrencyUnit { get; set; }

        [DataMember]
        public EntityId ParentOrganizationId { get; set; }

        [DataMember]
        public ViewDataCollection<ResourcePoolDialogResourcePoolUserViewData> ResourcePoolUsers { get; set; }

        /// <summary>
        /// The same ViewData-typed collection shape as ProjectDialogData.HourlyRates.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> HourlyRates { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ResourcePoolDialogResourcePoolUserViewData : ViewData
    {
        /// <summary>
        /// A plain long with no range enforced here.
        /// </summary>
        [DataMember]
        public long RelativeAvailability { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string UserFullName { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }

        [DataMember]
        public bool UserIsAdministrator { get; set; }

        /// <summary>
        /// Kept apart from UserId. UserViewData in SelectUsersDialogData also carries a
        /// DatabaseUserId, but has no UserId.
        /// </summary>
        [DataMember]
        public EntityId DatabaseUserId { get; set; }
    }
}
