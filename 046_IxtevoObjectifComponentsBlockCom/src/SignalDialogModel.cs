/*
 * Backs an editable dialog for a signal. CopyFromViewData fills the name, description and tab
 * settings and the two owned children, element state and dialog settings; CopyToViewData writes
 * them back. Each setter of a validated property stores the value, reruns the whole Validate pass
 * and then raises its change event, so listeners always see errors that match the new value. Only
 * two rules produce messages: a missing name, and a missing element or a missing element
 * stereotype. Width and height for resizing come from the dialog settings child and fall back to
 * 0.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    
    [ViewModelAttribute(typeof(SignalDialogData))]
    public class SignalDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel {
        
        private string _name;
        
        private string _description;
        
        private string _tabPositionSettings;
        
        private ElementStateViewModel _element;
        
        private bool _isReadOnly;
        
        private DialogSettingsViewModel _dialogSettings;
        
        /// <summary>
        /// A callback slot with no notification or validation rule of its own. It is not copied to
        /// or from view data.
        /// </summary>
        public Action<ViewModel> ProcessResultAction {
            get;
            set;
        }
        
        public SignalDialogModel() {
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
        
        /// <summary>
        /// Rechecks every property on each call, not just the one that changed. Setting Description
        /// therefore also refreshes the Name and Element errors.
        /// </summary>
        protected override void Validate() {
            this.ValidateName();
            this.ValidateElement();
            this.ValidateDescription();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
            this.ValidateProcessResultAction();
            this.ValidateDialogSettings();
        }
        
        /// <summary>
        /// Null and empty both count as missing. A name made only of spaces passes.
        /// </summary>
        private void ValidateName() {
            string validationMessage = null;
            if (string.IsNullOrEmpty(this._name)) {
                validationMessage = "Der Name ist erforderlich.";
            }
            this.SetValidationError("Name", validationMessage);
        }
        
        /// <summary>
        /// Name is assigned before Element, and each assignment reruns Validate. While Name is
        /// being set, Element still holds its previous value, so the Element error can be set
        /// briefly until Element is assigned two steps later. IsReadOnly is not touched here. A
        /// null child in the data clears the matching property; otherwise
        /// ViewModelFactory.GetOrCreate supplies the child model, with this dialog as its owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            SignalDialogData data = ((SignalDialogData)(viewData));
            
            // Simple Property or Element Information
            this.Name = data.Name;
            this.Description = data.Description;
            this.TabPositionSettings = data.TabPositionSettings;
            // Owned Single Elements
            this.Element = ((data.Element != null) ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null);
            this.DialogSettings = ((data.DialogSettings != null) ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null);
        }
        
        /// <summary>
        /// Each child is written back by asking it for its own view data, so a null child becomes a
        /// null entry rather than an empty object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            SignalDialogData data = ((SignalDialogData)(viewData));
            data.Name = this.Name;
            data.Description = this.Description;
            data.Element = ((this.Element != null) ? this.Element.GetViewData<ElementStateViewData>() : null);
            data.DialogSettings = ((this.DialogSettings != null) ? this.DialogSettings.GetViewData<DialogSettingsViewData>() : null);
            data.TabPositionSettings = this.TabPositionSettings;
        }
        
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
        
        public ElementStateViewModel Element {
            get {
                return this._element;
            }
            // A non-null element is reparented to this dialog before validation. A null element is
            // stored without reparenting and triggers the missing-stereotype error.
            set {
                if ((this._element != value)) {
                    this._element = value;
                    if ((this._element != null)) {
                        this._element.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("Element");
                }
            }
        }
        
        /// <summary>
        /// Fails both when there is no element and when the element exists but has no StereoTypeId.
        /// The message is looked up by key through LocalizationService.
        /// </summary>
        private void ValidateElement() {
            string validationMessage = null;
            if (((this._element == null) 
                        || (this._element.StereoTypeId == null))) {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
            this.SetValidationError("Element", validationMessage);
        }
        
        /// <summary>
        /// Returns the base children plus both owned children; the owned children are added even
        /// when they are null.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.Add(this._element);
            childViewModels.Add(this._dialogSettings);
            return childViewModels;
        }
        
        /// <summary>
        /// Assigns the backing fields directly, so attaching a child here runs no Validate pass and
        /// raises no change event. Any other property name goes to the base class. Every child is
        /// reparented to this dialog, whichever branch took it.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "Element")) {
                this._element = ((ElementStateViewModel)(childViewModel));
            }
            else if ((propertyName == "DialogSettings")) {
                this._dialogSettings = ((DialogSettingsViewModel)(childViewModel));
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        
        public string Description {
            get {
                return this._description;
            }
            set {
                if ((this._description != value)) {
                    string oldValue = this._description;
                    this._description = value;
                    this.Validate();
                    this.FirePropertyChanged("Description");
                }
            }
        }
        
        /// <summary>
        /// Always passes a null message, so Description never gets an error from this class. The
        /// same holds for TabPositionSettings, IsReadOnly, ProcessResultAction and DialogSettings.
        /// </summary>
        private void ValidateDescription() {
            string validationMessage = null;
            this.SetValidationError("Description", validationMessage);
        }
        
        public string TabPositionSettings {
            get {
                return this._tabPositionSettings;
            }
            set {
                if ((this._tabPositionSettings != value)) {
                    string oldValue = this._tabPositionSettings;
                    this._tabPositionSettings = value;
                    this.Validate();
                    this.FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        
        private void ValidateTabPositionSettings() {
            string validationMessage = null;
            this.SetValidationError("TabPositionSettings", validationMessage);
        }
        
        public bool IsReadOnly {
            get {
                return this._isReadOnly;
            }
            // Unlike the other setters in this class, this one does not rerun Validate before
            // notifying.
            set {
                if ((this._isReadOnly != value)) {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }
        
        private void ValidateIsReadOnly() {
            string validationMessage = null;
            this.SetValidationError("IsReadOnly", validationMessage);
        }
        
        private void ValidateProcessResultAction() {
            string validationMessage = null;
            this.SetValidationError("ProcessResultAction", validationMessage);
        }
        
        public DialogSettingsViewModel DialogSettings {
            get {
                return this._dialogSettings;
            }
            set {
                if ((this._dialogSettings != value)) {
                    this._dialogSettings = value;
                    if ((this._dialogSettings != null)) {
                        this._dialogSettings.SetParentViewModel(this);
                    }
                    this.Validate();
                    this.FirePropertyChanged("DialogSettings");
                }
            }
        }
        
        private void ValidateDialogSettings() {
            string validationMessage = null;
            this.SetValidationError("DialogSettings", validationMessage);
        }
        
        /// <summary>
        /// Returns the width from the dialog settings, or 0 when there are no dialog settings.
        /// GetCustomHeight below uses the same fallback.
        /// </summary>
        public long GetCustomWidth() {
            return ((this._dialogSettings?.Width) ?? 0);
        }
        
        public long GetCustomHeight() {
            return ((this._dialogSettings?.Height) ?? 0);
        }
    }
}
