/*
 * Serializable view data that carries a package collection and an entity identifier to preload,
 * under the same contract namespace as OrganizationProcessViewData.
 */
#region

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessBrowserComponent/ProcessBrowserViewDatas")]
    public class ProcessViewData : ViewData
    {
        /// <summary>
        /// A plain ViewDataCollection, unlike the LazyViewDataCollection that
        /// OrganizationProcessViewData uses for its Packages.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> Packages { get; set; }

        [DataMember]
        public EntityId EntityIdToPreload { get; set; }
    }
}
