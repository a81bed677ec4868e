/*
 * One resource request row in the project dialog. It holds a resource pool by id and name, an
 * optional date range, working-time figures, a probability and a creation date.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectDialogResourceRequestViewData : ViewData
    {
        [DataMember]
        public long ConfirmedWorkingTime { get; set; }

        /// <summary>
        /// A string rather than a DateTime, so its format is whatever the sender writes, and it is
        /// not parsed here.
        /// </summary>
        [DataMember]
        public string CreationDate { get; set; }

        [DataMember]
        public DateTime? DateFrom { get; set; }

        [DataMember]
        public DateTime? DateTo { get; set; }

        /// <summary>
        /// A plain long with no range enforced here.
        /// </summary>
        [DataMember]
        public long Probability { get; set; }

        [DataMember]
        public EntityId ResourcePoolId { get; set; }

        [DataMember]
        public string ResourcePoolName { get; set; }

        [DataMember]
        public long WorkTime { get; set; }
    }
}
