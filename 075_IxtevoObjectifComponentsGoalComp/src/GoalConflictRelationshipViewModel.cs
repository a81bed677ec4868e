/*
 * Holds the editable state of a conflict link between two goals, identified by a source and a
 * target goal id plus a stereotype id, and keeps it in step with a
 * GoalConflictRelationshipViewData. Data enters through CopyFromViewData, which assigns each value
 * through its property setter, and leaves through CopyToViewData. Each public setter stores the
 * value, runs Validate, and then raises a property-changed notification, so bound views see the
 * new value only after validation has run. GetObservedEntityIds reports which entity ids this
 * model depends on, taken from the same id fields the setters maintain.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Connects a pair of <see cref="GoalViewModel">goals</see>, indicating that the goals are in conflict with each other.
    /// </summary>
    [ViewModel(typeof(GoalConflictRelationshipViewData))]
    public class GoalConflictRelationshipViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// Backing fields for the id properties; their setters compare old and new with
        /// EqualsIgnoreVersion rather than plain equality.
        /// </summary>
        private EntityId _targetGoalId;
        private EntityId _sourceGoalId;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        public GoalConflictRelationshipViewModel()
        {
        }

        /// <summary />
        public string Name
        {
            get => _name;
            set
            {
                // Validation and the change event run only when the string really differs, so
                // assigning the same name again raises nothing.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary />
        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Only code in the same assembly can set this, and unlike the other setters it skips
            // Validate and raises only the change event.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        /// <summary />
        public EntityId TargetGoalId
        {
            get => _targetGoalId;
            set
            {
                // The field is always overwritten and validated, even when the id is equal, so a
                // newer version of the same entity replaces the stored one.
                var oldValue = _targetGoalId;
                _targetGoalId = value;
                Validate();
                // An event fires when the id goes from null to a value, or when the old id refers
                // to a different entity. For example, replacing entity 7 version 1 with entity 7
                // version 2 updates the field silently, while replacing it with entity 8 raises
                // TargetGoalId. Null to null raises nothing.
                if (((oldValue == null && _targetGoalId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetGoalId))))
                {
                    FirePropertyChanged(nameof(TargetGoalId));
                }
            }
        }
        /// <summary />
        public EntityId SourceGoalId
        {
            get => _sourceGoalId;
            set
            {
                var oldValue = _sourceGoalId;
                _sourceGoalId = value;
                Validate();
                if (((oldValue == null && _sourceGoalId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceGoalId))))
                {
                    FirePropertyChanged(nameof(SourceGoalId));
                }
            }
        }
        /// <summary />
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <inheritdoc />
        protected override void Validate()
        {
            // Runs every per-property check in turn, so a change to one property refreshes the
            // error state of all of them.
            ValidateName();
            ValidateStereoTypeName();
            ValidateTargetGoalId();
            ValidateSourceGoalId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }
        private void ValidateName()
        {
            // In this class every check records a null error for its property.
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }
        private void ValidateTargetGoalId()
        {
            string validationError = null;
            SetValidationError(nameof(TargetGoalId), validationError);
        }
        private void ValidateSourceGoalId()
        {
            string validationError = null;
            SetValidationError(nameof(SourceGoalId), validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }
        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed.
            var goalConflictRelationshipViewData = (GoalConflictRelationshipViewData)viewData;
            // Assigning through the setters rather than the fields means each changed value is
            // validated and announced to bindings.
            Name = goalConflictRelationshipViewData.Name;
            StereoTypeName = goalConflictRelationshipViewData.StereoTypeName;
            TargetGoalId = goalConflictRelationshipViewData.TargetGoalId;
            SourceGoalId = goalConflictRelationshipViewData.SourceGoalId;
            StereoTypeId = goalConflictRelationshipViewData.StereoTypeId;
            IsQueryOnly = goalConflictRelationshipViewData.IsQueryOnly;
        }
        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            var goalConflictRelationshipViewData = (GoalConflictRelationshipViewData)viewData;
            // Writes back Name, the two goal ids, the stereotype id and IsQueryOnly.
            goalConflictRelationshipViewData.Name = Name;
            goalConflictRelationshipViewData.TargetGoalId = TargetGoalId;
            goalConflictRelationshipViewData.SourceGoalId = SourceGoalId;
            goalConflictRelationshipViewData.StereoTypeId = StereoTypeId;
            goalConflictRelationshipViewData.IsQueryOnly = IsQueryOnly;
        }
        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A lazy iterator: it yields the model's own EntityId first, then target, source and
            // stereotype ids, skipping any that are null.
            if (EntityId != null) { yield return EntityId; }
            if (TargetGoalId != null) { yield return TargetGoalId; }
            if (SourceGoalId != null) { yield return SourceGoalId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
        }

        /// <summary />
        public bool IsQueryOnly
        {
            get => _isQueryOnly;
            set
            {
                // Only a real change from true to false or back validates and raises IsQueryOnly.
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
        private void ValidateIsQueryOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsQueryOnly), validationError);
        }
    }
}
