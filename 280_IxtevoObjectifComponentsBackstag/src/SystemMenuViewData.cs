/*
 * System menu view data whose only member is one nested SystemSettingsMenuViewData child view,
 * serialized as a DataMember.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class SystemMenuViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public SystemSettingsMenuViewData SystemSettingsMenu { get; set; }
    }
}
