/*
 * Serializable profile-side entry for a view type composition that holds only the CompositionUuid,
 * which the application-side composition data also carries.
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
    public class ProfileConfigurationViewTypeCompositionViewData : ViewData
    {
        [DataMember]
        public Guid CompositionUuid { get; set; }
    }
}
