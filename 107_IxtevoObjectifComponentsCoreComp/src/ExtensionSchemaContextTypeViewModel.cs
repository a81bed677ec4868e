/*
 * Describes one context type of an extension schema: EntityOrWrapperType, Name,
 * ContextStereoTypeId and ContextStereoTypeName. EntityOrWrapperType and Name follow the usual
 * sequence of change guard, validate and notify. ContextStereoTypeId is stored and validated on
 * every set and compared with version-insensitive identity. ContextStereoTypeName can be set only
 * inside the assembly and skips validation. The id is observed alongside the item's own EntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  [ViewModel(typeof (ExtensionSchemaContextTypeViewData))]
  public class ExtensionSchemaContextTypeViewModel : ValidatingViewModel
  {
    private string _entityOrWrapperType;
    private string _contextStereoTypeName;
    private EntityId _contextStereoTypeId;
    private string _name;

    public string EntityOrWrapperType
    {
      get => this._entityOrWrapperType;
      set
      {
        if (!(this._entityOrWrapperType != value))
          return;
        string entityOrWrapperType = this._entityOrWrapperType;
        this._entityOrWrapperType = value;
        this.Validate();
        this.FirePropertyChanged(nameof (EntityOrWrapperType));
      }
    }

    /// <summary>
    /// The setter is internal and makes no Validate call. The name comes in through
    /// CopyFromViewData or same-assembly code, and CopyToViewData never writes it back, so edits to
    /// it stay in this model.
    /// </summary>
    public string ContextStereoTypeName
    {
      get => this._contextStereoTypeName;
      internal set
      {
        if (!(this._contextStereoTypeName != value))
          return;
        this._contextStereoTypeName = value;
        this.FirePropertyChanged(nameof (ContextStereoTypeName));
      }
    }

    /// <summary>
    /// Always stores and validates. A notice follows only for a change from null to non-null, or
    /// for a non-null old id that fails EqualsIgnoreVersion against the new one; a version-only
    /// change stays silent.
    /// </summary>
    public EntityId ContextStereoTypeId
    {
      get => this._contextStereoTypeId;
      set
      {
        EntityId contextStereoTypeId = this._contextStereoTypeId;
        this._contextStereoTypeId = value;
        this.Validate();
        if (contextStereoTypeId == null && this._contextStereoTypeId != null || contextStereoTypeId != null && !contextStereoTypeId.EqualsIgnoreVersion(this._contextStereoTypeId))
          this.FirePropertyChanged(nameof (ContextStereoTypeId));
      }
    }

    public string Name
    {
      get => this._name;
      set
      {
        if (!(this._name != value))
          return;
        string name = this._name;
        this._name = value;
        this.Validate();
        this.FirePropertyChanged(nameof (Name));
      }
    }

    public ExtensionSchemaContextTypeViewModel()
    {
    }

    protected override void Validate()
    {
      this.ValidateEntityOrWrapperType();
      this.ValidateContextStereoTypeName();
      this.ValidateContextStereoTypeId();
      this.ValidateName();
    }

    private void ValidateEntityOrWrapperType()
    {
      string message = null;
      this.SetValidationError("EntityOrWrapperType", message);
    }

    private void ValidateContextStereoTypeName()
    {
      string message = null;
      this.SetValidationError("ContextStereoTypeName", message);
    }

    private void ValidateContextStereoTypeId()
    {
      string message = null;
      this.SetValidationError("ContextStereoTypeId", message);
    }

    private void ValidateName()
    {
      string message = null;
      this.SetValidationError("Name", message);
    }

    /// <summary>
    /// Each value goes through its setter, so only changed fields notify. The id's setter validates
    /// even when the id is unchanged.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      ExtensionSchemaContextTypeViewData contextTypeViewData = (ExtensionSchemaContextTypeViewData) viewData;
      this.EntityOrWrapperType = contextTypeViewData.EntityOrWrapperType;
      this.ContextStereoTypeName = contextTypeViewData.ContextStereoTypeName;
      this.ContextStereoTypeId = contextTypeViewData.ContextStereoTypeId;
      this.Name = contextTypeViewData.Name;
    }

    /// <summary>
    /// Writes three of the four values; ContextStereoTypeName is left as the view data already had
    /// it.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      ExtensionSchemaContextTypeViewData contextTypeViewData = (ExtensionSchemaContextTypeViewData) viewData;
      contextTypeViewData.EntityOrWrapperType = this.EntityOrWrapperType;
      contextTypeViewData.ContextStereoTypeId = this.ContextStereoTypeId;
      contextTypeViewData.Name = this.Name;
    }

    /// <summary>
    /// Yields the item's EntityId and then ContextStereoTypeId, skipping either one while it is
    /// null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.ContextStereoTypeId != null)
        yield return this.ContextStereoTypeId;
    }
  }
}
