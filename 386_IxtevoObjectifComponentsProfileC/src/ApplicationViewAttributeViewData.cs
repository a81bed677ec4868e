/*
 * Serializable view data for one attribute of a view type: its name, its type given as a string,
 * and a Guid that profile-side attribute data also carries as AttributeUuid.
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
    public class ApplicationViewAttributeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public Guid AttributeUuid { get; set; }
    }
}
