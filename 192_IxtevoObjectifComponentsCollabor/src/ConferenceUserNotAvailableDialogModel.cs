/*
 * Holds a dialog's title and message text, copied both ways between the view model and its view
 * data. Each setter acts only on a real change: it validates, then raises the notification.
 * Validation passes a null error for both properties, so the dialog never shows a validation
 * error.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels
{
  [ViewModel(typeof(ConferenceUserNotAvailableDialogData))]
  public class ConferenceUserNotAvailableDialogModel : ValidatingViewModel
  {
    private string _message;
    private string _titel;

    public string Message
    {
      get { return this._message; }
      set
      {
        if (this._message != value)
        {
          this._message = value;
          this.Validate();
          this.FirePropertyChanged("Message");
        }
      }
    }

    public string Titel
    {
      get { return this._titel; }
      set
      {
        if (this._titel != value)
        {
          this._titel = value;
          this.Validate();
          this.FirePropertyChanged("Titel");
        }
      }
    }

    protected override void Validate()
    {
      this.ValidateMessage();
      this.ValidateTitel();
    }

    private void ValidateMessage()
    {
      this.SetValidationError("Message", null);
    }

    private void ValidateTitel()
    {
      this.SetValidationError("Titel", null);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      // Message is assigned before Titel; each assignment that changes a value runs Validate and
      // fires its own notification.
      var customViewData = (ConferenceUserNotAvailableDialogData)viewData;
      this.Message = customViewData.Message;
      this.Titel = customViewData.Titel;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Both fields are written back, so edits made in the view model reach the view data.
      var customViewData = (ConferenceUserNotAvailableDialogData)viewData;
      customViewData.Message = this.Message;
      customViewData.Titel = this.Titel;
    }

    /// <summary>
    /// Yields the entity id only when one is set.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
