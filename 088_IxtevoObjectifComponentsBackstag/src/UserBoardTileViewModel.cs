/*
 * Holds one tile of a user board: its layout values (index, size, flow break, maximised), the
 * element it shows, that element's current state and colours, and a list of content view models.
 * CopyFromViewData copies every scalar from a UserBoardTileViewData, syncs the tile contents, then
 * rebuilds ContentViews from them. CopyToViewData writes back only the layout values, both names,
 * ElementId and CustomColor. Most public setters return early on an unchanged value and otherwise
 * run Validate before raising PropertyChanged, while the internal current-state setters skip
 * Validate. GetObservedEntityIds exposes the tile's own id, element id and current-state id when
 * each is set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  /// <summary>
  /// Bound to UserBoardTileViewData through the ViewModel attribute; both Copy methods cast their
  /// argument to that type, so any other ViewData type throws InvalidCastException.
  /// </summary>
  [ViewModel(typeof (UserBoardTileViewData))]
  public class UserBoardTileViewModel : ValidatingViewModel
  {
    private long _tileIndex;
    private bool _isFlowBreak;
    private long _size;
    private bool _isMaximized;
    private string _elementName;
    private string _name;
    private EntityId _elementId;
    /// <summary>
    /// A separate list that mirrors _tileContents. It changes only in UpdateContentViews, so it can
    /// lag behind the contents until that method is called.
    /// </summary>
    private readonly ObservableCollection<ViewModel> _contentViews = new ObservableCollection<ViewModel>();
    private ViewModelCollection<ViewModel> _tileContents = new ViewModelCollection<ViewModel>();
    private UserBoardTileContentKind _contentKind;
    private string _elementOwnerPath;
    private string _note;
    private byte[] _currentStateIcon;
    private string _currentStateName;
    private EntityId _currentStateId;
    private long _customColor;
    private long? _projectCustomColor;

    public ReadOnlyObservableCollection<ViewModel> ContentViews
    {
      get
      {
        // Each read builds a new read-only wrapper over the same _contentViews list, so two reads
        // give different wrapper objects holding the same items.
        return new ReadOnlyObservableCollection<ViewModel>(_contentViews);
      }
    }

    public UserBoardTileViewModel()
    {
      // TileContents wraps _tileContents without copying, so it always reflects that list.
      TileContents = new ReadOnlyObservableCollection<ViewModel>(_tileContents);
      ObserveChildren(_tileContents);
    }

    public long TileIndex
    {
      get
      {
        return _tileIndex;
      }
      set
      {
        if (_tileIndex == value)
          return;
        _tileIndex = value;
        Validate();
        FirePropertyChanged(nameof (TileIndex));
      }
    }

    public bool IsFlowBreak
    {
      get
      {
        return _isFlowBreak;
      }
      set
      {
        if (_isFlowBreak == value)
          return;
        _isFlowBreak = value;
        Validate();
        FirePropertyChanged(nameof (IsFlowBreak));
      }
    }

    public long Size
    {
      get
      {
        return _size;
      }
      set
      {
        if (_size == value)
          return;
        _size = value;
        Validate();
        FirePropertyChanged(nameof (Size));
      }
    }

    public bool IsMaximized
    {
      get
      {
        return _isMaximized;
      }
      set
      {
        if (_isMaximized == value)
          return;
        _isMaximized = value;
        Validate();
        FirePropertyChanged(nameof (IsMaximized));
      }
    }

    public string ElementName
    {
      get
      {
        return _elementName;
      }
      set
      {
        if (_elementName == value)
          return;
        _elementName = value;
        Validate();
        FirePropertyChanged(nameof (ElementName));
      }
    }

    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name == value)
          return;
        _name = value;
        Validate();
        FirePropertyChanged(nameof (Name));
      }
    }

    public EntityId ElementId
    {
      get
      {
        return _elementId;
      }
      set
      {
        // Unlike the other setters, the value is always stored and Validate always runs; only the
        // event is conditional. It fires when the id goes from null to non-null, or when the old
        // id's EqualsIgnoreVersion returns false for the new one. Going from null to null raises
        // nothing, and an id for which EqualsIgnoreVersion returns true is stored silently.
        EntityId oldValue = _elementId;
        _elementId = value;
        Validate();
        if (!(oldValue == null && _elementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
          return;
        FirePropertyChanged(nameof (ElementId));
      }
    }

    protected override void Validate()
    {
      // One check per property, sixteen in all; each check shown passes a null error to
      // SetValidationError.
      ValidateTileIndex();
      ValidateIsFlowBreak();
      ValidateSize();
      ValidateIsMaximized();
      ValidateElementName();
      ValidateName();
      ValidateElementId();
      ValidateTileContents();
      ValidateContentKind();
      ValidateElementOwnerPath();
      ValidateNote();
      ValidateCurrentStateIcon();
      ValidateCurrentStateName();
      ValidateCurrentStateId();
      ValidateCustomColor();
      ValidateProjectCustomColor();
    }

    private void ValidateTileIndex()
    {
      string error = null;
      SetValidationError("TileIndex", error);
    }

    private void ValidateIsFlowBreak()
    {
      string error = null;
      SetValidationError("IsFlowBreak", error);
    }

    private void ValidateSize()
    {
      string error = null;
      SetValidationError("Size", error);
    }

    private void ValidateIsMaximized()
    {
      string error = null;
      SetValidationError("IsMaximized", error);
    }

    private void ValidateElementName()
    {
      string error = null;
      SetValidationError("ElementName", error);
    }

    private void ValidateName()
    {
      string error = null;
      SetValidationError("Name", error);
    }

    private void ValidateElementId()
    {
      string error = null;
      SetValidationError("ElementId", error);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      UserBoardTileViewData data = (UserBoardTileViewData) viewData;
      TileIndex = data.TileIndex;
      IsFlowBreak = data.IsFlowBreak;
      Size = data.Size;
      IsMaximized = data.IsMaximized;
      ElementName = data.ElementName;
      Name = data.Name;
      ElementId = data.ElementId;
      ContentKind = data.ContentKind;
      ElementOwnerPath = data.ElementOwnerPath;
      Note = data.Note;
      CurrentStateIcon = data.CurrentStateIcon;
      CurrentStateName = data.CurrentStateName;
      CurrentStateId = data.CurrentStateId;
      CustomColor = data.CustomColor;
      ProjectCustomColor = data.ProjectCustomColor;
      // The contents are synced after the scalar properties and before UpdateContentViews, which
      // reads TileContents; calling it first would mirror the previous contents.
      _tileContents.CopyFromViewDataCollection<ViewData>(this, data.TileContents);
      UpdateContentViews();
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      // Only the layout fields, both names, ElementId and CustomColor are written; this method
      // does not write content kind, owner path, note, current-state values, the project colour or
      // the contents.
      UserBoardTileViewData data = (UserBoardTileViewData) viewData;
      data.TileIndex = TileIndex;
      data.IsFlowBreak = IsFlowBreak;
      data.Size = Size;
      data.IsMaximized = IsMaximized;
      data.ElementName = ElementName;
      data.Name = Name;
      data.ElementId = ElementId;
      data.CustomColor = CustomColor;
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Ids are yielded in this order and each null one is skipped, so the sequence holds zero to
      // three ids.
      if (EntityId != null)
        yield return EntityId;
      if (ElementId != null)
        yield return ElementId;
      if (CurrentStateId != null)
        yield return CurrentStateId;
    }

    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> children = base.GetChildren();
      // Only the tile contents are added; ContentViews holds the same objects and is not added a
      // second time.
      children.AddRange(_tileContents);
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Only the property name TileContents is handled here; other names go to the base class, and
      // every child is then parented to this tile.
      if (propertyName == "TileContents")
        _tileContents.Add(childViewModel);
      else
        base.AddChild(childViewModel, propertyName);
      childViewModel.SetParentViewModel(this);
    }

    public void UpdateContentViews()
    {
      // Clears and refills rather than diffing, so listeners of the underlying collection see a
      // reset followed by one add per item.
      _contentViews.Clear();
      foreach (ViewModel tileContent in TileContents)
        _contentViews.Add(tileContent);
      // Raised after the refill, so the list is complete by the time listeners are told
      // ContentViews changed.
      FirePropertyChanged(nameof (ContentViews));
    }

    public ReadOnlyObservableCollection<ViewModel> TileContents { get; private set; }

    public UserBoardTileContentKind ContentKind
    {
      get
      {
        return _contentKind;
      }
      set
      {
        if (_contentKind == value)
          return;
        _contentKind = value;
        Validate();
        FirePropertyChanged(nameof (ContentKind));
      }
    }

    private void ValidateContentKind()
    {
      string error = null;
      SetValidationError("ContentKind", error);
    }

    public string ElementOwnerPath
    {
      get
      {
        return _elementOwnerPath;
      }
      set
      {
        if (_elementOwnerPath == value)
          return;
        _elementOwnerPath = value;
        Validate();
        FirePropertyChanged(nameof (ElementOwnerPath));
      }
    }

    private void ValidateElementOwnerPath()
    {
      string error = null;
      SetValidationError("ElementOwnerPath", error);
    }

    private void ValidateTileContents()
    {
      string error = null;
      SetValidationError("TileContents", error);
    }

    public string Note
    {
      get
      {
        return _note;
      }
      set
      {
        if (_note == value)
          return;
        _note = value;
        Validate();
        FirePropertyChanged(nameof (Note));
      }
    }

    private void ValidateNote()
    {
      string error = null;
      SetValidationError("Note", error);
    }

    public byte[] CurrentStateIcon
    {
      get
      {
        return _currentStateIcon;
      }
      internal set
      {
        // Arrays compare by reference here, so a new array with the same bytes still counts as a
        // change and raises the event; this internal setter runs no Validate.
        if (_currentStateIcon == value)
          return;
        _currentStateIcon = value;
        FirePropertyChanged(nameof (CurrentStateIcon));
      }
    }

    public string CurrentStateName
    {
      get
      {
        return _currentStateName;
      }
      internal set
      {
        // Strings compare by value; like the other current-state setters, this one is internal and
        // runs no Validate.
        if (!(_currentStateName != value))
          return;
        _currentStateName = value;
        FirePropertyChanged(nameof (CurrentStateName));
      }
    }

    public EntityId CurrentStateId
    {
      get
      {
        return _currentStateId;
      }
      internal set
      {
        // Same change test as ElementId: the value is always stored and the event is conditional,
        // but this internal setter skips Validate.
        EntityId oldValue = _currentStateId;
        _currentStateId = value;
        if (!(oldValue == null && _currentStateId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
          return;
        FirePropertyChanged(nameof (CurrentStateId));
      }
    }

    private void ValidateCurrentStateIcon()
    {
      string error = null;
      SetValidationError("CurrentStateIcon", error);
    }

    private void ValidateCurrentStateName()
    {
      string error = null;
      SetValidationError("CurrentStateName", error);
    }

    private void ValidateCurrentStateId()
    {
      string error = null;
      SetValidationError("CurrentStateId", error);
    }

    public long CustomColor
    {
      get
      {
        return _customColor;
      }
      set
      {
        // The only colour copied in both directions; ProjectCustomColor is read from the view data
        // but never written back.
        if (_customColor == value)
          return;
        _customColor = value;
        Validate();
        FirePropertyChanged(nameof (CustomColor));
      }
    }

    private void ValidateCustomColor()
    {
      string error = null;
      SetValidationError("CustomColor", error);
    }

    public long? ProjectCustomColor
    {
      get
      {
        return _projectCustomColor;
      }
      set
      {
        // Lifted nullable comparison: null and any number differ, so moving from null to 0 raises
        // the event, while null to null returns early.
        if (_projectCustomColor == value)
          return;
        _projectCustomColor = value;
        Validate();
        FirePropertyChanged(nameof (ProjectCustomColor));
      }
    }

    private void ValidateProjectCustomColor()
    {
      string error = null;
      SetValidationError("ProjectCustomColor", error);
    }
  }
}
