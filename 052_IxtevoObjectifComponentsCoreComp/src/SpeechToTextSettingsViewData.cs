/*
 * Holds the speech-to-text settings: provider, service region, subscription key, default language,
 * and whether the feature is activated.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SpeechToTextSettingsViewData : ViewData
    {
        [DataMember]
        public string ServiceRegion { get; set; }

        /// <summary>
        /// The subscription key is a plain string data member, so it is serialized with the rest of
        /// the contract.
        /// </summary>
        [DataMember]
        public string SubscriptionKey { get; set; }

        [DataMember]
        public string ServiceProvider { get; set; }

        [DataMember]
        public string DefaultLanguage { get; set; }

        [DataMember]
        public bool IsFeatureActivated { get; set; }
    }
}
