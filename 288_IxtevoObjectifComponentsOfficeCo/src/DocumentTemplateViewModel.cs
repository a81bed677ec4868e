/*
 * Represents one document template as a tree node. Its scalar properties describe the stereotype,
 * context stereotype, position and lock state, and two child lists hold nested templates and
 * template compositions. CopyFromViewData fills everything from a DocumentTemplateViewData: it
 * sets the scalars through their setters so changes raise notifications, then synchronises both
 * child lists with this node as parent. The child lists are private mutable collections, exposed
 * through read-only wrappers and combined into SubElements. Entity-id properties notify only on a
 * real id change ignoring version, and GetObservedEntityIds reports the non-null ones.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels

{
  [ViewModel(typeof (DocumentTemplateViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
  public class DocumentTemplateViewModel : ViewModel
  {
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    /// <summary>
    /// Defaults to Position until a caller sets another criterion.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
    private ObservableCompositeList _subElements;
    /// <summary>
    /// Mutable backing list; callers reach it only through the read-only ChildTemplateCompositions
    /// wrapper and SubElements.
    /// </summary>
    private readonly ViewModelCollection<DocumentTemplateCompositionViewModel> _childTemplateCompositions = new ViewModelCollection<DocumentTemplateCompositionViewModel>();
    private string _contextStereoTypeName;
    private EntityId _contextStereoTypeId;
    private readonly ViewModelCollection<DocumentTemplateViewModel> _childTemplates = new ViewModelCollection<DocumentTemplateViewModel>();
    private long _position;
    private EntityId _elementPositionId;
    private EntityId _lockedByUser;
    private string _stereoTypeHierarchy;
    private bool _currentUserIsAdminForDocument;
    private string _contextStereoTypeObjectifType;
    private string _contextStereoTypeHierarchicalId;
    private bool _isExpanded;

    public DocumentTemplateViewModel()
    {
      // The wrappers must exist before InitSubElements runs, because it adds them to the composite
      // list; reversing the order would hand it null.
      ChildTemplateCompositions = new ReadOnlyObservableCollection<DocumentTemplateCompositionViewModel>(_childTemplateCompositions);
      ChildTemplates = new ReadOnlyObservableCollection<DocumentTemplateViewModel>(_childTemplates);
      InitSubElements();
    }

    /// <summary>
    /// ReadOnlyObservableCollection wrappers are live views over the backing collections, so the
    /// composite is built only once, here. Templates are added before compositions.
    /// </summary>
    private void InitSubElements()
    {
      var observableCompositeList = new ObservableCompositeList();
      observableCompositeList.AddList(ChildTemplates);
      observableCompositeList.AddList(ChildTemplateCompositions);
      _subElements = observableCompositeList;
    }

    public ObservableCompositeList SubElements => _subElements;

    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get => _subElementsSortCriteria;
      set
      {
        if (_subElementsSortCriteria == value)
          return;
        _subElementsSortCriteria = value;
        FirePropertyChanged(nameof (SubElementsSortCriteria));
      }
    }

    public string Name
    {
      get => _name;
      internal set
      {
        if (_name == value)
          return;
        _name = value;
        FirePropertyChanged(nameof (Name));
      }
    }

    public string StereoTypeName
    {
      get => _stereoTypeName;
      internal set
      {
        if (_stereoTypeName == value)
          return;
        _stereoTypeName = value;
        FirePropertyChanged(nameof (StereoTypeName));
      }
    }

    public EntityId StereoTypeId
    {
      get => _stereoTypeId;
      internal set
      {
        var stereoTypeId = _stereoTypeId;
        _stereoTypeId = value;
        // Fires when a null id becomes non-null. Otherwise it returns if both ids are null or if
        // the old id equals the new one ignoring version. For example, the same id with a newer
        // version is stored but raises no notification.
        if (!(stereoTypeId == null) || !(_stereoTypeId != null))
        {
          if (!(stereoTypeId != null))
            return;
          if (stereoTypeId.EqualsIgnoreVersion(_stereoTypeId))
            return;
        }

        FirePropertyChanged(nameof (StereoTypeId));
      }
    }

    /// <summary>
    /// Scalars are set first through setters that skip unchanged values, and the two child
    /// collections are then synchronised with this node passed as parent.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var viewData1 = (DocumentTemplateViewData) viewData;
      Name = viewData1.Name;
      StereoTypeName = viewData1.StereoTypeName;
      StereoTypeId = viewData1.StereoTypeId;
      ContextStereoTypeName = viewData1.ContextStereoTypeName;
      ContextStereoTypeId = viewData1.ContextStereoTypeId;
      Position = viewData1.Position;
      ElementPositionId = viewData1.ElementPositionId;
      LockedByUser = viewData1.LockedByUser;
      StereoTypeHierarchy = viewData1.StereoTypeHierarchy;
      CurrentUserIsAdminForDocument = viewData1.CurrentUserIsAdminForDocument;
      ContextStereoTypeObjectifType = viewData1.ContextStereoTypeObjectifType;
      ContextStereoTypeHierarchicalId = viewData1.ContextStereoTypeHierarchicalId;
      _childTemplateCompositions.CopyFromViewDataCollection(this, viewData1.ChildTemplateCompositions);
      _childTemplates.CopyFromViewDataCollection(this, viewData1.ChildTemplates);
    }

    /// <summary>
    /// Yields only non-null ids, in this order: own entity, stereotype, context stereotype, element
    /// position, locking user.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
      if (StereoTypeId != null)
        yield return StereoTypeId;
      if (ContextStereoTypeId != null)
        yield return ContextStereoTypeId;
      if (ElementPositionId != null)
        yield return ElementPositionId;
      if (LockedByUser != null)
        yield return LockedByUser;
    }

    public ReadOnlyObservableCollection<DocumentTemplateCompositionViewModel> ChildTemplateCompositions { get; private set; }

    /// <summary>
    /// Compositions come before templates here, the reverse of the order they were added to
    /// SubElements.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.AddRange(_childTemplateCompositions.Cast<ViewModel>());
      children.AddRange(_childTemplates.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Routes a child by property name into the backing collections, and every child, including one
    /// handled by the base class, is parented to this node afterwards.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "ChildTemplateCompositions":
          _childTemplateCompositions.Add((DocumentTemplateCompositionViewModel) childViewModel);
          break;
        case "ChildTemplates":
          _childTemplates.Add((DocumentTemplateViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }

      childViewModel.SetParentViewModel(this);
    }

    public string ContextStereoTypeName
    {
      get => _contextStereoTypeName;
      internal set
      {
        if (_contextStereoTypeName == value)
          return;
        _contextStereoTypeName = value;
        FirePropertyChanged(nameof (ContextStereoTypeName));
      }
    }

    public EntityId ContextStereoTypeId
    {
      get => _contextStereoTypeId;
      internal set
      {
        var contextStereoTypeId = _contextStereoTypeId;
        _contextStereoTypeId = value;
        // Same rule as StereoTypeId: notify when a null id becomes non-null or when the id changes
        // ignoring version.
        if (!(contextStereoTypeId == null) || !(_contextStereoTypeId != null))
        {
          if (!(contextStereoTypeId != null))
            return;
          if (contextStereoTypeId.EqualsIgnoreVersion(_contextStereoTypeId))
            return;
        }

        FirePropertyChanged(nameof (ContextStereoTypeId));
      }
    }

    public ReadOnlyObservableCollection<DocumentTemplateViewModel> ChildTemplates { get; private set; }

    public long Position
    {
      get => _position;
      internal set
      {
        if (_position == value)
          return;
        _position = value;
        FirePropertyChanged(nameof (Position));
      }
    }

    public EntityId ElementPositionId
    {
      get => _elementPositionId;
      internal set
      {
        var elementPositionId = _elementPositionId;
        _elementPositionId = value;
        // Same notification rule as StereoTypeId, so a version-only change of the position id is
        // stored silently.
        if (!(elementPositionId == null) || !(_elementPositionId != null))
        {
          if (!(elementPositionId != null))
            return;
          if (elementPositionId.EqualsIgnoreVersion(_elementPositionId))
            return;
        }

        FirePropertyChanged(nameof (ElementPositionId));
      }
    }

    public EntityId LockedByUser
    {
      get => _lockedByUser;
      internal set
      {
        var lockedByUser = _lockedByUser;
        _lockedByUser = value;
        // Same rule again: clearing an already null lock, or storing the same user id with another
        // version, raises no notification.
        if (!(lockedByUser == null) || !(_lockedByUser != null))
        {
          if (!(lockedByUser != null))
            return;
          if (lockedByUser.EqualsIgnoreVersion(_lockedByUser))
            return;
        }

        FirePropertyChanged(nameof (LockedByUser));
      }
    }

    /// <summary>
    /// Public entry points to the internal LockedByUser setter, so code outside the assembly can
    /// clear or set the lock through them.
    /// </summary>
    public void ResetLockedByUser() => LockedByUser = null;

    public void SetLockedByUser(EntityId databaseUserId) => LockedByUser = databaseUserId;

    public string StereoTypeHierarchy
    {
      get => _stereoTypeHierarchy;
      internal set
      {
        if (_stereoTypeHierarchy == value)
          return;
        _stereoTypeHierarchy = value;
        FirePropertyChanged(nameof (StereoTypeHierarchy));
      }
    }

    /// <summary>
    /// Copied from the view data; this model only stores the flag and does not evaluate it.
    /// </summary>
    public bool CurrentUserIsAdminForDocument
    {
      get => _currentUserIsAdminForDocument;
      internal set
      {
        if (_currentUserIsAdminForDocument == value)
          return;
        _currentUserIsAdminForDocument = value;
        FirePropertyChanged(nameof (CurrentUserIsAdminForDocument));
      }
    }

    public string ContextStereoTypeObjectifType
    {
      get => _contextStereoTypeObjectifType;
      internal set
      {
        if (_contextStereoTypeObjectifType == value)
          return;
        _contextStereoTypeObjectifType = value;
        FirePropertyChanged(nameof (ContextStereoTypeObjectifType));
      }
    }

    public string ContextStereoTypeHierarchicalId
    {
      get => _contextStereoTypeHierarchicalId;
      internal set
      {
        if (_contextStereoTypeHierarchicalId == value)
          return;
        _contextStereoTypeHierarchicalId = value;
        FirePropertyChanged(nameof (ContextStereoTypeHierarchicalId));
      }
    }

    /// <summary>
    /// Holds tree display state only: it has a public setter and is not copied from the view data.
    /// </summary>
    public bool IsExpanded
    {
      get => _isExpanded;
      set
      {
        if (_isExpanded == value)
          return;

        _isExpanded = value;
        FirePropertyChanged(nameof (IsExpanded));
      }
    }
  }
}
