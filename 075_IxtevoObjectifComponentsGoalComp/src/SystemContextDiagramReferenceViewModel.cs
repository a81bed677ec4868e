/*
 * Represents a reference to a system context diagram together with a name and stereotype details,
 * and reports itself as a reference view model. CopyFromViewData loads all five values, while
 * CopyToViewData writes back only the two ids, so Name, StereoTypeName and StereoTypeHierarchy
 * flow one way. Both ids are observed entities next to EntityId, and the diagram id is the context
 * for deviance commands. Each setter that calls Validate runs all five per-property checks, each
 * of which passes null as the error.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
  [ViewModel(typeof (SystemContextDiagramReferenceViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class SystemContextDiagramReferenceViewModel : ValidatingViewModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _systemContextDiagramId;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public SystemContextDiagramReferenceViewModel()
    {
    }

    public string Name
    {
      get
      {
        return this._name;
      }
      // Internal, so only code in this assembly, such as CopyFromViewData, changes the display
      // name.
      internal set
      {
        if (!(this._name != value))
          return;
        this._name = value;
        this.FirePropertyChanged("Name");
      }
    }

    public string StereoTypeName
    {
      get
      {
        return this._stereoTypeName;
      }
      internal set
      {
        if (!(this._stereoTypeName != value))
          return;
        this._stereoTypeName = value;
        this.FirePropertyChanged("StereoTypeName");
      }
    }

    public EntityId SystemContextDiagramId
    {
      get
      {
        return this._systemContextDiagramId;
      }
      // The new id is stored and validated before any comparison, so the field is always updated
      // even when no notification follows.
      set
      {
        EntityId systemContextDiagramId = this._systemContextDiagramId;
        this._systemContextDiagramId = value;
        this.Validate();
        // Notification is skipped when both ids are null or equal ignoring version; for example an
        // id that differs only in version is stored but raises nothing, while null to non-null
        // raises.
        if (!(systemContextDiagramId == null) && this._systemContextDiagramId != null && systemContextDiagramId.EqualsIgnoreVersion(this._systemContextDiagramId) || systemContextDiagramId == null && this._systemContextDiagramId == null)
          return;
        this.FirePropertyChanged("SystemContextDiagramId");
      }
    }

    public EntityId StereoTypeId
    {
      get
      {
        return this._stereoTypeId;
      }
      set
      {
        EntityId stereoTypeId = this._stereoTypeId;
        this._stereoTypeId = value;
        this.Validate();
        // Same rule as SystemContextDiagramId: skip when both are null or equal ignoring version.
        if (!(stereoTypeId == null) && this._stereoTypeId != null && stereoTypeId.EqualsIgnoreVersion(this._stereoTypeId) || stereoTypeId == null && this._stereoTypeId == null)
          return;
        this.FirePropertyChanged("StereoTypeId");
      }
    }

    protected override void Validate()
    {
      // All checks run whatever property changed, so setting one id refreshes the error entries of
      // all five properties.
      this.ValidateName();
      this.ValidateStereoTypeName();
      this.ValidateSystemContextDiagramId();
      this.ValidateStereoTypeId();
      this.ValidateStereoTypeHierarchy();
    }

    private void ValidateName()
    {
      string validationError = null;
      this.SetValidationError("Name", validationError);
    }

    private void ValidateStereoTypeName()
    {
      string validationError = null;
      this.SetValidationError("StereoTypeName", validationError);
    }

    private void ValidateSystemContextDiagramId()
    {
      string validationError = null;
      this.SetValidationError("SystemContextDiagramId", validationError);
    }

    private void ValidateStereoTypeId()
    {
      string validationError = null;
      this.SetValidationError("StereoTypeId", validationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      SystemContextDiagramReferenceViewData diagramReferenceViewData = (SystemContextDiagramReferenceViewData) viewData;
      this.Name = diagramReferenceViewData.Name;
      this.StereoTypeName = diagramReferenceViewData.StereoTypeName;
      // Each id setter validates once, and the hierarchy setter validates again only if its text
      // differs.
      this.SystemContextDiagramId = diagramReferenceViewData.SystemContextDiagramId;
      this.StereoTypeId = diagramReferenceViewData.StereoTypeId;
      this.StereoTypeHierarchy = diagramReferenceViewData.StereoTypeHierarchy;
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      SystemContextDiagramReferenceViewData diagramReferenceViewData = (SystemContextDiagramReferenceViewData) viewData;
      // Only the ids are written back; the names and hierarchy are display values loaded from view
      // data.
      diagramReferenceViewData.SystemContextDiagramId = this.SystemContextDiagramId;
      diagramReferenceViewData.StereoTypeId = this.StereoTypeId;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Null ids are skipped, so the sequence holds zero to three ids; with only EntityId and the
      // diagram id set it yields those two.
      if (this.EntityId != null)
        yield return this.EntityId;
      if (this.SystemContextDiagramId != null)
        yield return this.SystemContextDiagramId;
      if (this.StereoTypeId != null)
        yield return this.StereoTypeId;
    }

    public string StereoTypeHierarchy
    {
      get
      {
        return this._stereoTypeHierarchy;
      }
      set
      {
        // The value is stored first, then Validate and the notification run only when the text
        // actually changed.
        string stereoTypeHierarchy = this._stereoTypeHierarchy;
        this._stereoTypeHierarchy = value;
        if (!(stereoTypeHierarchy != value))
          return;
        this.Validate();
        this.FirePropertyChanged("StereoTypeHierarchy");
      }
    }

    private void ValidateStereoTypeHierarchy()
    {
      string validationError = null;
      this.SetValidationError("StereoTypeHierarchy", validationError);
    }

    protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
    {
      // The referenced diagram's id is the only context id yielded.
      yield return this.SystemContextDiagramId;
    }

    public override bool IsReferenceViewModel
    {
      get
      {
        // Always true, marking this view model as a reference.
        return true;
      }
    }
  }
}
