/*
 * Holds one activity cost entry as a bindable view model: planned costs, actual costs and an
 * optional registration date. It is filled from and written back to its
 * EarnedValueActivityCostDataViewData. Each typed setter acts only on a real change, then reruns
 * Validate and raises notifications for the property and for the indexer. The string indexer gives
 * name-based access to the typed properties and to a dictionary of dynamic values.
 * CopyFromViewData routes every value through the setters, so loading data raises the same
 * notifications as editing.
 */
#pragma warning disable 436

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  #region EarnedValueActivityCostDataViewModel
  [ViewModel(typeof(EarnedValueActivityCostDataViewData))]
  public class EarnedValueActivityCostDataViewModel : ValidatingViewModel
  {
    private double _plannedCosts;
    private double _actualCosts;
    private DateTime? _registrationDate;

    // Additional properties
    private Dictionary<string, object> _additionalValues;

    #region Properties
    public double PlannedCosts
    {
      get { return _plannedCosts; }
      set
      {
        // Assigning the value already held does nothing: no validation and no events. With double,
        // NaN compares unequal to itself, so assigning NaN over NaN passes this check every time.
        if (_plannedCosts != value)
        {
          var oldValue = _plannedCosts;
          _plannedCosts = value;
          Validate();
          FirePropertyChanged("PlannedCosts");
          // "Item[]" is the name that tells bindings on the string indexer to refresh, so readers
          // that go through the indexer also see the new value.
          FirePropertyChanged("Item[]");
        }
      }
    }

    public double ActualCosts
    {
      get { return _actualCosts; }
      set
      {
        if (_actualCosts != value)
        {
          var oldValue = _actualCosts;
          _actualCosts = value;
          Validate();
          FirePropertyChanged("ActualCosts");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public DateTime? RegistrationDate
    {
      get { return _registrationDate; }
      set
      {
        if (_registrationDate != value)
        {
          var oldValue = _registrationDate;
          _registrationDate = value;
          Validate();
          FirePropertyChanged("RegistrationDate");
          FirePropertyChanged("Item[]");
        }
      }
    }

    #endregion
    #region Additional properties
    /// <summary>
    /// Dictionary for additional (dynamic) values. This member is meant to be accessed from JavaScript.
    /// </summary>
    public Dictionary<string, object> AdditionalValues
    {
      get { return _additionalValues; }
      private set
      {
        // The comparison is by reference. A different dictionary with equal entries still counts
        // as a change, while edits made inside the current dictionary are not detected here.
        if (!ReferenceEquals(_additionalValues, value))
        {
          var oldValue = _additionalValues;
          _additionalValues = value;
          Validate();
          FirePropertyChanged("AdditionalValues");
          FirePropertyChanged("Item[]");
        }
      }
    }

    /// <summary>
    /// Returns a property value based on the property name. This member is meant to be accessed from JavaScript.
    /// </summary>
    /// <param name="index">Name of the property to access.</param>
    public object this[string index]
    {
      get
      {
        // The dictionary is searched first. A key that matches a typed name, such as
        // "ActualCosts", hides that property on read, although the setter below always sends that
        // name to the typed property.
        if (_additionalValues != null && _additionalValues.ContainsKey(index))
          return _additionalValues[index];
        if (index == "PlannedCosts") { return PlannedCosts; }
        else
        if (index == "ActualCosts") { return ActualCosts; }
        else
        if (index == "RegistrationDate") { return RegistrationDate; }

        return null;
      }
      set
      {
        // The casts unbox, so the boxed type must match exactly. A boxed int 5 for "PlannedCosts"
        // throws InvalidCastException, and null throws for either double property, while
        // RegistrationDate accepts null.
        if (index == "PlannedCosts") { PlannedCosts = (double)value; }
        else
        if (index == "ActualCosts") { ActualCosts = (double)value; }
        else
        if (index == "RegistrationDate") { RegistrationDate = (DateTime?)value; }
        else
        {
          // The dictionary is created on first use. Writes to it raise only "Item[]" and do not
          // run Validate.
          if (_additionalValues == null)
            _additionalValues = new Dictionary<string, object>();
          _additionalValues[index] = value;
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region Validation
    protected override void Validate()
    {
      ValidatePlannedCosts();
      ValidateActualCosts();
      ValidateRegistrationDate();
      ValidateAdditionalValues();
    }

    private void ValidatePlannedCosts()
    {
      string message = null;
      SetValidationError("PlannedCosts", message);
    }

    private void ValidateActualCosts()
    {
      string message = null;
      SetValidationError("ActualCosts", message);
    }

    private void ValidateRegistrationDate()
    {
      string message = null;
      SetValidationError("RegistrationDate", message);
    }

    private void ValidateAdditionalValues()
    {
      string message = null;
      SetValidationError("AdditionalValues", message);
    }
    #endregion


    /// <summary>
    /// The cast throws InvalidCastException for any other ViewData type. Each value goes through
    /// its setter, so only fields that differ from the current ones are validated and announced.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      EarnedValueActivityCostDataViewData earnedValueActivityCostDataViewData = (EarnedValueActivityCostDataViewData)viewData;
      PlannedCosts = earnedValueActivityCostDataViewData.PlannedCosts;
      ActualCosts = earnedValueActivityCostDataViewData.ActualCosts;
      RegistrationDate = earnedValueActivityCostDataViewData.RegistrationDate;
      AdditionalValues = earnedValueActivityCostDataViewData.AdditionalValues;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      EarnedValueActivityCostDataViewData earnedValueActivityCostDataViewData = (EarnedValueActivityCostDataViewData)viewData;
      earnedValueActivityCostDataViewData.PlannedCosts = PlannedCosts;
      earnedValueActivityCostDataViewData.ActualCosts = ActualCosts;
      earnedValueActivityCostDataViewData.RegistrationDate = RegistrationDate;
      earnedValueActivityCostDataViewData.AdditionalValues = AdditionalValues;
    }

    /// <summary>
    /// Yields this view model's EntityId when it is set, and an empty sequence otherwise.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }
  }
  #endregion EarnedValueActivityCostDataViewModel
}
