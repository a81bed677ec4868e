/*
 * Holds the state of a goal demand relationship: a name, a stereotype name, source and target goal
 * ids, a stereotype id and a query-only flag. CopyFromViewData loads these through the setters,
 * which run Validate and raise change events, and CopyToViewData writes them back into a
 * GoalDemandRelationshipViewData. Validate calls one check per property. GetObservedEntityIds
 * yields the non-null ids the relationship depends on.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// <see cref="GoalDemandRelationshipViewData"/> provides access to a ViewData object
    /// </summary>
    [ViewModel(typeof(GoalDemandRelationshipViewData))]
    public class GoalDemandRelationshipViewModel : ValidatingViewModel
    {
        #region General services

        /// <summary>
        /// Backing fields written through the setters; the id fields are compared ignoring version.
        /// </summary>
        private string _name;

        private string _stereoTypeName;

        private EntityId _sourceGoalId;

        private EntityId _targetGoalId;

        private EntityId _stereoTypeId;

        private bool _isQueryOnly;

        /// <summary>
        /// GoalDemandRelationshipViewModel constructor
        /// </summary>
        public GoalDemandRelationshipViewModel() { }

        #endregion

        #region Attributes

        /// <see cref="GoalDemandRelationshipViewData.Name" />
        public string Name
        {
            get { return _name; }
            set
            {
                // String != compares contents; an unchanged name skips validation and the event.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <see cref="GoalDemandRelationshipViewData.StereoTypeName" />
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The internal setter limits writes to this assembly and, unlike the other setters,
            // only raises the event without validating.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <see cref="GoalDemandRelationshipViewData.SourceGoalId" />
        public EntityId SourceGoalId
        {
            get { return _sourceGoalId; }
            set
            {
                // The id is stored and validated before comparing, so an equal id still replaces
                // the stored instance. The event fires from null to non-null, or when a non-null
                // old id differs ignoring version. Example: goal G version 1 replaced by G version
                // 2 is stored silently.
                var oldValue = _sourceGoalId;
                _sourceGoalId = value;
                Validate();
                if ((oldValue == null && _sourceGoalId != null)
                    || (oldValue != null && (!oldValue.EqualsIgnoreVersion(_sourceGoalId))))
                {
                    FirePropertyChanged("SourceGoalId");
                }
            }
        }

        /// <see cref="GoalDemandRelationshipViewData.TargetGoalId" />
        public EntityId TargetGoalId
        {
            get { return _targetGoalId; }
            set
            {
                // Same store-then-compare logic as SourceGoalId.
                var oldValue = _targetGoalId;
                _targetGoalId = value;
                Validate();
                if ((oldValue == null && _targetGoalId != null)
                    || (oldValue != null && (!oldValue.EqualsIgnoreVersion(_targetGoalId))))
                {
                    FirePropertyChanged("TargetGoalId");
                }
            }
        }

        /// <see cref="GoalDemandRelationshipViewData.StereoTypeId" />
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && (!oldValue.EqualsIgnoreVersion(_stereoTypeId))))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <see cref="ValidatingViewModel.Validate" />
        protected override void Validate()
        {
            // Runs every per-property check on each change, so all error entries are refreshed
            // together.
            ValidateName();
            ValidateStereoTypeName();
            ValidateSourceGoalId();
            ValidateTargetGoalId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }

        private void ValidateName()
        {
            // Each check passes default(string), which is null, as the error for its property
            // name.
            var error = default(string);
            SetValidationError("Name", error);
        }

        private void ValidateStereoTypeName()
        {
            var error = default(string);
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateSourceGoalId()
        {
            var error = default(string);
            SetValidationError("SourceGoalId", error);
        }

        private void ValidateTargetGoalId()
        {
            var error = default(string);
            SetValidationError("TargetGoalId", error);
        }

        private void ValidateStereoTypeId()
        {
            var error = default(string);
            SetValidationError("StereoTypeId", error);
        }

        #endregion

        #region View data copying functions

        /// <see cref="ViewModel.CopyFromViewData" />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type. Each value then
            // goes through its setter, so changed values validate and notify.
            var goaldemandrelationshipviewdata = (GoalDemandRelationshipViewData) viewData;

            Name = goaldemandrelationshipviewdata.Name;
            // The internal setter raises an event on change but skips validation.
            StereoTypeName = goaldemandrelationshipviewdata.StereoTypeName;
            SourceGoalId = goaldemandrelationshipviewdata.SourceGoalId;
            TargetGoalId = goaldemandrelationshipviewdata.TargetGoalId;
            StereoTypeId = goaldemandrelationshipviewdata.StereoTypeId;
            IsQueryOnly = goaldemandrelationshipviewdata.IsQueryOnly;
        }

        /// <see cref="ViewModel.CopyToViewData" />
        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the values back into the view data through the same cast.
            var goaldemandrelationshipviewdata = (GoalDemandRelationshipViewData) viewData;
            goaldemandrelationshipviewdata.Name = Name;
            goaldemandrelationshipviewdata.SourceGoalId = SourceGoalId;
            goaldemandrelationshipviewdata.TargetGoalId = TargetGoalId;
            goaldemandrelationshipviewdata.StereoTypeId = StereoTypeId;
            goaldemandrelationshipviewdata.IsQueryOnly = IsQueryOnly;
        }

        #endregion

        #region Observable elements

        /// <see cref="ViewModel.GetObservedEntityIds" />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // This is an iterator, so the ids are read when it is enumerated. The order is own id,
            // source goal, target goal, then stereotype, with nulls skipped. Example: with only
            // SourceGoalId set, it yields one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceGoalId != null)
            {
                yield return SourceGoalId;
            }

            if (TargetGoalId != null)
            {
                yield return TargetGoalId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion

        /// <see cref="GoalDemandRelationshipViewData.IsQueryOnly" />
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                // The flag uses the ordinary guard: store, validate, notify only on a change.
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        /// <summary>
        /// Last check called from Validate, passing a null error for IsQueryOnly.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
            var error = default(string);
            SetValidationError("IsQueryOnly", error);
        }
    }
}
