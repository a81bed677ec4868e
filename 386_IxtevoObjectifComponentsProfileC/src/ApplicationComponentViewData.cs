#region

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
        /// View types of this application component, each of which carries its own attributes,
        /// commands, extensions and compositions.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ApplicationViewTypeViewData> ViewTypes { get; set; }
    }
}
