/*
 * Holds one year together with its holidays as a single iCalendar text, copied to and from the
 * view data without any parsing. Each setter stores a changed value, runs Validate and then raises
 * a change event. Validate passes a null error for both properties, so every change leaves them
 * free of errors.
 */
using System;
using System.Collections.Generic;


using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using BackstageViewDatas = Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  [ViewModel( typeof( BackstageViewDatas.YearlyHolidaysViewData ) )]
  public class YearlyHolidaysViewModel : ValidatingViewModel
  {
    /// <summary>
    /// No range is enforced on the year here, so any Int64 value is accepted.
    /// </summary>
    private Int64 _year;

    private String _holidaysAsICal;

    /// <summary>
    /// Erstellt eine neue Instanz von <see cref="YearlyHolidaysViewModel"/>.
    /// </summary>
    public YearlyHolidaysViewModel()
    {
    }


    public Int64 Year
    {
      get
      {
        return _year;
      }
      set
      {
        if ( _year != value )
        {
          var oldValue = _year;
          _year = value;
          Validate();
          FirePropertyChanged( "Year" );
        }
      }
    }

    public String HolidaysAsICal
    {
      get
      {
        return _holidaysAsICal;
      }
      set
      {
        if ( _holidaysAsICal != value )
        {
          var oldValue = _holidaysAsICal;
          _holidaysAsICal = value;
          Validate();
          FirePropertyChanged( "HolidaysAsICal" );
        }
      }
    }


    /// <summary>
    /// Both properties are checked on every change, so setting one also clears any error recorded
    /// against the other.
    /// </summary>
    protected override void Validate()
    {
      ValidateYear();
      ValidateHolidaysAsICal();
    }

    private void ValidateYear()
    {
      String error = null;

      SetValidationError( "Year", error );
    }

    private void ValidateHolidaysAsICal()
    {
      String error = null;

      SetValidationError( "HolidaysAsICal", error );
    }


    protected override void CopyFromViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.YearlyHolidaysViewData)viewData;

      // Year is set before the holiday text, so a copy that changes both raises two validations
      // and two events in that order.
      Year = viewDataRecast.Year;
      HolidaysAsICal = viewDataRecast.HolidaysAsICal;
    }

    protected override void CopyToViewData( ViewData viewData )
    {
      var viewDataRecast = (BackstageViewDatas.YearlyHolidaysViewData)viewData;

      viewDataRecast.Year = Year;
      viewDataRecast.HolidaysAsICal = HolidaysAsICal;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
        yield return EntityId;
    }
  }
}
