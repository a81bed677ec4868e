/*
 * Two-factor state for display. Compared with the configuration view data, it adds ProvisionUrl
 * and lacks the obligatory flag.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class TwoFactorAuthenticationViewData : ViewData
    {
        [DataMember]
        public bool UseTwoFactorAuthentication { get; set; }

        [DataMember]
        public bool IsTwoFactorAuthenticationConfigured { get; set; }

        [DataMember]
        public byte[] TwoFactorAuthenticationSecret { get; set; }

        [DataMember]
        public string ProvisionUrl { get; set; }

        [DataMember]
        public byte[] TemporaryTwoFactorAuthenticationSecret { get; set; }

        /// <summary>
        /// Nullable expiry of the temporary secret, sent alongside its bytes.
        /// </summary>
        [DataMember]
        public DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime { get; set; }
    }
}
