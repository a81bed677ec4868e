namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// This is the ViewModel for the OrganizationTemplate type.
  /// </summary>
  [ViewModel(typeof(OrganizationTemplateViewData))]
  public class OrganizationTemplateViewModel : ValidatingViewModel, ITemplateBaseViewModel
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="OrganizationTemplateViewModel"/> class.
    /// </summary>
    public OrganizationTemplateViewModel()
    {
      // The public collections are read-only wrappers over the private lists, so callers must use
      // the CreateItemIn and RemoveItemFrom methods to change them.
      Placeholders = new ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel>(_placeholders);
      ProjectStartDates = new ReadOnlyObservableCollection<ProjectStartDateViewModel>(_projectStartDates);
      PropertyPlaceholders = new ReadOnlyObservableCollection<ConfigurationPropertyViewModel>(_propertyPlaceholders);

      // This needs the private lists to exist, and field initializers run before the constructor
      // body, so they do.
      InitSubElements();
    }

    #endregion Constructors

    #region properties

    /// <summary>
    /// Gets or sets HasConfiguration.
    /// </summary>
    public bool HasConfiguration
    {
      get
      {
        return _hasConfiguration;
      }
      // The internal setter fires the change notification only when the value actually differs.
      internal set
      {
        if (_hasConfiguration != value)
        {
          _hasConfiguration = value;
          FirePropertyChanged("HasConfiguration");
        }
      }
    }

    private bool _hasConfiguration;

    /// <summary>
    /// Gets or sets HasPlaceholders.
    /// </summary>
    public bool HasPlaceholders
    {
      get
      {
        return _hasPlaceholders;
      }
      set
      {
        if (_hasPlaceholders == value)
        {
          return;
        }

        _hasPlaceholders = value;
        FirePropertyChanged("HasPlaceholders");
      }
    }

    private bool _hasPlaceholders;

    /// <summary>
    /// Gets or sets Name.
    /// </summary>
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

    private string _name;

    /// <summary>
    /// Gets or sets Placeholders.
    /// </summary>
    public ReadOnlyObservableCollection<ConfigurationPlaceholderViewModel> Placeholders { get; private set; }

    private readonly ViewModelCollection<ConfigurationPlaceholderViewModel> _placeholders =
        new ViewModelCollection<ConfigurationPlaceholderViewModel>();

    /// <summary>
    /// Gets or sets ProjectStartDates.
    /// </summary>
    public ReadOnlyObservableCollection<ProjectStartDateViewModel> ProjectStartDates { get; private set; }

    private readonly ViewModelCollection<ProjectStartDateViewModel> _projectStartDates = new ViewModelCollection<ProjectStartDateViewModel>();

    /// <summary>
    /// Gets or sets PropertyPlaceholders.
    /// </summary>
    public ReadOnlyObservableCollection<ConfigurationPropertyViewModel> PropertyPlaceholders { get; private set; }

    private readonly ViewModelCollection<ConfigurationPropertyViewModel> _propertyPlaceholders =
        new ViewModelCollection<ConfigurationPropertyViewModel>();

    /// <summary>
    /// Gets or sets StereoTypeHierarchy.
    /// </summary>
    public string StereoTypeHierarchy
    {
      get
      {
        return _stereoTypeHierarchy;
      }
      internal set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          FirePropertyChanged("StereoTypeHierarchy");
        }
      }
    }

    private string _stereoTypeHierarchy;

    /// <summary>
    /// Gets SubElements.
    /// </summary>
    public ObservableCompositeList SubElements { get; private set; }

    /// <summary>
    /// Gets or sets SubElementsSortCriteria.
    /// </summary>
    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get
      {
        return _subElementsSortCriteria;
      }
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
    /// New instances start with the default product structure sort order until the view sets
    /// another.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PackageChildPositionAndStereotype;

    #endregion properties

    #region methods

    /// <summary>
    /// Method to add a child to this viewmodel.
    /// Added to the corresponding sub collection if one matches, otherwise added to the base class collection.
    /// <para/>
    /// to be called by the ViewModelService only.
    /// </summary>
    /// <param name="childViewModel">childViewModel.</param>
    /// <param name="propertyName">propertyName.</param>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      // These property names must match the names the ViewModelService passes. An unknown name
      // falls through to the base collection instead of failing.
      if (propertyName == "Placeholders")
      {
        _placeholders.Add((ConfigurationPlaceholderViewModel)childViewModel);
      }
      else if (propertyName == "ProjectStartDates")
      {
        _projectStartDates.Add((ProjectStartDateViewModel)childViewModel);
      }
      else if (propertyName == "PropertyPlaceholders")
      {
        _propertyPlaceholders.Add((ConfigurationPropertyViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      // The parent is set for every child, whether it went to a sub collection or to the base
      // collection.
      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Copies viewdata into viewmodel.
    /// </summary>
    /// <param name="viewData">The viewdata.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (OrganizationTemplateViewData)viewData;
      Name = data.Name;
      StereoTypeHierarchy = data.StereoTypeHierarchy;
      HasConfiguration = data.HasConfiguration;

      // The flags are copied before the collections. HasPlaceholders is derived last, because it
      // reads the collection counts that these calls fill.
      _placeholders.CopyFromViewDataCollection(this, data.Placeholders);
      _projectStartDates.CopyFromViewDataCollection(this, data.ProjectStartDates);
      _propertyPlaceholders.CopyFromViewDataCollection(this, data.PropertyPlaceholders);
      InitOnCopyFromViewData();
    }

    /// <summary>
    /// Copies viewmodel into viewdata.
    /// </summary>
    /// <param name="viewData">The viewdata.</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (OrganizationTemplateViewData)viewData;
      // Children are written back only when the template has configuration and the lazy children
      // are loaded. Otherwise all three collections are sent empty, so unloaded children are never
      // sent as real data.
      if (HasConfiguration && AreLazyChildrenLoaded)
      {
        // HasConfiguration is written only in this branch. In the empty branch, data keeps
        // whatever value it already held.
        data.HasConfiguration = HasConfiguration;
        if (data.HasConfiguration)
        {
          data.Placeholders =
            new LazyViewDataCollection<ConfigurationPlaceholderViewData>(_placeholders.GetViewDataCollection<ConfigurationPlaceholderViewData>().Items);
          data.ProjectStartDates =
            new LazyViewDataCollection<ProjectStartDateViewData>(_projectStartDates.GetViewDataCollection<ProjectStartDateViewData>().Items);
          data.PropertyPlaceholders =
            new LazyViewDataCollection<ConfigurationPropertyViewData>(_propertyPlaceholders.GetViewDataCollection<ConfigurationPropertyViewData>().Items);
        }
      }
      else
      {
        // Fresh empty lists are used here instead of leaving the collections null.
        data.Placeholders = new LazyViewDataCollection<ConfigurationPlaceholderViewData>(
          new List<ConfigurationPlaceholderViewData>());
        data.ProjectStartDates = new LazyViewDataCollection<ProjectStartDateViewData>(
          new List<ProjectStartDateViewData>());
        data.PropertyPlaceholders = new LazyViewDataCollection<ConfigurationPropertyViewData>(
          new List<ConfigurationPropertyViewData>());
      }
    }

    /// <summary>
    /// Creates a new item in Placeholders.
    /// </summary>
    /// <param name="localInitialization">localInitialization.</param>
    /// <returns>The new item.</returns>
    public ConfigurationPlaceholderViewModel CreateItemInPlaceholders(bool localInitialization)
    {
      ConfigurationPlaceholderViewModel newItem;
      if (localInitialization)
      {
        newItem = new ConfigurationPlaceholderViewModel();
        newItem.InitNew(EntityId, this);
      }
      else
      {
        // With localInitialization false, the service builds the item. Either way, the item is
        // added through Add(this, ...), which sets this template as its owner.
        newItem = ViewModelService.InitViewModel<ConfigurationPlaceholderViewModel>(this, 0, null);
      }

      _placeholders.Add(this, newItem);
      return newItem;
    }

    /// <summary>
    /// Creates a new item in ProjectStartDates.
    /// </summary>
    /// <param name="localInitialization">localInitialization.</param>
    /// <returns>The new item.</returns>
    public ProjectStartDateViewModel CreateItemInProjectStartDates(bool localInitialization)
    {
      ProjectStartDateViewModel newItem;
      if (localInitialization)
      {
        newItem = new ProjectStartDateViewModel();
        newItem.InitNew(EntityId, this);
      }
      else
      {
        newItem = ViewModelService.InitViewModel<ProjectStartDateViewModel>(this, 0, null);
      }

      _projectStartDates.Add(this, newItem);
      return newItem;
    }

    /// <summary>
    /// Creates a new item in PropertyPlaceholders.
    /// </summary>
    /// <param name="localInitialization">localInitialization.</param>
    /// <returns>The new item.</returns>
    public ConfigurationPropertyViewModel CreateItemInPropertyPlaceholders(bool localInitialization)
    {
      ConfigurationPropertyViewModel newItem;
      if (localInitialization)
      {
        newItem = new ConfigurationPropertyViewModel();
        newItem.InitNew(EntityId, this);
      }
      else
      {
        newItem = ViewModelService.InitViewModel<ConfigurationPropertyViewModel>(this, 0, null);
      }

      _propertyPlaceholders.Add(this, newItem);
      return newItem;
    }

    /// <summary>
    /// Get ViewModel children. May lead to the last children collection being created.
    /// </summary>
    /// <returns>The children.</returns>
    protected override List<ViewModel> GetChildren()
    {
      // The base children come first, then placeholders, start dates and property placeholders, in
      // that order.
      var children = base.GetChildren();
      children.AddRange(_placeholders.Cast<ViewModel>());
      children.AddRange(_projectStartDates.Cast<ViewModel>());
      children.AddRange(_propertyPlaceholders.Cast<ViewModel>());

      return children;
    }

    /// <summary>
    /// Returns all BaseIds observed by this.
    /// </summary>
    /// <returns>All BaseIds observed by this.</returns>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }

    private void InitSubElements()
    {
      // Project start dates are left out of SubElements. Only placeholders and property
      // placeholders appear in the tree.
      var subElementsComposite = new ObservableCompositeList();
      subElementsComposite.AddList(_placeholders);
      subElementsComposite.AddList(_propertyPlaceholders);

      SubElements = subElementsComposite;
    }

    /// <summary>
    /// Method to remove an item from Placeholders.
    /// </summary>
    /// <param name="item">The item to be removed from Placeholders.</param>
    public void RemoveItemFromPlaceholders(ConfigurationPlaceholderViewModel item)
    {
      _placeholders.Remove(item);
    }

    /// <summary>
    /// Method to remove an item from ProjectStartDates.
    /// </summary>
    /// <param name="item">The item to be removed from ProjectStartDates.</param>
    public void RemoveItemFromProjectStartDates(ProjectStartDateViewModel item)
    {
      _projectStartDates.Remove(item);
    }

    /// <summary>
    /// Method to remove an item from PropertyPlaceholders.
    /// </summary>
    /// <param name="item">The item to be removed from PropertyPlaceholders.</param>
    public void RemoveItemFromPropertyPlaceholders(ConfigurationPropertyViewModel item)
    {
      _propertyPlaceholders.Remove(item);
    }

    /// <summary>
    /// Overidden Validate method.
    /// </summary>
    protected override void Validate()
    {
      // Every check here sets a null error, so Validate only clears any earlier errors for these
      // properties.
      ValidateName();
      ValidateStereoTypeHierarchy();
      ValidateHasConfiguration();
      ValidatePlaceholders();
      ValidateProjectStartDates();
      ValidatePropertyPlaceholders();
      ValidateSubElements();
      ValidateSubElementsSortCriteria();
      ValidateHasPlaceholders();
    }

    private void ValidateHasConfiguration()
    {
      string error = null;

      SetValidationError("HasConfiguration", error);
    }

    private void ValidateHasPlaceholders()
    {
      string error = null;

      SetValidationError("HasPlaceholders", error);
    }

    private void ValidateName()
    {
      string error = null;

      SetValidationError("Name", error);
    }

    private void ValidatePlaceholders()
    {
      string error = null;

      SetValidationError("Placeholders", error);
    }

    private void ValidateProjectStartDates()
    {
      string error = null;

      SetValidationError("ProjectStartDates", error);
    }

    private void ValidatePropertyPlaceholders()
    {
      string error = null;

      SetValidationError("PropertyPlaceholders", error);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string error = null;

      SetValidationError("StereoTypeHierarchy", error);
    }

    private void ValidateSubElements()
    {
      string error = null;

      SetValidationError("SubElements", error);
    }

    private void ValidateSubElementsSortCriteria()
    {
      string error = null;

      SetValidationError("SubElementsSortCriteria", error);
    }

    /// <summary>
    /// Gets placeholders and properties.
    /// </summary>
    /// <returns>
    /// List of<see cref="IConfigurationPlaceholderItemViewModel"/>.
    /// </returns>
    public IList<IConfigurationPlaceholderItemViewModel> GetConfigurationPlaceholders()
    {
      // Union removes duplicates by the default equality of the items. The result is sorted by
      // Position and then by Name, so equal positions are listed alphabetically.
      return _placeholders.OfType<IConfigurationPlaceholderItemViewModel>()
                .Union(_propertyPlaceholders)
                .OrderBy(p => p.Position)
                .ThenBy(p => p.Name)
                .ToList();
    }

    /// <summary>
    /// Init base on copy from view data.
    /// </summary>
    private void InitOnCopyFromViewData()
    {
      // This is used in CreationViewXAML to show right label if template has no placeholders.
      HasPlaceholders = (_placeholders?.Count > 0 || _propertyPlaceholders?.Count > 0);
    }

    #endregion methods
  }
}
