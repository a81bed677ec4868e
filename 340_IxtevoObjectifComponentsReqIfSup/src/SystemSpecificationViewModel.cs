/*
 * Represents a system specification as a tree node whose children are SystemSpecHierarchyViewModel
 * items, with a name, stereotype data, an expanded flag and a current element state child. The
 * hierarchy items live in a private ViewModelCollection that is exposed read-only as
 * SpecHierarchies and also through SubElements, a composite list paired with a sort criterion.
 * CopyFromViewData fills the scalar values, the state child and the hierarchy collection from
 * SystemSpecificationViewData. CopyToViewData writes back only Name, StereoTypeId and
 * SpecHierarchies. Items are added through CreateItemInSpecHierarchies or AddChild and removed
 * through RemoveItemFromSpecHierarchies.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  [ViewModel(typeof(SystemSpecificationViewData))]
  [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind)14)]
  public class SystemSpecificationViewModel : ValidatingViewModel
  {
    #region Attributes

    private bool _isExpanded;
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;
    private CurrentElementStateViewModel _currentElementStateView;
    #endregion

    #region Properties

    /// <summary>
    /// UI-only flag: its setter skips Validate, and it is not copied to or from view data.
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

    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          _name = value;
          Validate();
          FirePropertyChanged(nameof(Name));
        }
      }
    }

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

    public EntityId StereoTypeId
    {
      get { return _stereoTypeId; }
      set
      {
        // Stores and validates on every assignment. The event fires only when an id replaces null
        // or EqualsIgnoreVersion reports a different id, so an id comparing equal to the old one
        // is stored silently.
        var currentStereoTypeId = _stereoTypeId;
        _stereoTypeId = value;
        Validate();
        if ((currentStereoTypeId == null && _stereoTypeId != null) ||
            (currentStereoTypeId != null && !currentStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
        {
          FirePropertyChanged(nameof(StereoTypeId));
        }
      }
    }

    public string StereoTypeHierarchy
    {
      get { return _stereoTypeHierarchy; }
      set
      {
        if (_stereoTypeHierarchy != value)
        {
          _stereoTypeHierarchy = value;
          Validate();
          FirePropertyChanged(nameof(StereoTypeHierarchy));
        }
      }
    }
    #endregion

    #region Constructor

    public SystemSpecificationViewModel()
    {
      // Order matters here. _specHierarchies is created by its field initializer before this body
      // runs, the read-only wrapper must exist before InitSubElements adds it to the composite
      // list, and ObserveChildren then watches the same collection.
      SpecHierarchies = new ReadOnlyObservableCollection<SystemSpecHierarchyViewModel>(_specHierarchies);
      InitSubElements();
      ObserveChildren(_specHierarchies);
    }

    #region SubElements
    private void InitSubElements()
    {
      // The composite list receives the read-only wrapper rather than a copy, and
      // ReadOnlyObservableCollection is a live view over _specHierarchies.
      _subElements = new ObservableCompositeList();
      _subElements.AddList(SpecHierarchies);
    }

    // SubElements are not created as overridden Properties, because such must not raise a PropertyChanged-Event on setting it.
    private ObservableCompositeList _subElements;

    public ObservableCompositeList SubElements
    {
      get { return _subElements; }
    }
    /// <summary>
    /// The default is a cast numeric value of TreeViewSortCriteria. Changing it through the setter
    /// raises PropertyChanged but does not revalidate.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = (TreeViewSortCriteria)3;

    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get
      {
        return _subElementsSortCriteria;
      }
      set
      {
        if (_subElementsSortCriteria != value)
        {
          _subElementsSortCriteria = value;
          FirePropertyChanged(nameof(SubElementsSortCriteria));
        }
      }
    }
    #endregion
    #endregion

    #region Overrides

    /// <summary>
    /// Runs all eight checks after any validated change, and each passes null as the error for its
    /// property.
    /// </summary>
    protected override void Validate()
    {
      ValidateName();
      ValidateStereoTypeName();
      ValidateStereoTypeId();
      ValidateStereoTypeHierarchy();
      ValidateCurrentElementStateView();
      ValidateSpecHierarchies();
      ValidateSubElementsSortCriteria();
      ValidateIsExpanded();
    }

    private void ValidateName()
    {
      string NameValidationError = null;

      SetValidationError(nameof(Name), NameValidationError);
    }

    private void ValidateStereoTypeName()
    {
      string StereoTypeNameValidationError = null;

      SetValidationError(nameof(StereoTypeName), StereoTypeNameValidationError);
    }

    private void ValidateStereoTypeId()
    {
      string StereoTypeIdValidationError = null;

      SetValidationError(nameof(StereoTypeId), StereoTypeIdValidationError);
    }

    private void ValidateStereoTypeHierarchy()
    {
      string StereoTypeHierarchyValidationError = null;

      SetValidationError(nameof(StereoTypeHierarchy), StereoTypeHierarchyValidationError);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      var model = (SystemSpecificationViewData)viewData;

      Name = model.Name;
      StereoTypeName = model.StereoTypeName;
      StereoTypeId = model.StereoTypeId;
      StereoTypeHierarchy = model.StereoTypeHierarchy;
      // The state child is built or reused by ViewModelFactory, or cleared when the view data
      // carries none. The private setter then parent-links it and revalidates.
      CurrentElementStateView = model.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, model.CurrentElementStateView) : null;
      // Fills the hierarchy items from the view data list, passing this model as owner.
      _specHierarchies.CopyFromViewDataCollection(this, model.SpecHierarchies);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      var model = (SystemSpecificationViewData)viewData;

      model.Name = Name;
      model.StereoTypeId = StereoTypeId;
      // StereoTypeName, StereoTypeHierarchy and the state child are not written back.
      model.SpecHierarchies = _specHierarchies.GetViewDataCollection<SystemSpecHierarchyViewData>();
    }

    // Must be implemented if any external Ids are referenced.
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
        yield return EntityId;

      if (StereoTypeId != null)
        yield return StereoTypeId;
    }
    #endregion

    #region Validation Methods
    public CurrentElementStateViewModel CurrentElementStateView
    {
      get { return _currentElementStateView; }
      private set
      {
        if (!ReferenceEquals(_currentElementStateView, value))
        {
          _currentElementStateView = value;

          if (_currentElementStateView != null)
            _currentElementStateView.SetParentViewModel(this);

          Validate();
          FirePropertyChanged(nameof(CurrentElementStateView));
        }
      }
    }
    private void ValidateCurrentElementStateView()
    {
      string validationError = null;

      SetValidationError(nameof(CurrentElementStateView), validationError);
    }

    #region Children
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> list = base.GetChildren();
      list.Add(_currentElementStateView);
      // The state child is added without a check and may be null, and each hierarchy item follows
      // it in collection order.
      list.AddRange(_specHierarchies.Cast<ViewModel>());
      return list;
    }

    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == nameof(CurrentElementStateView)) _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
      else if (propertyName == nameof(SpecHierarchies)) _specHierarchies.Add((SystemSpecHierarchyViewModel)childViewModel);

      else base.AddChild(childViewModel, propertyName);

      childViewModel.SetParentViewModel(this);
    }

    #region SpecHierarchies

    public ReadOnlyObservableCollection<SystemSpecHierarchyViewModel> SpecHierarchies { get; private set; }
    private readonly ViewModelCollection<SystemSpecHierarchyViewModel> _specHierarchies = new ViewModelCollection<SystemSpecHierarchyViewModel>();

    /// <summary>
    /// With localInitialization true, the item is constructed here and InitNew receives this
    /// model's EntityId and the model itself. Otherwise ViewModelService.InitViewModel produces it.
    /// In both cases it is appended to _specHierarchies with this model as owner and returned.
    /// </summary>
    public SystemSpecHierarchyViewModel CreateItemInSpecHierarchies(bool localInitialization)
    {
      // Create a new ViewModel
      SystemSpecHierarchyViewModel createdViewModel = (localInitialization
        ? new SystemSpecHierarchyViewModel()
        : ViewModelService.InitViewModel<SystemSpecHierarchyViewModel>(this, 0, null));

      if (localInitialization)
        createdViewModel.InitNew(EntityId, this);

      _specHierarchies.Add(this, createdViewModel);
      return createdViewModel;
    }

    /// <summary>
    /// SpecHierarchies shows the removal because it wraps the same collection.
    /// </summary>
    public void RemoveItemFromSpecHierarchies(SystemSpecHierarchyViewModel item)
    {
      _specHierarchies.Remove(item);
    }
    private void ValidateSpecHierarchies()
    {
      string validationError = null;

      SetValidationError(nameof(SpecHierarchies), validationError);
    }
    #endregion
    #endregion
    #region Name
    private void ValidateSubElementsSortCriteria()
    {
      string validationError = null;

      SetValidationError(nameof(SubElementsSortCriteria), validationError);
    }

    #endregion

    private void ValidateIsExpanded()
    {
      string validationError = null;

      SetValidationError(nameof(IsExpanded), validationError);
    }
    #endregion
  }
}
