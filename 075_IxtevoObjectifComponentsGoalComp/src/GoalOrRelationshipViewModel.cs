/*
 * A view model for a goal-or-relationship element that carries a name, stereotype data, source and
 * target goal ids, and a query-only flag. Each public setter except StereoTypeName re-runs
 * Validate and then raises PropertyChanged when the value changed. CopyFromViewData fills the
 * properties from GoalOrRelationshipViewData through those setters, and CopyToViewData writes them
 * back. GetObservedEntityIds gives the framework the non-null entity ids to watch.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(GoalOrRelationshipViewData))]
    public class GoalOrRelationshipViewModel : ValidatingViewModel
    {
        #region Properties
        private string _name;
        /// <summary>
        /// Names are compared by string value, so assigning the same text skips both validation and
        /// notification.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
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
        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // This setter is internal and raises PropertyChanged on a change without calling
            // Validate, so the StereoTypeName error is recomputed only when another property
            // triggers validation.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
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
            // The value is always stored and validated. The event fires only if the ids differ
            // ignoring version. For example, null to an id raises it, and an id to the same id at
            // another version does not. The same rule applies to TargetGoalId and SourceGoalId.
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null) && (_stereoTypeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private EntityId _targetGoalId;
        public EntityId TargetGoalId
        {
            get
            {
                return _targetGoalId;
            }
            set
            {
                EntityId oldValue = _targetGoalId;
                _targetGoalId = value;
                Validate();
                if ((oldValue == null) && (_targetGoalId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_targetGoalId))
                {
                    FirePropertyChanged("TargetGoalId");
                }
            }
        }
        private EntityId _sourceGoalId;
        public EntityId SourceGoalId
        {
            get
            {
                return _sourceGoalId;
            }
            set
            {
                EntityId oldValue = _sourceGoalId;
                _sourceGoalId = value;
                Validate();
                if ((oldValue == null) && (_sourceGoalId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_sourceGoalId))
                {
                    FirePropertyChanged("SourceGoalId");
                }
            }
        }
        #endregion
        #region Constructors
        public GoalOrRelationshipViewModel()
        {
        }
        #endregion
        #region Validation
        /// <summary>
        /// Runs all six per-property checks in declaration order, ending with IsQueryOnly, which is
        /// declared after the copy methods.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateTargetGoalId();
            ValidateSourceGoalId();
            ValidateIsQueryOnly();
        }

        private void ValidateName()
        {
            string nameError = null;

            SetValidationError("Name", nameError);
        }

        private void ValidateStereoTypeName()
        {
            string stereoTypeNameError = null;

            SetValidationError("StereoTypeName", stereoTypeNameError);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdError = null;

            SetValidationError("StereoTypeId", stereoTypeIdError);
        }

        private void ValidateTargetGoalId()
        {
            string targetGoalIdError = null;

            SetValidationError("TargetGoalId", targetGoalIdError);
        }

        private void ValidateSourceGoalId()
        {
            string sourceGoalIdError = null;

            SetValidationError("SourceGoalId", sourceGoalIdError);
        }
        #endregion
        #region ViewData copy
        /// <summary>
        /// The cast throws for any other ViewData type. Each setter runs in turn, so several
        /// PropertyChanged events can fire during one load, and StereoTypeName is set through its
        /// internal setter.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GoalOrRelationshipViewData)viewData;

            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;
            this.TargetGoalId = data.TargetGoalId;
            this.SourceGoalId = data.SourceGoalId;
            this.IsQueryOnly = data.IsQueryOnly;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GoalOrRelationshipViewData)viewData;

            data.Name = this.Name;
            data.StereoTypeId = this.StereoTypeId;
            data.TargetGoalId = this.TargetGoalId;
            data.SourceGoalId = this.SourceGoalId;
            data.IsQueryOnly = this.IsQueryOnly;
        }

        /// <summary>
        /// Yields the non-null ids in the order EntityId, StereoTypeId, TargetGoalId, SourceGoalId.
        /// For example, with only the two goal ids set, it yields TargetGoalId then SourceGoalId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
            if (StereoTypeId != null) { yield return StereoTypeId; }
            if (TargetGoalId != null) { yield return TargetGoalId; }
            if (SourceGoalId != null) { yield return SourceGoalId; }
        }
        #endregion

        private bool _isQueryOnly;
        /// <summary>
        /// The flag triggers Validate and PropertyChanged only when it flips. Setting true twice
        /// runs them once.
        /// </summary>
        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }
        private void ValidateIsQueryOnly()
        {
            string isQueryOnlyError = null;

            SetValidationError("IsQueryOnly", isQueryOnlyError);
        }
    }
}
