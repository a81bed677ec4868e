/*
 * Holds the editable state of a fork/join-element dialog: a note, a fork/join kind, a name, tab
 * position settings, a read-only flag, an element child and dialog settings. CopyFromViewData
 * fills these from an ActivityForkJoinElementDialogData through the setters, and CopyToViewData
 * writes all but the read-only flag back. Each setter that changes a validated value reruns the
 * full Validate pass before announcing the change. Of the checks here, only an empty Name produces
 * an error. Element and dialog settings can also arrive through AddChild, and GetChildren lists
 * both after the base class's children.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityForkJoinElementDialogData))]
    public class ActivityForkJoinElementDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        #region fields
        private string _note;
        private ActivityForkJoinKind _forkJoinKind;
        private string _name;
        private ElementViewModel _element;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        private DialogSettingsViewModel _dialogSettings;
        #endregion fields

        #region constructor
        public ActivityForkJoinElementDialogModel()
        {
        }
        #endregion constructor
        #region properties
        public string Note
        {
            get => _note;
            set
            {
                // An unchanged value returns early; otherwise the value is stored and Validate
                // runs before the notification, so errors for the new value already exist when it
                // is announced.
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged(nameof(Note));
                }
            }
        }
        public ActivityForkJoinKind ForkJoinKind
        {
            get => _forkJoinKind;
            set
            {
                // Enum values are compared by value, so reassigning the same kind neither
                // revalidates nor notifies.
                if (_forkJoinKind != value)
                {
                    _forkJoinKind = value;
                    Validate();
                    FirePropertyChanged(nameof(ForkJoinKind));
                }
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public ElementViewModel Element
        {
            get => _element;
            set
            {
                // Reference comparison; a new element becomes a child of this dialog before
                // validation. Assigning null only clears the field and does not detach the old
                // element.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        #endregion properties

        #region methods
        /// <summary>
        /// Runs every field check on each change, not just the one for the changed property.
        /// </summary>
        protected override void Validate()
        {
            ValidateNote();
            ValidateForkJoinKind();
            ValidateName();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateDialogSettings();
        }
        private void ValidateNote()
        {
            string errorMessage = null;
            SetValidationError(nameof(Note), errorMessage);
        }
        private void ValidateForkJoinKind()
        {
            // Null error, so every ForkJoinKind value is accepted.
            string errorMessage = null;
            SetValidationError(nameof(ForkJoinKind), errorMessage);
        }
        private void ValidateName()
        {
            string errorMessage = null;
            // Null and "" both fail and set the localized NameIsEmpty message; a name of " "
            // passes because only emptiness is tested.
            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError(nameof(Name), errorMessage);
        }
        private void ValidateElement()
        {
            string errorMessage = null;
            SetValidationError(nameof(Element), errorMessage);
        }
        /// <summary>
        /// Element and dialog settings are listed even when null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            return children;
        }
        /// <summary>
        /// Routes a child by its property name; a wrong type throws InvalidCastException at the
        /// cast. Fields are set directly, so no validation or notification happens, and every
        /// child, including one handed to the base, is re-parented to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Every assignment goes through its setter, so each changed value reruns Validate. With
        /// data ForkJoinKind equal to the current kind and Name "Join", only the Name assignment
        /// and those after it that change something trigger validation.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (ActivityForkJoinElementDialogData)viewData;
            Note = castedData.Note;
            ForkJoinKind = castedData.ForkJoinKind;
            Name = castedData.Name;
            TabPositionSettings = castedData.TabPositionSettings;
            // A null child in the data clears the property; otherwise the factory is asked, with
            // this model as owner, for a matching view model.
            Element = (castedData.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, castedData.Element) : null;
            DialogSettings = (castedData.DialogSettings != null) ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, castedData.DialogSettings) : null;
        }
        /// <summary>
        /// Children are converted to their view data types; a null child is written as null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedData = (ActivityForkJoinElementDialogData)viewData;
            castedData.Note = Note;
            castedData.ForkJoinKind = ForkJoinKind;
            castedData.Name = Name;
            castedData.Element = (Element != null) ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
            castedData.DialogSettings = (DialogSettings != null) ? DialogSettings.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
            castedData.TabPositionSettings = TabPositionSettings;
        }
        /// <summary>
        /// Lazy iterator yielding EntityId once when it is set, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <summary>
        /// Uses base.IsValid and so skips the PropagateDialogValidation call made by IsValid; false
        /// when Element is null, otherwise also needs the element's SelfAndChildrenAreValid.
        /// </summary>
        public bool SelfAndChildrenAreValid { get => base.IsValid && Element != null && Element.SelfAndChildrenAreValid; }
        /// <summary>
        /// Every read calls PropagateDialogValidation first, so reading IsValid is not free of side
        /// effects.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
        #endregion methods

        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            string errorMessage = null;
            SetValidationError(nameof(TabPositionSettings), errorMessage);
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // This setter skips Validate and only raises the change notification.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsReadOnly), errorMessage);
        }

        public DialogSettingsViewModel DialogSettings
        {
            get => _dialogSettings;
            set
            {
                if (!ReferenceEquals(_dialogSettings, value))
                {
                    _dialogSettings = value;
                    _dialogSettings?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }
        private void ValidateDialogSettings()
        {
            string errorMessage = null;
            SetValidationError(nameof(DialogSettings), errorMessage);
        }

        /// <summary>
        /// Returns the settings' Width, or 0 when DialogSettings is null; settings with Width 800
        /// give 800.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// The settings' Height, or 0 when no DialogSettings is attached.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
