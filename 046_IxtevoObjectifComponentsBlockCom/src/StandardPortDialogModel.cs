/*
 * Backs the dialog for editing a standard port: name, description, tab position settings, the
 * edited element and the dialog size settings. CopyFromViewData fills the model from
 * StandardPortDialogData, and CopyToViewData writes the edited values back, turning child models
 * into their view data. Every setter except IsReadOnly reruns the full Validate, which refreshes
 * the error entry for every property; only Name and Element can produce a message. The element and
 * the dialog settings are child models parented to this dialog, and the dialog settings also
 * supply the custom width and height.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortDialogData))]
    public class StandardPortDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel, Ixtevo.RiaFramework.RiaViewModel.IDialogModel, Ixtevo.RiaFramework.RiaViewModel.IResizableDialogModel
    {
        #region Fields

        private System.String _name;
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel _element;
        private System.String _description;
        private System.String _tabPositionSettings;
        private bool _isReadOnly;
        private Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DialogSettingsViewModel _dialogSettings;

        #endregion

        /// <summary>
        /// Plain callback slot with no change notification; nothing in this class invokes it.
        /// </summary>
        public System.Action<Ixtevo.RiaFramework.RiaViewModel.ViewModel> ProcessResultAction
        {
            get;
            set;
        }

        public System.String Name
        {
            get
            {
                return _name;
            }

            // Validation runs before the change notification, so a listener reacting to Name
            // already sees the updated error state.
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    Validate();

                    FirePropertyChanged("Name");
                }
            }
        }

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel Element
        {
            get
            {
                return _element;
            }

            // Reference comparison: passing the same instance skips parenting, validation and
            // notification even if that instance's contents changed.
            set
            {
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;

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
        /// Runs all property validators every time, so one setter call re-evaluates every check;
        /// for example, setting Name also refreshes the missing-stereotype error for Element.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        private void ValidateName()
        {
            System.String nameValidationError = null;

            // IsNullOrEmpty lets a whitespace-only name such as " " pass, while null and "" get
            // the localized empty-name message; a valid name passes a null message.
            if (System.String.IsNullOrEmpty(_name))
            {
                nameValidationError = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError("Name", nameValidationError);
        }

        private void ValidateElementView()
        {
            System.String elementViewValidationError = null;

            SetValidationError("ElementView", elementViewValidationError);
        }

        /// <summary>
        /// Appends the element and then the dialog settings after the base children.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> result = base.GetChildren();

            result.Add(_element);
            result.Add(_dialogSettings);

            return result;
        }

        /// <summary>
        /// Stores the element or settings child directly, bypassing their setters, so no validation
        /// or notification runs on this route; other names go to the base, and the parent is set in
        /// every case.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, System.String propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException for other view data types. IsReadOnly is not
            // read from the data and keeps its current value. Each assignment that changes a value
            // triggers a full validation, so the checks see every field copied before it.
            var standardPortDialogData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortDialogData)viewData;

            Name = standardPortDialogData.Name;
            Description = standardPortDialogData.Description;
            TabPositionSettings = standardPortDialogData.TabPositionSettings;
            // A null element in the data clears the property; otherwise the factory yields the
            // model for that data, which the setter then parents and validates.
            Element = standardPortDialogData.Element != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel>(this, standardPortDialogData.Element) : null;
            DialogSettings = standardPortDialogData.DialogSettings != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DialogSettingsViewModel>(this, standardPortDialogData.DialogSettings) : null;
        }

        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Writes back the same five values CopyFromViewData reads, converting each child model
            // to its view data and leaving null where a child is absent; IsReadOnly is not
            // written.
            var standardPortDialogData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortDialogData)viewData;

            standardPortDialogData.Name = Name;
            standardPortDialogData.Description = Description;
            standardPortDialogData.Element = Element != null ? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
            standardPortDialogData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
            standardPortDialogData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Only the dialog's own id is observed; nothing is yielded when it is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        private void ValidateElement()
        {
            System.String elementValidationError = null;

            // Fails when there is no element or the element has no stereotype id; the element's
            // StereoTypeId is read only at the moment Validate runs.
            if (_element == null || _element.StereoTypeId == null)
            {
                elementValidationError = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError("Element", elementValidationError);
        }

        public StandardPortDialogModel()
        {}

        public System.String Description
        {
            get
            {
                return _description;
            }

            set
            {
                if (_description != value)
                {
                    var oldValue = _description;
                    _description = value;

                    Validate();

                    FirePropertyChanged("Description");
                }
            }
        }

        private void ValidateDescription()
        {
            System.String descriptionValidationError = null;

            SetValidationError("Description", descriptionValidationError);
        }

        public System.String TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }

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
            System.String tabPositionSettingsValidationError = null;

            SetValidationError("TabPositionSettings", tabPositionSettingsValidationError);
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            // Unlike the other setters, this one does not run Validate, so toggling it leaves the
            // validation errors as they were.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;

                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            System.String isReadOnlyValidationError = null;

            SetValidationError("IsReadOnly", isReadOnlyValidationError);
        }

        private void ValidateProcessResultAction()
        {
            System.String processResultActionValidationError = null;

            SetValidationError("ProcessResultAction", processResultActionValidationError);
        }

        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }

            set
            {
                if (!ReferenceEquals(_dialogSettings, value))
                {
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
            System.String dialogSettingsValidationError = null;

            SetValidationError("DialogSettings", dialogSettingsValidationError);
        }

        /// <summary>
        /// Returns the width held by the dialog settings, or 0 when there are no settings: settings
        /// with Width 600 give 600, and a missing DialogSettings gives 0.
        /// </summary>
        public long GetCustomWidth()
        {
            var dialogSettings = this.DialogSettings;

            return dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Same fallback as GetCustomWidth, applied to the height.
        /// </summary>
        public long GetCustomHeight()
        {
            var dialogSettings = this.DialogSettings;

            return dialogSettings?.Height ?? 0;
        }

    }
}
