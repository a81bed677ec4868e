namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AnonymousProxySoapClient : System.ServiceModel.ClientBase<AnonymousProxySoap>, AnonymousProxySoap {
        public AnonymousProxySoapClient() {
        }
        
        public AnonymousProxySoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AnonymousProxySoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AnonymousProxySoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AnonymousProxySoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.SaveQuittanceForUpdateResponse1 LicenseActivationServiceReference.AnonymousProxySoap.SaveQuittanceForUpdate(LicenseActivationServiceReference.SaveQuittanceForUpdateRequest1 request) {
            return base.Channel.SaveQuittanceForUpdate(request);
        }
        
        public LicenseActivationServiceReference.SaveQuittanceForUpdateResponse SaveQuittanceForUpdate(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.SaveQuittanceForUpdateRequest request) {
            LicenseActivationServiceReference.SaveQuittanceForUpdateRequest1 inValue = new LicenseActivationServiceReference.SaveQuittanceForUpdateRequest1();
            inValue.Body = new LicenseActivationServiceReference.SaveQuittanceForUpdateRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.SaveQuittanceForUpdateResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).SaveQuittanceForUpdate(inValue);
            return retVal.Body.SaveQuittanceForUpdateResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.DeactivateLicenseContainerResponse1 LicenseActivationServiceReference.AnonymousProxySoap.DeactivateLicenseContainer(LicenseActivationServiceReference.DeactivateLicenseContainerRequest1 request) {
            return base.Channel.DeactivateLicenseContainer(request);
        }
        
        public LicenseActivationServiceReference.DeactivateLicenseContainerResponse DeactivateLicenseContainer(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.DeactivateLicenseContainerRequest request) {
            LicenseActivationServiceReference.DeactivateLicenseContainerRequest1 inValue = new LicenseActivationServiceReference.DeactivateLicenseContainerRequest1();
            inValue.Body = new LicenseActivationServiceReference.DeactivateLicenseContainerRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.DeactivateLicenseContainerResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).DeactivateLicenseContainer(inValue);
            return retVal.Body.DeactivateLicenseContainerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.PrepareCmContainerForDeactivationResponse1 LicenseActivationServiceReference.AnonymousProxySoap.PrepareCmContainerForDeactivation(LicenseActivationServiceReference.PrepareCmContainerForDeactivationRequest1 request) {
            return base.Channel.PrepareCmContainerForDeactivation(request);
        }
        
        public LicenseActivationServiceReference.PrepareCmContainerForDeactivationResponse PrepareCmContainerForDeactivation(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.PrepareCmContainerForDeactivationRequest request) {
            LicenseActivationServiceReference.PrepareCmContainerForDeactivationRequest1 inValue = new LicenseActivationServiceReference.PrepareCmContainerForDeactivationRequest1();
            inValue.Body = new LicenseActivationServiceReference.PrepareCmContainerForDeactivationRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.PrepareCmContainerForDeactivationResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).PrepareCmContainerForDeactivation(inValue);
            return retVal.Body.PrepareCmContainerForDeactivationResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.GetCmContainerIdByActivationKeyResponse1 LicenseActivationServiceReference.AnonymousProxySoap.GetCmContainerIdByActivationKey(LicenseActivationServiceReference.GetCmContainerIdByActivationKeyRequest1 request) {
            return base.Channel.GetCmContainerIdByActivationKey(request);
        }
        
        public LicenseActivationServiceReference.GetCmContainerIdByActivationKeyResponse GetCmContainerIdByActivationKey(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.GetCmContainerIdByActivationKeyRequest request) {
            LicenseActivationServiceReference.GetCmContainerIdByActivationKeyRequest1 inValue = new LicenseActivationServiceReference.GetCmContainerIdByActivationKeyRequest1();
            inValue.Body = new LicenseActivationServiceReference.GetCmContainerIdByActivationKeyRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.GetCmContainerIdByActivationKeyResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).GetCmContainerIdByActivationKey(inValue);
            return retVal.Body.GetCmContainerIdByActivationKeyResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.UpdateLicenseContainerResponse1 LicenseActivationServiceReference.AnonymousProxySoap.UpdateLicenseContainer(LicenseActivationServiceReference.UpdateLicenseContainerRequest1 request) {
            return base.Channel.UpdateLicenseContainer(request);
        }
        
        public LicenseActivationServiceReference.UpdateLicenseContainerResponse UpdateLicenseContainer(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.UpdateLicenseContainerRequest request) {
            LicenseActivationServiceReference.UpdateLicenseContainerRequest1 inValue = new LicenseActivationServiceReference.UpdateLicenseContainerRequest1();
            inValue.Body = new LicenseActivationServiceReference.UpdateLicenseContainerRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.UpdateLicenseContainerResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).UpdateLicenseContainer(inValue);
            return retVal.Body.UpdateLicenseContainerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.GetEmptyLicenseContainerResponse1 LicenseActivationServiceReference.AnonymousProxySoap.GetEmptyLicenseContainer(LicenseActivationServiceReference.GetEmptyLicenseContainerRequest1 request) {
            return base.Channel.GetEmptyLicenseContainer(request);
        }
        
        public LicenseActivationServiceReference.GetEmptyLicenseContainerResponse GetEmptyLicenseContainer(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.GetEmptyLicenseContainerRequest request) {
            LicenseActivationServiceReference.GetEmptyLicenseContainerRequest1 inValue = new LicenseActivationServiceReference.GetEmptyLicenseContainerRequest1();
            inValue.Body = new LicenseActivationServiceReference.GetEmptyLicenseContainerRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.GetEmptyLicenseContainerResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).GetEmptyLicenseContainer(inValue);
            return retVal.Body.GetEmptyLicenseContainerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LicenseActivationServiceReference.ActivateLicenseContainerResponse1 LicenseActivationServiceReference.AnonymousProxySoap.ActivateLicenseContainer(LicenseActivationServiceReference.ActivateLicenseContainerRequest1 request) {
            return base.Channel.ActivateLicenseContainer(request);
        }
        
        public LicenseActivationServiceReference.ActivateLicenseContainerResponse ActivateLicenseContainer(Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference.ActivateLicenseContainerRequest request) {
            LicenseActivationServiceReference.ActivateLicenseContainerRequest1 inValue = new LicenseActivationServiceReference.ActivateLicenseContainerRequest1();
            inValue.Body = new LicenseActivationServiceReference.ActivateLicenseContainerRequest1Body();
            inValue.Body.request = request;
            LicenseActivationServiceReference.ActivateLicenseContainerResponse1 retVal = ((LicenseActivationServiceReference.AnonymousProxySoap)(this)).ActivateLicenseContainer(inValue);
            return retVal.Body.ActivateLicenseContainerResult;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://ixteVo.de/LicensingServices", ConfigurationName="LicenseActivationServiceReference.AnonymousProxySoap")]
    public interface AnonymousProxySoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/SaveQuittanceForUpdate", ReplyAction="*")]
        LicenseActivationServiceReference.SaveQuittanceForUpdateResponse1 SaveQuittanceForUpdate(LicenseActivationServiceReference.SaveQuittanceForUpdateRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/DeactivateLicenseContainer", ReplyAction="*")]
        LicenseActivationServiceReference.DeactivateLicenseContainerResponse1 DeactivateLicenseContainer(LicenseActivationServiceReference.DeactivateLicenseContainerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/PrepareCmContainerForDeactivation", ReplyAction="*")]
        LicenseActivationServiceReference.PrepareCmContainerForDeactivationResponse1 PrepareCmContainerForDeactivation(LicenseActivationServiceReference.PrepareCmContainerForDeactivationRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/GetCmContainerIdByActivationKey", ReplyAction="*")]
        LicenseActivationServiceReference.GetCmContainerIdByActivationKeyResponse1 GetCmContainerIdByActivationKey(LicenseActivationServiceReference.GetCmContainerIdByActivationKeyRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/UpdateLicenseContainer", ReplyAction="*")]
        LicenseActivationServiceReference.UpdateLicenseContainerResponse1 UpdateLicenseContainer(LicenseActivationServiceReference.UpdateLicenseContainerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/GetEmptyLicenseContainer", ReplyAction="*")]
        LicenseActivationServiceReference.GetEmptyLicenseContainerResponse1 GetEmptyLicenseContainer(LicenseActivationServiceReference.GetEmptyLicenseContainerRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://ixteVo.de/LicensingServices/ActivateLicenseContainer", ReplyAction="*")]
        LicenseActivationServiceReference.ActivateLicenseContainerResponse1 ActivateLicenseContainer(LicenseActivationServiceReference.ActivateLicenseContainerRequest1 request);
    }
}
