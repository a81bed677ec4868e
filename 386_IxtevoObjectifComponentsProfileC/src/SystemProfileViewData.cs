/*
 * Serializable summary of a system profile: its name, a built-in flag, and a stereotype given
 * three ways, by name, by EntityId and by hierarchy string.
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
    public class SystemProfileViewData : ViewData
    {
        [DataMember]
        public bool IsBuildIn { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        /// <summary>
        /// Same property name and type as on the application stereotype tree nodes.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
