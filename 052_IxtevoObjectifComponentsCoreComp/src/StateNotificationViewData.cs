/*
 * Holds one state entry of CurrentElementNotificationViewData: a name, an icon as raw bytes, and
 * whether the state is observed.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class StateNotificationViewData : RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Null unless set, and no image format is checked here.
        /// </summary>
        [DataMember] public byte[] Icon { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public bool IsStateObserved { get; set; }
    }
}
