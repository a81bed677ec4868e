/*
 * Holds one dated cost figure, DateValue and Costs, as a bindable view model copied from and to
 * EarnedValueActivityWorkingTimeDataViewData. Each typed setter acts only on a real change, reruns
 * Validate, and raises notifications for the property and for "Item[]". The string indexer reads
 * the dynamic dictionary first and then the two typed names. It writes typed names through the
 * setters and any other name into the dictionary.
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
  #region EarnedValueActivityWorkingTimeDataViewModel
  [ViewModel(typeof(EarnedValueActivityWorkingTimeDataViewData))]
  public class EarnedValueActivityWorkingTimeDataViewModel : ValidatingViewModel
  {
    private DateTime? _dateValue;
    private double _costs;

    // Additional properties
    private Dictionary<string, object> _additionalValues;

    #region Properties
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "DateTime")]
    public DateTime? DateValue
    {
      get { return _dateValue; }
      set
      {
        // The lifted comparison on DateTime? treats two nulls as equal, so clearing an empty date
        // does nothing, while null against any date counts as a change.
        if (_dateValue != value)
        {
          var oldValue = _dateValue;
          _dateValue = value;
          Validate();
          FirePropertyChanged("DateValue");
          FirePropertyChanged("Item[]");
        }
      }
    }

    public double Costs
    {
      get { return _costs; }
      set
      {
        if (_costs != value)
        {
          var oldValue = _costs;
          _costs = value;
          Validate();
          FirePropertyChanged("Costs");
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
        // The comparison is by reference, so edits made inside the current dictionary raise
        // nothing here.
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
        // A dictionary key named "Costs" or "DateValue" hides the typed property on read. Unknown
        // names return null.
        if (_additionalValues != null && _additionalValues.ContainsKey(index))
          return _additionalValues[index];
        if (index == "DateValue") { return DateValue; }
        else
        if (index == "Costs") { return Costs; }

        return null;
      }
      set
      {
        // The casts unbox to the exact type. Costs needs a boxed double, so a boxed int 12 throws
        // InvalidCastException, while DateValue accepts null.
        if (index == "DateValue") { DateValue = (DateTime?)value; }
        else
        if (index == "Costs") { Costs = (double)value; }
        else
        {
          // Any other name is written into the dictionary. This raises only "Item[]" and skips
          // Validate.
          _additionalValues[index] = value;
          FirePropertyChanged("Item[]");
        }
      }
    }
    #endregion

    #region Validation
    /// <summary>
    /// Called from every setter. It runs the three per-property checks, and each passes a null
    /// message to SetValidationError.
    /// </summary>
    protected override void Validate()
    {
      ValidateDateValue();
      ValidateCosts();
      ValidateAdditionalValues();
    }

    private void ValidateDateValue()
    {
      string message = null;
      SetValidationError("DateValue", message);
    }

    private void ValidateCosts()
    {
      string message = null;
      SetValidationError("Costs", message);
    }

    private void ValidateAdditionalValues()
    {
      string message = null;
      SetValidationError("AdditionalValues", message);
    }
    #endregion


    /// <summary>
    /// The cast throws InvalidCastException for any other ViewData type. Values pass through the
    /// setters, so only changed ones validate and notify.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      EarnedValueActivityWorkingTimeDataViewData earnedValueActivityWorkingTimeDataViewData = (EarnedValueActivityWorkingTimeDataViewData)viewData;
      DateValue = earnedValueActivityWorkingTimeDataViewData.DateValue;
      Costs = earnedValueActivityWorkingTimeDataViewData.Costs;
      AdditionalValues = earnedValueActivityWorkingTimeDataViewData.AdditionalValues;
    }

    /// <summary>
    /// Writes DateValue, Costs and the dictionary reference back onto the view data, with the same
    /// cast rule as CopyFromViewData.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      EarnedValueActivityWorkingTimeDataViewData earnedValueActivityWorkingTimeDataViewData = (EarnedValueActivityWorkingTimeDataViewData)viewData;
      earnedValueActivityWorkingTimeDataViewData.DateValue = DateValue;
      earnedValueActivityWorkingTimeDataViewData.Costs = Costs;
      earnedValueActivityWorkingTimeDataViewData.AdditionalValues = AdditionalValues;
    }

    /// <summary>
    /// Yields EntityId when it is set, and an empty sequence otherwise.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }
  }
  #endregion EarnedValueActivityWorkingTimeDataViewModel
}
