/*
 * Serializable view data for one view type of an application component. Besides a name, a type
 * string, a profile-relevance flag and a Guid, it holds five collections: attributes, command
 * types, extension command types, extending view types and child compositions, each typed with the
 * matching application-side class.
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
    public class ApplicationViewTypeViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ApplicationViewAttributeViewData> ViewAttributes { get; set; }

        [DataMember]
        public ViewDataCollection<ApplicationCommandTypeViewData> CommandTypes { get; set; }

        [DataMember]
        public ViewDataCollection<ApplicationExtensionCommandTypeViewData> ExtensionCommandTypes { get; set; }

        [DataMember]
        public ViewDataCollection<ApplicationViewTypeExtensionViewData> ExtendingViewTypes { get; set; }

        [DataMember]
        public ViewDataCollection<ApplicationViewTypeCompositionViewData> ChildViewTypeCompositions { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Type { get; set; }
        /// <summary>
        /// A plain bool, so it reads false when a sender leaves it out.
        /// </summary>
        [DataMember]
        public bool IsProfileRelevant { get; set; }
        /// <summary>
        /// Profile view type data carries a Guid of this same name as its only member.
        /// </summary>
        [DataMember]
        public Guid ViewUuid { get; set; }
    }
}
