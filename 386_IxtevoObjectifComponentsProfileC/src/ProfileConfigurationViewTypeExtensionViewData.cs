/*
 * Serializable profile-side entry for a view type extension that holds only the ExtensionUuid,
 * which the application-side extension data also carries.
 */
#region

using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas
{
    [DataContract(
        Namespace = "http://Ixtevo.de/Objectif/Components/ProfileConfigurationComponent/ProfileConfigurationViewDatas")
    ]
    public class ProfileConfigurationViewTypeExtensionViewData : ViewData
    {
        [DataMember]
        public Guid ExtensionUuid { get; set; }
    }
}
