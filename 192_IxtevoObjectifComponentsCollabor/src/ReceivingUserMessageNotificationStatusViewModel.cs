/*
 * Tracks what has happened to a message notification for one receiving user: whether it was
 * received, read and notified externally, plus the recipient's full name and entity id. The three
 * flags and the name store, validate and notify only when the value differs. The id setter always
 * stores and validates, and notifies by an id comparison. CopyFromViewData and CopyToViewData move
 * all five values between this object and its view data, and GetObservedEntityIds reports the
 * recipient's id alongside the object's own.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections;
#region CodeGenerator Imports and Methods

using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof(ReceivingUserMessageNotificationStatusViewData))] 
  public class ReceivingUserMessageNotificationStatusViewModel : ValidatingViewModel
  {
    #region Variables

    /// <summary>
    /// Backing fields; writing them directly bypasses both validation and notification.
    /// </summary>
    private bool _wasReceived;
    private bool _wasRead;
    private bool _wasNotifiedExternally;
    private string _receivedByUserFullName;
    private EntityId _receivedByUserId;

    #endregion Variables
    #region Properties

    public bool WasReceived
    {
      get
      {
        return _wasReceived;
      }
      set
      {
        // Booleans compare by value, so assigning the flag it already holds does nothing, which
        // keeps CopyFromViewData quiet for unchanged flags.
        if (_wasReceived != value)
        {
          var oldValue = _wasReceived;
          _wasReceived = value;
          Validate();
          FirePropertyChanged("WasReceived");
        }
      }
    }

    public bool WasRead
    {
      get
      {
        return _wasRead;
      }
      set
      {
        if (_wasRead != value)
        {
          var oldValue = _wasRead;
          _wasRead = value;
          Validate();
          FirePropertyChanged("WasRead");
        }
      }
    }

    public bool WasNotifiedExternally
    {
      get
      {
        return _wasNotifiedExternally;
      }
      set
      {
        if (_wasNotifiedExternally != value)
        {
          var oldValue = _wasNotifiedExternally;
          _wasNotifiedExternally = value;
          Validate();
          FirePropertyChanged("WasNotifiedExternally");
        }
      }
    }

    public string ReceivedByUserFullName
    {
      get
      {
        return _receivedByUserFullName;
      }
      set
      {
        if (_receivedByUserFullName != value)
        {
          var oldValue = _receivedByUserFullName;
          _receivedByUserFullName = value;
          Validate();
          FirePropertyChanged("ReceivedByUserFullName");
        }
      }
    }

    public EntityId ReceivedByUserId
    {
      get
      {
        return _receivedByUserId;
      }
      set
      {
        // Always stores and validates, even when the same id is assigned again.
        var oldValue = _receivedByUserId;
        _receivedByUserId = value;
        Validate();
        // Notifies on null to non-null, or when EqualsIgnoreVersion reports the old id unequal to
        // the new one; null to null stays silent.
        if ((oldValue == null && _receivedByUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_receivedByUserId)))
        {
          FirePropertyChanged("ReceivedByUserId");
        }
      }
    }

    #endregion Properties
    #region Constructors
    #region Generated

    public ReceivingUserMessageNotificationStatusViewModel()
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
    /// Runs the five per-property validators in declaration order, each passing a null message.
    /// </summary>
    protected override void Validate()
  {
        ValidateWasReceived();
        ValidateWasRead();
        ValidateWasNotifiedExternally();
        ValidateReceivedByUserFullName();
        ValidateReceivedByUserId();
  }

    private void ValidateWasReceived()
    {
      string errorMessage = null;
      SetValidationError("WasReceived", errorMessage);
    }

    private void ValidateWasRead()
    {
      string errorMessage = null;
      SetValidationError("WasRead", errorMessage);
    }

    private void ValidateWasNotifiedExternally()
    {
      string errorMessage = null;
      SetValidationError("WasNotifiedExternally", errorMessage);
    }

    private void ValidateReceivedByUserFullName()
    {
      string errorMessage = null;
      SetValidationError("ReceivedByUserFullName", errorMessage);
    }

    private void ValidateReceivedByUserId()
    {
      string errorMessage = null;
      SetValidationError("ReceivedByUserId", errorMessage);
    }

    /// <summary>
    /// Loads all five values through their setters. For example, view data differing only in
    /// WasRead raises one WasRead event but runs Validate twice, since the ReceivedByUserId setter
    /// validates even when the id is unchanged.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var receivingUserMessageNotificationStatusViewData = (ReceivingUserMessageNotificationStatusViewData)viewData;
      WasReceived = receivingUserMessageNotificationStatusViewData.WasReceived;
      WasRead = receivingUserMessageNotificationStatusViewData.WasRead;
      WasNotifiedExternally = receivingUserMessageNotificationStatusViewData.WasNotifiedExternally;
      ReceivedByUserFullName = receivingUserMessageNotificationStatusViewData.ReceivedByUserFullName;
      ReceivedByUserId = receivingUserMessageNotificationStatusViewData.ReceivedByUserId;
    }

    /// <summary>
    /// Mirror of CopyFromViewData over the same five values.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var receivingUserMessageNotificationStatusViewData = (ReceivingUserMessageNotificationStatusViewData)viewData;
      receivingUserMessageNotificationStatusViewData.WasReceived = WasReceived;
      receivingUserMessageNotificationStatusViewData.WasRead = WasRead;
      receivingUserMessageNotificationStatusViewData.WasNotifiedExternally = WasNotifiedExternally;
      receivingUserMessageNotificationStatusViewData.ReceivedByUserFullName = ReceivedByUserFullName;
      receivingUserMessageNotificationStatusViewData.ReceivedByUserId = ReceivedByUserId;
    }

    /// <summary>
    /// Yields the object's own EntityId, then the recipient's id, skipping either when null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (ReceivedByUserId != null)
      {
        yield return ReceivedByUserId;
      }
    }
    #endregion

    #region Non-Generated

    #endregion

    #endregion Methods
    #region ObservableProperties
    #endregion
  }
}
