/*
 * Holds a calendar's start and end dates plus a dictionary of extra values, and exposes all of
 * them through one string indexer so bindings can read any field by name. CopyFromViewData fills
 * the properties from the matching view data, and CopyToViewData writes them back. Each setter
 * that changes a value revalidates, then raises a change for that property and for "Item[]", so
 * indexer bindings refresh as well. The dictionary is only assigned in CopyFromViewData, and
 * indexer writes to any other key go into it.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  [ViewModel(typeof(ProjectCalendarRootActivityViewData))]
  public class ProjectCalendarRootActivityViewModel : ValidatingViewModel
  {
    public ProjectCalendarRootActivityViewModel() : base()
    {
    }

    #region Custom members


    #endregion Custom members

    #region GeneratedSource

    public DateTime StartDate
    {
      get
      {
        return _startDate;
      }
      set
      {
        // Equal values return early, so assigning the same date again neither revalidates nor
        // notifies.
        if (_startDate != value)
        {
          #pragma warning disable 0219
          var oldValue = _startDate;
          #pragma warning restore 0219
          _startDate = value;
          Validate();
          FirePropertyChanged(nameof(StartDate));
          // "Item[]" is the property name bindings watch for indexer changes; raising it lets a
          // binding on this["StartDate"] see the new date.
          FirePropertyChanged("Item[]");
        }
      }
    }

    

    public DateTime EndDate
    {
      get
      {
        return _endDate;
      }
      set
      {
        if (_endDate != value)
        {
          #pragma warning disable 0219
          var oldValue = _endDate;
          #pragma warning restore 0219
          _endDate = value;
          Validate();
          FirePropertyChanged(nameof(EndDate));
          FirePropertyChanged("Item[]");
        }
      }
    }

    

    public Dictionary<String, object> AdditionalValues
    {
      get
      {
        return _additionalValues;
      }
      private set
      {
        // Compares references only: assigning the same dictionary instance is ignored, and entries
        // added to it later are not seen here.
        if (_additionalValues != value)
        {
          #pragma warning disable 0219
          var oldValue = _additionalValues;
          #pragma warning restore 0219
          _additionalValues = value;
          Validate();
          FirePropertyChanged(nameof(AdditionalValues));
          FirePropertyChanged("Item[]");
        }
      }
    }

    public object this[string index]
    {
      get
      {
        // The dictionary is checked first, so a key named "StartDate" stored there shadows the
        // real property; a key found nowhere returns null.
        if (_additionalValues != null && _additionalValues.ContainsKey(index))
          return _additionalValues[index];

        switch (index)
        {
          case "StartDate": return StartDate;
          case "EndDate": return EndDate;
        }

        return null;
      }
      set
      {
        // "StartDate" and "EndDate" unbox the value and so need a DateTime. Any other key is
        // written into the dictionary, which must already have been set, for example by
        // CopyFromViewData.
        switch (index)
        {
          case "StartDate":
            StartDate = (DateTime)value;
            break;
          case "EndDate":
            EndDate = (DateTime)value;
            break;
          default:
            _additionalValues[index] = value;
            // This path skips the AdditionalValues setter, so "Item[]" is raised here by hand and
            // Validate does not run.
            FirePropertyChanged("Item[]");
            break;
        }
      }
    }

    DateTime _startDate = DateTime.MinValue;
    DateTime _endDate = DateTime.MinValue;
    Dictionary<String, object> _additionalValues;

    /// <summary>
    /// Each validator passes a null error text for its own property name.
    /// </summary>
    protected override void Validate()
    {
      ValidateStartDate();
      ValidateEndDate();
      ValidateAdditionalValues();
    }

    private void ValidateStartDate()
    {
      string errorText = default(string);

      SetValidationError(nameof(StartDate), errorText);
    }

    private void ValidateEndDate()
    {
      string errorText = default(string);

      SetValidationError(nameof(EndDate), errorText);
    }

    private void ValidateAdditionalValues()
    {
      string errorText = default(string);

      SetValidationError(nameof(AdditionalValues), errorText);
    }

    /// <summary>
    /// Values go through the setters, so each one that differs revalidates and raises its
    /// notifications.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ProjectCalendarRootActivityViewData source = (ProjectCalendarRootActivityViewData)viewData;
      
      StartDate = source.StartDate;
      EndDate = source.EndDate;
      AdditionalValues = source.AdditionalValues;

    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ProjectCalendarRootActivityViewData target = (ProjectCalendarRootActivityViewData)viewData;

      target.StartDate = StartDate;
      target.EndDate = EndDate;
      // The view data receives the same dictionary instance, so later indexer writes are visible
      // through it too.
      target.AdditionalValues = AdditionalValues;
    }

    /// <summary>
    /// Yields one id when EntityId is set; otherwise the sequence is empty.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }


    #endregion GeneratedSource
  }

}
