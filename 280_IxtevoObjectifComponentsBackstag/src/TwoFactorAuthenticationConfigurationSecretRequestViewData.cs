/*
 * Two-factor secret setup data: the secret bytes, its provisioning URL, two state flags and an
 * activation code text.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class TwoFactorAuthenticationConfigurationSecretRequestViewData : ViewData
    {
        [DataMember]
        public byte[] Secret { get; set; }

        [DataMember]
        public string SecretProvisionalUrl { get; set; }

        /// <summary>
        /// The two flags are independent booleans, so a secret can be reported as configured,
        /// temporary, both or neither.
        /// </summary>
        [DataMember]
        public bool IsSecretConfigured { get; set; }

        [DataMember]
        public bool IsSecretTemporary { get; set; }

        [DataMember]
        public string ActivationCode { get; set; }
    }
}
