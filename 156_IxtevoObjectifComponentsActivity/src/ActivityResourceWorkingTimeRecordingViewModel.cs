/*
 * Holds one working-time entry as a validating, bindable view model: offsets from start and
 * finish, a planned working time with its unit, and a bag of extra values. Instances are created
 * by ActivityResourceTimeRecordingViewModel.CreateItemInActivityResourceWorkingTimes or added
 * through its AddChild. They are filled from, and written back to,
 * ActivityResourceWorkingTimeRecordingViewData. As in the parent, a setter that changes a value
 * reruns the whole Validate pass and raises its own name plus "Item[]".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  [ViewModelAttribute( typeof( ActivityResourceWorkingTimeRecordingViewData ) )]
  public class ActivityResourceWorkingTimeRecordingViewModel : ValidatingViewModel
  {
    /// <summary>
    /// A setter in this class does nothing when the new value equals the stored one; otherwise it
    /// stores, validates, and then raises the property name and "Item[]".
    /// </summary>
    public Int64 OffsetFromStart
    {
      get { return _offsetFromStart; }
      set
      {
        if( _offsetFromStart != value )
        {
          var oldValue = _offsetFromStart;
          _offsetFromStart = value;
          Validate();
          FirePropertyChanged( "OffsetFromStart" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public Int64 OffsetFromFinish
    {
      get { return _offsetFromFinish; }
      set
      {
        if( _offsetFromFinish != value )
        {
          var oldValue = _offsetFromFinish;
          _offsetFromFinish = value;
          Validate();
          FirePropertyChanged( "OffsetFromFinish" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    /// <summary>
    /// The private setter is used only by CopyFromViewData and compares references, so only a
    /// different dictionary instance counts as a change.
    /// </summary>
    public Dictionary<string, Object> AdditionalValues
    {
      get { return _additionalValues; }
      private set
      {
        if( _additionalValues != value )
        {
          var oldValue = _additionalValues;
          _additionalValues = value;
          Validate();
          FirePropertyChanged( "AdditionalValues" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    /// <summary>
    /// A read consults AdditionalValues before the four named properties, so an extra entry with
    /// one of those names shadows the property; unknown names with no entry return null.
    /// </summary>
    public Object this[string index]
    {
      get
      {
        if( _additionalValues != null && _additionalValues.ContainsKey( index ) ) return _additionalValues[ index ];
        switch( index )
        {
          case "OffsetFromStart": return OffsetFromStart;
          case "OffsetFromFinish": return OffsetFromFinish;
          case "PlannedWorkingTimeUnit": return PlannedWorkingTimeUnit;
          case "PlannedWorkingTime": return PlannedWorkingTime;
          default: return null;
        }
      }
      // A write goes to the named property first, with an unbox that needs the exact boxed type,
      // Int64 or TimeUnit. Other names go into AdditionalValues and raise only "Item[]".
      set
      {
        switch( index )
        {
          case "OffsetFromStart": OffsetFromStart = (Int64)value; break;
          case "OffsetFromFinish": OffsetFromFinish = (Int64)value; break;
          case "PlannedWorkingTimeUnit": PlannedWorkingTimeUnit = (TimeUnit)value; break;
          case "PlannedWorkingTime": PlannedWorkingTime = (Int64)value; break;
          default:
            _additionalValues[ index ] = value;
            FirePropertyChanged( "Item[]" );
            break;
        }
      }
    }

    /// <summary>
    /// Each validator passes a null message to SetValidationError under its own property name.
    /// </summary>
    protected override void Validate()
    {
      ValidateOffsetFromStart();
      ValidateOffsetFromFinish();
      ValidateAdditionalValues();
      ValidatePlannedWorkingTimeUnit();
      ValidatePlannedWorkingTime();
    }

    private void ValidateOffsetFromStart()
    {
      string message = null;
      SetValidationError( "OffsetFromStart", message );
    }

    private void ValidateOffsetFromFinish()
    {
      string message = null;
      SetValidationError( "OffsetFromFinish", message );
    }

    private void ValidateAdditionalValues()
    {
      string message = null;
      SetValidationError( "AdditionalValues", message );
    }

    /// <summary>
    /// Assigns through the setters so that validation and events run; AdditionalValues comes last.
    /// </summary>
    protected override void CopyFromViewData( ViewData viewData )
    {
      var myViewData = (ActivityResourceWorkingTimeRecordingViewData)viewData;
      OffsetFromStart = myViewData.OffsetFromStart;
      OffsetFromFinish = myViewData.OffsetFromFinish;
      PlannedWorkingTimeUnit = myViewData.PlannedWorkingTimeUnit;
      PlannedWorkingTime = myViewData.PlannedWorkingTime;
      AdditionalValues = myViewData.AdditionalValues;
    }

    /// <summary>
    /// The dictionary is handed over by reference, so the view data and this view model share one
    /// instance.
    /// </summary>
    protected override void CopyToViewData( ViewData viewData )
    {
      var myViewData = (ActivityResourceWorkingTimeRecordingViewData)viewData;
      myViewData.OffsetFromStart = OffsetFromStart;
      myViewData.OffsetFromFinish = OffsetFromFinish;
      myViewData.PlannedWorkingTimeUnit = PlannedWorkingTimeUnit;
      myViewData.PlannedWorkingTime = PlannedWorkingTime;
      myViewData.AdditionalValues = AdditionalValues;
    }

    private void ValidatePlannedWorkingTimeUnit()
    {
      string message = null;
      SetValidationError( "PlannedWorkingTimeUnit", message );
    }

    /// <summary>
    /// Observes only this entry's own EntityId, and nothing when it is null; unlike the parent, no
    /// user ids are included.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if( EntityId != null ) yield return EntityId;
    }

    private void ValidatePlannedWorkingTime()
    {
      string message = null;
      SetValidationError( "PlannedWorkingTime", message );
    }

    /// <summary>
    /// The constructor does nothing. Setup through InitNew or ViewModelService.InitViewModel is
    /// done by the parent that creates the entry.
    /// </summary>
    public ActivityResourceWorkingTimeRecordingViewModel()
    {
    }

    public TimeUnit PlannedWorkingTimeUnit
    {
      get { return _plannedWorkingTimeUnit; }
      set
      {
        if( _plannedWorkingTimeUnit != value )
        {
          var oldValue = _plannedWorkingTimeUnit;
          _plannedWorkingTimeUnit = value;
          Validate();
          FirePropertyChanged( "PlannedWorkingTimeUnit" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    public Int64 PlannedWorkingTime
    {
      get { return _plannedWorkingTime; }
      set
      {
        if( _plannedWorkingTime != value )
        {
          var oldValue = _plannedWorkingTime;
          _plannedWorkingTime = value;
          Validate();
          FirePropertyChanged( "PlannedWorkingTime" );
          FirePropertyChanged( "Item[]" );
        }
      }
    }

    #region fields

    /// <summary>
    /// These fields are assigned only through their property setters; _additionalValues stays null
    /// until CopyFromViewData provides a dictionary.
    /// </summary>
    private Int64 _offsetFromStart;
    private Int64 _offsetFromFinish;
    private Dictionary<string, Object> _additionalValues;
    private TimeUnit _plannedWorkingTimeUnit;
    private Int64 _plannedWorkingTime;

    #endregion fields
  }
}
