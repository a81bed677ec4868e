/*
 * Edits an activity's name, note, stereotype-bearing element and dialog settings, and validates
 * them as they change. CopyFromViewData loads the values and children from ActivityDialogData, and
 * CopyToViewData writes them back, turning the child view models into view data. Most setters call
 * Validate before raising their change event. Validate runs one validator per property; only the
 * name and element checks can report an error, and the others clear their entry. GetChildren and
 * AddChild expose and accept the element and dialog settings children, and the width and height
 * getters read the dialog settings.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ActivityDialogData, which both copy methods cast
    /// to.
    /// </summary>
    [ViewModel(typeof(ActivityDialogData))]
    public class ActivityDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        /// <summary>
        /// An auto-property with no change event and no validation on assignment.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        private string _name;

        private string _note;

        private bool _isReadOnly;

        private string _tabPositionSettings;

        public ActivityDialogModel()
        {
            // Validates straight away, so a new model starts with errors for Name and Element,
            // both still null.
            Validate();
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Validates before raising the change event, so handlers of Name already see the
                // updated errors.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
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
                    _note = value;
                    Validate();
                    FirePropertyChanged("Note");
                }
            }
        }

        /// <summary>
        /// Every check runs on each call, whichever property changed. The name and element checks
        /// can set an error, and the rest always pass null, which clears their entry.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateNote();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateTabPositionSettings();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        public bool SelfAndChildrenAreValid
        {
            get
            {
                // Short-circuits, so a null Element makes this false without touching the element.
                return base.IsValid && Element != null && Element.SelfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // PropagateDialogValidation runs on every read, before the base validity is
                // returned.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateName()
        {
            string newError = null;
            // Both null and "" get the localized empty-name error, while a name of only spaces
            // passes.
            if (string.IsNullOrEmpty(_name))
            {
                newError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", newError);
        }

        private void ValidateNote()
        {
            string newError = null;
            // The note is never rejected; this only clears any entry stored under "Note".
            SetValidationError("Note", newError);
        }

        #region children

        protected override List<ViewModel> GetChildren()
        {
            var childrenList = base.GetChildren();
            // The element comes first, then the dialog settings.
            childrenList.Add(_element);
            childrenList.Add(_dialogSettings);
            return childrenList;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Chooses the field by property name and hands any other name to the base class; the
            // child gets this as its parent in every case.
            if (propertyName == "Element")
                _element = (ElementStateViewModel)childViewModel;
            else if (propertyName == "DialogSettings")
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityDialogData activityDialogData = (ActivityDialogData)viewData;

            // The public setters each validate on a change, so the Element error remains until
            // Element is assigned two lines below.
            this.Name = activityDialogData.Name;
            this.Note = activityDialogData.Note;
            this.TabPositionSettings = activityDialogData.TabPositionSettings;

            // Null view data yields a null child; otherwise the factory returns a view model for
            // that data under this parent.
            this.Element = activityDialogData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, activityDialogData.Element);
            this.DialogSettings = activityDialogData.DialogSettings == null ? null : ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, activityDialogData.DialogSettings);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityDialogData activityGeneralDialogData = (ActivityDialogData)viewData;
            activityGeneralDialogData.Name = Name;
            activityGeneralDialogData.Note = Note;

            // Each child is turned back into view data, and an absent child is written as null.
            activityGeneralDialogData.Element = Element == null ? null : Element.GetViewData<ElementStateViewData>();
            activityGeneralDialogData.DialogSettings = DialogSettings == null ? null : DialogSettings.GetViewData<DialogSettingsViewData>();
            activityGeneralDialogData.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the dialog's own id is observed; null yields nothing.
            if (EntityId != null)
                yield return EntityId;
        }

        #region Element

        private ElementStateViewModel _element;

        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                if (_element != value)
                {
                    // The parent is set before Validate, so the element check already sees the new
                    // element.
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

        private void ValidateElement()
        {
            string newError = null;
            // With no element, or an element whose StereoTypeId is null, the localized
            // missing-stereotype error is set; an element with a stereotype clears it.
            if (_element == null || _element.StereoTypeId == null)
            {
                newError = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
            SetValidationError("Element", newError);
        }

        #endregion

        #region IsReadOnly

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Unlike the other setters, this one does not call Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string newError = null;
            SetValidationError("IsReadOnly", newError);
        }
        #endregion

        #region TabPositionSettings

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
                    _tabPositionSettings = value;
                    // Validates although the tab position check never reports an error.
                    Validate();

                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string newError = null;
            SetValidationError("TabPositionSettings", newError);
        }
        #endregion

        private void ValidateProcessResultAction()
        {
            string newError = null;
            SetValidationError("ProcessResultAction", newError);
        }

        #region DialogSettings

        private DialogSettingsViewModel _dialogSettings;

        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                if (_dialogSettings != value)
                {
                    // A non-null value gets this as its parent; null only clears the field before
                    // validation runs.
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
            string newError = null;
            SetValidationError("DialogSettings", newError);
        }

        public long GetCustomWidth()
        {
            // Returns 0 when DialogSettings is null; otherwise it returns its Width, or 0 if that
            // is null.
            return DialogSettings?.Width ?? 0;
        }

        public long GetCustomHeight()
        {
            return DialogSettings?.Height ?? 0;
        }

        #endregion
    }
}
