/*
 * Serializable wrapper that sends the application's stereotypes as one collection. Each element
 * can nest sub-stereotypes, so the whole tree travels in this single member.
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
    public class ApplicationStereotypesViewData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ApplicationSystemStereoTypeViewData> StereoTypes { get; set; }
    }
}
