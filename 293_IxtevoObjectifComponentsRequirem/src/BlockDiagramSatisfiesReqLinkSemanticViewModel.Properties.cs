/*
 * Declares the six bindable properties of the link view model and the rules for when each one
 * raises a change notification. The public setters for Name, ElementId, RequirementId and
 * IsQueryOnly rerun Validate before announcing a change, so listeners see the current errors. The
 * internal setters for StereoTypeName and StereoTypeId skip validation. String and bool properties
 * notify only when the value differs, while EntityId properties compare ignoring version.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  public partial class BlockDiagramSatisfiesReqLinkSemanticViewModel
  {
    private string _name;
    [ViewModelProperty(nameof(BlockDiagramSatisfiesReqLinkSemanticViewData.Name), EditFieldStyle.Text)]
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        // String inequality in C# compares contents, so assigning an equal string does nothing.
        if (_name != value)
        {
          _ = _name;
          _name = value;
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

    private string _stereoTypeName;
    [ViewModelProperty(nameof(BlockDiagramSatisfiesReqLinkSemanticViewData.StereoTypeName))]
    public string StereoTypeName
    {
      get
      {
        return _stereoTypeName;
      }
      internal set
      {
        if (_stereoTypeName != value)
        {
          _stereoTypeName = value;
          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    private EntityId _elementId;
    [ViewModelProperty(nameof(BlockDiagramSatisfiesReqLinkSemanticViewData.ElementId), EditFieldStyle.None)]
    public EntityId ElementId
    {
      get
      {
        return _elementId;
      }
      set
      {
        // Unlike the string setters, this one stores the new id and runs Validate on every
        // assignment, even when nothing changed; only the notification depends on a change.
        EntityId oldValue = _elementId;
        _elementId = value;
        Validate();
        // Notifies when null becomes non-null or the id differs ignoring version. Null to X
        // notifies; X version 1 to X version 2 stores the new version without notifying; null to
        // null stays silent.
        if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
        {
          FirePropertyChanged(nameof(ElementId));
        }
      }
    }

    private EntityId _requirementId;
    [ViewModelProperty(nameof(BlockDiagramSatisfiesReqLinkSemanticViewData.RequirementId), EditFieldStyle.None)]
    public EntityId RequirementId
    {
      get
      {
        return _requirementId;
      }
      set
      {
        EntityId oldValue = _requirementId;
        _requirementId = value;
        Validate();
        if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
        {
          FirePropertyChanged(nameof(RequirementId));
        }
      }
    }

    private EntityId _stereoTypeId;
    [ViewModelProperty(nameof(BlockDiagramSatisfiesReqLinkSemanticViewData.StereoTypeId))]
    public EntityId StereoTypeId
    {
      get
      {
        return _stereoTypeId;
      }
      internal set
      {
        EntityId oldValue = _stereoTypeId;
        // There is no Validate call here, unlike the public EntityId setters; the change test is
        // the same as for ElementId.
        _stereoTypeId = value;
        if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    private bool _isQueryOnly;
    [ViewModelProperty(nameof(BlockDiagramSatisfiesReqLinkSemanticViewData.IsQueryOnly), EditFieldStyle.None)]
    [BindingsGenerator.EditAccessReadonlyAttribute]
    public bool IsQueryOnly
    {
      get
      {
        return _isQueryOnly;
      }
      set
      {
        if (_isQueryOnly != value)
        {
          _ = _isQueryOnly;
          _isQueryOnly = value;
          Validate();
          FirePropertyChanged(nameof(IsQueryOnly));
        }
      }
    }
  }
}
