/*
 * Backs a compare-file dialog that holds three lists of requirement view models: recommended,
 * satisfied and recently satisfied. It also holds a name and a hint text. CopyFromViewData fills
 * the lists from a CompareFileDialogData and then builds the hint from the name, while
 * CopyToViewData writes back only the three lists. SuggestedRequirements merges the recommended
 * and recently satisfied lists into one lazily created composite, and any change to the satisfied
 * list raises a change notification for it. Selection, sort criteria and LastOpenedDiagram are
 * view-side state that is not copied to or from the view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
  [ViewModel(typeof(CompareFileDialogData))]
  public class CompareFileDialogModel : ValidatingViewModel
  {
    /// <summary>
    /// Private writable stores, each exposed only through a read-only wrapper made in the
    /// constructor, so outside code must use the Create, Add and Remove methods below.
    /// </summary>
    private readonly ViewModelCollection<SatisfiedRequirementViewModel> _recommendedRequirements = new ViewModelCollection<SatisfiedRequirementViewModel>();
    private readonly ViewModelCollection<SatisfiedRequirementViewModel> _satisfiedRequirements = new ViewModelCollection<SatisfiedRequirementViewModel>();
    private readonly ViewModelCollection<SatisfiedRequirementViewModel> _recentlySatisfiedRequirements = new ViewModelCollection<SatisfiedRequirementViewModel>();
    /// <summary>
    /// Null until SuggestedRequirements is first read; after that the same instance is returned for
    /// the life of the view model.
    /// </summary>
    private ObservableCompositeList _suggestedRequirements;
    /// <summary>
    /// Defaults to sorting by stereotype; the value is neither copied from nor written to the view
    /// data.
    /// </summary>
    private TreeViewSortCriteria _suggestedRequirementsSortCriteria = TreeViewSortCriteria.Stereotype;
    private SatisfiedRequirementViewModel _selectedSatisfiedRequirement;
    private SatisfiedRequirementViewModel _selectedRecentlySatisfiedRequirement;
    private string _name;
    private string _hint;

    /// <summary>
    /// All three refresh flags are fixed constants: automatic and manual refresh report as
    /// disabled, while a manual refresh of a child is reported as refreshing the view.
    /// </summary>
    public override bool IsAutoRefreshDisabled => true;
    public override bool IsManualRefreshDisabled => true;
    public override bool RefreshViewOnManualChildRefresh => true;

    public CompareFileDialogModel()
    {
      RecommendedRequirements = new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_recommendedRequirements);
      SatisfiedRequirements = new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_satisfiedRequirements);
      RecentlySatisfiedRequirements = new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_recentlySatisfiedRequirements);
      // The satisfied list is not part of the composite, yet each change to it raises a
      // SuggestedRequirements notification so bindings re-read that property.
      _satisfiedRequirements.CollectionChanged += (sender, e) => FirePropertyChanged("SuggestedRequirements");
    }

    /// <summary>
    /// Runs from the selection setters; each per-property check passes a null error to
    /// SetValidationError for its own property name.
    /// </summary>
    protected override void Validate()
    {
      ValidateRecommendedRequirements();
      ValidateSatisfiedRequirements();
      ValidateRecentlySatisfiedRequirements();
      ValidateSuggestedRequirementsSortCriteria();
      ValidateSelectedSatisfiedRequirement();
      ValidateSelectedRecentlySatisfiedRequirement();
      ValidateLastOpenedDiagram();
      ValidateName();
      ValidateHint();
    }

    private void ValidateRecommendedRequirements()
    {
      string validationError = null;
      SetValidationError(nameof(RecommendedRequirements), validationError);
    }

    private void ValidateSatisfiedRequirements()
    {
      string validationError = null;
      SetValidationError(nameof(SatisfiedRequirements), validationError);
    }

    private void ValidateRecentlySatisfiedRequirements()
    {
      string validationError = null;
      SetValidationError(nameof(RecentlySatisfiedRequirements), validationError);
    }

    protected override List<ViewModel> GetChildren()
    {
      // Order is base children first, then recommended, satisfied and recently satisfied; an
      // instance held in more than one list appears once per list.
      List<ViewModel> children = base.GetChildren();
      children.AddRange(_recommendedRequirements.Cast<ViewModel>());
      children.AddRange(_satisfiedRequirements.Cast<ViewModel>());
      children.AddRange(_recentlySatisfiedRequirements.Cast<ViewModel>());
      return children;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // Dispatch is by exact property name; a child for any other property goes to the base class,
      // and in every branch the child's parent is set to this dialog afterwards.
      if (propertyName == "RecommendedRequirements")
      {
        _recommendedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
      }
      else if (propertyName == "SatisfiedRequirements")
      {
        _satisfiedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
      }
      else if (propertyName == "RecentlySatisfiedRequirements")
      {
        _recentlySatisfiedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      CompareFileDialogData compareFileDialogData = (CompareFileDialogData)viewData;
      // Name is set before the lists and the hint because the hint below is formatted from it.
      Name = compareFileDialogData.Name;
      _recommendedRequirements.CopyFromViewDataCollection(this, compareFileDialogData.RecommendedRequirements);
      _satisfiedRequirements.CopyFromViewDataCollection(this, compareFileDialogData.SatisfiedRequirements);
      _recentlySatisfiedRequirements.CopyFromViewDataCollection(this, compareFileDialogData.RecentlySatisfiedRequirements);
      // The localized format string gets Name as argument {0}; for example, with Name "Spec" and a
      // format of "Compare {0}", Hint becomes "Compare Spec". Because Hint is derived here, its
      // value is never read from the view data.
      Hint = string.Format(LocalizationManager.Instance.LocalizeString("CompareFileDialog_Hint"), Name);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      CompareFileDialogData compareFileDialogData = (CompareFileDialogData)viewData;
      // Only the three lists are written back; Name, Hint, the selections, the sort criteria and
      // LastOpenedDiagram stay in the view model.
      compareFileDialogData.RecommendedRequirements = _recommendedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
      compareFileDialogData.SatisfiedRequirements = _satisfiedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
      compareFileDialogData.RecentlySatisfiedRequirements = _recentlySatisfiedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
    }

    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;
    }

    public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> RecommendedRequirements { get; private set; }

    public ObservableCompositeList SuggestedRequirements
    {
      get
      {
        // On the first read, the composite is built from the recommended list followed by the
        // recently satisfied list; every later read returns that same instance.
        if (_suggestedRequirements != null)
          return _suggestedRequirements;
        _suggestedRequirements = new ObservableCompositeList();
        _suggestedRequirements.AddList(RecommendedRequirements);
        _suggestedRequirements.AddList(RecentlySatisfiedRequirements);
        return _suggestedRequirements;
      }
    }

    public TreeViewSortCriteria SuggestedRequirementsSortCriteria
    {
      get => _suggestedRequirementsSortCriteria;
      set
      {
        if (_suggestedRequirementsSortCriteria == value)
          return;
        _suggestedRequirementsSortCriteria = value;
        FirePropertyChanged("SuggestedRequirementsSortCriteria");
      }
    }

    public SatisfiedRequirementViewModel CreateItemInRecommendedRequirements(bool localInitialization)
    {
      SatisfiedRequirementViewModel viewModel;
      // True creates the item here and initializes it with this dialog's EntityId and the dialog
      // as parent; false asks ViewModelService to create it with no conversation. In both cases it
      // is then added to the recommended list and returned.
      if (localInitialization)
      {
        viewModel = new SatisfiedRequirementViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this, ConversationId.None);
      }
      _recommendedRequirements.Add(this, viewModel);
      return viewModel;
    }

    /// <summary>
    /// Adds an already created requirement to the satisfied list; the constructor's
    /// CollectionChanged handler then raises the SuggestedRequirements notification.
    /// </summary>
    internal void AddSatisfiedRequirement(SatisfiedRequirementViewModel requirement)
    {
      _satisfiedRequirements.Add(this, requirement);
    }

    public void RemoveItemFromRecommendedRequirements(SatisfiedRequirementViewModel item)
    {
      _recommendedRequirements.Remove(item);
    }

    public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> SatisfiedRequirements { get; private set; }

    public SatisfiedRequirementViewModel CreateItemInSatisfiedRequirements(bool localInitialization)
    {
      SatisfiedRequirementViewModel viewModel;
      if (localInitialization)
      {
        viewModel = new SatisfiedRequirementViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this, ConversationId.None);
      }
      _satisfiedRequirements.Add(this, viewModel);
      return viewModel;
    }

    /// <summary>
    /// Removing from the satisfied list also raises the SuggestedRequirements notification through
    /// the constructor's handler.
    /// </summary>
    public void RemoveItemFromSatisfiedRequirements(SatisfiedRequirementViewModel item)
    {
      _satisfiedRequirements.Remove(item);
    }

    public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> RecentlySatisfiedRequirements { get; private set; }

    public SatisfiedRequirementViewModel CreateItemInRecentlySatisfiedRequirements(bool localInitialization)
    {
      SatisfiedRequirementViewModel viewModel;
      if (localInitialization)
      {
        viewModel = new SatisfiedRequirementViewModel();
        viewModel.InitNew(EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this, ConversationId.None);
      }
      _recentlySatisfiedRequirements.Add(this, viewModel);
      return viewModel;
    }

    public void RemoveItemFromRecentlySatisfiedRequirements(SatisfiedRequirementViewModel item)
    {
      _recentlySatisfiedRequirements.Remove(item);
    }

    public SatisfiedRequirementViewModel SelectedSatisfiedRequirement
    {
      get => _selectedSatisfiedRequirement;
      set
      {
        // Assigning an equal value does nothing; otherwise the whole dialog is revalidated before
        // PropertyChanged is raised.
        if (_selectedSatisfiedRequirement == value)
          return;
        _selectedSatisfiedRequirement = value;
        Validate();
        FirePropertyChanged("SelectedSatisfiedRequirement");
      }
    }

    public SatisfiedRequirementViewModel SelectedRecentlySatisfiedRequirement
    {
      get => _selectedRecentlySatisfiedRequirement;
      set
      {
        if (_selectedRecentlySatisfiedRequirement == value)
          return;
        _selectedRecentlySatisfiedRequirement = value;
        Validate();
        FirePropertyChanged("SelectedRecentlySatisfiedRequirement");
      }
    }

    private void ValidateSuggestedRequirementsSortCriteria()
    {
      string validationError = null;
      SetValidationError("SuggestedRequirementsSortCriteria", validationError);
    }

    private void ValidateSelectedSatisfiedRequirement()
    {
      string validationError = null;
      SetValidationError("SelectedSatisfiedRequirement", validationError);
    }

    private void ValidateSelectedRecentlySatisfiedRequirement()
    {
      string validationError = null;
      SetValidationError("SelectedRecentlySatisfiedRequirement", validationError);
    }

    /// <summary>
    /// A plain auto-property with no change notification, so bindings are not told when it is set.
    /// </summary>
    public ViewModel LastOpenedDiagram { get; set; }

    private void ValidateLastOpenedDiagram()
    {
      string validationError = null;
      SetValidationError("LastOpenedDiagram", validationError);
    }

    public string Name
    {
      get => _name;
      // Unlike the selection setters, Name and Hint raise PropertyChanged without calling
      // Validate, and their setters are internal so only this assembly can change them.
      internal set
      {
        if (_name == value)
          return;
        _name = value;
        FirePropertyChanged("Name");
      }
    }

    private void ValidateName()
    {
      string validationError = null;
      SetValidationError("Name", validationError);
    }

    public string Hint
    {
      get => _hint;
      internal set
      {
        if (_hint == value)
          return;
        _hint = value;
        FirePropertyChanged("Hint");
      }
    }

    private void ValidateHint()
    {
      string validationError = null;
      SetValidationError("Hint", validationError);
    }
  }
}
