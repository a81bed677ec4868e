/*
 * Declares serializable view-data classes for a welcome dialog, trial registration, customer
 * registration and registration selection, each deriving from ViewData. Their DataContract and
 * DataMember attributes let the data contract serializer carry the public properties. All four
 * share one contract namespace, so changing it changes the serialized identity of every type here.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class WelcomeDialogViewData : ViewData
    {
        [DataMember]
        public bool OpenOnStartup { get; set; }

        /// <summary>
        /// Kept as a plain string, so nothing in this class checks that it holds a well-formed URI.
        /// </summary>
        [DataMember]
        public string StartupMediaUri { get; set; }

        [DataMember]
        public string ApplicationName { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class TrialRegistrationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// A bool defaults to false, so an unset value reads as not accepted.
        /// </summary>
        [DataMember]
        public bool AcceptTermsAndConditions { get; set; }

        [DataMember]
        public bool SubscribeToNewsletter { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class CustomerRegistrationViewData : ViewData
    {
        [DataMember]
        public string Salutation { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string CompanyName { get; set; }

        [DataMember]
        public string CompanyPosition { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public bool SubscribeToNewsletter { get; set; }

        [DataMember]
        public bool AcceptTermsAndConditions { get; set; }
    }

    /// <summary>
    /// Declares no members of its own, so it serializes only what it inherits from ViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class RegistrationSelectionViewData : ViewData { }
}
