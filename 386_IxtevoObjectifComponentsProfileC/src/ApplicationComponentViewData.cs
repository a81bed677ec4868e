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
    public class ApplicationComponentViewData : ViewData
    {
        /// <summary>
        /// Stays null unless the sender fills it, because the auto-property has no initializer, so
        /// readers must expect null.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ApplicationViewTypeViewData> ViewTypes { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsCoreComponent { get; set; }
        [DataMember]
        public Guid ComponentUuid { get; set; }
    }
}
