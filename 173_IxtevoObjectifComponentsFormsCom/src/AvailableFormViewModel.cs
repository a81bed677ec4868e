/*
 * Holds one available form's name, stereotype and context stereotype data, a default flag and a
 * hierarchy string, ready for binding. CopyFromViewData fills all seven properties from an
 * AvailableFormViewData. CopyToViewData writes back only Name, StereoTypeId and
 * ContextStereoTypeId, so the other four values only flow from the view data into the model. The
 * setters for Name, both ids, IsDefault and StereoTypeHierarchy run Validate before raising change
 * notification. GetObservedEntityIds reports the model's own id and the two stereotype ids
 * whenever they are set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(AvailableFormViewData))]
    public class AvailableFormViewModel : ValidatingViewModel
    {
        #region Constructor
        public AvailableFormViewModel()
        {
        }
        #endregion

        #region Copying
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes another ViewData type.
            // Each assignment below goes through its property setter, so changed values raise
            // notifications, and five of them rerun Validate.
            var data = (AvailableFormViewData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            ContextStereoTypeName = data.ContextStereoTypeName;
            ContextStereoTypeId = data.ContextStereoTypeId;
            IsDefault = data.IsDefault;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped. For example, an entry without a context stereotype yields only
            // EntityId and StereoTypeId, so the observer list never holds null.
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (ContextStereoTypeId != null) yield return ContextStereoTypeId;
        }
        #endregion

        #region Name

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // String == compares contents. Assigning the same text therefore skips validation
                // and notification.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion
        #region StereoTypeName

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only code in this assembly, such as CopyFromViewData, can set the stereotype name;
            // outside bindings can only read it.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        #endregion

        #region StereoTypeId

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // There is no early exit here, so the field is always overwritten and Validate
                // always runs, even for an equal id.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Notification fires when null becomes non-null, or when a non-null old id is
                // unequal by EqualsIgnoreVersion. Two nulls raise nothing. An id that compares
                // equal under that method replaces the stored instance silently.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged("StereoTypeId");
            }
        }
        #endregion

        #region ContextStereoTypeName

        private string _contextStereoTypeName;

        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            // Internal for the same reason as StereoTypeName: it is set from view data, not from
            // the UI.
            internal set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        #endregion
        #region ContextStereoTypeId

        private EntityId _contextStereoTypeId;

        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            set
            {
                // Same rule as StereoTypeId: the field is always replaced and revalidated, and
                // notification depends on the null and EqualsIgnoreVersion checks.
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                if (oldValue == null && _contextStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId))
                    FirePropertyChanged("ContextStereoTypeId");
            }
        }

        #endregion

        #region Validation
        /// <summary>
        /// Runs all seven per-property checks in turn. Each currently passes a null result, so a
        /// call reports no message for any property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateIsDefault();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// New rules for Name belong here: set validationResult to a message before the
        /// SetValidationError call.
        /// </summary>
        private void ValidateName()
        {
            string validationResult = null;
            SetValidationError("Name", validationResult);
        }
        private void ValidateStereoTypeName()
        {
            string validationResult = null;
            SetValidationError("StereoTypeName", validationResult);
        }
        private void ValidateStereoTypeId()
        {
            string validationResult = null;
            SetValidationError("StereoTypeId", validationResult);
        }
        private void ValidateContextStereoTypeName()
        {
            string validationResult = null;
            SetValidationError("ContextStereoTypeName", validationResult);
        }
        private void ValidateContextStereoTypeId()
        {
            string validationResult = null;
            SetValidationError("ContextStereoTypeId", validationResult);
        }
        #endregion

        #region CopyToViewData
        /// <summary>
        /// Only these three values are sent back. Changes to StereoTypeName, ContextStereoTypeName,
        /// IsDefault or StereoTypeHierarchy are not written into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (AvailableFormViewData)viewData;
            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.ContextStereoTypeId = ContextStereoTypeId;
        }
        #endregion

        #region IsDefault

        private bool _isDefault;

        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                // The guard means toggling to the current value neither revalidates nor notifies.
                if (_isDefault != value)
                {
                    bool oldValue = _isDefault;
                    _isDefault = value;
                    Validate();
                    FirePropertyChanged("IsDefault");
                }
            }
        }

        private void ValidateIsDefault()
        {
            string validationResult = null;
            SetValidationError("IsDefault", validationResult);
        }

        #endregion

        #region StereoTypeHierarchy

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Uses the same by-content string check as Name, followed by validation and then
                // notification.
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationResult = null;
            SetValidationError("StereoTypeHierarchy", validationResult);
        }

        #endregion
    }
}
