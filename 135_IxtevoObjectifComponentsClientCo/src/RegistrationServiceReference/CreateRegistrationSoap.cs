/*
 * Declares the WCF service contract for the registration service, with one request/response
 * operation for trials and one for product registrations.
 */
namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.RegistrationServiceReference {
    /// <summary>
    /// ConfigurationName is the contract name that an endpoint in the application config must use
    /// for a client to find it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://ixtevo.de/ProductlineRegistrationService", ConfigurationName="RegistrationServiceReference.CreateRegistrationSoap")]
    public interface CreateRegistrationSoap {
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/ProductlineRegistrationService/RegisterTrial", ReplyAction="*")]
        RegisterTrialResponse RegisterTrial(RegisterTrialRequest request);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://ixtevo.de/ProductlineRegistrationService/RegisterProduct", ReplyAction="*")]
        RegisterProductResponse RegisterProduct(RegisterProductRequest request);
    }
}
