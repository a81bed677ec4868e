/*
 * Shows one view type composition to the UI: a child role name, a child view type name, a
 * composition Guid and an IsEnabled flag. The first three have internal setters and are filled
 * from the view data in CopyFromViewData. IsEnabled can be set from anywhere, and CopyFromViewData
 * leaves it unchanged. Every setter raises property changed only when the new value differs, so
 * copying the same data twice raises no events.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
  [ViewModelAttribute(typeof(ApplicationViewTypeCompositionViewData))]
  public class ApplicationViewTypeCompositionViewModel : ViewModel
  {
    private string _childRoleName;
    private Guid _compositionUuid;
    private string _childViewTypeName;
    private bool _isEnabled;

    // ------------------------------
    // Properties
    // ------------------------------

    /// <summary>
    /// ChildRoleName
    /// </summary>
    public string ChildRoleName
    {
      get
      {
        return _childRoleName;
      }
      internal set
      {
        // String inequality compares by value, so assigning equal text is a no-op and raises no
        // event.
        if (_childRoleName != value)
        {
          _childRoleName = value;
          FirePropertyChanged("ChildRoleName");
        }
      }
    }

    /// <summary>
    /// CompositionUuid
    /// </summary>
    public Guid CompositionUuid
    {
      get
      {
        return _compositionUuid;
      }
      internal set
      {
        if (_compositionUuid != value)
        {
          _compositionUuid = value;
          FirePropertyChanged("CompositionUuid");
        }
      }
    }

    /// <summary>
    /// ChildViewTypeName
    /// </summary>
    public string ChildViewTypeName
    {
      get
      {
        return _childViewTypeName;
      }
      internal set
      {
        if (_childViewTypeName != value)
        {
          _childViewTypeName = value;
          FirePropertyChanged("ChildViewTypeName");
        }
      }
    }


    // ------------------------------
    // Methods
    // ------------------------------
 
    protected override void CopyFromViewData(ViewData viewData)
    {
      var castViewData = (ApplicationViewTypeCompositionViewData)viewData;
      // Assigning through the properties rather than the fields raises events for changed values,
      // in the order role name, view type name, Guid.
      ChildRoleName = castViewData.ChildRoleName;
      ChildViewTypeName = castViewData.ChildViewTypeName;
      CompositionUuid = castViewData.CompositionUuid;
    }

    /// <summary>
    /// Get EntityIds of the Entity that is/are presented in this ViewModel (observed)
    /// </summary>
    /// <returns>Observed EntityIds</returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // A null EntityId yields nothing, so nothing is observed.
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <summary>
    /// Not part of the view data copy, so a refresh from view data keeps whatever value was set
    /// here.
    /// </summary>
    public bool IsEnabled
    {
      get
      {
        return _isEnabled;
      }
      set
      {
        if (_isEnabled != value)
        {
          _isEnabled = value;
          FirePropertyChanged("IsEnabled");
        }
      }
    }
  }
}
