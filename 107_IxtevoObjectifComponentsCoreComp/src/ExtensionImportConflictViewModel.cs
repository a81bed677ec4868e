/*
 * Carries one import conflict: a Message plus the ContextStereoTypeName,
 * ContextStereoTypeHierarchy and PropertyName it concerns. All four string properties share one
 * setter sequence: skip an unchanged value, store it, re-run Validate over all four, then announce
 * the change. CopyFromViewData fills them from the matching view data and CopyToViewData writes
 * all four back, so a round trip keeps every field.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  [ViewModel(typeof (ExtensionImportConflictViewData))]
  public class ExtensionImportConflictViewModel : ValidatingViewModel
  {
    private string _message;
    private string _contextStereoTypeName;
    private string _contextStereoTypeHierarchy;
    private string _propertyName;

    /// <summary>
    /// The guard uses string inequality. Setting the same text again fires nothing, while a change
    /// from null to an empty string still counts as a change.
    /// </summary>
    public string Message
    {
      get => this._message;
      set
      {
        if (!(this._message != value))
          return;
        string message = this._message;
        this._message = value;
        this.Validate();
        this.FirePropertyChanged(nameof (Message));
      }
    }

    public string ContextStereoTypeName
    {
      get => this._contextStereoTypeName;
      set
      {
        if (!(this._contextStereoTypeName != value))
          return;
        string contextStereoTypeName = this._contextStereoTypeName;
        this._contextStereoTypeName = value;
        this.Validate();
        this.FirePropertyChanged(nameof (ContextStereoTypeName));
      }
    }

    public string ContextStereoTypeHierarchy
    {
      get => this._contextStereoTypeHierarchy;
      set
      {
        if (!(this._contextStereoTypeHierarchy != value))
          return;
        string contextStereoTypeHierarchy = this._contextStereoTypeHierarchy;
        this._contextStereoTypeHierarchy = value;
        this.Validate();
        this.FirePropertyChanged(nameof (ContextStereoTypeHierarchy));
      }
    }

    public string PropertyName
    {
      get => this._propertyName;
      set
      {
        if (!(this._propertyName != value))
          return;
        string propertyName = this._propertyName;
        this._propertyName = value;
        this.Validate();
        this.FirePropertyChanged(nameof (PropertyName));
      }
    }

    public ExtensionImportConflictViewModel()
    {
    }

    /// <summary>
    /// Runs every per-field check on each single change, so the validation state for all four
    /// properties is rebuilt each time.
    /// </summary>
    protected override void Validate()
    {
      this.ValidateMessage();
      this.ValidateContextStereoTypeName();
      this.ValidateContextStereoTypeHierarchy();
      this.ValidatePropertyName();
    }

    /// <summary>
    /// Passes a null message under the name Message. The other three checks below do the same for
    /// their own property name.
    /// </summary>
    private void ValidateMessage()
    {
      string message = null;
      this.SetValidationError("Message", message);
    }

    private void ValidateContextStereoTypeName()
    {
      string message = null;
      this.SetValidationError("ContextStereoTypeName", message);
    }

    private void ValidateContextStereoTypeHierarchy()
    {
      string message = null;
      this.SetValidationError("ContextStereoTypeHierarchy", message);
    }

    private void ValidatePropertyName()
    {
      string message = null;
      this.SetValidationError("PropertyName", message);
    }

    /// <summary>
    /// Each assignment goes through its setter, so copying can raise up to four change notices and
    /// four full validation passes.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ExtensionImportConflictViewData importConflictViewData = (ExtensionImportConflictViewData) viewData;
      this.Message = importConflictViewData.Message;
      this.ContextStereoTypeName = importConflictViewData.ContextStereoTypeName;
      this.ContextStereoTypeHierarchy = importConflictViewData.ContextStereoTypeHierarchy;
      this.PropertyName = importConflictViewData.PropertyName;
    }

    /// <summary>
    /// Reads the current values straight from the getters; no validation runs on this path.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ExtensionImportConflictViewData importConflictViewData = (ExtensionImportConflictViewData) viewData;
      importConflictViewData.Message = this.Message;
      importConflictViewData.ContextStereoTypeName = this.ContextStereoTypeName;
      importConflictViewData.ContextStereoTypeHierarchy = this.ContextStereoTypeHierarchy;
      importConflictViewData.PropertyName = this.PropertyName;
    }

    /// <summary>
    /// Only this item's own EntityId is observed, and nothing is yielded while it is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
    }
  }
}
