using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// A value stream links back to its project, which lists its value streams lazily.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ValueStreamViewData : ViewData
    {
        [DataMember]
        public OrganizationBrowserProjectViewData ValueStreamProject { get; set; }
    }
}
