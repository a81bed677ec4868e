/*
 * Holds read-only display data for one test case that verifies a requirement: the test case's
 * identifier, name and id, the target requirement id, and the test case's stereotype name, id and
 * hierarchy. All values come from VerifyingTestCaseViewData through CopyFromViewData. The setters
 * are internal, and this class has no CopyToViewData or Validate. GetObservedEntityIds names the
 * ids to watch, and both deviance command members point at the source test case.
 */
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
  [ViewModel( typeof( VerifyingTestCaseViewData ) )]
  [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.Dynamic )]
  public class VerifyingTestCaseViewModel : ViewModel
  {
    public VerifyingTestCaseViewModel()
      : base()
    {
    }

    /// <summary>
    /// Gets or sets the value of SourceTestCaseIdentifier.
    /// </summary>
    public string SourceTestCaseIdentifier
    {
      get
      {
        return _sourceTestCaseIdentifier;
      }
      // Raises PropertyChanged only when the text differs; strings compare by value, so reloading
      // the same identifier is silent.
      internal set
      {
        if ( _sourceTestCaseIdentifier != value )
        {
          _sourceTestCaseIdentifier = value;
          FirePropertyChanged( "SourceTestCaseIdentifier" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of SourceTestCaseName.
    /// </summary>
    public string SourceTestCaseName
    {
      get
      {
        return _sourceTestCaseName;
      }
      internal set
      {
        if ( _sourceTestCaseName != value )
        {
          _sourceTestCaseName = value;
          FirePropertyChanged( "SourceTestCaseName" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of SourceTestCaseId.
    /// </summary>
    public EntityId SourceTestCaseId
    {
      get
      {
        return _sourceTestCaseId;
      }
      // Always stored, but announced only when the id differs other than by version: null to X
      // announces, X version 1 to X version 2 does not, and null to null does not.
      internal set
      {
        var oldValue = _sourceTestCaseId;
        _sourceTestCaseId = value;
        if ( ( oldValue == null && value != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( value ) ) )
        {
          FirePropertyChanged( "SourceTestCaseId" );
        }
      }
    }

    /// <summary>
    /// Casts to VerifyingTestCaseViewData, so any other ViewData type throws InvalidCastException.
    /// Each assignment goes through its setter, so only changed values raise PropertyChanged.
    /// </summary>
    protected override void CopyFromViewData( ViewData viewData )
    {
      var newViewData = (VerifyingTestCaseViewData)viewData;
      SourceTestCaseIdentifier = newViewData.SourceTestCaseIdentifier;
      SourceTestCaseName = newViewData.SourceTestCaseName;
      SourceTestCaseId = newViewData.SourceTestCaseId;
      TargetRequirementId = newViewData.TargetRequirementId;
      TestCaseStereoTypeName = newViewData.TestCaseStereoTypeName;
      TestCaseStereoTypeId = newViewData.TestCaseStereoTypeId;
      TestCaseStereoTypeHierarchy = newViewData.TestCaseStereoTypeHierarchy;
    }

    /// <summary>
    /// Lazily yields this view model's EntityId, then the source test case, target requirement and
    /// stereotype ids, in that order, skipping nulls.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if ( EntityId != null )
      {
        yield return EntityId;
      }
      if ( SourceTestCaseId != null )
      {
        yield return SourceTestCaseId;
      }
      if ( TargetRequirementId != null )
      {
        yield return TargetRequirementId;
      }
      if ( TestCaseStereoTypeId != null )
      {
        yield return TestCaseStereoTypeId;
      }
    }

    /// <summary>
    /// Gets or sets the value of TargetRequirementId.
    /// </summary>
    public EntityId TargetRequirementId
    {
      get
      {
        return _targetRequirementId;
      }
      // Same version-insensitive change test as SourceTestCaseId.
      internal set
      {
        var oldValue = _targetRequirementId;
        _targetRequirementId = value;
        if ( ( oldValue == null && value != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( value ) ) )
        {
          FirePropertyChanged( "TargetRequirementId" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of TestCaseStereoTypeName.
    /// </summary>
    public string TestCaseStereoTypeName
    {
      get
      {
        return _testCaseStereoTypeName;
      }
      internal set
      {
        if ( _testCaseStereoTypeName != value )
        {
          _testCaseStereoTypeName = value;
          FirePropertyChanged( "TestCaseStereoTypeName" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of TestCaseStereoTypeId.
    /// </summary>
    public EntityId TestCaseStereoTypeId
    {
      get
      {
        return _testCaseStereoTypeId;
      }
      internal set
      {
        var oldValue = _testCaseStereoTypeId;
        _testCaseStereoTypeId = value;
        if ( ( oldValue == null && value != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion( value ) ) )
        {
          FirePropertyChanged( "TestCaseStereoTypeId" );
        }
      }
    }

    /// <summary>
    /// Gets or sets the value of TestCaseStereoTypeHierarchy.
    /// </summary>
    public string TestCaseStereoTypeHierarchy
    {
      get
      {
        return _testCaseStereoTypeHierarchy;
      }
      internal set
      {
        if ( _testCaseStereoTypeHierarchy != value )
        {
          _testCaseStereoTypeHierarchy = value;
          FirePropertyChanged( "TestCaseStereoTypeHierarchy" );
        }
      }
    }

    /// <summary>
    /// Yields SourceTestCaseId without the null check used in GetObservedEntityIds, so when no id
    /// has been set the single element is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      yield return SourceTestCaseId;
    }

    /// <summary>
    /// Builds a new one-element list on each read, so a caller that modifies it does not affect
    /// later reads; it holds the same id as GetDevianceCommandContextEntityIds.
    /// </summary>
    public override IEnumerable<EntityId> DevianceCommandContextEntityIds
    {
      get
      {
        return new List<EntityId>() { SourceTestCaseId };
      }
    }

    private string _sourceTestCaseIdentifier;

    private string _sourceTestCaseName;

    private EntityId _sourceTestCaseId;

    private EntityId _targetRequirementId;

    private string _testCaseStereoTypeName;

    private EntityId _testCaseStereoTypeId;

    private string _testCaseStereoTypeHierarchy;
  }
}
