/*
 * Serializable view data for a parent-child composition between view types. The child is named by
 * its role and by its view type name as strings, and the composition is identified by a Guid.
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
    public class ApplicationViewTypeCompositionViewData : ViewData
    {
        [DataMember]
        public string ChildRoleName { get; set; }
        [DataMember]
        public string ChildViewTypeName { get; set; }
        [DataMember]
        public Guid CompositionUuid { get; set; }
    }
}
