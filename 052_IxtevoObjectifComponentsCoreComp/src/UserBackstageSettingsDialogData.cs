using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.Services.DataContracts;
using Ixtevo.RiaFramework.AccessScopes;
using Ixtevo.RiaFramework.Filters;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Dialog content holding one set of start page settings as a child view.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class UserBackstageSettingsDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public BackstageContentSettingsViewData BackstageContentSettings { get; set; }
    }
}
