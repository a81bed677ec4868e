/*
 * Serializable view data for an extension of a view type. It names the extension point and the
 * extending view type as strings and identifies the extension by an ExtensionUuid Guid.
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
    public class ApplicationViewTypeExtensionViewData : ViewData
    {
        [DataMember]
        public string ExtensionPointName { get; set; }
        [DataMember]
        public string ExtendingViewTypeName { get; set; }
        [DataMember]
        public Guid ExtensionUuid { get; set; }
    }
}
