/*
 * Represents a signal shown inside a signal node, with its name, stereotype, current state and a
 * list of signal property children. CopyFromViewData fills every field and synchronises the child
 * list from the view data. CopyToViewData writes back only Name, StereoTypeId and IsQueryOnly, so
 * the other values travel one way, from view data into the model. Setters of validated properties
 * store the value, rerun Validate and then notify, while the stereotype name and current state
 * setters only notify. The signal's own id, stereotype id and current state id are observed for
 * changes.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    
    [ViewModelAttribute(typeof(SignalNodeSignalViewData))]
    public class SignalNodeSignalViewModel : ValidatingViewModel {
        
        private string _name;
        
        private string _stereoTypeName;
        
        private EntityId _stereoTypeId;
        
        private bool _isQueryOnly;
        
        /// <summary>
        /// The owned, mutable list of signal property children. It is exposed only through the
        /// read-only wrapper built in the constructor, and it is filled by AddChild and by
        /// CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SignalNodeSignalPropertyViewModel> _signalProperties = new ViewModelCollection<SignalNodeSignalPropertyViewModel>();
        
        private byte[] _currentStateIcon;
        
        private string _currentStateName;
        
        private EntityId _currentStateId;
        
        private Nullable<long> _stereoTypeCustomColor;
        
        public SignalNodeSignalViewModel() {
            // The ReadOnlyObservableCollection is a live view over _signalProperties. Items added
            // through AddChild or the copy step appear in SignalProperties and raise
            // collection-change notifications there, while callers of the public property cannot
            // add or remove items.
            this.SignalProperties = new ReadOnlyObservableCollection<SignalNodeSignalPropertyViewModel>(this._signalProperties);
            this.ObserveChildren(this._signalProperties);
        }
        
        public string Name {
            get {
                return this._name;
            }
            set {
                if ((this._name != value)) {
                    string oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        
        public string StereoTypeName {
            get {
                return this._stereoTypeName;
            }
            internal set {
                if ((this._stereoTypeName != value)) {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        public EntityId StereoTypeId {
            get {
                return this._stereoTypeId;
            }
            // Public here, unlike in the flow port model. Validate runs on every assignment before
            // the change check, even when the same id is assigned again. The event fires only when
            // going from null to an id, or when the ids differ ignoring version.
            set {
                EntityId oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                this.Validate();
                if (((oldValue == null) 
                            && (this._stereoTypeId != null))
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._stereoTypeId) == false))) {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        public bool IsQueryOnly {
            get {
                return this._isQueryOnly;
            }
            set {
                if ((this._isQueryOnly != value)) {
                    bool oldValue = this._isQueryOnly;
                    this._isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }
        
        public ReadOnlyObservableCollection<SignalNodeSignalPropertyViewModel> SignalProperties {
            get;
            private set;
        }
        
        /// <summary>
        /// All nine checks run on each call, and every one passes a null message, so this model
        /// sets no validation messages of its own.
        /// </summary>
        protected override void Validate() {
            this.ValidateName();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateIsQueryOnly();
            this.ValidateSignalProperties();
            this.ValidateCurrentStateIcon();
            this.ValidateCurrentStateName();
            this.ValidateCurrentStateId();
            this.ValidateStereoTypeCustomColor();
        }
        
        private void ValidateName() {
            string validationMessage = null;
            this.SetValidationError("Name", validationMessage);
        }
        
        private void ValidateStereoTypeName() {
            string validationMessage = null;
            this.SetValidationError("StereoTypeName", validationMessage);
        }
        
        private void ValidateStereoTypeId() {
            string validationMessage = null;
            this.SetValidationError("StereoTypeId", validationMessage);
        }
        
        private void ValidateIsQueryOnly() {
            string validationMessage = null;
            this.SetValidationError("IsQueryOnly", validationMessage);
        }
        
        /// <summary>
        /// Appends all signal property children after the base children, in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.AddRange(this._signalProperties);
            return childViewModels;
        }
        
        /// <summary>
        /// Children for SignalProperties are appended to the owned list and then show up in
        /// SignalProperties; other property names go to the base class. Every child is reparented
        /// to this signal.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "SignalProperties")) {
                this._signalProperties.Add(((SignalNodeSignalPropertyViewModel)(childViewModel)));
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Name, StereoTypeId, IsQueryOnly and StereoTypeCustomColor go through setters that rerun
        /// Validate, so one full copy can run Validate several times. The child collection is
        /// synchronised last, through CopyFromViewDataCollection, with this model as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            SignalNodeSignalViewData data = ((SignalNodeSignalViewData)(viewData));
            
            // Simple Property or Element Information
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.IsQueryOnly = data.IsQueryOnly;
            this.CurrentStateIcon = data.CurrentStateIcon;
            this.CurrentStateName = data.CurrentStateName;
            this.CurrentStateId = data.CurrentStateId;
            this.StereoTypeCustomColor = data.StereoTypeCustomColor;
            // Owned Element Collections
            this._signalProperties.CopyFromViewDataCollection<SignalNodeSignalPropertyViewData>(this, data.SignalProperties);
        }
        
        /// <summary>
        /// Only these three values are written. StereoTypeName, the current state fields, the
        /// custom color and the signal properties stay as they already are in the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            SignalNodeSignalViewData data = ((SignalNodeSignalViewData)(viewData));
            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.IsQueryOnly = this.IsQueryOnly;
        }
        
        /// <summary>
        /// Yields up to three ids and skips the null ones; for example, a signal with a stereotype
        /// but no current state yields its own id and the stereotype id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId != null)) {
                yield return this.StereoTypeId;
            }
            if ((this.CurrentStateId != null)) {
                yield return this.CurrentStateId;
            }
        }
        
        private void ValidateSignalProperties() {
            string validationMessage = null;
            this.SetValidationError("SignalProperties", validationMessage);
        }
        
        public byte[] CurrentStateIcon {
            get {
                return this._currentStateIcon;
            }
            // The arrays are compared by reference. A new array with the same bytes still counts
            // as a change and fires CurrentStateIcon, while changing the existing array in place
            // fires nothing.
            internal set {
                if ((this._currentStateIcon != value)) {
                    this._currentStateIcon = value;
                    this.FirePropertyChanged("CurrentStateIcon");
                }
            }
        }
        
        public string CurrentStateName {
            get {
                return this._currentStateName;
            }
            internal set {
                if ((this._currentStateName != value)) {
                    this._currentStateName = value;
                    this.FirePropertyChanged("CurrentStateName");
                }
            }
        }
        
        public EntityId CurrentStateId {
            get {
                return this._currentStateId;
            }
            // The id is stored unconditionally, so a change to its version alone is kept without
            // raising CurrentStateId.
            internal set {
                EntityId oldValue = this._currentStateId;
                this._currentStateId = value;
                if (((oldValue == null) 
                            && (this._currentStateId != null))
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(this._currentStateId) == false))) {
                    this.FirePropertyChanged("CurrentStateId");
                }
            }
        }
        
        private void ValidateCurrentStateIcon() {
            string validationMessage = null;
            this.SetValidationError("CurrentStateIcon", validationMessage);
        }
        
        private void ValidateCurrentStateName() {
            string validationMessage = null;
            this.SetValidationError("CurrentStateName", validationMessage);
        }
        
        private void ValidateCurrentStateId() {
            string validationMessage = null;
            this.SetValidationError("CurrentStateId", validationMessage);
        }
        
        public Nullable<long> StereoTypeCustomColor {
            get {
                return this._stereoTypeCustomColor;
            }
            // This is a lifted comparison on Nullable<long>: null to null is no change, while null
            // to 5 or 5 to null is a change. Each change reruns Validate before notifying.
            set {
                if ((this._stereoTypeCustomColor != value)) {
                    Nullable<long> oldValue = this._stereoTypeCustomColor;
                    this._stereoTypeCustomColor = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }
        
        private void ValidateStereoTypeCustomColor() {
            string validationMessage = null;
            this.SetValidationError("StereoTypeCustomColor", validationMessage);
        }
    }
}
