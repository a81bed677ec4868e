/*
 * Carries the license management view as one serializable object. It holds the users with a named
 * user license, an administrative-mode flag, and available, allocated and currently used counts
 * for floating and named user licenses. It also holds the first license expiration and three
 * optional allowed allocation limits.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class LicenseManagementViewData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DatabaseUserViewData> DatabaseUsersWithNamedUserLicense { get; set; }

        [DataMember]
        public bool IsAdministrativeMode { get; set; }

        [DataMember]
        public long AvailableFloatingLicenses { get; set; }

        [DataMember]
        public long AvailableNamedUserLicenses { get; set; }

        [DataMember]
        public long AllocatedFloatingLicenses { get; set; }

        [DataMember]
        public long AllocatedNamedUserLicenses { get; set; }

        [DataMember]
        public DateTime? FirstLicenseExpirationTime { get; set; }

        [DataMember]
        public long CurrentlyUsedFloatingLicenses { get; set; }

        [DataMember]
        public long CurrentlyUsedNamedUserLicenses { get; set; }

        /// <summary>
        /// These three limits are nullable while the counts above are not, so a reader must handle
        /// a missing limit before comparing it with a count.
        /// </summary>
        [DataMember]
        public long? AllowedNumberOfAllocatedTotalClientLicenses { get; set; }

        [DataMember]
        public long? AllowedNumberOfAllocatedFloatingClientLicenses { get; set; }

        [DataMember]
        public long? AllowedNumberOfAllocatedNamedUserClientLicenses { get; set; }
        #endregion Properties
    }
}
