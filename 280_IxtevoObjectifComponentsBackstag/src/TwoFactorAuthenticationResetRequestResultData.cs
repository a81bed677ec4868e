/*
 * Carries only the outcome status of a two-factor reset request.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class TwoFactorAuthenticationResetRequestResultData : ViewData
    {
        [DataMember]
        public TwoFactorAuthenticationResetRequestStatus Status { get; set; }
    }
}
