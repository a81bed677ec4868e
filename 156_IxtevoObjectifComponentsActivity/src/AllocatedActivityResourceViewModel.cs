/*
 * Represents one allocated resource of an activity: a project user together with a planned working
 * time, which is stored as a long tick count along with the time unit it is shown in. WorkingTime
 * is not stored but computed from the ticks and the unit through TickCalculator, so setting either
 * of those also raises a WorkingTime notice. Validate passes a null message to SetValidationError
 * for each of five property names. Values come in through CopyFromViewData and go back through
 * CopyToViewData, which carries the unit, the ticks and the user id but not the disabled flag.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AllocatedActivityResourceViewData))]
    public class AllocatedActivityResourceViewModel : ValidatingViewModel
    {
        #region Fields
        private TimeUnit _plannedWorkingTimeUnit;
        private long _plannedWorkingTime;
        private EntityId _projectUserId;
        private Boolean _projectUserIsDisabled;
        #endregion

        #region Constructor
        public AllocatedActivityResourceViewModel()
        {
        }
        #endregion
        #region Properties
        /// <summary>
        /// Reading converts the stored ticks into the current unit. Writing converts the value back
        /// into ticks with that same unit and stores them through PlannedWorkingTime, which raises
        /// WorkingTime on an actual change. The explicit notice after it raises WorkingTime again,
        /// or for the first time when the tick count came out unchanged.
        /// </summary>
        public double WorkingTime
        {
            get { return TickCalculator.ConvertTicksInTimeUnit(_plannedWorkingTime, _plannedWorkingTimeUnit); }
            set
            {
                PlannedWorkingTime = TickCalculator.Calculate(value, _plannedWorkingTimeUnit);
                FirePropertyChanged("WorkingTime");
            }
        }
        /// <summary>
        /// Changing the unit keeps the tick count, so the same planned time is now shown in a
        /// different unit; WorkingTime is therefore announced along with the unit itself.
        /// </summary>
        public TimeUnit PlannedWorkingTimeUnit
        {
            get { return _plannedWorkingTimeUnit; }
            set
            {
                if (_plannedWorkingTimeUnit != value)
                {
                    _plannedWorkingTimeUnit = value;
                    FirePropertyChanged("WorkingTime");
                    Validate();
                    FirePropertyChanged("PlannedWorkingTimeUnit");
                }
            }
        }
        public long PlannedWorkingTime
        {
            get { return _plannedWorkingTime; }
            set
            {
                if (_plannedWorkingTime != value)
                {
                    _plannedWorkingTime = value;
                    FirePropertyChanged("WorkingTime");
                    Validate();
                    FirePropertyChanged("PlannedWorkingTime");
                }
            }
        }
        private void ValidateProjectUserIsDisabled()
        {
            var notlocalizedMessage = (string) null;

            SetValidationError("ProjectUserIsDisabled", notlocalizedMessage);
        }
        /// <summary>
        /// Only code in this assembly can set the flag, and setting it does not run Validate; its
        /// check runs only as part of a full Validate.
        /// </summary>
        public Boolean ProjectUserIsDisabled
        {
            get { return _projectUserIsDisabled; }
            internal set
            {
                if (_projectUserIsDisabled != value)
                {
                    _projectUserIsDisabled = value;
                    FirePropertyChanged("ProjectUserIsDisabled");
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one stores the value and runs Validate even when nothing
        /// changed. A notice follows when a null id becomes non-null, or when the old id is not
        /// EqualsIgnoreVersion to the new one. So an id that differs only in version is stored
        /// without a notice, and replacing null with null raises nothing.
        /// </summary>
        public EntityId ProjectUserId
        {
            get { return _projectUserId; }
            set
            {
                var originalValue = _projectUserId;
                _projectUserId = value;
                Validate();
                if ((originalValue == null && _projectUserId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_projectUserId)))
                {
                    FirePropertyChanged("ProjectUserId");
                }
            }
        }
        protected override void Validate()
        {
            ValidatePlannedWorkingTimeUnit();
            ValidatePlannedWorkingTime();
            ValidateProjectUserId();
            ValidateProjectUserIsDisabled();
            ValidateWorkingTime();
        }
        private void ValidateProjectUserId()
        {
            var notlocalizedMessage = (string) null;

            SetValidationError("ProjectUserId", notlocalizedMessage);
        }
    #endregion

        #region Overridden methods
    /// <summary>
    /// The unit is copied before the tick count, so if PlannedWorkingTime then changes, its
    /// WorkingTime notice is already computed with the incoming unit.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (AllocatedActivityResourceViewData) viewData;
      PlannedWorkingTimeUnit = data.PlannedWorkingTimeUnit;
      PlannedWorkingTime      = data.PlannedWorkingTime;
      ProjectUserId          = data.ProjectUserId;
      ProjectUserIsDisabled  = data.ProjectUserIsDisabled;
    }
    /// <summary>
    /// The disabled flag is not written back. The final WorkingTime notice lets bound views read
    /// the computed value again.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (AllocatedActivityResourceViewData) viewData;
      data.PlannedWorkingTimeUnit = PlannedWorkingTimeUnit;
      data.PlannedWorkingTime      = PlannedWorkingTime;
      data.ProjectUserId          = ProjectUserId;
      FirePropertyChanged("WorkingTime");
    }
    /// <summary>
    /// Yields the model's own EntityId and then the project user's id, skipping whichever is null,
    /// so the sequence has zero, one or two ids.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (ProjectUserId != null)
      {
        yield return ProjectUserId;
      }
    }
    #endregion
    #region Validation
    private void ValidatePlannedWorkingTimeUnit()
    {
      string notlocalizedMessage = null;

      SetValidationError("PlannedWorkingTimeUnit", notlocalizedMessage);
    }
    private void ValidatePlannedWorkingTime()
    {
      string notlocalizedMessage = null;

      SetValidationError("PlannedWorkingTime", notlocalizedMessage);
    }
    private void ValidateWorkingTime()
    {
      string notlocalizedMessage = null;

      SetValidationError("WorkingTime", notlocalizedMessage);
    }
    #endregion

  
  }
}
