/*
 * Settings nested in ProjectDialogData.IcsFileSettingsView. They hold two append flags, a product
 * given by EntityId and name, and the names of the requirement properties used as start and end
 * dates.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class IcsFileSettingsViewData : ViewData
    {
        [DataMember]
        public bool AppendAttachments { get; set; }

        [DataMember]
        public bool AppendAttendees { get; set; }

        /// <summary>
        /// Choices offered for the two date-property strings below. Nothing here checks that
        /// RequirementStartDateProperty or RequirementEndDateProperty appears in this list.
        /// </summary>
        [DataMember]
        public List<string> AvailableRequirementDateProperties { get; set; }

        [DataMember]
        public EntityId IcsDirectoryProductId { get; set; }

        [DataMember]
        public string IcsDirectoryProductName { get; set; }

        [DataMember]
        public string RequirementEndDateProperty { get; set; }

        [DataMember]
        public string RequirementStartDateProperty { get; set; }
    }
}
