/*
 * Holds a package name plus package and activity identifiers for a backlog view. CopyFromViewData
 * fills it from ActivityBacklogViewData, and CopyToViewData writes the identifiers back. Each
 * identifier setter reruns Validate on every assignment, but notifies only when the identifier
 * actually changes, as judged by EqualsIgnoreVersion. Validate checks the three properties in
 * turn, and each check currently clears its error by passing a null message. GetObservedEntityIds
 * returns whichever of the model's own, package and activity identifiers are set.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System;
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  [ViewModelAttribute(typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityBacklogViewData))]
  public class ActivityBacklogViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
  {
    #region Properties
    private string _packageName;
    private global::Ixtevo.RiaFramework.RiaViewData.EntityId _packageId;
    private global::Ixtevo.RiaFramework.RiaViewData.EntityId _activityId;
    
    /// <summary>
    /// Gets or sets the packageName.
    /// </summary>
    public string PackageName
    {
      get
      {
        return _packageName;
      }
      internal set
      {
        // Plain string equality is used here. Assigning the same text raises no notification, and
        // unlike the identifier setters, this setter triggers no validation.
        if (_packageName != value)
        {
          var oldValue = _packageName;
          _packageName = value;
          FirePropertyChanged(nameof(this.PackageName));
        }
      }
    }
    
    public global::Ixtevo.RiaFramework.RiaViewData.EntityId PackageId
    {
      get
      {
        return _packageId;
      }
      set
      {
        // The old identifier is kept so the change test below can compare against it after the
        // field is replaced. Validation therefore already sees the new value.
        var oldId = _packageId;
        _packageId = value;
        this.Validate();
        // Notifies when the identifier goes from null to a value, or when the old identifier
        // differs from the new one ignoring version. Two nulls stay silent, and a new version of
        // the same entity does not notify.
        if ((oldId == null && _packageId != null) ||
            (oldId != null && !oldId.EqualsIgnoreVersion(_packageId)))
        {
          FirePropertyChanged(nameof(this.PackageId));
        }
      }
    }

    #endregion

    protected override void Validate()
    {
      this.ValidatePackageName();
      this.ValidatePackageId();
      this.ValidateActivityId();
    }

    private void ValidatePackageName()
    {
      // A null message clears any earlier error recorded for this property.
      global::System.String message = null;
      this.SetValidationError(nameof(this.PackageName), message);
    }

    private void ValidatePackageId()
    {
      global::System.String message = null;
      this.SetValidationError(nameof(this.PackageId), message);
    }


    #region CopyFromViewData

    /// <summary>
    /// Copies all properties in this model from a given view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied from.
    /// </param>
    protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityBacklogViewData)(viewData);
      this.PackageName = data.PackageName;
      this.PackageId = data.PackageId;
      this.ActivityId = data.ActivityId;
    }
    #endregion

    #region CopyToViewData

    protected override void CopyToViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityBacklogViewData)(viewData);
      // PackageName is not written back; it travels only from the view data into the model.
      data.PackageId = this.PackageId;
      data.ActivityId = this.ActivityId;
    }
    #endregion

    #region EntityIdMethods

    /// <summary>
    /// Gets the EntityIds of child view models which are used by this ViewModel (e.g. IconEntityIds).
    /// </summary>
    protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      // Yields only non-null identifiers, in the order model, package, activity. For example, with
      // no package set the sequence holds just the model and activity identifiers.
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
      if (this.PackageId != null)
      {
        yield return this.PackageId;
      }
      if (this.ActivityId != null)
      {
        yield return this.ActivityId;
      }
    }
    #endregion 
    
    public EntityId ActivityId
    {
      get
      {
        return _activityId;
      }
      set
      {
        var oldId = _activityId;
        _activityId = value;
        this.Validate();
        if ((oldId == null && _activityId != null) ||
            (oldId != null && !oldId.EqualsIgnoreVersion(_activityId)))
        {
          FirePropertyChanged(nameof(this.ActivityId));
        }
      }
    }
    private void ValidateActivityId()
    {
      global::System.String message = null;
      this.SetValidationError(nameof(this.ActivityId), message);
    }

  }

}
