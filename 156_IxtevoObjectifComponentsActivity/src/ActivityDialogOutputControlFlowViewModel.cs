/*
 * Models one outgoing control-flow link of an activity for a dialog: the target activity and its
 * name, a stereotype, the relationship type, a delay with its time unit and a loop-back flag. Data
 * is loaded from ActivityDialogOutputControlFlowViewData by CopyFromViewData or seeded by Init.
 * Every load goes through public setters that re-run Validate and notify on change. CopyToViewData
 * returns only relationship, delay, unit, target id and loop-back flag, and the ids also supply
 * the observed-entity and deviance-context lists.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModelAttribute((typeof(ActivityDialogOutputControlFlowViewData)))]
    [ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public class ActivityDialogOutputControlFlowViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Non-id setters act only when the value really changes; the id setters always store and
        /// validate, and notify only on a detected difference.
        /// </summary>
        private ControlFlowRelationshipType _relationshipType;
        private TimeUnit _delayDurationUnit;
        private EntityId _targetActivityId;
        private string _targetActivityName;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private long _delayDuration;
        private bool _isLoopBack;
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityDialogOutputControlFlowViewModel" />
        /// </summary>
        public ActivityDialogOutputControlFlowViewModel()
        {
        }

        public ControlFlowRelationshipType RelationshipType
        {
            get => _relationshipType;
            set
            {
                // Assigning the current value skips validation and notification.
                if (_relationshipType != value)
                {
                    _relationshipType = value;
                    Validate();      
                    FirePropertyChanged(nameof(RelationshipType));
                }
            }
        }

        public TimeUnit DelayDurationUnit
        {
            get => _delayDurationUnit;
            set
            {
                if (_delayDurationUnit != value)
                {
                    _delayDurationUnit = value;
                    Validate();      
                    FirePropertyChanged(nameof(DelayDurationUnit));
                }
            }
        }

        public EntityId TargetActivityId
        {
            get => _targetActivityId;
            set
            {
                // Stores and validates on every assignment. Notification happens for null to an
                // id, or when EqualsIgnoreVersion says the previous id differs; null replaced by
                // null raises nothing.
                var oldValue = _targetActivityId;
                _targetActivityId = value;
                Validate();
;
                if ((oldValue == null && _targetActivityId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetActivityId)))
                {
                    FirePropertyChanged(nameof(TargetActivityId));
                }
            }
        }



    #region Validate methods

        /// <summary>
        /// Calls the eight per-property validators in a fixed order, each reporting under its own
        /// property name via SetValidationError; all public setters here trigger it.
        /// </summary>
        protected override void Validate()
        {
            ValidateRelationshipType();
            ValidateDelayDurationUnit();
            ValidateTargetActivityId();
            ValidateTargetActivityName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateDelayDuration();
            ValidateIsLoopBack();
        }


        private void ValidateRelationshipType()
        {
            string errorMessage = null;

            SetValidationError(nameof(RelationshipType), errorMessage);
        }


        private void ValidateDelayDurationUnit()
        {
            string errorMessage = null;

            SetValidationError(nameof(DelayDurationUnit), errorMessage);
        }


        private void ValidateTargetActivityId()
        {
            string errorMessage = null;


            SetValidationError(nameof(TargetActivityId), errorMessage);
        }


    #endregion Validate methods

    #region Conversion to/from ViewData

        /// <summary>
        /// Needs the matching view-data type for the cast. TargetActivityId is set after names,
        /// stereotype and delay, and each changing assignment validates, so validation runs against
        /// partly copied state.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (ActivityDialogOutputControlFlowViewData)viewData;

            RelationshipType = source.RelationshipType;
            DelayDurationUnit = source.DelayDurationUnit;
            TargetActivityName = source.TargetActivityName;
            StereoTypeName = source.StereoTypeName;
            StereoTypeId = source.StereoTypeId;
            DelayDuration = source.DelayDuration;
            TargetActivityId = source.TargetActivityId;
            IsLoopBack = source.IsLoopBack;
            
        }

        /// <summary>
        /// Public and validating, yet never sent back by CopyToViewData.
        /// </summary>
        public string TargetActivityName
        {
            get => _targetActivityName;
            set
            {
                if (_targetActivityName != value)
                {
                    _targetActivityName = value;
                    Validate();      
                    FirePropertyChanged(nameof(TargetActivityName));
                }
            }
        }

        public string StereoTypeName
        {
            get => _stereoTypeName;
            set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    Validate();      
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Target name and stereotype stay one-way, from view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (ActivityDialogOutputControlFlowViewData)viewData;

            target.RelationshipType = RelationshipType;
            target.DelayDurationUnit = DelayDurationUnit;
            target.DelayDuration = DelayDuration;
            target.TargetActivityId = TargetActivityId;
            target.IsLoopBack = IsLoopBack;
            
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
;
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

    #endregion Conversion to/from ViewData

        /// <summary>
        /// Yields non-null ids only, ordered own EntityId, target activity, stereotype.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (TargetActivityId != null)
            {
                yield return TargetActivityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


    #region Validate methods

        private void ValidateTargetActivityName()
        {
            string errorMessage = null;


            SetValidationError(nameof(TargetActivityName), errorMessage);
        }

        /// <summary>
        /// Seeds a new link as finish-to-start with zero days of delay before setting names and
        /// then ids. A fresh model already holds 0, so the duration assignment is unchanged and
        /// silent.
        /// </summary>
        internal void Init(EntityId activityId, string activityName,
            EntityId stereoTypeId, string stereoTypeName)
        {
            RelationshipType = ControlFlowRelationshipType.FinishToStart;
            DelayDurationUnit = TimeUnit.Day;
            DelayDuration = 0;
            TargetActivityName = activityName;
            StereoTypeName = stereoTypeName;
            TargetActivityId = activityId;
            StereoTypeId = stereoTypeId;
        }



        public long DelayDuration
        {
            get => _delayDuration;
            set
            {
                if (_delayDuration != value)
                {
                    _delayDuration = value;
                    Validate();      
                    FirePropertyChanged(nameof(DelayDuration));
                }
            }
        }

        /// <summary>
        /// Each validator begins with a null message and forwards it to SetValidationError; a rule
        /// for its property goes between those two statements.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string errorMessage = null;


            SetValidationError(nameof(StereoTypeName), errorMessage);
        }


        private void ValidateDelayDuration()
        {
            string errorMessage = null;


            SetValidationError(nameof(DelayDuration), errorMessage);
        }


        private void ValidateStereoTypeId()
        {
            string errorMessage = null;


            SetValidationError(nameof(StereoTypeId), errorMessage);
        }


    #endregion Validate methods

        /// <summary>
        /// Travels both ways between view data and this model.
        /// </summary>
        public bool IsLoopBack
        {
            get => _isLoopBack;
            set
            {
                if (_isLoopBack != value)
                {
                    _isLoopBack = value;
                    Validate();      
                    FirePropertyChanged(nameof(IsLoopBack));
                }
            }
        }

    #region Validate methods

        private void ValidateIsLoopBack()
        {
            string errorMessage = null;


            SetValidationError(nameof(IsLoopBack), errorMessage);
        }


    #endregion Validate methods

        /// <summary>
        /// The target activity id is the single context id returned, with no null filtering as in
        /// GetObservedEntityIds.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return TargetActivityId;
        }


    }
}
