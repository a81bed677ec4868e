/*
 * Wraps the user list and two mode flags into one serializable payload.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class UsersViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserViewData> Users
        {
            get;
            set;
        }

        [DataMember]
        public bool IsAdministrativeMode
        {
            get;
            set;
        }

        /// <summary>
        /// A flag carried for the receiver; nothing in these types changes behavior based on it.
        /// </summary>
        [DataMember]
        public bool IsDemoMode
        {
            get;
            set;
        }
    }
}
