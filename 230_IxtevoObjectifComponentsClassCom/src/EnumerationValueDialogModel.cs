/*
 * Holds the editable fields of an enumeration value dialog and keeps their validation errors
 * current. Each string property setter stores a changed value, runs Validate over every field and
 * only then raises the change notice, so listeners already see the new errors. Validate calls one
 * check per property, and only the name check can produce an error. CopyFromViewData loads the
 * fields from an EnumerationValueDialogData through those same setters, and CopyToViewData writes
 * them back with plain assignments.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Edits an enumeration value: its name, value, technical name and note, shown under the
    /// enumeration that owns it. The name is required.
    /// </summary>
    [ViewModel(typeof(EnumerationValueDialogData))]
    public class EnumerationValueDialogModel : ValidatingViewModel
    {
        #region Construction and Destruction

        /// <summary>
        /// Runs no validation, so the missing-name error appears only once a setter or
        /// CopyFromViewData calls Validate.
        /// </summary>
        public EnumerationValueDialogModel()
        {
        }

        #endregion Construction and Destruction

        #region Properties

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // A value equal to the current one changes nothing: no validation and no event.
                // The comparison is ordinal, so "Red" and "red" count as different, and null over
                // null is skipped.
                if (_name != value) { _name = value; Validate(); FirePropertyChanged(nameof(Name)); }
            }
        }

        private string _note;
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (_note != value) { _note = value; Validate(); FirePropertyChanged(nameof(Note)); }
            }
        }

        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Changing a field that has no rule still re-runs every check, including the name
                // check.
                if (_value != value) { _value = value; Validate(); FirePropertyChanged(nameof(Value)); }
            }
        }

        private string _technicalName;
        public string TechnicalName
        {
            get
            {
                return _technicalName;
            }
            set
            {
                if (_technicalName != value) { _technicalName = value; Validate(); FirePropertyChanged(nameof(TechnicalName)); }
            }
        }

        private string _assignedLanguage;
        public string AssignedLanguage
        {
            get
            {
                return _assignedLanguage;
            }
            set
            {
                if (_assignedLanguage != value) { _assignedLanguage = value; Validate(); FirePropertyChanged(nameof(AssignedLanguage)); }
            }
        }

        private string _parentTechnicalName;
        public string ParentTechnicalName
        {
            get
            {
                return _parentTechnicalName;
            }
            set
            {
                if (_parentTechnicalName != value) { _parentTechnicalName = value; Validate(); FirePropertyChanged(nameof(ParentTechnicalName)); }
            }
        }

        private string _parentName;
        public string ParentName
        {
            get
            {
                return _parentName;
            }
            set
            {
                if (_parentName != value) { _parentName = value; Validate(); FirePropertyChanged(nameof(ParentName)); }
            }
        }

        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value) { _tabPositionSettings = value; Validate(); FirePropertyChanged(nameof(TabPositionSettings)); }
            }
        }

        private EntityId _parentId;
        public EntityId ParentId
        {
            get
            {
                return _parentId;
            }
            set
            {
                // The old value is kept only to decide below whether to raise the change notice.
                // The new value is stored and validated in every case, even when it is equal.
                EntityId previousValue = _parentId;

                _parentId = value;
                Validate();
                // The notice is raised when the value goes from null to an id, or when
                // EqualsIgnoreVersion reports the old id different from the new one. Example: a
                // new id that EqualsIgnoreVersion calls equal, differing only in version, is
                // stored silently, and null replacing null raises nothing.
                if ((previousValue == null && _parentId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_parentId) == false)))
                {
                    FirePropertyChanged(nameof(ParentId));
                }
            }
        }

        private bool _isReadOnly;
        /// <summary>Property accessor for the IsReadOnly</summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            // Unlike the other setters, this one does not run Validate.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        #endregion Properties

        #region Validation

        /// <summary>
        /// Runs all ten checks on every call, so one edit refreshes every property's error entry.
        /// The IsReadOnly setter is the only setter that does not trigger it.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateNote();
            ValidateValue();
            ValidateTechnicalName();
            ValidateAssignedLanguage();
            ValidateParentTechnicalName();
            ValidateParentName();
            ValidateTabPositionSettings();
            ValidateParentId();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string error = null;

            // Null and empty both count as missing. A name of only whitespace passes.
            if (string.IsNullOrEmpty(_name))
            {
                // The message text is looked up through LocalizationService by key rather than
                // written here.
                error = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
            }

            // This is called whether or not there is an error, so each pass writes Name's entry:
            // the message when the name is null or empty, otherwise null.
            SetValidationError(nameof(Name), error);
        }

        /// <summary>
        /// Note has no rule, so its entry always receives null. The same holds for every remaining
        /// check method down to ValidateIsReadOnly.
        /// </summary>
        private void ValidateNote()
        {
            string error = null;

            SetValidationError(nameof(Note), error);
        }

        private void ValidateValue()
        {
            string error = null;

            SetValidationError(nameof(Value), error);
        }

        private void ValidateTechnicalName()
        {
            string error = null;

            SetValidationError(nameof(TechnicalName), error);
        }

        private void ValidateAssignedLanguage()
        {
            string error = null;

            SetValidationError(nameof(AssignedLanguage), error);
        }

        private void ValidateParentTechnicalName()
        {
            string error = null;

            SetValidationError(nameof(ParentTechnicalName), error);
        }

        private void ValidateParentName()
        {
            string error = null;

            SetValidationError(nameof(ParentName), error);
        }

        private void ValidateTabPositionSettings()
        {
            string error = null;

            SetValidationError(nameof(TabPositionSettings), error);
        }

        private void ValidateParentId()
        {
            string error = null;

            SetValidationError(nameof(ParentId), error);
        }

        private void ValidateIsReadOnly()
        {
            string error = null;

            // IsReadOnly is checked on every Validate pass even though its own setter never runs
            // Validate.
            SetValidationError(nameof(IsReadOnly), error);
        }

        #endregion Validation

        /// <summary>
        /// Assigns through the public setters, so each of the nine fields runs Validate and may
        /// raise a change notice. A viewData of another type fails the cast with
        /// InvalidCastException. IsReadOnly is not read from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            EnumerationValueDialogData enumerationValueDialogData = (EnumerationValueDialogData)viewData;
            Name = enumerationValueDialogData.Name;
            Note = enumerationValueDialogData.Note;
            Value = enumerationValueDialogData.Value;
            TechnicalName = enumerationValueDialogData.TechnicalName;
            AssignedLanguage = enumerationValueDialogData.AssignedLanguage;
            ParentTechnicalName = enumerationValueDialogData.ParentTechnicalName;
            ParentName = enumerationValueDialogData.ParentName;
            TabPositionSettings = enumerationValueDialogData.TabPositionSettings;
            // ParentId is copied last. An incoming id that differs from the current one only in
            // version is stored without a ParentId notice.
            ParentId = enumerationValueDialogData.ParentId;
        }

        /// <summary>
        /// Writes the same nine fields back with plain assignments. No validation runs here, and
        /// IsReadOnly is not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            EnumerationValueDialogData enumerationValueDialogData = (EnumerationValueDialogData)viewData;
            enumerationValueDialogData.Name = Name;
            enumerationValueDialogData.Note = Note;
            enumerationValueDialogData.Value = Value;
            enumerationValueDialogData.TechnicalName = TechnicalName;
            enumerationValueDialogData.AssignedLanguage = AssignedLanguage;
            enumerationValueDialogData.ParentTechnicalName = ParentTechnicalName;
            enumerationValueDialogData.ParentName = ParentName;
            enumerationValueDialogData.TabPositionSettings = TabPositionSettings;
            enumerationValueDialogData.ParentId = ParentId;
        }

        /// <summary>
        /// Yields at most one id, the inherited EntityId. ParentId plays no part here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no EntityId, nothing is observed.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
