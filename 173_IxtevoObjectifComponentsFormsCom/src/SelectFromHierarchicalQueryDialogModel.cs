/*
 * Backs a dialog in which the user picks elements from a hierarchical query grid. CopyFromViewData
 * gets or creates the grid view model through the factory, with this dialog as its parent, and
 * turns on its filter bar. Selection is always read from the grid and trimmed to one element
 * unless multi-selection is on. SelectionIsValid and GetValidSelectedViewModels apply
 * IsValidViewModel, which combines an optional list of allowed view-model types, a
 * stereotype-hierarchy check done by an extension method, and a required access kind.
 * SelectionIsValid is computed on each read rather than stored, so callers use ForceValidityCheck
 * to make bindings read it again after changing these criteria.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
  /// <summary>
  /// ViewModel for the dialog that shows a query where the user can select elements based on a meta query.
  /// </summary>
  [ViewModel(typeof(SelectFromHierarchicalQueryDialogData))]
  public class SelectFromHierarchicalQueryDialogModel : ViewModel, IBrowserWithSelectionValidation, IBrowserWithStereoTypeValidation
  {
    /// <summary>
    /// The name of this query.
    /// </summary>
    private string _name;
    public string Name
    {
      get
      {
        return _name;
      }
      internal set
      {
        if (_name != value)
        {
          _name = value;
          FirePropertyChanged("Name");
        }
      }
    }

    /// <summary>
    /// This is null when the view data carries no grid. The selection members then return null or
    /// do nothing.
    /// </summary>
    private HierarchicalQueryGridViewModel _hierarchicalQueryGridView;

    private bool _isMultiSelection;

    private bool _isResetDisabled;

    #region AcceptedComponentStereoTypes

    /// <summary>
    /// Add skips null, empty and duplicate entries. The stereotype extension methods read this list
    /// through GetAcceptedStereoTypeHierarchies.
    /// </summary>
    private readonly IList<string> _acceptedStereoTypeHierarchies = new List<string>();

    #endregion AcceptedComponentStereoTypes

    /// <summary>
    /// Read is the default, which makes IsValidViewModel skip the access check entirely.
    /// </summary>
    private AccessKind _requiredAccessKind = AccessKind.Read;

    /// <summary>
    /// This is passed unchanged as the second argument of HasAccessKind.
    /// </summary>
    private bool _requiredAccessKindCheckEqual;

    private readonly List<string> _validStereotypes = new List<string>();
    /// <summary>
    /// The type check matches viewModel.GetType() exactly, so a subclass of a listed type does not
    /// pass.
    /// </summary>
    private readonly List<Type> _validViewModelTypes = new List<Type>();
    private string _queryContextEntityStereoTypeHierarchy;

    private string _queryContextEntityTypeName;

    public SelectFromHierarchicalQueryDialogModel()
    {
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var dialogData = (SelectFromHierarchicalQueryDialogData)viewData;

      Name = dialogData.Name;
      QueryContextEntityStereoTypeHierarchy = dialogData.QueryContextEntityStereoTypeHierarchy;
      QueryContextEntityTypeName = dialogData.QueryContextEntityTypeName;
      // The grid is reused or created through the factory with this dialog as its owner. It
      // becomes null when the view data has no grid.
      HierarchicalQueryGridView = dialogData.HierarchicalQueryGridView != null
                           ? ViewModelFactory.GetOrCreate<HierarchicalQueryGridViewModel>(this, dialogData.HierarchicalQueryGridView)
                           : null;

      // The filter bar is forced visible on every copy, overriding whatever the grid's own view
      // data held.
      if (HierarchicalQueryGridView != null)
      {
        HierarchicalQueryGridView.IsFilterBarVisible = true;
      }
    }

    public HierarchicalQueryGridViewModel HierarchicalQueryGridView
    {
      get { return _hierarchicalQueryGridView; }
      set
      {
        // Identity, not value equality, decides whether the grid changed. A new non-null grid is
        // reparented to this dialog. The old grid is not detached.
        if (!ReferenceEquals(_hierarchicalQueryGridView, value))
        {
          _hierarchicalQueryGridView = value;
          if (_hierarchicalQueryGridView != null)
          {
            _hierarchicalQueryGridView.SetParentViewModel(this);
          }
          FirePropertyChanged("HierarchicalQueryGridView");
        }
      }
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <summary>
    /// Adds grid as a child of the query view model so that query parameter updates are detected.
    /// </summary>
    /// <returns>A list of children.</returns>
    protected override List<ViewModel> GetChildren()
    {
      // Appending the grid to the base children lets parameter updates in the grid be detected
      // through this dialog.
      var result = base.GetChildren();
      result.Add(_hierarchicalQueryGridView);

      return result;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // The grid child is stored directly in the field, bypassing the setter, so no notification
      // is raised. The cast throws if the child is not a HierarchicalQueryGridViewModel.
      if (propertyName == "HierarchicalQueryGridView")
      {
        _hierarchicalQueryGridView = (HierarchicalQueryGridViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // Every child is parented to this dialog, whichever branch stored it.
      childViewModel.SetParentViewModel(this);
    }

    public bool IsMultiSelection
    {
      get
      {
        return _isMultiSelection;
      }
      set
      {
        if (_isMultiSelection == value)
        {
          return;
        }
        _isMultiSelection = value;
        FirePropertyChanged("IsMultiSelection");
      }
    }

    public bool IsResetDisabled
    {
      get
      {
        return _isResetDisabled;
      }
      set
      {
        if (_isResetDisabled == value)
        {
          return;
        }
        _isResetDisabled = value;
        FirePropertyChanged("IsResetDisabled");
      }
    }

    public AccessKind RequiredAccessKind
    {
      get
      {
        return _requiredAccessKind;
      }
      set
      {
        if (_requiredAccessKind == value)
        {
          return;
        }
        _requiredAccessKind = value;
        FirePropertyChanged("RequiredAccessKind");
      }
    }

    public bool RequiredAccessKindCheckEqual
    {
      get
      {
        return _requiredAccessKindCheckEqual;
      }
      set
      {
        if (_requiredAccessKindCheckEqual == value)
        {
          return;
        }
        _requiredAccessKindCheckEqual = value;
        FirePropertyChanged("RequiredAccessKindCheckEqual");
      }
    }


    public void AddValidStereotype(string stereotype)
    {
      if (string.IsNullOrEmpty(stereotype))
      {
        return;
      }

      if (!_validStereotypes.Contains(stereotype))
      {
        _validStereotypes.Add(stereotype);
      }
    }

    /// <summary>
    /// Returns the selected elements.
    /// </summary>
    /// <param name="recursive">If true, the selected elements are computed recursively, so that selected children of selected children are 
    /// also returned (recursively).</param>
    /// <returns>List of the selected elements.</returns>
    public override IEnumerable<ViewModel> GetSelectedChildren(bool recursive)
    {
      if (HierarchicalQueryGridView == null)
      {
        return null;
      }

      var children = HierarchicalQueryGridView.GetSelectedChildren(recursive);
      // A null or empty result passes through unchanged. In single-selection mode, three selected
      // rows come back as a new list holding only the first one.
      return children is null || !children.Any() || IsMultiSelection
               ? children
               : new List<ViewModel>
                 { children.First() };
    }


    /// <summary>
    /// Sets the specified selected elements. 
    /// All currently selected elements will be deselected.
    /// Does nothing if there is no query browser.
    /// </summary>
    /// <param name="selectedChildren">The elements to be selected.</param>
    public void SetSelectedChildren(IEnumerable<ViewModel> selectedChildren)
    {
      if (HierarchicalQueryGridView == null)
      {
        return;
      }

      // The current selection is cleared first. Ids not found in the grid are skipped silently.
      // selectedChildren must not be null, because the foreach would throw.
      ResetSelection();
      ViewModel child;
      foreach (var viewModel in selectedChildren)
      {
        if (HierarchicalQueryGridView.TryGetChildViewModel(viewModel.EntityId, out child))
        {
          child.IsSelected = true;
        }
      }
    }

    /// <summary>
    /// Deselects all selected elements (recursively).
    /// </summary>
    public void ResetSelection()
    {
      var selectedChildren = HierarchicalQueryGridView?.GetSelectedChildren(true);
      if (selectedChildren == null)
      {
        return;
      }

      // The selection is copied to a list before deselecting, so clearing IsSelected does not
      // alter the sequence being enumerated if that sequence is computed lazily.
      foreach (var viewModel in selectedChildren.ToList())
      {
        viewModel.IsSelected = false;
      }
    }

    /// <summary>
    /// Should be called when some conditions for "SelectionIsValid" has been changed.
    /// </summary>
    public void ForceValidityCheck()
    {
      // SelectionIsValid has no backing field. Raising its name makes bindings evaluate it again.
      FirePropertyChanged("SelectionIsValid");
    }

    /// <summary>
    /// Returns true if the selected elements are valid.
    /// Valid means: not empty and if a valid view model type is set, all selected elements must be of this type and if stereotypes are 
    /// given, the selected elements must have one of these stereotypes.
    /// </summary>
    public bool SelectionIsValid
    {
      get
      {
        var selectedElements = GetSelectedChildren(true);

        // A missing grid (null) and an empty selection both count as invalid.
        if ((selectedElements == null) || !selectedElements.Any())
        {
          return false;
        }

        return selectedElements.All(IsValidViewModel);
      }
    }

    /// <summary>
    /// A null name throws. A name the factory cannot resolve is ignored and leaves
    /// CheckForValidViewModelType unchanged. A resolved type is added once and turns the type check
    /// on.
    /// </summary>
    public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
    {
      if (viewModelTypeFullName == null)
      {
        throw new ArgumentNullException("viewModelTypeFullName");
      }

      Type viewmodelType;
      if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewmodelType))
      {
        return;
      }

      if (!_validViewModelTypes.Contains(viewmodelType))
      {
        _validViewModelTypes.Add(viewmodelType);
      }

      CheckForValidViewModelType = true;
    }

    public bool IsValidViewModel(ViewModel viewModel)
    {
      // The checks run in order: the type check, only when it is switched on; then the stereotype
      // hierarchy check from the extension; then access.
      if (CheckForValidViewModelType && !_validViewModelTypes.Contains(viewModel.GetType()))
      {
        return false;
      }

      if (! this.HasViewModelValidStereoTypeHierarchy(viewModel))
      {
        return false;
      }

      // With the default Read requirement, every element that passed the first two checks is
      // accepted.
      if (_requiredAccessKind == AccessKind.Read)
      {
        return true;
      }

      // Comparing with true turns a null EntityId into false, so elements without an id fail any
      // stronger access requirement.
      return viewModel.EntityId?.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual) == true;
    }

    /// <summary>
    /// This variant adds the type without a duplicate check. Duplicates do not change the Contains
    /// test.
    /// </summary>
    public void AddValidViewModelType(Type viewModelType)
    {
      if (viewModelType == null)
      {
        throw new ArgumentNullException("viewModelType");
      }

      CheckForValidViewModelType = true;
      _validViewModelTypes.Add(viewModelType);
    }

    public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
    {
      if (viewModelTypeFullName == null)
      {
        throw new ArgumentNullException("viewModelTypeFullName");
      }

      // The factory's known types are searched by exact FullName, and the first match is used. If
      // no type matches, nothing is added and the type check is not switched on.
      var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);

      if (type != null)
      {
        CheckForValidViewModelType = true;
        _validViewModelTypes.Add(type);
      }
    }

    /// <summary>
    /// Adding a type sets this flag to true. If a caller sets it to true while the list is empty,
    /// every element fails the type check.
    /// </summary>
    public bool CheckForValidViewModelType
    {
      get;
      set;
    }

    /// <summary>
    /// Both refresh overrides return true, so the dialog content is never refreshed automatically
    /// or manually.
    /// </summary>
    public override bool IsAutoRefreshDisabled
    {
      get { return true; }
    }

    public override bool IsManualRefreshDisabled
    {
      get { return true; }
    }

    /// <summary>
    /// Gets the first selected view model, it should be the only selected view model any way.
    /// </summary>
    public ViewModel SelectedElement
    {
      get
      {
        // The selection is recursive and already trimmed in single-selection mode. The result is
        // null when there is no grid or nothing is selected.
        return GetSelectedChildren(true)?.FirstOrDefault();
      }
    }

    /// <summary>
    /// Returns the selected viewmodels that are valid.
    /// </summary>
    /// <returns>A list of selected viewmodels that are valid.</returns>
    public IEnumerable<ViewModel> GetValidSelectedViewModels()
    {
      // A missing grid becomes an empty sequence, so this method never returns null.
      return (GetSelectedChildren(true) ?? Enumerable.Empty<ViewModel>()).Where(IsValidViewModel);
    }


    public string QueryContextEntityStereoTypeHierarchy
    {
      get
      {
        return _queryContextEntityStereoTypeHierarchy;
      }
      // The setter is internal and is filled from the view data in CopyFromViewData.
      internal set
      {
        if (_queryContextEntityStereoTypeHierarchy != value)
        {
          _queryContextEntityStereoTypeHierarchy = value;
          FirePropertyChanged("QueryContextEntityStereoTypeHierarchy");
        }
      }
    }

    public string QueryContextEntityTypeName
    {
      get
      {
        return _queryContextEntityTypeName;
      }
      internal set
      {
        if (_queryContextEntityTypeName != value)
        {
          _queryContextEntityTypeName = value;
          FirePropertyChanged("QueryContextEntityTypeName");
        }
      }
    }

    #region AcceptedComponentStereoTypes

    public void ClearAcceptedStereoTypeHierarchies()
    {
      _acceptedStereoTypeHierarchies.Clear();
    }

    /// <summary>
    /// Null, empty and already present hierarchies are ignored.
    /// </summary>
    public void AddAcceptedStereoTypeHierarchy(string stereoTypeHierarchy)
    {
      if (string.IsNullOrEmpty(stereoTypeHierarchy))
        return;

      if (!_acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
        _acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
    }

    /// <summary>
    /// The decision is made entirely by the IsValidStereoTypeHierarchy extension.
    /// </summary>
    public bool IsStereoTypeHierarchyAccepted(string stereoTypeHierarchyToCheck)
    {
      return this.IsValidStereoTypeHierarchy(stereoTypeHierarchyToCheck);
    }

    public IList<string> GetAcceptedStereoTypeHierarchies()
    {
      // This returns the live list, not a copy, so callers that change it change the accepted set.
      return _acceptedStereoTypeHierarchies;
    }

    #endregion AcceptedComponentStereoTypes
  }
}
