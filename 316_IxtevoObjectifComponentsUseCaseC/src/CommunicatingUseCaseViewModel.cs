/*
 * Holds display state for one use case: its name, its stereotype, its current state and a
 * stereotype hierarchy string, all filled from CommunicatingUseCaseViewData by CopyFromViewData.
 * Every setter compares before storing and raises a change notification only when the value
 * differs, and the entity-id setters use EqualsIgnoreVersion for that test. Setting UseCaseId or
 * StereoTypeHierarchy reruns Validate, which calls one helper per property, and each helper passes
 * a null error to SetValidationError. GetObservedEntityIds gives the base class the non-null ids
 * this model depends on, and GetDevianceCommandContextEntityIds supplies UseCaseId as command
 * context.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// ViewData: CommunicatingUseCaseViewData
    /// </summary>
    [ViewModel(typeof(CommunicatingUseCaseViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class CommunicatingUseCaseViewModel : ValidatingViewModel
    {
        /// <summary>
        /// The setter is internal, so only code in this assembly, such as CopyFromViewData, updates
        /// the name. String != compares by value, so assigning an equal string raises no
        /// notification.
        /// </summary>
        private string _UseCaseName;
        public string UseCaseName
        {
            get { return _UseCaseName; }
            internal set
            {
                if (_UseCaseName != value)
                {
                    _UseCaseName = value;

                    FirePropertyChanged("UseCaseName");
                }
            }
        }

        private string _StereoTypeName;
        public string StereoTypeName
        {
            get { return _StereoTypeName; }
            internal set
            {
                if (_StereoTypeName != value)
                {
                    _StereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Updates the id and the name together. The id goes through its setter and notifies only
        /// on change. The name is written straight to the field, so StereoTypeName is announced
        /// even when the name stays the same.
        /// </summary>
        internal void SetStereoType(EntityId stereoTypeId, string stereoTypeName)
        {
            StereoTypeId = stereoTypeId;
            _StereoTypeName = stereoTypeName;
            FirePropertyChanged("StereoTypeName");
        }

        private EntityId _UseCaseId;
        public EntityId UseCaseId
        {
            get { return _UseCaseId; }
            set
            {
                // The previous id is kept so the change test can run after the new id has been
                // stored and validated.
                EntityId oldValue = _UseCaseId;
                _UseCaseId = value;
                // Validate runs on every assignment, even one that leaves the id unchanged, and
                // before the notification, so the validation errors are already recorded when
                // listeners hear of the change.
                Validate();
                // A notification fires when null becomes non-null, or when the old id is not
                // EqualsIgnoreVersion to the new one. Null to null stays silent, and non-null to
                // null depends on how EqualsIgnoreVersion treats a null argument.
                if (oldValue == null && _UseCaseId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_UseCaseId))
                {

                    FirePropertyChanged("UseCaseId");
                }
            }
        }

        private EntityId _StereoTypeId;
        public EntityId StereoTypeId
        {
            get { return _StereoTypeId; }
            internal set
            {
                EntityId oldValue = _StereoTypeId;
                _StereoTypeId = value;
                // This uses the same change test as UseCaseId but never calls Validate.
                if (oldValue == null && _StereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_StereoTypeId))
                {

                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// The icon bytes are compared by array reference, not by content. A new array with
        /// identical bytes still notifies, while changing the stored array in place does not.
        /// </summary>
        private byte[] _CurrentStateIcon;
        public byte[] CurrentStateIcon
        {
            get { return _CurrentStateIcon; }
            internal set
            {
                if (_CurrentStateIcon != value)
                {
                    _CurrentStateIcon = value;

                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        private string _CurrentStateName;
        public string CurrentStateName
        {
            get { return _CurrentStateName; }
            internal set
            {
                if (_CurrentStateName != value)
                {
                    _CurrentStateName = value;

                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        private EntityId _CurrentStateId;
        public EntityId CurrentStateId
        {
            get { return _CurrentStateId; }
            internal set
            {
                EntityId oldValue = _CurrentStateId;
                _CurrentStateId = value;
                if (oldValue == null && _CurrentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_CurrentStateId))
                {

                    FirePropertyChanged("CurrentStateId");
                }
            }
        }

        private string _StereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _StereoTypeHierarchy; }
            set
            {
                // This setter is public, but it stores, validates and notifies only on an actual
                // change, unlike UseCaseId, which validates on every assignment.
                if (_StereoTypeHierarchy != value)
                {
                    var oldValue = _StereoTypeHierarchy;
                    _StereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Runs one helper per property in declaration order. None of them computes an error; each
        /// passes null for its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateUseCaseName();
            ValidateStereoTypeName();
            ValidateUseCaseId();
            ValidateStereoTypeId();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateUseCaseName()
        {
            string error = null;
            SetValidationError("UseCaseName", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateUseCaseId()
        {
            string error = null;
            SetValidationError("UseCaseId", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        private void ValidateCurrentStateIcon()
        {
            string error = null;
            SetValidationError("CurrentStateIcon", error);
        }

        private void ValidateCurrentStateName()
        {
            string error = null;
            SetValidationError("CurrentStateName", error);
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            SetValidationError("CurrentStateId", error);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("StereoTypeHierarchy", error);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other view data type. Each assignment goes
        /// through its setter, so only changed values notify. Validate can run twice here: once for
        /// UseCaseId, and again if StereoTypeHierarchy changed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CommunicatingUseCaseViewData data = (CommunicatingUseCaseViewData)viewData;
            UseCaseName = data.UseCaseName;
            StereoTypeName = data.StereoTypeName;
            UseCaseId = data.UseCaseId;
            StereoTypeId = data.StereoTypeId;
            CurrentStateIcon = data.CurrentStateIcon;
            CurrentStateName = data.CurrentStateName;
            CurrentStateId = data.CurrentStateId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Only UseCaseId is written back. The names, state and stereotype values flow one way,
        /// from the view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CommunicatingUseCaseViewData data = (CommunicatingUseCaseViewData)viewData;
            data.UseCaseId = UseCaseId;
        }

        /// <summary>
        /// Lazily yields the base EntityId, then the use case, stereotype and current state ids,
        /// skipping each null. The values are read at enumeration time, and an id that appears
        /// twice is yielded twice.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (UseCaseId != null)
            {
                yield return UseCaseId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        /// <summary>
        /// Yields exactly one element, UseCaseId, with no null check, so that element is null while
        /// no use case is set.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return UseCaseId;
        }
    }
}
