/*
 * Backs a dialog in which the user picks a stereotype from a tree built from the StereoTypes
 * children, which SubElements exposes as a composite list for binding. The selection is not stored
 * here: it is read from and written to the IsSelected flags of the child view models. Callers
 * narrow what may be picked by adding accepted hierarchies, blacklisted names, blacklisted root
 * names or explicit valid entries, and each of these Add methods switches CheckForValidStereoType
 * on. CopyFromViewData loads the children and then resets most filters, so filters must be added
 * after the data has been copied.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;

  using CoreViewDatas;
  using CoreViewModels.Extensions;
  using CoreViewServices;
  using CoreViewServices.Enumerations;

  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;
  

  /// <summary>
  /// This class defines a ViewModel to choose a SystemStereoType.
  /// </summary>

  [ViewModelAttribute(typeof(SelectStereoTypeDialogData))]
  public class SelectStereoTypeDialogModel : ViewModel
  {

    #region Private members
    /// <summary>
    /// Filter lists read by IsValidStereoType. An empty list places no restriction, and the Add
    /// methods keep duplicates out of these three.
    /// </summary>
    private readonly List<string> _acceptedStereoTypeHierarchies = new List<string>();
    private readonly List<string> _blackListStereoTypeNames = new List<string>();
    private readonly List<string> _blacklistedRootStereoTypeNames = new List<string>();
    private bool _isResetDisabled;
    private string _invalidSelectionErrorCaption;
    private string _invalidSelectionErrorMessage;

    /// <summary>
    /// This field holds a collection of children SystemStereoTypeSimpleViewModels.
    /// </summary>
    private readonly ViewModelCollection<SystemStereoTypeSimpleViewModel> _stereoTypes = new ViewModelCollection<SystemStereoTypeSimpleViewModel>();

    private ObservableCompositeList _subElements; // represents the sub-elements that are loaded into the tree - enables us to bind local view models directly to the tree

    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

    /// <summary>
    /// Allow list. When it is non-empty, IsValidStereoType passes only view models contained in it.
    /// </summary>
    private readonly List<SystemStereoTypeSimpleViewModel> _validStereoTypes = new List<SystemStereoTypeSimpleViewModel>();

    /// <summary>
    /// Fixed English texts used when no caption or message resolves. The middle constant is a
    /// localization key that is tried before the fallback message.
    /// </summary>
    private const string InvalidSelectionErrorFallbackCaption = "Invalid selection";
    private const string InvalidSelectionErrorDefaultLocalizationKey = "SelectStereoTypeDialogModel_InvalidSelection";
    private const string InvalidSelectionErrorFallbackMessage = "Please select valid elements";
    #endregion Private members

    /// <summary>
    /// StereoTypes must be assigned before InitSubElements, which adds that collection to the
    /// composite list.
    /// </summary>
    public SelectStereoTypeDialogModel()
    {
      StereoTypes = new ReadOnlyObservableCollection<SystemStereoTypeSimpleViewModel>(_stereoTypes);
      InitSubElements();
    }

    #region Children
    /// <summary>
    /// Gets the items of the StereoTypes collection.
    /// </summary>
    /// <returns>A collection of SystemStereoTypeSimpleViewModels.</returns>
    public ReadOnlyObservableCollection<SystemStereoTypeSimpleViewModel> StereoTypes { get; private set; }

    /// <summary>
    /// Creates an item in the StereoTypes collection.First the private member for
    /// the ViewModels that is used to hold the data is created. Then the ViewModel is initialized using the dependency attribute for
    /// the StereoTypes property. This means that the characteristics defined for the collection property in the
    /// datamodel are carried out in the ViewModel. (e.g. dependant on characteristics a default create for this ViewModel type
    /// is called, or a create on the server using the service layer. After that the ViewModel is added to the private collection
    /// </summary>
    public SystemStereoTypeSimpleViewModel CreateItemInStereoTypes(bool localInitialization)
    {
      SystemStereoTypeSimpleViewModel child;
      if (localInitialization)
      {
        child = new SystemStereoTypeSimpleViewModel();
        child.InitNew(this.EntityId, this);
      }
      else
      {
        child = ViewModelService.InitViewModel<SystemStereoTypeSimpleViewModel>(this);
      }
      this._stereoTypes.Add(this, child);
      return child;
    }

    /// <summary>
    /// Removes an item from the StereoTypes collection.
    /// </summary>
    /// <param name="item">the item to remove</param>
    public void RemoveItemFromStereoTypes(SystemStereoTypeSimpleViewModel item)
    {
      _stereoTypes.Remove(item);
    }
    #endregion Children

    public bool CheckForValidStereoType { get; set; }
    public ViewModel DisplayedChildViewModel { get; set; }

    /// <summary>
    /// A null or empty stored caption yields the fixed fallback text. Any other value is passed
    /// through LocalizeString as a key.
    /// </summary>
    public string InvalidSelectionErrorCaption
    {
      get
      {
        if (string.IsNullOrEmpty(_invalidSelectionErrorCaption))
        {
          return InvalidSelectionErrorFallbackCaption;
        }
        return LocalizeString(_invalidSelectionErrorCaption);
      }
      set { _invalidSelectionErrorCaption = value; }
    }

    /// <summary>
    /// Resolution order: a stored message key is localized first. Otherwise the default key is
    /// localized, and if that result starts with "@" it is not used and the fixed fallback message
    /// is returned instead.
    /// </summary>
    public string InvalidSelectionErrorMessage
    {
      get
      {
        if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
        {
          return LocalizeString(_invalidSelectionErrorMessage);
        }

        var defaultMessage = LocalizeString(InvalidSelectionErrorDefaultLocalizationKey);
        if (!defaultMessage.StartsWith("@"))
        {
          return defaultMessage;
        }
        return InvalidSelectionErrorFallbackMessage;
      }
      set { _invalidSelectionErrorMessage = value; }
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

    /// <summary>
    /// Derived from the children rather than stored. The getter returns the first child from
    /// GetSelectedChildren(true). The setter clears IsSelected on each child that call returns,
    /// then selects the new value. Setting null only clears the selection.
    /// </summary>
    public ViewModel SelectedElement
    {
      get
      {
        return (GetSelectedChildren(true)).FirstOrDefault();
      }

      set
      {
        foreach (var child in GetSelectedChildren(true))
        {
          child.IsSelected = false;
        }

        if (value != null)
        {
          value.IsSelected = true;
        }

        FirePropertyChanged("SelectedElement");
      }
    }

    /// <summary>
    /// False with nothing selected. Otherwise it is true when filtering is off, or else the result
    /// of IsValidStereoType. It is computed on each read, so bindings refresh only through
    /// ForceValidityCheck.
    /// </summary>
    public bool SelectionIsValid
    {
      get
      {
        if (SelectedElement == null)
        {
          return false;
        }

        return !CheckForValidStereoType || IsValidStereoType(SelectedElement);
      }
    }

    public ObservableCompositeList SubElements { get { return _subElements; } }

    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get { return _subElementsSortCriteria; }
      set
      {
        if (_subElementsSortCriteria == value)
        {
          return;
        }

        _subElementsSortCriteria = value;
        FirePropertyChanged("SubElementsSortCriteria");
      }
    }

    /// <summary>
    /// An empty list returns at once and blank entries are skipped, so here a blank entry does not
    /// throw, unlike the blacklist bulk methods. A null list throws from Any.
    /// </summary>
    public void AddAcceptedStereoTypeHierarchies(IList<string> acceptedStereoTypeHierarchies)
    {
      if (!acceptedStereoTypeHierarchies.Any())
      {
        return;
      }

      foreach (var acceptedStereoTypeHierarchy in acceptedStereoTypeHierarchies)
      {
        if (string.IsNullOrWhiteSpace(acceptedStereoTypeHierarchy))
        {
          continue;
        }

        AddAcceptedStereoTypeHierarchy(acceptedStereoTypeHierarchy);
      }
    }

    /// <summary>
    /// Turns filtering on even when the hierarchy is already present. A duplicate is not added a
    /// second time.
    /// </summary>
    public void AddAcceptedStereoTypeHierarchy(string acceptedStereoTypeHierarchy)
    {
      if (string.IsNullOrWhiteSpace(acceptedStereoTypeHierarchy))
      {
        throw new ArgumentNullException("acceptedStereoTypeHierarchy");
      }

      CheckForValidStereoType = true;

      if (_acceptedStereoTypeHierarchies.Contains(acceptedStereoTypeHierarchy))
      {
        return;
      }

      _acceptedStereoTypeHierarchies.Add(acceptedStereoTypeHierarchy);
    }

    public void AddBlacklistStereoType(string blackListStereoTypeName)
    {
      if (string.IsNullOrWhiteSpace(blackListStereoTypeName))
      {
        throw new ArgumentNullException("blackListStereoTypeName");
      }

      CheckForValidStereoType = true;

      if (!_blackListStereoTypeNames.Contains(blackListStereoTypeName))
      {
        _blackListStereoTypeNames.Add(blackListStereoTypeName);
      }
    }

    public void AddBlacklistStereoTypes(IList<string> blackListStereoTypeNames)
    {
      if (!blackListStereoTypeNames.Any())
      {
        return;
      }

      foreach (var blackListStereoTypeName in blackListStereoTypeNames)
      {
        AddBlacklistStereoType(blackListStereoTypeName);
      }
    }

    /// <summary>
    /// Root names are matched against the selected stereotype and each of its
    /// SystemStereoTypeSimpleViewModel ancestors; see ValidateBlacklistedRootStereoType.
    /// </summary>
    public void AddBlacklistRootStereoType(string blacklistedRootStereoType)
    {
      if (string.IsNullOrWhiteSpace(blacklistedRootStereoType))
      {
        throw new ArgumentNullException("blacklistedRootStereoType");
      }

      CheckForValidStereoType = true;

      if (!this._blacklistedRootStereoTypeNames.Contains(blacklistedRootStereoType))
      {
        this._blacklistedRootStereoTypeNames.Add(blacklistedRootStereoType);
      }
    }

    public void AddBlacklistRootStereoTypes(IList<string> blacklistedRootStereoTypes)
    {
      if (!blacklistedRootStereoTypes.Any())
      {
        return;
      }

      foreach (var blacklistedRootStereoType in blacklistedRootStereoTypes)
      {
        AddBlacklistRootStereoType(blacklistedRootStereoType);
      }
    }

    /// <summary>
    /// No duplicate check here, but membership is tested with Contains, so adding the same model
    /// twice has no further effect on validation.
    /// </summary>
    public void AddValidStereoType(SystemStereoTypeSimpleViewModel stereoTypeViewModel)
    {
      if (stereoTypeViewModel == null)
      {
        throw new ArgumentNullException("stereoTypeViewModel");
      }

      CheckForValidStereoType = true;
      _validStereoTypes.Add(stereoTypeViewModel);
    }

    /// <summary>
    /// Copies from the specified ViewData.
    /// </summary>
    /// <param name="viewData">The view data.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var dataModelViewData = (SelectStereoTypeDialogData)viewData;

      // Copy children
      _stereoTypes.CopyFromViewDataCollection(this, dataModelViewData.StereoTypes);

      // Turns checking off and clears the accepted hierarchies, blacklisted names and valid list,
      // so those filters are lost on each copy from view data.
      InitViewModel();
    }

    /// <summary>
    /// Forces the validity check, by firing the property changed event of SelectionIsValid
    /// </summary>
    public void ForceValidityCheck()
    {
      // SelectionIsValid has no backing field and no setter raises its change, so callers invoke
      // this after the selection or the filters change.
      FirePropertyChanged("SelectionIsValid");
    }

    /// <summary>
    /// Gets all children of this viewmodel.
    /// </summary>
    /// <returns>All children</returns>
    protected override System.Collections.Generic.List<ViewModel> GetChildren()
    {
      var baseChildren = base.GetChildren();
      baseChildren.AddRange(_stereoTypes);
      return baseChildren;
    }

    protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    /// <summary>
    /// Filters run in order: accepted hierarchy, blacklisted name, blacklisted root, then the
    /// explicit valid list, and the first failure returns false. With checking off, everything
    /// passes. A null view model returns IsResetDisabled.
    /// </summary>
    public bool IsValidStereoType(ViewModel viewModel)
    {
      if (!CheckForValidStereoType)
      {
        return true;
      }
      if (viewModel == null)
      {
        return IsResetDisabled;
      }

      // A view model of another type becomes null here. That fails every filter whose list is
      // non-empty, but it passes when all lists are empty.
      var selectedStereoType = viewModel as SystemStereoTypeSimpleViewModel;

      if (!ValidateAcceptedStereoTypeHierarchy(selectedStereoType))
      {
        return false;
      }

      if (!ValidateBlacklistedStereoType(selectedStereoType))
      {
        return false;
      }

      if (!ValidateBlacklistedRootStereoType(selectedStereoType))
      {
        return false;
      }

      return this._validStereoTypes.Count == 0 || this._validStereoTypes.Contains(viewModel);
    }

    /// <summary>
    /// Unlike SelectionIsValid, an empty selection is not rejected outright. For example, with a
    /// filter added and nothing selected, this returns IsResetDisabled: true when reset is
    /// disabled, while SelectionIsValid stays false.
    /// </summary>
    public bool ValidateSelection()
    {
      if (!CheckForValidStereoType)
        return true;
      return this.IsValidStereoType(SelectedElement);
    }

    /// <summary>
    /// Adds the child.
    /// </summary>
    /// <param name="childViewModel">The child view model.</param>
    /// <param name="propertyName">Name of the property.</param>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "StereoTypes")
      {
        _stereoTypes.Add((SystemStereoTypeSimpleViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }



    /// <summary>
    /// Built once, from the constructor, with StereoTypes as its only list.
    /// </summary>
    private void InitSubElements()
    {
      var subElements = new ObservableCompositeList();

      subElements.AddList(StereoTypes);

      _subElements = subElements;
    }

    /// <summary>
    /// Init the ViewModel after opening the browser dialog
    /// </summary>
    private void InitViewModel()
    {
      CheckForValidStereoType = false;
      _acceptedStereoTypeHierarchies.Clear();
      _blackListStereoTypeNames.Clear();
      _validStereoTypes.Clear();
    }

    private string LocalizeString(string key)
    {
      return LocalizationService.Localize(key);
    }

    /// <summary>
    /// An empty accepted list accepts everything and a null selection fails. Otherwise the
    /// selection passes when the ValidateStereoTypeHierarchy extension returns false for its
    /// StereoTypeHierarchy.
    /// </summary>
    private bool ValidateAcceptedStereoTypeHierarchy(SystemStereoTypeSimpleViewModel selectedStereoType)
    {
      if (_acceptedStereoTypeHierarchies.Count == 0)
      {
        return true;
      }

      if (selectedStereoType == null)
      {
        return false;
      }

      return !_acceptedStereoTypeHierarchies.ValidateStereoTypeHierarchy(selectedStereoType.StereoTypeHierarchy);
    }

    /// <summary>
    /// Compares the selected type's Name with the blacklist by exact, case-sensitive string
    /// equality.
    /// </summary>
    private bool ValidateBlacklistedStereoType(SystemStereoTypeSimpleViewModel selectedStereoType)
    {
      if (this._blackListStereoTypeNames.Count == 0)
      {
        return true;
      }

      if (selectedStereoType == null)
      {
        return false;
      }

      return !this._blackListStereoTypeNames.Contains(selectedStereoType.Name);
    }

    private bool ValidateBlacklistedRootStereoType(SystemStereoTypeSimpleViewModel selectedStereoType)
    {
      if (this._blacklistedRootStereoTypeNames.Count == 0)
      {
        return true;
      }

      if (selectedStereoType == null)
      {
        return false;
      }

      // Walks up ParentViewModel while the parent is still a SystemStereoTypeSimpleViewModel, and
      // any other parent ends the walk. Example: with blacklisted root "Base" and "Leaf" under
      // "Mid" under "Base", it checks Leaf, Mid and Base, and fails at Base.
      SystemStereoTypeSimpleViewModel currentViewModel = selectedStereoType;
      while (currentViewModel != null)
      {
        if (this._blacklistedRootStereoTypeNames.Contains(currentViewModel.Name))
        {
          return false;
        }
        currentViewModel = currentViewModel.ParentViewModel as SystemStereoTypeSimpleViewModel;
      }

      return true;
    }

    private bool ValidateValidStereoType(ViewModel selectedStereoType)
    {
      if (this._validStereoTypes.Count == 0)
      {
        return true;
      }

      if (selectedStereoType == null)
      {
        return IsResetDisabled;
      }

      return this._validStereoTypes.Contains(selectedStereoType);
    }
  }
}
