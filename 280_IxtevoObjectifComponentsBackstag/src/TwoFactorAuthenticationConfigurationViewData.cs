/*
 * Two-factor settings of a user: whether two-factor is used, configured or obligatory, plus the
 * permanent and temporary secrets.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class TwoFactorAuthenticationConfigurationViewData : ViewData
    {
        [DataMember]
        public bool UseTwoFactorAuthentication { get; set; }

        [DataMember]
        public bool IsTwoFactorAuthenticationConfigured { get; set; }

        [DataMember]
        public byte[] TwoFactorAuthenticationSecret { get; set; }

        [DataMember]
        public byte[] TemporaryTwoFactorAuthenticationSecret { get; set; }

        /// <summary>
        /// Expiry of the temporary secret. It is nullable, so it can be absent.
        /// </summary>
        [DataMember]
        public DateTime? TemporaryTwoFactorAuthenticationSecretExpirationDateTime { get; set; }

        [DataMember]
        public bool IsTwoFactorAuthenticationObligatory { get; set; }
    }
}
