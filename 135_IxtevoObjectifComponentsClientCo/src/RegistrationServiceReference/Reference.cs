namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels.RegistrationServiceReference {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://ixtevo.de/ProductlineRegistrationService")]
    public class RegisterProductRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=0, EmitDefaultValue=false)]
        public string companyName;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1, EmitDefaultValue=false)]
        public string companyPosition;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2, EmitDefaultValue=false)]
        public string email;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3, EmitDefaultValue=false)]
        public string firstname;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4, EmitDefaultValue=false)]
        public string lastname;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool isMale;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6, EmitDefaultValue=false)]
        public string title;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=7, EmitDefaultValue=false)]
        public string language;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public bool subscribe;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=9, EmitDefaultValue=false)]
        public string companyNameManufacturer;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=10, EmitDefaultValue=false)]
        public string productName;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=11, EmitDefaultValue=false)]
        public string major;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=12, EmitDefaultValue=false)]
        public string minor;
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=13, EmitDefaultValue=false)]
        public string update;
        
        public RegisterProductRequestBody() {
        }
        
        public RegisterProductRequestBody(string companyName, string companyPosition, string email, string firstname, string lastname, bool isMale, string title, string language, bool subscribe, string companyNameManufacturer, string productName, string major, string minor, string update) {
            this.companyName = companyName;
            this.companyPosition = companyPosition;
            this.email = email;
            this.firstname = firstname;
            this.lastname = lastname;
            this.isMale = isMale;
            this.title = title;
            this.language = language;
            this.subscribe = subscribe;
            this.companyNameManufacturer = companyNameManufacturer;
            this.productName = productName;
            this.major = major;
            this.minor = minor;
            this.update = update;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CreateRegistrationSoapClient : System.ServiceModel.ClientBase<CreateRegistrationSoap>, CreateRegistrationSoap {
        
        public CreateRegistrationSoapClient() {
        }
        
        public CreateRegistrationSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CreateRegistrationSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CreateRegistrationSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CreateRegistrationSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RegisterTrialResponse CreateRegistrationSoap.RegisterTrial(RegisterTrialRequest request) {
            return base.Channel.RegisterTrial(request);
        }
        
        public string RegisterTrial(string email, string password, string name, string language, bool subscribe, string companyNameManufacturer, string productName, string major, string minor, string update) {
            RegisterTrialRequest inValue = new RegisterTrialRequest();
            inValue.Body = new RegisterTrialRequestBody();
            inValue.Body.email = email;
            inValue.Body.password = password;
            inValue.Body.name = name;
            inValue.Body.language = language;
            inValue.Body.subscribe = subscribe;
            inValue.Body.companyNameManufacturer = companyNameManufacturer;
            inValue.Body.productName = productName;
            inValue.Body.major = major;
            inValue.Body.minor = minor;
            inValue.Body.update = update;
            RegisterTrialResponse retVal = ((CreateRegistrationSoap)(this)).RegisterTrial(inValue);
            return retVal.Body.RegisterTrialResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RegisterProductResponse CreateRegistrationSoap.RegisterProduct(RegisterProductRequest request) {
            return base.Channel.RegisterProduct(request);
        }
        
        public void RegisterProduct(string companyName, string companyPosition, string email, string firstname, string lastname, bool isMale, string title, string language, bool subscribe, string companyNameManufacturer, string productName, string major, string minor, string update) {
            RegisterProductRequest inValue = new RegisterProductRequest();
            inValue.Body = new RegisterProductRequestBody();
            inValue.Body.companyName = companyName;
            inValue.Body.companyPosition = companyPosition;
            inValue.Body.email = email;
            inValue.Body.firstname = firstname;
            inValue.Body.lastname = lastname;
            inValue.Body.isMale = isMale;
            inValue.Body.title = title;
            inValue.Body.language = language;
            inValue.Body.subscribe = subscribe;
            inValue.Body.companyNameManufacturer = companyNameManufacturer;
            inValue.Body.productName = productName;
            inValue.Body.major = major;
            inValue.Body.minor = minor;
            inValue.Body.update = update;
            ((CreateRegistrationSoap)(this)).RegisterProduct(inValue);
        }
    }
}
