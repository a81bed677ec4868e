/*
 * Carries the result of a drop onto a test set execution as three counts, copied one-to-one to and
 * from a TestSetExecutionDropResultData. Each count setter runs Validate and raises
 * PropertyChanged only when the value changes. CopyFromViewData goes through those setters, so
 * loading the same counts again raises nothing.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
  /// <summary>
  ///   Data model of the TestSetExecutionDropResultData
  /// </summary>
  [ViewModel(typeof(TestSetExecutionDropResultData))]
  public class TestSetExecutionDropResultModel : ValidatingViewModel
  {
    private long _testsAddedCount;
    private long _testsExistingCount;
    private long _testsFailedVariationConfigurationCount;

    public long TestsAddedCount
    {
      get
      {
        return _testsAddedCount;
      }
      set
      {
        // Because the value is compared before it is assigned, a repeated value, for example 3
        // followed by 3 again, triggers neither validation nor an event.
        if (_testsAddedCount != value)
        {
          _testsAddedCount = value;
          Validate();
          FirePropertyChanged("TestsAddedCount");
        }
      }
    }

    public long TestsExistingCount
    {
      get
      {
        return _testsExistingCount;
      }
      set
      {
        if (_testsExistingCount != value)
        {
          _testsExistingCount = value;
          Validate();
          FirePropertyChanged("TestsExistingCount");
        }
      }
    }

    /// <summary>
    /// number of test cases a variation configuration was set 
    /// </summary>
    public long TestsFailedVariationConfigurationCount
    {
      get
      {
        return _testsFailedVariationConfigurationCount;
      }
      set
      {
        if (_testsFailedVariationConfigurationCount != value)
        {
          _testsFailedVariationConfigurationCount = value;
          Validate();
          FirePropertyChanged("TestsFailedVariationConfigurationCount");
        }
      }
    }

    /// <summary>
    ///   Initializes a new instance of the TestSetExecutionDropResultModel class.
    /// </summary>
    public TestSetExecutionDropResultModel()
    {
    }

    // Generated validation methods follow
    protected override void Validate()
    {
      // The three validators run in declaration order; none of them inspects its value, so even a
      // negative count passes here unchecked.
      ValidateTestsAddedCount();
      ValidateTestsExistingCount();
      ValidateTestsFailedVariationConfigurationCount();
    }

    private void ValidateTestsAddedCount()
    {
      string message = null;
      SetValidationError("TestsAddedCount", message);
    }

    private void ValidateTestsExistingCount()
    {
      string message = null;
      SetValidationError("TestsExistingCount", message);
    }

    private void ValidateTestsFailedVariationConfigurationCount()
    {
      string message = null;
      SetValidationError("TestsFailedVariationConfigurationCount", message);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (TestSetExecutionDropResultData)viewData;
      // Assigning through the properties instead of the fields lets bound views see each changed
      // count as it loads.
      TestsAddedCount = data.TestsAddedCount;
      TestsExistingCount = data.TestsExistingCount;
      TestsFailedVariationConfigurationCount = data.TestsFailedVariationConfigurationCount;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (TestSetExecutionDropResultData)viewData;
      // The counts are written back field for field; nothing is derived or summed.
      data.TestsAddedCount = TestsAddedCount;
      data.TestsExistingCount = TestsExistingCount;
      data.TestsFailedVariationConfigurationCount = TestsFailedVariationConfigurationCount;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Only the model's own id is observed, since the counts reference no other entity.
      if (EntityId != null) yield return EntityId;
    }
    // Generated validation methods end
  }
 }
