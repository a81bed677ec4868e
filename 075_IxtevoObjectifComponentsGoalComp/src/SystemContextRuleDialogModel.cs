/*
 * Backs a dialog for editing a system context rule. It holds the rule's name, description,
 * external URI, a context flag, tab layout settings and three child view models: element state,
 * dialog settings and element dialog history. CopyFromViewData loads everything through the
 * property setters, and CopyToViewData writes the editable values back. A setter that changes a
 * value reruns Validate, which recomputes the error entry of every property at once; only Name has
 * a real rule. Child view models are attached through their setters or through AddChild, and in
 * both cases this model becomes their parent; the dialog's custom size is read from the
 * DialogSettings child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// ViewModel for showing System context rule dialog.
    /// </summary>
    [ViewModel(typeof(SystemContextRuleDialogData))]
    public class SystemContextRuleDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private string _description;
        private string _externalUri;
        private bool _isNotWithinContext;
        private string _name;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        /// <summary>
        /// Child view models: GetChildren reports all three, and AddChild can fill them directly
        /// without going through the property setters.
        /// </summary>
        private ElementStateViewModel _element;
        private DialogSettingsViewModel _dialogSettings;
        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        /// <summary>
        /// Action for processing of the analysis result (Used for example with lessons learnt implementation)
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        public SystemContextRuleDialogModel()
        {
        }

        /// <summary>
        /// Description of the System context rule
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                // Strings compare by value, so assigning an equal string is a no-op: no validation
                // and no change event.
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;

                    // Validation runs before the change event, so listeners reacting to
                    // PropertyChanged already see the error state for the new value.
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// External url
        /// </summary>
        public string ExternalUri
        {
            get { return _externalUri; }
            set
            {
                if (_externalUri != value)
                {
                    var oldValue = _externalUri;
                    _externalUri = value;

                    Validate();
                    FirePropertyChanged("ExternalUri");
                }
            }
        }

        /// <summary>
        /// Defines if the system context rule is within a gap or context
        /// </summary>
        public bool IsNotWithinContext
        {
            get { return _isNotWithinContext; }
            set
            {
                // Only an actual flip of the flag revalidates and notifies; assigning the same
                // bool does nothing.
                if (_isNotWithinContext != value)
                {
                    var oldValue = _isNotWithinContext;
                    _isNotWithinContext = value;

                    Validate();
                    FirePropertyChanged("IsNotWithinContext");
                }
            }
        }

        /// <summary>
        /// Name of the System context rule
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    // Revalidating here is what raises or clears the empty-name error, since
                    // ValidateName reads the field just assigned.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    var oldValue = _element;
                    _element = value;

                    // Only a non-null element is given this model as parent; assigning null just
                    // clears the field, revalidates and notifies.
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Runs every per-property validator, so a change to any single property refreshes the
        /// error entries of all of them. The order does not matter, because each validator writes
        /// only under its own property key.
        /// </summary>
        protected override void Validate()
        {
            ValidateDescription();
            ValidateExternalUri();
            ValidateIsNotWithinContext();
            ValidateName();
            ValidateElement();

            ValidateTabPositionSettings();

            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
            ValidateElementDialogHistoryView();
        }

        /// <summary>
        /// Passes a null error for Description; a real rule would set validationError before the
        /// SetValidationError call, as ValidateName does.
        /// </summary>
        private void ValidateDescription()
        {
            var validationError = (string)null;

            SetValidationError("Description", validationError);
        }

        private void ValidateExternalUri()
        {
            var validationError = (string)null;

            SetValidationError("ExternalUri", validationError);
        }

        private void ValidateIsWithinContext()
        {
            var validationError = (string)null;

            SetValidationError("IsWithinContext", validationError);
        }

        private void ValidateName()
        {
            var validationError = (string)null;

            // IsNullOrEmpty rejects null and "" but lets whitespace through, so a name of "  "
            // counts as valid.
            if (string.IsNullOrEmpty(_name))
            {
                // The message comes from the localization service by key, so its text depends on
                // the active language.
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", validationError);
        }

        private void ValidateElement()
        {
            var validationError = (string)null;

            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// Appends the three child fields after whatever children the base class reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            list.Add(_element);
            list.Add(_dialogSettings);
            list.Add(_elementDialogHistoryView);

            return list;
        }

        /// <summary>
        /// Routes a child by its property name straight into the backing field, skipping the
        /// setters, so no validation or change event happens here; any other name is passed to the
        /// base class. The parent link is set afterwards for every child, including the ones the
        /// base class handled.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the setters, so each value that differs from the current one revalidates
        /// and raises PropertyChanged, while equal values are skipped.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SystemContextRuleDialogData)viewData;

            Description = data.Description;
            ExternalUri = data.ExternalUri;
            IsNotWithinContext = data.IsNotWithinContext;
            Name = data.Name;

            TabPositionSettings = data.TabPositionSettings;

            // A null child in the view data clears the property; otherwise the child comes from
            // ViewModelFactory.GetOrCreate with this model as the first argument, and the setter
            // then makes it a child of this model.
            Element = (data.Element == null) ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element);
            DialogSettings = (data.DialogSettings == null) ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings);
            ElementDialogHistoryView = (data.ElementDialogHistoryView == null) ? null : ViewModelFactory.GetOrCreate<ElementDialogHistoryViewModel>(this, data.ElementDialogHistoryView);
        }

        /// <summary>
        /// Copies the editable fields and TabPositionSettings back; each child model is converted
        /// to its own view data type, and a null child is written as null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SystemContextRuleDialogData)viewData;

            data.Description = Description;
            data.ExternalUri = ExternalUri;
            data.IsNotWithinContext = IsNotWithinContext;
            data.Name = Name;

            data.Element = (Element == null) ? null : Element.GetViewData<ElementStateViewData>();
            data.DialogSettings = (DialogSettings == null) ? null : DialogSettings.GetViewData<DialogSettingsViewData>();

            data.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Observes only this model's own entity, and yields nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateIsNotWithinContext()
        {
            var validationError = (string)null;

            SetValidationError("IsNotWithinContext", validationError);
        }

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;

                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            var validationError = (string)null;

            SetValidationError("TabPositionSettings", validationError);
        }

        /// <summary>
        /// Changing IsReadOnly only raises PropertyChanged; Validate is not rerun from this setter.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;
                    _isReadOnly = value;

                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            var validationError = (string)null;

            SetValidationError("IsReadOnly", validationError);
        }

        private void ValidateProcessResultAction()
        {
            var validationError = (string)null;

            SetValidationError("ProcessResultAction", validationError);
        }

        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (_dialogSettings != value)
                {
                    var oldValue = _dialogSettings;
                    _dialogSettings = value;

                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }

        private void ValidateDialogSettings()
        {
            var validationError = (string)null;

            SetValidationError("DialogSettings", validationError);
        }

        /// <summary>
        /// Takes the width from the DialogSettings child, falling back to 0. For example, with no
        /// settings child it returns 0, and with a child whose Width is 800 it returns 800.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Same fallback as GetCustomWidth, applied to the height.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }

        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            // The setter is private, so outside this class the history view is set only through
            // CopyFromViewData or AddChild.
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    var oldValue = _elementDialogHistoryView;
                    _elementDialogHistoryView = value;

                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ElementDialogHistoryView");
                }
            }
        }

        private void ValidateElementDialogHistoryView()
        {
            var validationError = (string)null;

            SetValidationError("ElementDialogHistoryView", validationError);
        }
    }
}
