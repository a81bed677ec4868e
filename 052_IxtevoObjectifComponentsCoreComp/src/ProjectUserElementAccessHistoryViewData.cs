/*
 * Wraps one ElementAccessHistoryViewData as a child view, so a project user's access history
 * arrives nested one level above its entries.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectUserElementAccessHistoryViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ElementAccessHistoryViewData ElementAccessHistory { get; set; }
    }
}
