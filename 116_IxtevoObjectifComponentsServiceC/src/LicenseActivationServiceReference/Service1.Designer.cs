using System.Diagnostics;
using System.Runtime.Serialization;
using System;
namespace Ixtevo.Objectif.Components.ServiceComponent.LicenseActivationServices.LicenseActivationServiceReference {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SaveQuittanceForUpdateRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class SaveQuittanceForUpdateRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid CallerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] RacQuittanceField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid CallerId {
            get {
                return this.CallerIdField;
            }
            set {
                if ((this.CallerIdField.Equals(value) != true)) {
                    this.CallerIdField = value;
                    this.RaisePropertyChanged("CallerId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public byte[] RacQuittance {
            get {
                return this.RacQuittanceField;
            }
            set {
                if ((object.ReferenceEquals(this.RacQuittanceField, value) != true)) {
                    this.RacQuittanceField = value;
                    this.RaisePropertyChanged("RacQuittance");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SaveQuittanceForUpdateResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class SaveQuittanceForUpdateResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid CallerIdField;
        
        private bool RacQuittanceSavedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomErrorMessageField;

        private long CustomErrorCodeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid CallerId {
            get {
                return this.CallerIdField;
            }
            set {
                if ((this.CallerIdField.Equals(value) != true)) {
                    this.CallerIdField = value;
                    this.RaisePropertyChanged("CallerId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool RacQuittanceSaved {
            get {
                return this.RacQuittanceSavedField;
            }
            set {
                if ((this.RacQuittanceSavedField.Equals(value) != true)) {
                    this.RacQuittanceSavedField = value;
                    this.RaisePropertyChanged("RacQuittanceSaved");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string CustomErrorMessage {
            get {
                return this.CustomErrorMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomErrorMessageField, value) != true)) {
                    this.CustomErrorMessageField = value;
                    this.RaisePropertyChanged("CustomErrorMessage");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public long CustomErrorCode {
            get {
                return this.CustomErrorCodeField;
            }
            set {
                if ((this.CustomErrorCodeField.Equals(value) != true)) {
                    this.CustomErrorCodeField = value;
                    this.RaisePropertyChanged("CustomErrorCode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeactivateLicenseContainerRequest", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class DeactivateLicenseContainerRequest : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid CallerIdField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private byte[] RacQuittanceField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid CallerId {
            get {
                return this.CallerIdField;
            }
            set {
                if ((this.CallerIdField.Equals(value) != true)) {
                    this.CallerIdField = value;
                    this.RaisePropertyChanged("CallerId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public byte[] RacQuittance {
            get {
                return this.RacQuittanceField;
            }
            set {
                if ((object.ReferenceEquals(this.RacQuittanceField, value) != true)) {
                    this.RacQuittanceField = value;
                    this.RaisePropertyChanged("RacQuittance");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeactivateLicenseContainerResponse", Namespace="http://ixtevo.de/mtcrm/salesservices")]
    public class DeactivateLicenseContainerResponse : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private System.Guid CallerIdField;
        
        private bool DeactivationIsDoneField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CustomErrorMessageField;

        private long CustomErrorCodeField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Guid CallerId {
            get {
                return this.CallerIdField;
            }
            set {
                if ((this.CallerIdField.Equals(value) != true)) {
                    this.CallerIdField = value;
                    this.RaisePropertyChanged("CallerId");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool DeactivationIsDone {
            get {
                return this.DeactivationIsDoneField;
            }
            set {
                if ((this.DeactivationIsDoneField.Equals(value) != true)) {
                    this.DeactivationIsDoneField = value;
                    this.RaisePropertyChanged("DeactivationIsDone");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string CustomErrorMessage {
            get {
                return this.CustomErrorMessageField;
            }
            set {
                if ((object.ReferenceEquals(this.CustomErrorMessageField, value) != true)) {
                    this.CustomErrorMessageField = value;
                    this.RaisePropertyChanged("CustomErrorMessage");
                }
            }
        }
        
        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public long CustomErrorCode {
            get {
                return this.CustomErrorCodeField;
            }
            set {
                if ((this.CustomErrorCodeField.Equals(value) != true)) {
                    this.CustomErrorCodeField = value;
                    this.RaisePropertyChanged("CustomErrorCode");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
