using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
  /// <summary>
  ///   ViewModel for BlockDiagram
  /// </summary>
  [ViewModel(typeof (BlockDiagramViewData))]
  [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic
    | SupportedExtendedViewModelCommandKind.Dynamic)]
  public class BlockDiagramViewModel : ViewModel
  {
    //  attributbackers

    /// <summary>
    /// Name
    /// </summary>
    private string _name;

    /// <summary>
    /// StereoTypeName
    /// </summary>
    private string _stereoTypeName;

    /// <summary>
    /// StereoTypeId
    /// </summary>
    private EntityId _stereoTypeId;

    /// <summary>
    /// SubElementsSortCriteria
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria;

    /// <summary>
    /// Is this element expanded in the Navigator Tree?
    /// </summary>
    private bool _isExpanded;

    /// <summary>
    /// StereoTypeHierarchy
    /// </summary>
    private string _stereoTypeHierarchy;


    /// <summary>
    /// Subelements are the physical elements of this ViewModel. The are actually displayed in the tree, for example.
    /// </summary>
    private ObservableCompositeList _subElements = new ObservableCompositeList();

    /// <inheritdoc />
    public override CommandExtensionKind ValidCommandExtensionKinds
    {
      get { return CommandExtensionKind.Menu | CommandExtensionKind.SubMenu; }
    }

    /// <summary>
    /// CurrentElementState
    /// </summary>
    private CurrentElementStateViewModel _currentElementStateView;

    /// <summary>
    /// Additional Children
    /// </summary>
    private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

    /// <summary>
    /// Initializes a new instance of the BlockDiagramViewModel class.
    /// </summary>
    public BlockDiagramViewModel()
    {
      // The wrapper is created before InitSubElements so the composite list can register the live
      // read-only view; later changes to _additionalChildren then show in SubElements without
      // rebuilding it.
      AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
      InitSubElements();
    }

    /// <summary>
    /// Initializes the SubElements field. If you add or remove any children in this Viewmodel, you will have to
    /// re-initialize this field!
    /// </summary>
    private void InitSubElements()
    { 
      // Builds a fresh list rather than clearing the old one, so anything bound to the previous
      // SubElements instance keeps its old contents until it reads the property again.
      var subElements = new ObservableCompositeList();
      subElements.AddList(AdditionalChildren);
      _subElements = subElements;
    }

    /// <summary>
    /// Subelements are the physical elements of this ViewModel, as displayed in the tree.
    /// </summary>
    public ObservableCompositeList SubElements
    {
      get { return _subElements; }
    }

    /// <summary>
    /// Gets or sets the sort criterion for contents below the current element.
    /// </summary>
    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get { return _subElementsSortCriteria; }
      set
      {
        if (_subElementsSortCriteria != value)
        {
          _subElementsSortCriteria = value;

          FirePropertyChanged(nameof(SubElementsSortCriteria));
        }
      }
    }





    /// <summary>
    /// Gets or sets a value that indicates whether the item is expanded.<para></para>
    /// The property is independent from TreeData!
    /// </summary>
    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        if (_isExpanded != value)
        {
          _isExpanded = value;

          FirePropertyChanged(nameof(IsExpanded));
        }
      }
    }

    /// <summary>
    ///  This element's Name.
    /// </summary>
    public string Name
    {
      get { return _name; }
      internal set
      {
       if (_name != value)
        {
          _name = value;

          FirePropertyChanged(nameof(Name));
        }
      }
    }

    /// <summary>
    /// StereoTypeName
    /// </summary>
    public string StereoTypeName
    {
      get { return _stereoTypeName; }
      internal set
      {
       if (_stereoTypeName != value)
        {
          _stereoTypeName = value;

          FirePropertyChanged(nameof(StereoTypeName));
        }
      }
    }

    /// <summary>
    /// StereoTypeId
    /// </summary>
    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      internal set
      {
        // The new value is stored before comparing, so the field always takes the latest instance
        // even when no change is announced.
        var oldValue = _stereoTypeId;
        _stereoTypeId = value;
        
       // Equality ignores the version part of the id: replacing an id with a newer version of the
       // same entity raises no notification. Setting null over a non-null id calls
       // EqualsIgnoreVersion with null, and the result decides whether a change fires.
       if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }




    #region Initialize by ViewData

    /// <inheritdoc/>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var typedViewData = (BlockDiagramViewData) viewData;

      Name = typedViewData.Name;
      StereoTypeName = typedViewData.StereoTypeName;
      StereoTypeId = typedViewData.StereoTypeId;
      StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
      // A null state view in the data clears the child; otherwise the factory may return an
      // existing view model for the same data instead of a new one.
      CurrentElementStateView = typedViewData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, typedViewData.CurrentElementStateView);
      _additionalChildren.CopyFromViewDataCollection(this, typedViewData.AdditionalChildren);
    }

    #endregion

    #region CollectObservedEntities

    /// <summary>
    /// Get all entities (other than the current one) that contain data that is read by this viewmodel.
    /// </summary>
    /// <returns></returns>
    // ReSharper disable CSharpWarnings::CS1591 No documentation needed.
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      // Yields the stereotype's id beside this element's own, so a rename of the stereotype also
      // refreshes StereoTypeName here.
      if (EntityId != null)
      {
        yield return EntityId;
      }
      if (StereoTypeId != null)
      {
       yield return StereoTypeId;
      }
    }

    #endregion


    /// <summary>
    /// StereoTypeHierarchy
    /// </summary>
    public string StereoTypeHierarchy
    {
      get { return _stereoTypeHierarchy; }
      internal set
      {
       if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;

          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    }

    public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }


    #region GetChildren, AddChild

    /// <summary>
    /// Returns all known children, irrespective of diagram/non-diagram child, of the view model.
    /// </summary>
    /// <returns>list of all children of this view model</returns>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      // The state view is added even when null, so callers walking the children must allow null
      // entries.
      children.Add(_currentElementStateView);
      children.AddRange(_additionalChildren.Cast<ViewModel>());
      return children;
    }

    /// <summary>
    /// Adds a new subordinated ViewModel. Only called during initialization.
    /// </summary>
    /// <param name="childViewModel">viewmodel for the child</param>
    /// <param name="propertyName">name of the member property hosting this relationship at its parent</param>
    /// <exception cref="ApplicationException">thrown when an unknown child ViewModel is passed.</exception>
    // ReSharper disable once UnusedParameter.Local, this pattern used for all viewmodels with at least one elemental attribute to unify code
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Child names are matched as literal strings and must equal the property names used in the
      // view data; a mismatch falls through to the base handling.
      if (propertyName == "CurrentElementStateView")
      {
        _currentElementStateView = (CurrentElementStateViewModel) childViewModel;
      }
      else if (propertyName == "AdditionalChildren")
      {
        _additionalChildren.Add(childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      // The parent link is set for every child, including those handled by the base class.
      childViewModel.SetParentViewModel(this);
    }

    #endregion

    /// <summary>
    /// CurrentElementStateView
    /// </summary>
    public CurrentElementStateViewModel CurrentElementStateView
    {
      get { return _currentElementStateView; }
      private set
      { 
       // Compared by reference-aware inequality, so assigning the same instance again neither
       // reparents it nor raises a notification.
       if (_currentElementStateView != value)
        {
          _currentElementStateView = value;
          _currentElementStateView?.SetParentViewModel(this);
          FirePropertyChanged(nameof(CurrentElementStateView));
        }
      }
    }
  }
}
