/*
 * Serializable profile-side entry for a stereotype that holds only an EntityId, and the window
 * data lists these in its profile stereotypes collection.
 */
#region

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas
{
    [DataContract(
        Namespace = "http://Ixtevo.de/Objectif/Components/ProfileConfigurationComponent/ProfileConfigurationViewDatas")
    ]
    public class ProfileConfigurationStereoTypeViewData : ViewData
    {
        [DataMember]
        public EntityId StereoTypeId { get; set; }
    }
}
