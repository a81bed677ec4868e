/*
 * Presents an earned value analysis entity for display: its name plus the name, identifier and
 * hierarchy text of its stereotype. All of these have internal setters and are filled by
 * CopyFromViewData. Each setter notifies only on change, and the stereotype identifier is compared
 * ignoring version. Nothing is copied back to view data, and the stereotype identifier is observed
 * alongside the model's own. The class is marked with ViewModelCommandSettings for the Generic
 * extended command kind.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
  using System.Collections.Generic;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

  [ViewModelAttribute(
    typeof(global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueAnalysisViewData)
  )]
  [ViewModelCommandSettings(
    global::Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic
  )]
  public class EarnedValueAnalysisViewModel : global::Ixtevo.RiaFramework.RiaViewModel.ViewModel
  {
    #region Properties

    /// <summary>
    /// These are backing fields, each written only through its property's internal setter.
    /// </summary>
    private string _stereoTypeName;
    private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
    private string _name;
    private string _stereoTypeHierarchy;
    
    /// <summary>
    /// Gets or sets the stereoTypeName.
    /// </summary>
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      internal set
      {
        // Strings compare ordinally through the != operator, so reassigning identical text raises
        // nothing.
        if (_stereoTypeName != value)
        {
          var oldValue = _stereoTypeName;
          _stereoTypeName = value;
          FirePropertyChanged(nameof(this.StereoTypeName));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the stereoTypeId.
    /// </summary>
    public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        // The field is always replaced, even when the notification below is suppressed. A new
        // version of the same stereotype is therefore stored without any notification.
        var oldId = _stereoTypeId;
        _stereoTypeId = value;
        // Going from null to a value notifies; two nulls do not.
        if ((oldId == null && _stereoTypeId != null) ||
            (oldId != null && !oldId.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(this.StereoTypeId));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      internal set
      {
        if (_name != value)
        {
          var oldValue = _name;
          _name = value;
          FirePropertyChanged(nameof(this.Name));
        }
      }
    }
    
    /// <summary>
    /// Gets or sets the stereoTypeHierarchy.
    /// </summary>
    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      internal set
      {
        if (_stereoTypeHierarchy != value)
        {
          var oldValue = _stereoTypeHierarchy;
          _stereoTypeHierarchy = value;
          FirePropertyChanged(nameof(this.StereoTypeHierarchy));
        }
      }
    }
    #endregion
    #region CopyFromViewData

    /// <summary>
    /// Copies all properties in this model from a given view data.
    /// </summary>
    /// <param name="viewData">
    /// The view data to be copied from.
    /// </param>
    protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
    { 
      var data = (global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.EarnedValueAnalysisViewData)(viewData);
      // The copy order carries no dependency here, since no setter reads any other property.
      this.StereoTypeHierarchy = data.StereoTypeHierarchy;
      this.StereoTypeName = data.StereoTypeName;
      this.StereoTypeId = data.StereoTypeId;
      this.Name = data.Name;
    }
    #endregion

    #region EntityIdMethods

    /// <summary>
    /// Gets the EntityIds of child view models which are used by this ViewModel (e.g. IconEntityIds).
    /// </summary>
    protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
      {
        yield return this.EntityId;
      }
      // Only a set stereotype identifier is yielded; without one, the sequence holds at most the
      // model's own identifier.
      if (this.StereoTypeId != null)
      {
        yield return this.StereoTypeId;
      }
    }
    #endregion
  }
}
