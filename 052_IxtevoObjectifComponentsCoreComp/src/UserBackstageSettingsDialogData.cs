/*
 * Wraps BackstageContentSettingsViewData as a child view, so the user backstage settings dialog
 * sends those settings as one nested object.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class UserBackstageSettingsDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public BackstageContentSettingsViewData BackstageContentSettings { get; set; }
    }
}
