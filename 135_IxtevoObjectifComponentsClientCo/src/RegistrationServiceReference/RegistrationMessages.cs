namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.RegistrationServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterTrialRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterTrial", Namespace="http://ixtevo.de/ProductlineRegistrationService", Order=0)]
        public RegisterTrialRequestBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ixtevo.de/ProductlineRegistrationService")]
    public class RegisterTrialRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0, EmitDefaultValue=false)]
        public string email;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1, EmitDefaultValue=false)]
        public string password;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2, EmitDefaultValue=false)]
        public string name;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3, EmitDefaultValue=false)]
        public string language;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool subscribe;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5, EmitDefaultValue=false)]
        public string companyNameManufacturer;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6, EmitDefaultValue=false)]
        public string productName;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7, EmitDefaultValue=false)]
        public string major;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8, EmitDefaultValue=false)]
        public string minor;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9, EmitDefaultValue=false)]
        public string update;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterTrialResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterTrialResponse", Namespace="http://ixtevo.de/ProductlineRegistrationService", Order=0)]
        public RegisterTrialResponseBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ixtevo.de/ProductlineRegistrationService")]
    public class RegisterTrialResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0, EmitDefaultValue=false)]
        public string RegisterTrialResult;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class RegisterProductRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="RegisterProduct", Namespace="http://ixtevo.de/ProductlineRegistrationService", Order=0)]
        public RegisterProductRequestBody Body;
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RegisterProductResponse", WrapperNamespace="http://ixtevo.de/ProductlineRegistrationService", IsWrapped=true)]
    public class RegisterProductResponse {
    }
}
