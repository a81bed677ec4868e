using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas
{
    /// <summary>
    /// The DataContract namespace is part of the wire contract; changing it on one side only breaks
    /// exchange of these dialogs between client and server.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class WelcomeDialogViewData : ViewData { }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class TrialRegistrationViewData : ViewData { }

    /// <summary>
    /// No members are marked DataMember, so only base-type data is serialized.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class CustomerRegistrationViewData : ViewData { }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClientComponent/ProductlineClientViewDatas")]
    public class RegistrationSelectionViewData : ViewData { }
}
