/*
 * Result of a two-factor authentication attempt: a status value and an error message text.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class TwoFactorAuthenticationAuthenticationResultData : ViewData
    {
        [DataMember]
        public TwoFactorAuthenticationAuthenticationStatus Status { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
