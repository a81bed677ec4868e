namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>
  /// This is the ViewModel for the GeographicalRegion type.
  /// </summary>
  [ViewModel(typeof(GeographicalRegionViewData))]
  public class GeographicalRegionViewModel : ValidatingViewModel
  {
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GeographicalRegionViewModel"/> class.
    /// </summary>
    public GeographicalRegionViewModel()
    {
      YearlyHolidays = new ReadOnlyObservableCollection<YearlyHolidaysViewModel>(_yearlyHolidays);
      // The holiday children are observed right after the wrapper is created, over the same
      // private list.
      ObserveChildren(_yearlyHolidays);
    }

    #endregion Constructors

    #region properties

    /// <summary>
    /// Gets or sets Name.
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
      set
      {
        if (_name != value)
        {
          _name = value;
          // Every setter validates before notifying, so bindings that react to the change already
          // see the updated errors.
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }

    private string _name;

    /// <summary>
    /// Gets or sets Culture.
    /// </summary>
    public string Culture
    {
      get
      {
        return _culture;
      }
      set
      {
        if (_culture != value)
        {
          _culture = value;
          Validate();
          FirePropertyChanged("Culture");
        }
      }
    }

    private string _culture;

    /// <summary>
    /// Gets or sets YearlyHolidays.
    /// </summary>
    public ReadOnlyObservableCollection<YearlyHolidaysViewModel> YearlyHolidays { get; private set; }

    private readonly ViewModelCollection<YearlyHolidaysViewModel> _yearlyHolidays = new ViewModelCollection<YearlyHolidaysViewModel>();

    /// <summary>
    /// Gets or sets IsInUse.
    /// </summary>
    public bool IsInUse
    {
      get
      {
        return _isInUse;
      }
      set
      {
        if (_isInUse != value)
        {
          _isInUse = value;
          Validate();
          FirePropertyChanged("IsInUse");
        }
      }
    }

    private bool _isInUse;

    /// <summary>
    /// Gets or sets DefaultWebserviceAccessUrl.
    /// </summary>
    public string DefaultWebserviceAccessUrl
    {
      get
      {
        return _defaultWebserviceAccessUrl;
      }
      set
      {
        if (_defaultWebserviceAccessUrl != value)
        {
          _defaultWebserviceAccessUrl = value;
          Validate();
          FirePropertyChanged("DefaultWebserviceAccessUrl");
        }
      }
    }

    private string _defaultWebserviceAccessUrl;

    /// <summary>
    /// Gets a value indicating whether this instance is valid.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
    /// </value>
    public override bool IsValid
    {
      get
      {
        // Reading IsValid also runs the dialog validation propagation. SelfAndChildrenAreValid
        // reads the base result without that step.
        PropagateDialogValidation();
        return base.IsValid;
      }
    }

    /// <summary>
    /// Gets a value indicating whether [self and children are valid].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [self and children are valid]; otherwise, <c>false</c>.
    /// </value>
    public bool SelfAndChildrenAreValid
    {
      get
      {
        return base.IsValid;
      }
    }
    #endregion properties

    #region methods

    /// <summary>
    /// Get ViewModel children. May lead to the last children collection being created.
    /// </summary>
    /// <returns>The children.</returns>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();
      children.AddRange(_yearlyHolidays.Cast<ViewModel>());

      return children;
    }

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
      if (propertyName == "YearlyHolidays")
      {
        _yearlyHolidays.Add((YearlyHolidaysViewModel)childViewModel);
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }

      childViewModel.SetParentViewModel(this);
    }

    /// <summary>
    /// Copies viewdata into viewmodel.
    /// </summary>
    /// <param name="viewData">The viewdata.</param>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (GeographicalRegionViewData)viewData;
      Name = data.Name;
      Culture = data.Culture;
      // These setters validate each time they are called, so copying data runs Validate several
      // times.
      IsInUse = data.IsInUse;
      DefaultWebserviceAccessUrl = data.DefaultWebserviceAccessUrl;
      _yearlyHolidays.CopyFromViewDataCollection(this, data.YearlyHolidays);
    }

    /// <summary>
    /// Copies viewmodel into viewdata.
    /// </summary>
    /// <param name="viewData">The viewdata.</param>
    protected override void CopyToViewData(ViewData viewData)
    {
      // IsInUse is read from the view data but is never written back to it.
      var data = (GeographicalRegionViewData)viewData;
      data.Name = Name;
      data.Culture = Culture;
      data.DefaultWebserviceAccessUrl = DefaultWebserviceAccessUrl;
      data.YearlyHolidays = _yearlyHolidays.GetViewDataCollection<YearlyHolidaysViewData>();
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

    /// <summary>
    /// Set default culture to system culture and validate to update "SelfAndChildrenAreValid", to be able to set geogrfaphical region command OK.
    /// </summary>
    internal void SetDefaultCulture()
    {
      // The culture is the two-letter ISO code of the current UI culture, upper-cased: an English
      // culture gives "EN". Without a localization manager or a current culture, it falls back to
      // an empty string, which still passes ValidateCulture because only null is rejected.
      string culture = (LocalizationManager.Instance != null && LocalizationManager.Instance.CurrentCulture != null) ?
        LocalizationManager.Instance.CurrentCulture.TwoLetterISOLanguageName.ToUpper()
        : string.Empty;

      Culture = culture;

      // Validate is called explicitly because the Culture setter skips validation when the value
      // is unchanged. This makes sure SelfAndChildrenAreValid is refreshed.
      Validate();
    }

    /// <summary>
    /// Creates a new item in YearlyHolidays.
    /// </summary>
    /// <param name="localInitialization">localInitialization.</param>
    /// <returns>The new item.</returns>
    public YearlyHolidaysViewModel CreateItemInYearlyHolidays(bool localInitialization)
    {
      YearlyHolidaysViewModel newItem;
      if (localInitialization)
      {
        newItem = new YearlyHolidaysViewModel();
        newItem.InitNew(EntityId, this);
      }
      else
      {
        newItem = ViewModelService.InitViewModel<YearlyHolidaysViewModel>(this, 0, null);
      }

      _yearlyHolidays.Add(this, newItem);
      return newItem;
    }

    /// <summary>
    /// Method to remove an item from YearlyHolidays.
    /// </summary>
    /// <param name="item">The item to be removed from YearlyHolidays.</param>
    public void RemoveItemFromYearlyHolidays(YearlyHolidaysViewModel item)
    {
      _yearlyHolidays.Remove(item);
    }

    /// <summary>
    /// Overidden Validate method.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateCulture();
      ValidateYearlyHolidays();
      ValidateIsInUse();
      ValidateDefaultWebserviceAccessUrl();
    }

    #endregion methods

    #region validation

    /// <summary>
    /// Validate Name.
    /// </summary>
    private void ValidateName()
    {
      string error = null;

      SetValidationError("Name", error);
    }

    /// <summary>
    /// Validate Culture.
    /// </summary>
    private void ValidateCulture()
    {
      string error = null;

      // Only null is rejected. An empty culture is accepted.
      if (_culture == null)
      {
        error = "<Culture> must not be null.";
      }

      SetValidationError("Culture", error);
    }

    /// <summary>
    /// Validate YearlyHolidays.
    /// </summary>
    private void ValidateYearlyHolidays()
    {
      string error = null;

      SetValidationError("YearlyHolidays", error);
    }

    /// <summary>
    /// Validate IsInUse.
    /// </summary>
    private void ValidateIsInUse()
    {
      string error = null;

      SetValidationError("IsInUse", error);
    }

    /// <summary>
    /// Validate DefaultWebserviceAccessUrl.
    /// </summary>
    private void ValidateDefaultWebserviceAccessUrl()
    {
      string error = null;

      SetValidationError("DefaultWebserviceAccessUrl", error);
    }

    #endregion validation
  }
}
