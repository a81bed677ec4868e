/*
 * Serializable node of a stereotype tree: a name, a hierarchy string and child nodes of the same
 * type.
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
    public class ApplicationSystemStereoTypeViewData : ViewData
    {
        /// <summary>
        /// This member is recursive, so code that walks the tree must recurse into it and expect
        /// null, which is its default when unset.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ApplicationSystemStereoTypeViewData> SubStereotypes { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
