/*
 * Holds the editable state of a package node on a use case diagram and syncs it with a
 * PackageNodeUseCaseDiagramViewData. CopyFromViewData fills all four properties, but
 * CopyToViewData writes back only the name and stereotype id. Setters other than StereoTypeName's
 * rerun Validate before raising PropertyChanged. GetObservedEntityIds returns the entity and
 * stereotype ids, skipping any that are null.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
  [ViewModel(typeof(PackageNodeUseCaseDiagramViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class PackageNodeUseCaseDiagramViewModel : ValidatingViewModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public PackageNodeUseCaseDiagramViewModel()
    { }

    public string Name
    {
      get { return _name; }
      set
      {
        // Assigning the same string again returns early, so no validation pass or change event
        // fires.
        if (this._name == value)
        {
          return;
        }
        var oldValue = this._name;
        this._name = value;
        this.Validate();
        FirePropertyChanged("Name");
      }
    }

    /// <summary>
    /// Each validator passes a null error, so a run clears any error recorded for these four
    /// properties.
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
      // The cast throws InvalidCastException if a different ViewData type is passed.
      var dataViewData = (PackageNodeUseCaseDiagramViewData)viewData;
      // Assigning through the properties rather than the fields means each changed value triggers
      // validation and a PropertyChanged event.
      this.Name = dataViewData.Name;
      this.StereoTypeName = dataViewData.StereoTypeName;
      this.StereoTypeId = dataViewData.StereoTypeId;
      this.StereoTypeHierarchy = dataViewData.StereoTypeHierarchy;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // StereoTypeName and StereoTypeHierarchy flow only from view data into this model.
      var dataViewData = (PackageNodeUseCaseDiagramViewData)viewData;
      dataViewData.Name = this.Name;
      dataViewData.StereoTypeId = this.StereoTypeId;
    }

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
      // The setter is internal, so code outside this assembly can't assign it directly; unlike the
      // other setters it does not call Validate.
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
        // There is no equality short-circuit here: every assignment stores the value and reruns
        // Validate. The event fires only when the id goes from null to non-null, or when a
        // non-null old id differs by EqualsIgnoreVersion; for example, replacing an id with the
        // same id at a newer version raises no event.
        EntityId oldValue = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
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
