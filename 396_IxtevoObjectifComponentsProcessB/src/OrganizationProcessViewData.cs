/*
 * Serializable view data that carries a package collection and an entity identifier to preload,
 * both exposed as DataContract members.
 */
#region

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProcessBrowserComponent/ProcessBrowserViewDatas")]
    public class OrganizationProcessViewData : ViewData
    {
        /// <summary>
        /// Typed as LazyViewDataCollection, whereas ProcessViewData declares its Packages as a
        /// plain ViewDataCollection.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ViewData> Packages { get; set; }

        [DataMember]
        public EntityId EntityIdToPreload { get; set; }
    }
}
