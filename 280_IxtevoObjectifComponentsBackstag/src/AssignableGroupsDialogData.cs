/*
 * Wraps the assignable group entries into a single serializable dialog payload.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableGroupsDialogData : ViewData
    {
        /// <summary>
        /// There is no initializer, so the collection exists only once whoever builds this object
        /// assigns it.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssignableGroupViewData> AssignableGroups
        {
            get;
            set;
        }
    }
}
