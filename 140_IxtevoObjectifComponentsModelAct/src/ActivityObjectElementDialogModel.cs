/*
 * Holds the editable state of an activity element dialog: a name, a note, a tab position string, a
 * read-only flag and two child view models, Element and DialogSettings. CopyFromViewData loads
 * these from an ActivityObjectElementDialogData through the setters, so each changed value reruns
 * the whole Validate pass and raises a change notice. CopyToViewData writes the same values back,
 * except the read-only flag. Name is the one property with a real rule, being required.
 * DialogSettings also supplies the custom width and height that the dialog reports through
 * IResizableDialogModel.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityObjectElementDialogData))]
    public class ActivityObjectElementDialogModel :  ValidatingViewModel, IResizableDialogModel
    {
        #region Attributes

        /// <summary>
        /// Required: ValidateName reports an error while it is null or empty.
        /// </summary>
        private string _name;
        private string _note;
        private ElementViewModel? _element;
        /// <summary>
        /// Opaque string, copied to and from the view data without interpretation.
        /// </summary>
        private string _tabPositionSettings;
        private bool _isReadOnly;
        /// <summary>
        /// Source of the custom width and height; while null both report 0.
        /// </summary>
        private DialogSettingsViewModel? _dialogSettings;
        #endregion
        #region Constructors

        public ActivityObjectElementDialogModel()
        {
        }

        #endregion
        #region Properties

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String inequality compares text, so assigning equal text does nothing and skips
                // validation and the notice.
                if (_name != value)
                {
                    var oldValue = _name;

                    _name = value;

                    // Any change reruns all six checks, not only the one for Name.
                    Validate();

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;

                    _note = value;

                    Validate();

                    FirePropertyChanged(nameof(Note));
                }
            }
        }

        public ElementViewModel? Element
        {
            get
            {
                return _element;
            }
            set
            {
                if (_element != value)
                {
                    var oldValue = _element;

                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(Element));
                }
            }
        }


        #endregion
        #region Methods

        /// <summary>
        /// Every setter that calls this refreshes all six entries; only ValidateName can record an
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateNote();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
            ValidateDialogSettings();
        }


        /// <summary>
        /// Needs Element present and valid; DialogSettings is not checked, and base.IsValid
        /// bypasses the PropagateDialogValidation step of IsValid.
        /// </summary>
        public bool SelfAndChildrenAreValid
        {
            get
            {
                return base.IsValid
                       && Element != null
                       && Element.SelfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // PropagateDialogValidation runs on each read, before the base result is returned.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateName()
        {
            string? validationError = null;

            // For example, a name of "" or null sets the localized
            // GenericDialog_Validation_NameIsEmpty text, while "Order" passes null for the Name
            // entry.
            if (string.IsNullOrEmpty(_name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateNote()
        {
            string? validationError = null;



            SetValidationError(nameof(Note), validationError);
        }

        private void ValidateElement()
        {
            string? validationError = null;



            SetValidationError(nameof(Element), validationError);
        }

        /// <summary>
        /// Both fields go in as they are, also when null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.Add(_element);
            result.Add(_dialogSettings);

            return result;
        }

        /// <summary>
        /// Sets the field without its setter, so no Validate or notice runs; unmatched names fall
        /// through to the base class, and the child is parented in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Element))
            {
                _element = (ElementViewModel)childViewModel;
            }
            else if (propertyName == nameof(DialogSettings))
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
        /// Scalars are set before the children. Each setter that sees a change calls Validate, so
        /// one load runs it anywhere from zero to five times; IsReadOnly is left unchanged.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityObjectElementDialogData)viewData;

            Name = typedViewData.Name;
            Note = typedViewData.Note;
            TabPositionSettings = typedViewData.TabPositionSettings;

            // GetOrCreate is given this model as parent; a null in the view data clears the child.
            Element = typedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element) : null;
            DialogSettings = typedViewData.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, typedViewData.DialogSettings) : null;
        }

        /// <summary>
        /// IsReadOnly is not written, and a missing child is written as default.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ActivityObjectElementDialogData)viewData;

            typedViewData.Name = Name;
            typedViewData.Note = Note;

            typedViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : default;
            typedViewData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : default;
            typedViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Only the model's own EntityId is observed, when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }


        #endregion
        /// <summary>
        /// Passes null, so TabPositionSettings never gets an error.
        /// </summary>
        private void ValidateTabPositionSettings()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(TabPositionSettings), validationError);
        }

        /// <summary>
        /// Changing it reruns Validate before the notice, like Name and Note.
        /// </summary>
        public string TabPositionSettings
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

                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        private void ValidateIsReadOnly()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(IsReadOnly), validationError);
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Stores and notifies without calling Validate, unlike the other setters in this
                // class.
                if (_isReadOnly != value)
                {
                    var oldValue = _isReadOnly;

                    _isReadOnly = value;

                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        private void ValidateDialogSettings()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(DialogSettings), validationError);
        }

        public DialogSettingsViewModel? DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                if (_dialogSettings != value)
                {
                    var oldValue = _dialogSettings;

                    _dialogSettings = value;
                    // Parents the new settings model when it is not null; the replaced one is not
                    // detached here.
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }
        /// <summary>
        /// Reads Width from DialogSettings; with no settings the ?? default yields 0.
        /// ActivityObjectNodeDialogModel gets its width from here through its ActivityElement.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? default;
        }

        /// <summary>
        /// Same as GetCustomWidth, using Height.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? default;
        }
        
    }
}
