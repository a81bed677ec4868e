/*
 * Carries a temporary two-factor secret as raw bytes together with its provisioning URL text.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class TemporaryTwoFactorAuthenticationViewData : ViewData
    {
        [DataMember]
        public byte[] TemporaryTwoFactorAuthenticationSecret { get; set; }

        [DataMember]
        public string TemporaryProvisionUrl { get; set; }
    }
}
