using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
  /// <summary>
  /// ViewModel class for the PackageNodeClass entity
  /// </summary>
  [ViewModel(typeof(PackageNodeClassViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class PackageNodeClassViewModel : ValidatingViewModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    /// <summary>
    /// Constructor.
    /// </summary>
    public PackageNodeClassViewModel()
      : base()
    {
    }


    /// <summary>
    /// Each step clears the error for one property, because none of them passes a message.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateStereoTypeHierarchy();
    }



    /// <summary>
    ///   Copies model data from the corresponding view data
    /// </summary>
    /// <param name="viewData">RIA view data for the package node class</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      // The cast throws InvalidCastException if the framework passes a different view data type.
      var data = (PackageNodeClassViewData)viewData;

      // The Name and StereoTypeHierarchy setters call Validate whenever their value changes, so
      // one copy can run validation several times.
      Name = data.Name;
      StereoTypeName = data.StereoTypeName;
      StereoTypeId = data.StereoTypeId;
      StereoTypeHierarchy = data.StereoTypeHierarchy;
    }

    /// <summary>
    ///   Copies model data to the corresponding view data
    /// </summary>
    /// <param name="viewData">RIA view data for the package node class</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (PackageNodeClassViewData)viewData;

      // StereoTypeName and StereoTypeHierarchy are display-only and are not written back.
      data.Name = Name;
      data.StereoTypeId = StereoTypeId;
    }

    /// <summary>
    /// Get the ids of all observed view date entities
    /// </summary>
    /// <returns></returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Ids that are null are skipped, so an entity with no stereotype yields only its own id.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (StereoTypeId != null)
      {
        yield return StereoTypeId;
      }
    }

    /// <summary>
    /// Name of the package node class.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        // Strings are compared by value, so assigning an equal string raises nothing.
        if (_name != value)
        {
          _name = value;
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    /// <summary>
    /// Name of the package node class stereotype.
    /// </summary>
    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      // Can be set from inside this assembly only, and does not call Validate.
      internal set
      {
        if(_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    /// <summary>
    /// Stereotype entity ID for the package node class.
    /// </summary>
    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      set
      {
        EntityId oldValue = _stereoTypeId;
        // The new value is always stored, even when it differs only in version; in that case no
        // change is raised.
        _stereoTypeId = value;
        Validate();
        // Clearing an existing id passes null to EqualsIgnoreVersion; going from null to null
        // raises nothing.
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    private void ValidateName()
    {
      string message = null;
      SetValidationError(nameof(Name), message);
    }

    private void ValidateStereoTypeName()
    {
      string message = null;
      SetValidationError(nameof(StereoTypeName), message);
    }

    private void ValidateStereoTypeId()
    {
      string message = null;
      SetValidationError(nameof(StereoTypeId), message);
    }

    /// <summary>
    /// Fully qualified name for the owner of the package node class
    /// </summary>
    public string StereoTypeHierarchy
    {
      get { return _stereoTypeHierarchy; }
      set
      {
        if(_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    }

    private void ValidateStereoTypeHierarchy()
    {
      string message = null;
      SetValidationError(nameof(StereoTypeHierarchy), message);
    }
  }
}
