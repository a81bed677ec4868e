/*
 * Serializable profile-side view of one component. Its five collections list view types,
 * attributes, command types, extensions and compositions, and each entry holds only a Guid. Names
 * and structure sit in the application-side classes, which have Guid properties of the same names.
 * An active flag and the component's Guid complete the class.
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
    public class ProfileConfigurationComponentViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ProfileConfigurationViewTypeViewData> ProfileViewTypes { get; set; }

        [DataMember]
        public ViewDataCollection<ProfileConfigurationViewAttributeViewData> ProfileViewAttributes { get; set; }

        [DataMember]
        public ViewDataCollection<ProfileConfigurationCommandTypeViewData> ProfileCommandTypes { get; set; }
        
        [DataMember]
        public ViewDataCollection<ProfileConfigurationViewTypeExtensionViewData> ProfileViewTypeExtensions { get; set; }

        [DataMember]
        public ViewDataCollection<ProfileConfigurationViewTypeCompositionViewData> ProfileViewTypeCompositions { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
        /// <summary>
        /// Same name and type as the Guid on the application component data.
        /// </summary>
        [DataMember]
        public Guid ComponentUuid { get; set; }
    }
}
