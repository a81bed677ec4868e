/*
 * Wraps the assignable user entries into a single serializable dialog payload.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AssignableUsersDialogData : ViewData
    {
        /// <summary>
        /// There is no initializer, so the collection is whatever the producer assigns before
        /// serialization.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AssignableUserViewData> AssignableUsers
        {
            get;
            set;
        }
    }
}
