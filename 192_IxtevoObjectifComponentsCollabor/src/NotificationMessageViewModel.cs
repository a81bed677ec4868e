/*
 * Represents one notification shown to the user, with validated, change-notifying Content, Title,
 * SharedElementName and SharedElementId plus a NavigateFunction callback. CopyFromViewData loads
 * the four data values through their setters, so each changed value reruns Validate and raises an
 * event. CopyToViewData writes values back to the view data. GetObservedEntityIds exposes the
 * notification's own id and the shared element's id when present.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections;
#region CodeGenerator Imports and Methods

using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof(NotificationMessageViewData))] 
  public class NotificationMessageViewModel : ValidatingViewModel
  {
    #region Variables

    private string _content;
    private string _title;
    private string _sharedElementName;
    private EntityId _sharedElementId;

    #endregion Variables
    #region Properties

    public string Content
    {
      get
      {
        return _content;
      }
      set
      {
        if (_content != value)
        {
          var oldValue = _content;
          _content = value;
          Validate();
          FirePropertyChanged("Content");
        }
      }
    }

    /// <summary>
    /// Plain auto-property holding a delegate. It is never validated on set, notified or copied to
    /// or from view data, so whoever creates the notification assigns it; invoking it while null
    /// throws.
    /// </summary>
    public Action NavigateFunction
    { get;
      set;
      }

    #endregion Properties
    #region Constructors
    #region Generated

    public NotificationMessageViewModel()
    {
    }
    #endregion

    #region Non-Generated

    #endregion

    #endregion Constructors
    #region Methods
    #region PublicAPI

    #endregion

    #region Generated
    /// <summary>
    /// Calls the five per-property validators in a fixed order, each with a null message.
    /// </summary>
    protected override void Validate()
  {
        ValidateContent();
        ValidateTitle();
        ValidateNavigateFunction();
        ValidateSharedElementName();
        ValidateSharedElementId();
  }

    private void ValidateContent()
    {
      string errorMessage = null;
      SetValidationError("Content", errorMessage);
    }

    /// <summary>
    /// Each setter fires its own event as it runs, so a listener on Title already sees the new
    /// Content.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var notificationMessageViewData = (NotificationMessageViewData)viewData;
      Content = notificationMessageViewData.Content;
      Title = notificationMessageViewData.Title;
      SharedElementName = notificationMessageViewData.SharedElementName;
      SharedElementId = notificationMessageViewData.SharedElementId;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var notificationMessageViewData = (NotificationMessageViewData)viewData;
      notificationMessageViewData.Content = Content;
      notificationMessageViewData.SharedElementName = SharedElementName;
      notificationMessageViewData.SharedElementId = SharedElementId;
    }

    /// <summary>
    /// Yields up to two ids: the notification's own EntityId, then SharedElementId, each skipped
    /// when null, so the sequence can be empty.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (SharedElementId != null)
      {
        yield return SharedElementId;
      }
    }
    #endregion

    #region Non-Generated

    #endregion

    #endregion Methods
    #region ObservableProperties
    public string Title
    {
      get
      {
        return _title;
      }
      set
      {
        if (_title != value)
        {
          var oldValue = _title;
          _title = value;
          Validate();
          FirePropertyChanged("Title");
        }
      }
    }

    private void ValidateTitle()
    {
      string errorMessage = null;
      SetValidationError("Title", errorMessage);
    }

    public string SharedElementName
    {
      get
      {
        return _sharedElementName;
      }
      set
      {
        if (_sharedElementName != value)
        {
          var oldValue = _sharedElementName;
          _sharedElementName = value;
          Validate();
          FirePropertyChanged("SharedElementName");
        }
      }
    }

    public EntityId SharedElementId
    {
      get
      {
        return _sharedElementId;
      }
      set
      {
        // Unlike the string setters, this setter always stores the value and runs Validate, and
        // only afterwards decides whether to notify.
        var oldValue = _sharedElementId;
        _sharedElementId = value;
        Validate();
        // Null to non-null notifies and null to null does not. From a non-null value it notifies
        // only when EqualsIgnoreVersion reports the two unequal, so a new value it treats as equal
        // is stored without an event.
        if ((oldValue == null && _sharedElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sharedElementId)))
        {
          FirePropertyChanged("SharedElementId");
        }
      }
    }

    private void ValidateNavigateFunction()
    {
      string errorMessage = null;
      SetValidationError("NavigateFunction", errorMessage);
    }

    private void ValidateSharedElementName()
    {
      string errorMessage = null;
      SetValidationError("SharedElementName", errorMessage);
    }

    private void ValidateSharedElementId()
    {
      string errorMessage = null;
      SetValidationError("SharedElementId", errorMessage);
    }
    #endregion
  }
}
