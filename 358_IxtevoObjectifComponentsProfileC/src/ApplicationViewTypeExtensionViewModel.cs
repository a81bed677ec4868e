/*
 * Shows one view type extension to the UI: an extension point name, the name of the extending view
 * type, an extension Guid and an IsEnabled flag. The first three have internal setters and are
 * filled from the view data in CopyFromViewData. IsEnabled can be set from anywhere, and
 * CopyFromViewData leaves it unchanged. Each setter raises property changed only when the new
 * value differs, so copying the same data again raises no events.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
  [ViewModelAttribute(typeof(ApplicationViewTypeExtensionViewData))]
  public class ApplicationViewTypeExtensionViewModel : ViewModel
  {
    private string _extensionPointName;
    private Guid _extensionUuid;
    private string _extendingViewTypeName;
    private bool _isEnabled;

    // ------------------------------
    // Properties
    // ------------------------------

    /// <summary>
    /// ExtensionPointName
    /// </summary>
    public string ExtensionPointName
    {
      get
      {
        return _extensionPointName;
      }
      internal set
      {
        // String inequality compares by value, so assigning equal text is a no-op and raises no
        // event.
        if (_extensionPointName != value)
        {
          _extensionPointName = value;
          FirePropertyChanged("ExtensionPointName");
        }
      }
    }

    /// <summary>
    /// ExtensionUuid
    /// </summary>
    public Guid ExtensionUuid
    {
      get
      {
        return _extensionUuid;
      }
      internal set
      {
        if (_extensionUuid != value)
        {
          _extensionUuid = value;
          FirePropertyChanged("ExtensionUuid");
        }
      }
    }

    /// <summary>
    /// ExtendingViewTypeName
    /// </summary>
    public string ExtendingViewTypeName
    {
      get
      {
        return _extendingViewTypeName;
      }
      internal set
      {
        if (_extendingViewTypeName != value)
        {
          _extendingViewTypeName = value;
          FirePropertyChanged("ExtendingViewTypeName");
        }
      }
    }

    // ------------------------------
    // Methods
    // ------------------------------
    protected override void CopyFromViewData(ViewData viewData)
    {
      var castViewData = (ApplicationViewTypeExtensionViewData)viewData;
      // Going through the properties raises events only for values that changed, in the order
      // point name, view type name, Guid.
      ExtensionPointName = castViewData.ExtensionPointName;
      ExtendingViewTypeName = castViewData.ExtendingViewTypeName;
      ExtensionUuid = castViewData.ExtensionUuid;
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
    /// Not part of the view data copy, so a refresh from view data keeps the value set here.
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
