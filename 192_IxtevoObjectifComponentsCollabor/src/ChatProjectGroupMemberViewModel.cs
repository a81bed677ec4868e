/*
 * Wraps one member of a chat project group as a bindable view model holding the member's full name
 * and connection state. Each setter acts only when the value changes: it re-runs validation, then
 * raises the property notification. CopyFromViewData loads both values, but CopyToViewData writes
 * back only the name, so an IsConnected change stays in the view model. IsCurrentDatabaseUser
 * tells whether this member is the active database user.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof(ChatProjectGroupMemberViewData))]
  public class ChatProjectGroupMemberViewModel : ValidatingViewModel
  {
    private string _databaseUserFullName;
    private bool _isConnected;

    public string DatabaseUserFullName
    {
      get { return this._databaseUserFullName; }
      set
      {
        if (this._databaseUserFullName != value)
        {
          this._databaseUserFullName = value;
          this.Validate();
          this.FirePropertyChanged("DatabaseUserFullName");
        }
      }
    }

    public bool IsConnected
    {
      get { return this._isConnected; }
      set
      {
        if (this._isConnected != value)
        {
          this._isConnected = value;
          this.Validate();
          this.FirePropertyChanged("IsConnected");
        }
      }
    }

    /// <summary>
    /// Both checks pass a null error, so neither property ever reports one.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateDatabaseUserFullName();
      this.ValidateIsConnected();
    }

    private void ValidateDatabaseUserFullName()
    {
      this.SetValidationError("DatabaseUserFullName", null);
    }

    private void ValidateIsConnected()
    {
      this.SetValidationError("IsConnected", null);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var customViewData = (ChatProjectGroupMemberViewData)viewData;
      this.IsConnected = customViewData.IsConnected;
      this.DatabaseUserFullName = customViewData.DatabaseUserFullName;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ((ChatProjectGroupMemberViewData) viewData).DatabaseUserFullName = this.DatabaseUserFullName;
    }

    /// <summary>
    /// An unsaved model with no entity id observes nothing.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }

    public bool IsCurrentDatabaseUser
    {
      get
      {
        // Returns false when there is no active user; versions are ignored, so a member loaded at
        // an older version of the same user still matches.
        return ApplicationService.ActiveDatabaseUser != null && EntityId.AreEqualIgnoreVersion(this.EntityId, ApplicationService.ActiveDatabaseUser.EntityId);
      }
    }
  }
}
