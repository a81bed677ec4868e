using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// Project node of the browser tree, sitting under an organization or under the root.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class OrganizationBrowserProjectViewData : ViewData
    {
        /// <summary>
        /// Lazy, and each value stream points back to a project, so the cycle is cut by deferred
        /// loading.
        /// </summary>
        [DataMember]
        public LazyViewDataCollection<ValueStreamViewData> ContainedValueStreams { get; set; }
    }
}
