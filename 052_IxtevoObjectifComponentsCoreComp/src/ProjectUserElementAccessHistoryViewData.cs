using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.Services.DataContracts;
using Ixtevo.RiaFramework.AccessScopes;
using Ixtevo.RiaFramework.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Wraps one access history as a single child view for a project user.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectUserElementAccessHistoryViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ElementAccessHistoryViewData ElementAccessHistory { get; set; }
    }
}
