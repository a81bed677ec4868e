/*
 * Reports whether the current element is observed and lists its state notifications, each carrying
 * an icon, a name and its own observed flag.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CurrentElementNotificationViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public bool IsElementObserved { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StateNotificationViewData> StateNotifications { get; set; }
    }
}
