/*
 * Mirrors a diagram's name and stereotype fields between a PackageNodeRequirementsDiagramViewData
 * and bindable properties. CopyFromViewData pushes each value through its setter, so validation
 * and change notifications run as the data arrives. CopyToViewData writes back only Name and
 * StereoTypeId. GetObservedEntityIds reports the diagram's own id and its stereotype's id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// View model for a requirements diagram shown in a package node, holding its name and stereotype
  /// details.
  /// </summary>
  [ViewModel(typeof(PackageNodeRequirementsDiagramViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class PackageNodeRequirementsDiagramViewModel : ValidatingViewModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public PackageNodeRequirementsDiagramViewModel()
    { }

    public string Name
    {
      get { return _name; }
      set
      {
        // Equal strings return early, so assigning the same text again runs no validation and
        // raises no PropertyChanged.
        if (this._name == value)
        {
          return;
        }
        var oldValue = this._name;
        this._name = value;
        // Validation runs before the notification, so listeners that react to the change already
        // see the updated error state.
        this.Validate();
        FirePropertyChanged("Name");
      }
    }

    /// <summary>
    /// Rechecks all four properties after any change. Each validator passes a null error to
    /// SetValidationError, which leaves no error recorded for its property.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateName();
      this.ValidateStereoTypeName();
      this.ValidateStereoTypeId();
      this.ValidateStereoTypeHierarchy();
    }

    private void ValidateName()
    {
      string error = null;
      this.SetValidationError("Name", error);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var dataViewData = (PackageNodeRequirementsDiagramViewData)viewData;
      this.Name = dataViewData.Name;
      this.StereoTypeName = dataViewData.StereoTypeName;
      this.StereoTypeId = dataViewData.StereoTypeId;
      this.StereoTypeHierarchy = dataViewData.StereoTypeHierarchy;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var dataViewData = (PackageNodeRequirementsDiagramViewData)viewData;
      dataViewData.Name = this.Name;
      // StereoTypeName and StereoTypeHierarchy are not written here; they only flow in from view
      // data.
      dataViewData.StereoTypeId = this.StereoTypeId;
    }

    /// <summary>
    /// Yields the diagram's id and then the stereotype id, skipping nulls, so a diagram with no
    /// stereotype yields at most one id.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
      if (this.StereoTypeId != null)
      {
        yield return this.StereoTypeId;
      }
    }

    #region StereoTypeName

    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      // This internal setter notifies only on a real change, but unlike Name and
      // StereoTypeHierarchy it does not run Validate.
      internal set
      {
        if (this._stereoTypeName == value)
        {
          return;
        }
        this._stereoTypeName = value;
        this.FirePropertyChanged("StereoTypeName");
      }
    }

    #endregion StereoTypeName

    #region StereoTypeId

    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      set
      {
        // There is no early return: the field always takes the new value and Validate always runs,
        // even when the id is the same.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        // Notifies when an id appears (null to non-null) or when a non-null old id differs
        // ignoring version. For example, the same stereotype at version 3 replacing version 2 is
        // stored without an event, and null replaced by null raises nothing.
        if ((oldValue == null) && (_stereoTypeId != null) ||
            (oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
        {
          FirePropertyChanged("StereoTypeId");
        }
      }
    }

    #endregion StereoTypeId

    #region StereoTypeHierarchy

    public string StereoTypeHierarchy
    {
      get { return _stereoTypeHierarchy; }
      set
      {
        if (this._stereoTypeHierarchy == value)
        {
          return;
        }
        var oldValue = this._stereoTypeHierarchy;
        this._stereoTypeHierarchy = value;
        this.Validate();
        this.FirePropertyChanged("StereoTypeHierarchy");
      }
    }

    #endregion StereoTypeHierarchy

    private void ValidateStereoTypeName()
    {
      string error = null;
      this.SetValidationError("StereoTypeName", error);
    }

    private void ValidateStereoTypeId()
    {
      string error = null;
      this.SetValidationError("StereoTypeId", error);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string error = null;
      this.SetValidationError("StereoTypeHierarchy", error);
    }
  }
}
