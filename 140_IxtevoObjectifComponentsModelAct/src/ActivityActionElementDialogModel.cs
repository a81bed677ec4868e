/*
 * Holds the editable state of an action-element dialog: a note, a name, tab position settings, a
 * read-only flag, an element child, dialog settings and a list of additional child view models.
 * CopyFromViewData fills the properties from an ActivityActionElementDialogData through their
 * setters, and CopyToViewData writes most of them back. Each setter that changes a validated value
 * reruns the whole Validate pass before raising its change notification. Of the checks in this
 * class, only the Name check can produce an error. Child view models arrive through the setters or
 * through AddChild, and GetChildren lists them after the base class's own children.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityActionElementDialogData))]
    public class ActivityActionElementDialogModel : ValidatingViewModel, IResizableDialogModel
    {
        #region fields
        private string _note;
        private string _name;
        private ElementViewModel _element;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        /// <summary>
        /// Private and exposed only through the read-only AdditionalChildren wrapper, so this class
        /// adds to it only in AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private DialogSettingsViewModel _dialogSettings;
        #endregion fields

        #region constructor
        public ActivityActionElementDialogModel()
        {
            // A ReadOnlyObservableCollection reflects later changes to the list it wraps, so the
            // wrapper is built once here; its setter is private and nothing else in this class
            // replaces it.
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
            ObserveChildren(_additionalChildren);
        }
        #endregion constructor
        #region properties
        public string Note
        {
            get => _note;
            set
            {
                // Assigning the same string again does nothing; otherwise the value is stored and
                // Validate runs before the change is announced, so the validation errors for the
                // new value are recorded first.
                if (_note != value)
                {
                    _note = value;
                    Validate();
                    FirePropertyChanged(nameof(Note));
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
                // Compared by reference rather than by equality. A new element gets this dialog as
                // its parent before validation; a null value only clears the field, and this code
                // does not detach the previous element.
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
        /// Runs every field check, not only the one for the property that changed, each time a
        /// validated property is set.
        /// </summary>
        protected override void Validate()
        {
            ValidateNote();
            ValidateName();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateAdditionalChildren();
            ValidateDialogSettings();
        }
        private void ValidateNote()
        {
            // Null means no error, so Note accepts any value, including null or "".
            string errorMessage = null;
            SetValidationError(nameof(Note), errorMessage);
        }
        private void ValidateName()
        {
            string errorMessage = null;
            // Both null and "" fail: clearing the field to "" yields the localized NameIsEmpty
            // message, while " " (a single space) passes because only emptiness is tested.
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
        /// Element and dialog settings are added even when they are null, followed by every
        /// additional child.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            children.Add(_dialogSettings);
            children.AddRange(_additionalChildren.Cast<ViewModel>());
            return children;
        }
        /// <summary>
        /// Routes an incoming child by the name of the property it belongs to; the casts throw
        /// InvalidCastException on a child of the wrong type. Fields are written directly, so
        /// unlike the setters this path runs no validation and raises no change notification.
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
            else if (propertyName == "AdditionalChildren")
            {
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Every routed child, including one handed to the base class, gets this model as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Every assignment goes through its setter and reruns Validate only if the value changed.
        /// On a fresh model with data Name "A" and a null Note, the Note assignment is skipped as
        /// unchanged, and the Name assignment validates with a non-empty name, so Name records no
        /// error.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (ActivityActionElementDialogData)viewData;
            Note = castedData.Note;
            Name = castedData.Name;
            TabPositionSettings = castedData.TabPositionSettings;
            // A null element in the data clears Element; otherwise the factory is asked, with this
            // model as owner, for a view model matching the data.
            Element = (castedData.Element != null) ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, castedData.Element) : null;
            DialogSettings = (castedData.DialogSettings != null) ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, castedData.DialogSettings) : null;
            _additionalChildren.CopyFromViewDataCollection(this, castedData.AdditionalChildren);
        }
        /// <summary>
        /// Element and dialog settings are converted back to their view data types, and a null
        /// child becomes null in the data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedData = (ActivityActionElementDialogData)viewData;
            castedData.Note = Note;
            castedData.Name = Name;
            castedData.Element = (Element != null) ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
            castedData.DialogSettings = (DialogSettings != null) ? DialogSettings.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
            castedData.TabPositionSettings = TabPositionSettings;
        }
        /// <summary>
        /// Lazy iterator: yields this model's EntityId once, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <summary>
        /// Reads base.IsValid, so unlike IsValid it does not call PropagateDialogValidation. It is
        /// false whenever Element is null and otherwise also needs the element's own
        /// SelfAndChildrenAreValid.
        /// </summary>
        public bool SelfAndChildrenAreValid { get => base.IsValid && Element != null && Element.SelfAndChildrenAreValid; }
        /// <summary>
        /// Each read calls PropagateDialogValidation before returning the base result, so reading
        /// this property has side effects.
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
                // Unlike the other setters, this one does not call Validate; it only announces the
                // change.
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

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }
        private void ValidateAdditionalChildren()
        {
            string errorMessage = null;
            SetValidationError(nameof(AdditionalChildren), errorMessage);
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
        /// Returns the settings' Width, or 0 when no DialogSettings is attached; settings with
        /// Width 640 give 640.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Same pattern as GetCustomWidth: the settings' Height, or 0 without DialogSettings.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }
    }
}
