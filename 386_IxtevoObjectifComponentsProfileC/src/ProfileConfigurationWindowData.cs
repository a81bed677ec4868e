/*
 * Serializable top-level data for a profile configuration window. It carries both sides in one
 * object. One side is the profile's stereotypes and components, which mostly hold identifiers. The
 * other is the application's components and stereotype tree, which hold names and structure. The
 * profile's name, built-in and private flags and tab settings are also included.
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
    public class ProfileConfigurationWindowData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ProfileConfigurationStereoTypeViewData> ProfileStereoTypes { get; set; }

        [DataMember]
        public ViewDataCollection<ProfileConfigurationComponentViewData> ProfileComponents { get; set; }

        /// <summary>
        /// The application-side catalog, sent next to the profile's own component entries.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ApplicationComponentViewData> ApplicationComponents { get; set; }

        [DataMember]
        public ApplicationStereotypesViewData ApplicationStereotypesView { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool IsBuildIn { get; set; }
        [DataMember]
        public bool IsPrivate { get; set; }
        /// <summary>
        /// Kept as an opaque string, and nothing in these classes parses it.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
