/*
 * Holds the editable state of an aggregation between a container block and a part block for a
 * dialog, and keeps it in step with a BlockAggregationDialogData through CopyFromViewData and
 * CopyToViewData. Most public setters share one pattern: return early when the value is unchanged,
 * store it, rerun Validate, then raise PropertyChanged. The id setters differ: they notify only
 * when the id changes ignoring its version, and they skip validation. An ElementViewModel and a
 * read-only list of additional child view models sit under this model; GetChildren reports them,
 * and this model is set as their parent. GetObservedEntityIds reports the non-null ids this model
 * depends on.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  /// <summary>
  /// Ties this view model to BlockAggregationDialogData, the type that both copy methods cast their
  /// argument to.
  /// </summary>
  [ViewModel(typeof (BlockAggregationDialogData))]
  public class BlockAggregationDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// Backing list for AdditionalChildren. Only this class adds to it, through AddChild and
    /// CopyFromViewData. Outside code sees only the read-only wrapper built in the constructor.
    /// </summary>
    private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
    private string _containerRoleName;
    private string _containerCardinality;
    private string _partRoleName;
    private string _partCardinality;
    private bool _isComposition;
    private string _name;
    private ElementViewModel _element;
    private string _description;
    private bool _containerIsNavigable;
    /// <summary>
    /// The ids of the two ends and of their blocks. Each non-null one is reported by
    /// GetObservedEntityIds.
    /// </summary>
    private EntityId _containerId;
    private EntityId _partId;
    private string _containerBlockName;
    private string _partBlockName;
    private EntityId _containerBlockId;
    private EntityId _partBlockId;
    private string _tabPositionSettings;
    /// <summary>
    /// Neither copy method reads or writes this flag, and changing it does not rerun Validate.
    /// </summary>
    private bool _isReadOnly;

    public BlockAggregationDialogModel()
    {
      // The wrapper shares the backing list, so readers of AdditionalChildren see every addition
      // but cannot change the list themselves.
      AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
      // Passes the backing list itself, not the wrapper, to the base class's ObserveChildren.
      ObserveChildren(_additionalChildren);
    }

    public string ContainerRoleName
    {
       get => _containerRoleName;
      set
      {
        // String == compares by value, so assigning an equal string skips both validation and
        // notification.
        if (_containerRoleName == value)
          return;
         _containerRoleName = value;
        // Validate runs before the change is announced, so validation errors are already refreshed
        // by the time listeners react.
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

    public ElementViewModel Element
    {
      get => _element;
      set
      {
        // The check uses ==; when a new element is set, this model becomes its parent before
        // validation and notification run.
        if (_element == value)
          return;
        _element = value;

        if (_element != null)
          _element.SetParentViewModel(this);

        Validate();
        FirePropertyChanged(nameof (Element));
      }
    }

    /// <summary>
    /// Reruns every per-property check, whatever property changed. Every check here passes a null
    /// error, so one call resets the error stored under each of these names.
    /// </summary>
    protected override void Validate()
    {
      ValidateContainerRoleName();
      ValidateContainerCardinality();
      ValidatePartRoleName();
      ValidatePartCardinality();
      ValidateIsComposition();
      ValidateName();
      ValidateElement();
      ValidateDescription();
      ValidateContainerIsNavigable();
      ValidateContainerId();
      ValidatePartId();
      ValidateContainerBlockName();
      ValidatePartBlockName();
      ValidateContainerBlockId();
      ValidatePartBlockId();
      ValidateAdditionalChildren();
      ValidateTabPositionSettings();
      ValidateIsReadOnly();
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

    private void ValidateElement()
    {
      string error = null;
      SetValidationError(nameof (Element), error);
    }

    /// <summary>
    /// Puts the element and then each additional child after the children the base class reports.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      children.Add(_element);
      children.AddRange(_additionalChildren.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Routes a child by the property it belongs to. The element is stored straight into the field,
    /// bypassing the Element setter, so no Validate or PropertyChanged happens here. Whichever
    /// branch runs, this model then becomes the child's parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof (Element))
        _element = (ElementViewModel) childViewModel;
      else if (propertyName == nameof (AdditionalChildren))
        _additionalChildren.Add(childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Fills the model through its setters, so each changed value raises its own notification.
    /// Editable values also rerun Validate, while the id and block fields only notify. IsReadOnly
    /// is not read from the data.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      BlockAggregationDialogData aggregationDialogData =
        (BlockAggregationDialogData) viewData;
      ContainerRoleName = aggregationDialogData.ContainerRoleName;
      ContainerCardinality = aggregationDialogData.ContainerCardinality;
      PartRoleName = aggregationDialogData.PartRoleName;
      PartCardinality = aggregationDialogData.PartCardinality;
      IsComposition = aggregationDialogData.IsComposition;
      Name = aggregationDialogData.Name;
      Description = aggregationDialogData.Description;
      ContainerIsNavigable = aggregationDialogData.ContainerIsNavigable;
      ContainerBlockName = aggregationDialogData.ContainerBlockName;
      PartBlockName = aggregationDialogData.PartBlockName;
      ContainerBlockId = aggregationDialogData.ContainerBlockId;
      PartBlockId = aggregationDialogData.PartBlockId;
      TabPositionSettings = aggregationDialogData.TabPositionSettings;
      ContainerId = aggregationDialogData.ContainerId;
      PartId = aggregationDialogData.PartId;
      // The element comes from ViewModelFactory.GetOrCreate with this model as owner, or is null
      // when the data has none.
      Element = aggregationDialogData.Element != null
        ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, aggregationDialogData.Element)
        : null;
      // The additional children are synced from the data's collection last, after every scalar
      // value is in place.
      _additionalChildren.CopyFromViewDataCollection(this, aggregationDialogData.AdditionalChildren);
    }

    /// <summary>
    /// Writes back the editable values, the two end ids, the element's view data and
    /// TabPositionSettings. ContainerBlockName, PartBlockName, ContainerBlockId, PartBlockId,
    /// AdditionalChildren and IsReadOnly are not written here.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      BlockAggregationDialogData aggregationDialogData = (BlockAggregationDialogData) viewData;
      aggregationDialogData.ContainerRoleName = ContainerRoleName;
      aggregationDialogData.ContainerCardinality = ContainerCardinality;
      aggregationDialogData.PartRoleName = PartRoleName;
      aggregationDialogData.PartCardinality = PartCardinality;
      aggregationDialogData.IsComposition = IsComposition;
      aggregationDialogData.Name = Name;
      aggregationDialogData.Description = Description;
      aggregationDialogData.ContainerIsNavigable = ContainerIsNavigable;
      aggregationDialogData.ContainerId = ContainerId;
      aggregationDialogData.PartId = PartId;
      // A null element is written as null; otherwise the element supplies its own ElementViewData.
      aggregationDialogData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
      aggregationDialogData.TabPositionSettings = TabPositionSettings;
    }

    private void ValidateDescription()
    {
      string error = null;
      SetValidationError(nameof (Description), error);
    }

    /// <summary>
    /// Yields this model's own id, then ContainerId, PartId, ContainerBlockId and PartBlockId,
    /// skipping any that are null. For example, with only ContainerId and PartId set, it yields
    /// just those two.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (ContainerId != null)
        yield return ContainerId;
      if (PartId != null)
        yield return PartId;
      if (ContainerBlockId != null)
        yield return ContainerBlockId;
      if (PartBlockId != null)
        yield return PartBlockId;
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError(nameof (Name), error);
    }

    public string Description
    {
      get => _description;
      set
      {
        if (_description == value)
          return;
         _description = value;
        Validate();
        FirePropertyChanged(nameof (Description));
      }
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

    public EntityId ContainerId
    {
      get => _containerId;
      // Private, so only CopyFromViewData in this class assigns it, and unlike the editable
      // properties it does not rerun Validate.
      private set
      {
        // The old id is kept to decide, after the field is replaced, whether to notify. For
        // example, an old null and a new id notifies. The same id with a new version is stored
        // silently, because EqualsIgnoreVersion holds.
        EntityId entityId = _containerId;
        _containerId = value;
        if (entityId == null && _containerId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_containerId))
          FirePropertyChanged(nameof (ContainerId));
      }
    }

    public EntityId PartId
    {
      get => _partId;
      private set
      {
        EntityId entityId = _partId;
        _partId = value;
        if (entityId == null && _partId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_partId))
          FirePropertyChanged(nameof (PartId));
      }
    }

    private void ValidateContainerBlockName()
    {
      string error = null;
      SetValidationError(nameof (ContainerBlockName), error);
    }

    private void ValidateContainerId()
    {
      string error = null;
      SetValidationError(nameof (ContainerId), error);
    }

    private void ValidatePartBlockName()
    {
      string error = null;
      SetValidationError(nameof (PartBlockName), error);
    }

    private void ValidatePartId()
    {
      string error = null;
      SetValidationError(nameof (PartId), error);
    }

    private void ValidateContainerBlockId()
    {
      string error = null;
      SetValidationError(nameof (ContainerBlockId), error);
    }

    private void ValidatePartBlockId()
    {
      string error = null;
      SetValidationError(nameof (PartBlockId), error);
    }

    private void ValidateContainerIsNavigable()
    {
      string error = null;
      SetValidationError(nameof (ContainerIsNavigable), error);
    }

    public string ContainerBlockName
    {
      get => _containerBlockName;
      // Filled from view data by CopyFromViewData but not written back; it notifies without
      // rerunning Validate.
      internal set
      {
        if (_containerBlockName == value)
          return;
        _containerBlockName = value;
        FirePropertyChanged(nameof (ContainerBlockName));
      }
    }

    public string PartBlockName
    {
      get => _partBlockName;
      internal set
      {
        if (_partBlockName == value)
          return;
        _partBlockName = value;
        FirePropertyChanged(nameof (PartBlockName));
      }
    }

    public EntityId ContainerBlockId
    {
      get => _containerBlockId;
      // Same change test as ContainerId: the field is always replaced, and notification fires only
      // for a null-to-id change or a different id ignoring version.
      internal set
      {
        EntityId entityId = _containerBlockId;
        _containerBlockId = value;
        if (entityId == null && _containerBlockId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_containerBlockId))
          FirePropertyChanged(nameof (ContainerBlockId));
      }
    }

    public EntityId PartBlockId
    {
      get => _partBlockId;
      internal set
      {
        EntityId entityId = _partBlockId;
        _partBlockId = value;
        if (entityId == null && _partBlockId != null ||
            entityId != null && !entityId.EqualsIgnoreVersion(_partBlockId))
          FirePropertyChanged(nameof (PartBlockId));
      }
    }

    /// <summary>
    /// Assigned once in the constructor as a read-only view over _additionalChildren.
    /// </summary>
    public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

    public string TabPositionSettings
    {
       get => _tabPositionSettings;
      set
      {
        if (_tabPositionSettings == value)
          return;
         _tabPositionSettings = value;
        Validate();
        FirePropertyChanged(nameof (TabPositionSettings));
      }
    }

    private void ValidateTabPositionSettings()
    {
      string error = null;
      SetValidationError(nameof (TabPositionSettings), error);
    }

    private void ValidateAdditionalChildren()
    {
      string error = null;
      SetValidationError(nameof (AdditionalChildren), error);
    }

    public bool IsReadOnly
    {
       get => _isReadOnly;
      // Announces the change but, unlike the editable properties, does not rerun Validate.
      set
      {
        if (_isReadOnly == value)
          return;
         _isReadOnly = value;
        FirePropertyChanged(nameof (IsReadOnly));
      }
    }

    private void ValidateIsReadOnly()
    {
      string error = null;
      SetValidationError(nameof (IsReadOnly), error);
    }
  }
}
