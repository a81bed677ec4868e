/*
 * Holds the choices of a dialog for duplicating an entity: a name, a stereotype given by id, name
 * and hierarchy, and a set of boolean flags named after the related data to duplicate. Values come
 * in through CopyFromViewData and go back through CopyToViewData on an
 * EntityDuplicationSettingsDialogData. Every public setter reruns Validate over all sixteen
 * properties before raising its change event. StereoTypeName has an internal setter that does not
 * validate. When the model writes back, the four sub-activity detail flags count only if
 * DuplicateSubActivities is also set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(EntityDuplicationSettingsDialogData))]
    public class EntityDuplicationSettingsDialogModel : ValidatingViewModel
    {
        #region Properties

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            // Assigning an equal string does nothing. Otherwise Validate runs before
            // FirePropertyChanged, so the error state of every property is refreshed before
            // listeners learn of the new name.
            set
            {
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // The setter is internal and does not call Validate. The stereotype name is set within
            // this assembly, as in CopyFromViewData, and CopyToViewData never writes it back.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Validate runs on every assignment, even of the same id, but the change event needs a
            // different entity. An id that differs only in version, or null replaced by null,
            // raises no event.
            set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (!(oldStereoTypeId == null && _stereoTypeId == null || oldStereoTypeId != null && oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private bool _duplicateUserDefinedProperties;
        public bool DuplicateUserDefinedProperties
        {
            get
            {
                return _duplicateUserDefinedProperties;
            }
            // Each boolean flag in this class follows this pattern: a real change runs Validate
            // and then raises its change event, and assigning the current value does nothing.
            set
            {
                if (_duplicateUserDefinedProperties != value)
                {
                    var oldDuplicateUserDefinedProperties = _duplicateUserDefinedProperties;
                    _duplicateUserDefinedProperties = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateUserDefinedProperties));
                }
            }
        }

        private bool _duplicateRequirementAssignments;
        public bool DuplicateRequirementAssignments
        {
            get
            {
                return _duplicateRequirementAssignments;
            }
            set
            {
                if (_duplicateRequirementAssignments != value)
                {
                    var oldDuplicateRequirementAssignments = _duplicateRequirementAssignments;
                    _duplicateRequirementAssignments = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateRequirementAssignments));
                }
            }
        }

        private bool _duplicateActivityResources;
        public bool DuplicateActivityResources
        {
            get
            {
                return _duplicateActivityResources;
            }
            set
            {
                if (_duplicateActivityResources != value)
                {
                    var oldDuplicateActivityResources = _duplicateActivityResources;
                    _duplicateActivityResources = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateActivityResources));
                }
            }
        }

        private bool _duplicateSubActivities;
        public bool DuplicateSubActivities
        {
            get
            {
                return _duplicateSubActivities;
            }
            // This is the master flag for sub-activity duplication. CopyToViewData ANDs it with
            // each of the four sub-activity detail flags.
            set
            {
                if (_duplicateSubActivities != value)
                {
                    var oldDuplicateSubActivities = _duplicateSubActivities;
                    _duplicateSubActivities = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateSubActivities));
                }
            }
        }

        private bool _duplicateCurrentState;
        public bool DuplicateCurrentState
        {
            get
            {
                return _duplicateCurrentState;
            }
            set
            {
                if (_duplicateCurrentState != value)
                {
                    var oldDuplicateCurrentState = _duplicateCurrentState;
                    _duplicateCurrentState = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateCurrentState));
                }
            }
        }

        private bool _duplicateSuccessors;
        public bool DuplicateSuccessors
        {
            get
            {
                return _duplicateSuccessors;
            }
            set
            {
                if (_duplicateSuccessors != value)
                {
                    var oldDuplicateSuccessors = _duplicateSuccessors;
                    _duplicateSuccessors = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateSuccessors));
                }
            }
        }

        private bool _duplicatePredecessors;
        public bool DuplicatePredecessors
        {
            get
            {
                return _duplicatePredecessors;
            }
            set
            {
                if (_duplicatePredecessors != value)
                {
                    var oldDuplicatePredecessors = _duplicatePredecessors;
                    _duplicatePredecessors = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicatePredecessors));
                }
            }
        }

        private bool _duplicateSubActivityPredecessors;
        public bool DuplicateSubActivityPredecessors
        {
            get
            {
                return _duplicateSubActivityPredecessors;
            }
            // The detail flags are stored independently of DuplicateSubActivities, so a choice
            // made here survives turning the master flag off and on again. It only reaches the
            // view data while DuplicateSubActivities is true.
            set
            {
                if (_duplicateSubActivityPredecessors != value)
                {
                    var oldDuplicateSubActivityPredecessors = _duplicateSubActivityPredecessors;
                    _duplicateSubActivityPredecessors = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateSubActivityPredecessors));
                }
            }
        }

        private bool _duplicateSubActivitySuccessors;
        public bool DuplicateSubActivitySuccessors
        {
            get
            {
                return _duplicateSubActivitySuccessors;
            }
            set
            {
                if (_duplicateSubActivitySuccessors != value)
                {
                    var oldDuplicateSubActivitySuccessors = _duplicateSubActivitySuccessors;
                    _duplicateSubActivitySuccessors = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateSubActivitySuccessors));
                }
            }
        }

        private bool _duplicateSubActivityResources;
        public bool DuplicateSubActivityResources
        {
            get
            {
                return _duplicateSubActivityResources;
            }
            set
            {
                if (_duplicateSubActivityResources != value)
                {
                    var oldDuplicateSubActivityResources = _duplicateSubActivityResources;
                    _duplicateSubActivityResources = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateSubActivityResources));
                }
            }
        }

        private bool _duplicateSubActivityRequirementAssignments;
        public bool DuplicateSubActivityRequirementAssignments
        {
            get
            {
                return _duplicateSubActivityRequirementAssignments;
            }
            set
            {
                if (_duplicateSubActivityRequirementAssignments != value)
                {
                    var oldDuplicateSubActivityRequirementAssignments = _duplicateSubActivityRequirementAssignments;
                    _duplicateSubActivityRequirementAssignments = value;
                    Validate();
                    FirePropertyChanged(nameof(DuplicateSubActivityRequirementAssignments));
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            // The hierarchy string is read from the view data but not written back, unlike Name
            // and StereoTypeId.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldStereoTypeHierarchy = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private bool _setCurrentDateForActivitiesStartedInPast;
        public bool SetCurrentDateForActivitiesStartedInPast
        {
            get
            {
                return _setCurrentDateForActivitiesStartedInPast;
            }
            // Unlike the sub-activity detail flags, this flag is written back without any gating.
            set
            {
                if (_setCurrentDateForActivitiesStartedInPast != value)
                {
                    var oldSetCurrentDateForActivitiesStartedInPast = _setCurrentDateForActivitiesStartedInPast;
                    _setCurrentDateForActivitiesStartedInPast = value;
                    Validate();
                    FirePropertyChanged(nameof(SetCurrentDateForActivitiesStartedInPast));
                }
            }
        }

        #endregion Properties

        #region ViewModelBase logic

        /// <summary>
        /// Called from every public setter. The sixteen checks run in a fixed order, each for
        /// exactly one property name, so a change to any field refreshes the errors of all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateDuplicateUserDefinedProperties();
            ValidateDuplicateRequirementAssignments();
            ValidateDuplicateActivityResources();
            ValidateDuplicateSubActivities();
            ValidateDuplicateCurrentState();
            ValidateDuplicateSuccessors();
            ValidateDuplicatePredecessors();
            ValidateDuplicateSubActivityPredecessors();
            ValidateDuplicateSubActivitySuccessors();
            ValidateDuplicateSubActivityResources();
            ValidateDuplicateSubActivityRequirementAssignments();
            ValidateStereoTypeHierarchy();
            ValidateSetCurrentDateForActivitiesStartedInPast();
        }

        /// <summary>
        /// Each Validate… method here passes a null message for its own property to
        /// SetValidationError; they differ only in the property name.
        /// </summary>
        private void ValidateName()
        {
            string result = null;
            SetValidationError(nameof(Name), result);
        }

        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeName), result);
        }

        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeId), result);
        }

        private void ValidateDuplicateUserDefinedProperties()
        {
            string result = null;
            SetValidationError(nameof(DuplicateUserDefinedProperties), result);
        }

        private void ValidateDuplicateRequirementAssignments()
        {
            string result = null;
            SetValidationError(nameof(DuplicateRequirementAssignments), result);
        }

        private void ValidateDuplicateActivityResources()
        {
            string result = null;
            SetValidationError(nameof(DuplicateActivityResources), result);
        }

        private void ValidateDuplicateSubActivities()
        {
            string result = null;
            SetValidationError(nameof(DuplicateSubActivities), result);
        }

        private void ValidateDuplicateCurrentState()
        {
            string result = null;
            SetValidationError(nameof(DuplicateCurrentState), result);
        }

        private void ValidateDuplicateSuccessors()
        {
            string result = null;
            SetValidationError(nameof(DuplicateSuccessors), result);
        }

        private void ValidateDuplicatePredecessors()
        {
            string result = null;
            SetValidationError(nameof(DuplicatePredecessors), result);
        }

        private void ValidateDuplicateSubActivityPredecessors()
        {
            string result = null;
            SetValidationError(nameof(DuplicateSubActivityPredecessors), result);
        }

        private void ValidateDuplicateSubActivitySuccessors()
        {
            string result = null;
            SetValidationError(nameof(DuplicateSubActivitySuccessors), result);
        }

        private void ValidateDuplicateSubActivityResources()
        {
            string result = null;
            SetValidationError(nameof(DuplicateSubActivityResources), result);
        }

        private void ValidateDuplicateSubActivityRequirementAssignments()
        {
            string result = null;
            SetValidationError(nameof(DuplicateSubActivityRequirementAssignments), result);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeHierarchy), result);
        }

        /// <summary>
        /// Assigns through the setters, so each changed public value triggers a full Validate. The
        /// flags are loaded first and the name and stereotype fields after them, with
        /// StereoTypeName going through its internal setter.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (EntityDuplicationSettingsDialogData)viewData;
            DuplicateUserDefinedProperties = castedViewData.DuplicateUserDefinedProperties;
            DuplicateRequirementAssignments = castedViewData.DuplicateRequirementAssignments;
            DuplicateActivityResources = castedViewData.DuplicateActivityResources;
            DuplicateSubActivities = castedViewData.DuplicateSubActivities;
            DuplicateCurrentState = castedViewData.DuplicateCurrentState;
            DuplicateSuccessors = castedViewData.DuplicateSuccessors;
            DuplicatePredecessors = castedViewData.DuplicatePredecessors;
            DuplicateSubActivityPredecessors = castedViewData.DuplicateSubActivityPredecessors;
            DuplicateSubActivitySuccessors = castedViewData.DuplicateSubActivitySuccessors;
            DuplicateSubActivityResources = castedViewData.DuplicateSubActivityResources;
            DuplicateSubActivityRequirementAssignments = castedViewData.DuplicateSubActivityRequirementAssignments;
            Name = castedViewData.Name;
            StereoTypeName = castedViewData.StereoTypeName;
            StereoTypeId = castedViewData.StereoTypeId;
            StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
            SetCurrentDateForActivitiesStartedInPast = castedViewData.SetCurrentDateForActivitiesStartedInPast;
        }

        /// <summary>
        /// Writes Name, StereoTypeId, the master flag and the top-level flags. StereoTypeName and
        /// StereoTypeHierarchy are not copied back.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (EntityDuplicationSettingsDialogData)viewData;
            castedViewData.Name = Name;
            castedViewData.StereoTypeId = StereoTypeId;
            castedViewData.DuplicateUserDefinedProperties = DuplicateUserDefinedProperties;
            castedViewData.DuplicateRequirementAssignments = DuplicateRequirementAssignments;
            castedViewData.DuplicateActivityResources = DuplicateActivityResources;
            castedViewData.DuplicateCurrentState = DuplicateCurrentState;
            castedViewData.DuplicateSuccessors = DuplicateSuccessors;
            castedViewData.DuplicatePredecessors = DuplicatePredecessors;
            castedViewData.DuplicateSubActivities = DuplicateSubActivities;
            // The four detail flags are gated by the master flag. For example,
            // DuplicateSubActivities false with DuplicateSubActivityPredecessors true writes
            // false, and with both true it writes true.
            castedViewData.DuplicateSubActivityPredecessors = DuplicateSubActivities && DuplicateSubActivityPredecessors;
            castedViewData.DuplicateSubActivitySuccessors = DuplicateSubActivities && DuplicateSubActivitySuccessors;
            castedViewData.DuplicateSubActivityResources = DuplicateSubActivities && DuplicateSubActivityResources;
            castedViewData.DuplicateSubActivityRequirementAssignments = DuplicateSubActivities && DuplicateSubActivityRequirementAssignments;
            castedViewData.SetCurrentDateForActivitiesStartedInPast = SetCurrentDateForActivitiesStartedInPast;
        }

        /// <summary>
        /// Observes the model's own EntityId and the selected stereotype id, skipping either when
        /// null. Assigning a new StereoTypeId changes which entities this yields.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion ViewModelBase logic
        public EntityDuplicationSettingsDialogModel() : base()
        {
        }

        /// <summary>
        /// This check is declared after the constructor but is still called, last, from Validate.
        /// It follows the same null-message pattern as the others.
        /// </summary>
        private void ValidateSetCurrentDateForActivitiesStartedInPast()
        {
            string result = null;
            SetValidationError(nameof(SetCurrentDateForActivitiesStartedInPast), result);
        }
    }
}
