/*
 * Holds an aggregation link's semantic values (role names, cardinalities, flags, end ids and
 * stereotype) for binding, and copies them to and from BlockAggregationLinkSemanticViewData. The
 * string and bool setters return early when the value is unchanged, then store it, rerun Validate
 * and raise PropertyChanged. The three id setters have no early return: they always store and
 * validate, and notify only when the id changes ignoring its version. GetObservedEntityIds reports
 * each non-null id the link depends on.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  [ViewModel(typeof (BlockAggregationLinkSemanticViewData))]
  public class BlockAggregationLinkSemanticViewModel : ValidatingViewModel
  {
    private string _containerRoleName;
    private string _containerCardinality;
    private string _partRoleName;
    private string _partCardinality;
    private bool _isComposition;
    private string _name;
    private string _stereoTypeName;
    private EntityId _containerId;
    private EntityId _partId;
    private EntityId _stereoTypeId;
    private bool _isQueryOnly;
    private bool _containerIsNavigable;

    public BlockAggregationLinkSemanticViewModel() { }

    /// <summary>
    /// The string and bool properties use one setter shape: an equal value returns early; otherwise
    /// the field is stored, Validate reruns and the change is announced.
    /// </summary>
    public string ContainerRoleName
    {
       get => _containerRoleName;
      set
      {
        if (_containerRoleName == value)
          return;
         _containerRoleName = value;
        Validate();
        FirePropertyChanged(nameof (ContainerRoleName));
      }
    }

    public string ContainerCardinality
    {
      get => _containerCardinality;
      set
      {
        if (_containerCardinality == value)
          return;
         _containerCardinality = value;
        Validate();
        FirePropertyChanged(nameof (ContainerCardinality));
      }
    }

    public string PartRoleName
    {
       get => _partRoleName;
      set
      {
        if (_partRoleName == value)
          return;
         _partRoleName = value;
        Validate();
        FirePropertyChanged(nameof (PartRoleName));
      }
    }

    public string PartCardinality
    {
      get => _partCardinality;
      set
      {
        if (_partCardinality == value)
          return;
         _partCardinality = value;
        Validate();
        FirePropertyChanged(nameof (PartCardinality));
      }
    }

    public bool IsComposition
    {
       get => _isComposition;
      set
      {
        if (_isComposition == value)
          return;
         _isComposition = value;
        Validate();
        FirePropertyChanged(nameof (IsComposition));
      }
    }

    public string Name
    {
       get => _name;
      set
      {
        if (_name == value)
          return;
         _name = value;
        Validate();
        FirePropertyChanged(nameof (Name));
      }
    }

    public string StereoTypeName
    {
      get => _stereoTypeName;
      // Internal setter with no validation. CopyFromViewData fills it, but CopyToViewData never
      // writes it back.
      internal set
      {
        if (_stereoTypeName == value)
          return;
        _stereoTypeName = value;
        FirePropertyChanged(nameof (StereoTypeName));
      }
    }

    public EntityId ContainerId
    {
       get => _containerId;
      set
      {
        // There is no early return, so the id is stored and Validate runs even when the same id is
        // assigned; only the notification depends on a change. For example, the same id with a new
        // version is stored and validated, but no notification fires.
        EntityId entityId = _containerId;
         _containerId = value;
        Validate();
        if (entityId == null && _containerId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_containerId))
          FirePropertyChanged(nameof (ContainerId));
      }
    }

    public EntityId PartId
    {
      get => _partId;
      set
      {
        EntityId entityId = _partId;
        _partId = value;
        // Same behaviour as ContainerId: always store and validate, and notify only for a
        // null-to-id change or a different id ignoring version.
        Validate();
        if (entityId == null && _partId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_partId))
          FirePropertyChanged(nameof (PartId));
      }
    }

    public EntityId StereoTypeId
    {
      get => _stereoTypeId;
      set
      {
        EntityId entityId = _stereoTypeId;
        _stereoTypeId = value;
        // Same behaviour as ContainerId and PartId, applied to the stereotype id.
        Validate();
        if (entityId == null && _stereoTypeId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_stereoTypeId))
          FirePropertyChanged(nameof (StereoTypeId));
      }
    }

    /// <summary>
    /// Reruns all twelve checks whatever changed. Each one passes a null error, so a call resets
    /// the error stored for every property.
    /// </summary>
    protected override void Validate()
    {
      ValidateContainerRoleName();
      ValidateContainerCardinality();
      ValidatePartRoleName();
      ValidatePartCardinality();
      ValidateIsComposition();
      ValidateName();
      ValidateStereoTypeName();
      ValidateContainerId();
      ValidatePartId();
      ValidateStereoTypeId();
      ValidateIsQueryOnly();
      ValidateContainerIsNavigable();
    }

    /// <summary>
    /// Records a null error for ContainerRoleName; each ValidateX method in this class has this
    /// same shape.
    /// </summary>
    private void ValidateContainerRoleName()
    {
      string error = null;
      SetValidationError(nameof (ContainerRoleName), error);
    }

    private void ValidateContainerCardinality()
    {
      string error = null;
      SetValidationError(nameof (ContainerCardinality), error);
    }

    private void ValidatePartRoleName()
    {
      string error = null;
      SetValidationError(nameof (PartRoleName), error);
    }

    private void ValidatePartCardinality()
    {
      string error = null;
      SetValidationError(nameof (PartCardinality), error);
    }

    private void ValidateIsComposition()
    {
      string error = null;
      SetValidationError(nameof (IsComposition), error);
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError(nameof (Name), error);
    }

    private void ValidateStereoTypeName()
    {
      string error = null;
      SetValidationError(nameof (StereoTypeName), error);
    }

    private void ValidateContainerId()
    {
      string error = null;
      SetValidationError(nameof (ContainerId), error);
    }

    private void ValidatePartId()
    {
      string error = null;
      SetValidationError(nameof (PartId), error);
    }

    private void ValidateStereoTypeId()
    {
      string error = null;
      SetValidationError(nameof (StereoTypeId), error);
    }

    /// <summary>
    /// Every value goes through its setter, so changed values notify and rerun Validate. The three
    /// id assignments rerun Validate even when nothing changed.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      BlockAggregationLinkSemanticViewData linkSemanticViewData =
        (BlockAggregationLinkSemanticViewData) viewData;
      ContainerRoleName = linkSemanticViewData.ContainerRoleName;
      ContainerCardinality = linkSemanticViewData.ContainerCardinality;
      PartRoleName = linkSemanticViewData.PartRoleName;
      PartCardinality = linkSemanticViewData.PartCardinality;
      IsComposition = linkSemanticViewData.IsComposition;
      Name = linkSemanticViewData.Name;
      // Takes the stereotype name from the data, since the internal setter has no other caller in
      // this class.
      StereoTypeName = linkSemanticViewData.StereoTypeName;
      ContainerId = linkSemanticViewData.ContainerId;
      PartId = linkSemanticViewData.PartId;
      StereoTypeId = linkSemanticViewData.StereoTypeId;
      IsQueryOnly = linkSemanticViewData.IsQueryOnly;
      ContainerIsNavigable = linkSemanticViewData.ContainerIsNavigable;
    }

    /// <summary>
    /// Writes back every value except StereoTypeName, which keeps whatever the target view data
    /// already held.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      BlockAggregationLinkSemanticViewData linkSemanticViewData =
        (BlockAggregationLinkSemanticViewData) viewData;
      linkSemanticViewData.ContainerRoleName = ContainerRoleName;
      linkSemanticViewData.ContainerCardinality = ContainerCardinality;
      linkSemanticViewData.PartRoleName = PartRoleName;
      linkSemanticViewData.PartCardinality = PartCardinality;
      linkSemanticViewData.IsComposition = IsComposition;
      linkSemanticViewData.Name = Name;
      linkSemanticViewData.ContainerId = ContainerId;
      linkSemanticViewData.PartId = PartId;
      linkSemanticViewData.StereoTypeId = StereoTypeId;
      linkSemanticViewData.ContainerIsNavigable = ContainerIsNavigable;
      linkSemanticViewData.IsQueryOnly = IsQueryOnly;
    }

    /// <summary>
    /// Yields this model's own id, then ContainerId, PartId and StereoTypeId, skipping any that are
    /// null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (ContainerId != null)
        yield return ContainerId;
      if (PartId != null)
        yield return PartId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
    }

    public bool IsQueryOnly
    {
       get => _isQueryOnly;
      set
      {
        if (_isQueryOnly == value)
          return;
         _isQueryOnly = value;
        // Like the other flags, a change reruns every check before being announced.
        Validate();
        FirePropertyChanged(nameof (IsQueryOnly));
      }
    }

    private void ValidateIsQueryOnly()
    {
      string error = null;
      SetValidationError(nameof (IsQueryOnly), error);
    }

    private void ValidateContainerIsNavigable()
    {
      string error = null;
      SetValidationError(nameof (ContainerIsNavigable), error);
    }

    public bool ContainerIsNavigable
    {
       get => _containerIsNavigable;
      set
      {
        if (_containerIsNavigable == value)
          return;
         _containerIsNavigable = value;
        Validate();
        FirePropertyChanged(nameof (ContainerIsNavigable));
      }
    }
  }
}
