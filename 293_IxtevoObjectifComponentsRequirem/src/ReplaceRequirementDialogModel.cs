/*
 * Holds the state of a dialog that replaces a requirement: the target package, whether the
 * requirement reference is removed, and a list of contained requirements the user can tick.
 * CopyFromViewData fills the model from a ReplaceRequirementDialogData, using property setters so
 * each value triggers validation and change notifications, and CopyToViewData writes the choices
 * back. When written back, every ticked contained requirement becomes a new entry in
 * SelectedRequirements. IsValid stays false until at least one contained requirement is selected.
 * LastOpenedDiagram is stored on the parent dialog model rather than here.
 */
#pragma warning disable 1591

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// View model ReplaceRequirementDialogModel
  /// </summary>
  [ViewModel(typeof(ReplaceRequirementDialogData))]
  public class ReplaceRequirementDialogModel : ValidatingViewModel
  {
    private string _packageName;
    private string _requirementName;
    private EntityId _packageId;
    private bool _removeRequirementReference;
    /// <summary>
    /// Private, writable backing list; outside code sees it only through the read-only
    /// ContainedRequirements wrapper built in the constructor.
    /// </summary>
    private ViewModelCollection<ReplaceRequirementContainedReqViewModel> _containedRequirements = new ViewModelCollection<ReplaceRequirementContainedReqViewModel>();
    private bool _isReferenceContext;
    private long _defaultWorkingTimePerDay;
    private ObservableCompositeList _subElements;
    /// <summary>
    /// Initial sort criteria, set by casting a raw enum value.
    /// </summary>
    private TreeViewSortCriteria _subElementsSortCriteria = (TreeViewSortCriteria)0x02;
    private ViewModelCollection<EntityContextViewModel> _selectedRequirements = new ViewModelCollection<EntityContextViewModel>();
    private DialogSettingsViewModel _dialogSettings;

    public ReplaceRequirementDialogModel() : base()
    {
      // The wrappers must exist before InitSubElements runs, because that method adds the
      // ContainedRequirements wrapper to the composite list; in the other order it would receive
      // null.
      this.ContainedRequirements = new ReadOnlyObservableCollection<ReplaceRequirementContainedReqViewModel>(_containedRequirements);
      this.SelectedRequirements = new ReadOnlyObservableCollection<EntityContextViewModel>(_selectedRequirements);
      InitSubElements();
      
      // Each change to an item's IsSelected raises a change event for IsValid, since IsValid
      // depends on whether any item is selected.
      _containedRequirements.Observe(this, () => FirePropertyChanged("IsValid"), "IsSelected");
      this.ObserveChildren(_containedRequirements);
    }

    public string PackageName
    {
      get { return _packageName; }
      set
      {
        if (_packageName != value)
        {
          _packageName = value;
          Validate();
          FirePropertyChanged("PackageName");
        }
      }
    }

    public string RequirementName
    {
      get { return _requirementName; }
      internal set
      {
        if (_requirementName != value)
        {
          _requirementName = value;
          FirePropertyChanged("RequirementName");
        }
      }
    }

    public EntityId PackageId
    {
      get { return _packageId; }
      set
      {
        // Validate runs on every assignment, even one that leaves the id unchanged. The change
        // event compares ids without regard to version: going from null to an id fires it,
        // assigning an id that differs only by version does not, and null to null does not.
        EntityId oldValue = _packageId;
        _packageId = value;
        Validate();
        if ((oldValue == null && _packageId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_packageId)))
        {
          FirePropertyChanged("PackageId");
        }
      }
    }

    public bool RemoveRequirementReference
    {
      get { return _removeRequirementReference; }
      set
      {
        if (_removeRequirementReference != value)
        {
          _removeRequirementReference = value;
          Validate();
          FirePropertyChanged("RemoveRequirementReference");
        }
      }
    }

    public ReadOnlyObservableCollection<ReplaceRequirementContainedReqViewModel> ContainedRequirements { get; private set; }

    /// <summary>
    /// Extends the base children with every contained and selected requirement plus the dialog
    /// settings, so the framework treats them all as part of this model.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      List<ViewModel> result = base.GetChildren();
      result.AddRange(_containedRequirements.Cast<ViewModel>());
      result.AddRange(_selectedRequirements.Cast<ViewModel>());
      result.Add(_dialogSettings);
      return result;
    }

    /// <summary>
    /// Routes a child to the collection or field named by propertyName and hands any other name to
    /// the base class. In every branch the child then gets this model as its parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      if (propertyName == "ContainedRequirements")
      {
        _containedRequirements.Add((ReplaceRequirementContainedReqViewModel)childViewModel);
      }
      else if (propertyName == "SelectedRequirements")
      {
        _selectedRequirements.Add((EntityContextViewModel)childViewModel);
      }
      else if (propertyName == "DialogSettings")
      {
        _dialogSettings = (DialogSettingsViewModel)childViewModel;
      }
      else
      {
        base.AddChild(childViewModel, propertyName);
      }
      childViewModel.SetParentViewModel(this);
    }

    protected override void CopyFromViewData(ViewData viewData)
    {
      ReplaceRequirementDialogData data = (ReplaceRequirementDialogData)viewData;
      // Going through the setters rather than the fields means each assignment validates and
      // raises its own change event.
      this.RequirementName = data.RequirementName;
      this.RemoveRequirementReference = data.RemoveRequirementReference;
      this.DefaultWorkingTimePerDay = data.DefaultWorkingTimePerDay;
      this.PackageId = data.PackageId;
      this.PackageName = data.PackageName;
      this.IsReferenceContext = data.IsReferenceContext;
      _containedRequirements.CopyFromViewDataCollection(this, data.ContainedRequirements);
      _selectedRequirements.CopyFromViewDataCollection(this, data.SelectedRequirements);
      // The settings model is obtained through the factory, which may reuse an existing instance;
      // it is null whenever the view data carries no settings.
      this.DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
    }

    /// <summary>
    /// Yields at most two ids, this model's own and the package's, skipping whichever is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null) { yield return EntityId; }
      if (this.PackageId != null) { yield return this.PackageId; }
    }

    public ObservableCompositeList SubElements { get { return _subElements; } }

    public TreeViewSortCriteria SubElementsSortCriteria
    {
      get { return _subElementsSortCriteria; }
      set
      {
        if (_subElementsSortCriteria != value)
        {
          _subElementsSortCriteria = value;
          FirePropertyChanged("SubElementsSortCriteria");
        }
      }
    }

    /// <summary>
    /// The composite list contains only the read-only ContainedRequirements view, so it reflects
    /// later additions and removals in that collection.
    /// </summary>
    private void InitSubElements()
    {
      _subElements = new ObservableCompositeList();
      _subElements.AddList(this.ContainedRequirements);
    }

    public long DefaultWorkingTimePerDay
    {
      get { return _defaultWorkingTimePerDay; }
      internal set
      {
        if (_defaultWorkingTimePerDay != value)
        {
          _defaultWorkingTimePerDay = value;
          FirePropertyChanged("DefaultWorkingTimePerDay");
        }
      }
    }

    public ReadOnlyObservableCollection<EntityContextViewModel> SelectedRequirements { get; private set; }

    /// <summary>
    /// Create a new item inner type ViewModel to the list SelectedRequirements.
    /// </summary>
    /// <param name="localInitialization">if <code>true</code> initialize with mode local otherwise initialize remote</param>
    /// <returns>new ViewModel</returns>
    public EntityContextViewModel CreateItemInSelectedRequirements(bool localInitialization)
    {
      EntityContextViewModel viewModel;
      if (localInitialization)
      {
        viewModel = new EntityContextViewModel();
        viewModel.InitNew(this.EntityId, this);
      }
      else
      {
        viewModel = ViewModelService.InitViewModel<EntityContextViewModel>(this, 0, null);
      }
      _selectedRequirements.Add(this, viewModel);
      return viewModel;
    }

    /// <summary>
    /// Remove the specified item from the list SelectedRequirements.
    /// </summary>
    /// <param name="item">to remove</param>
    public void RemoveItemFromSelectedRequirements(EntityContextViewModel item)
    {
      // Removes the item from the private backing list, which also drops it from the read-only
      // SelectedRequirements wrapper.
      _selectedRequirements.Remove(item);
    }

    /// <summary>
    /// Runs every property validator in turn; each one passes a null error for its property.
    /// </summary>
    protected override void Validate()
    {
      ValidatePackageName();
      ValidateRequirementName();
      ValidatePackageId();
      ValidateRemoveRequirementReference();
      ValidateContainedRequirements();
      ValidateSubElementsSortCriteria();
      ValidateDefaultWorkingTimePerDay();
      ValidateSelectedRequirements();
      ValidateIsReferenceContext();
      ValidateLastOpenedDiagram();
      ValidateDialogSettings();
    }

    private void ValidatePackageName()
    {
      string error = null;
      SetValidationError("PackageName", error);
    }

    private void ValidateRequirementName()
    {
      string error = null;
      SetValidationError("RequirementName", error);
    }

    private void ValidatePackageId()
    {
      string error = null;
      SetValidationError("PackageId", error);
    }

    private void ValidateRemoveRequirementReference()
    {
      string error = null;
      SetValidationError("RemoveRequirementReference", error);
    }

    private void ValidateContainedRequirements()
    {
      string error = null;
      SetValidationError("ContainedRequirements", error);
    }

    private void ValidateSubElementsSortCriteria()
    {
      string error = null;
      SetValidationError("SubElementsSortCriteria", error);
    }

    private void ValidateDefaultWorkingTimePerDay()
    {
      string error = null;
      SetValidationError("DefaultWorkingTimePerDay", error);
    }

    private void ValidateSelectedRequirements()
    {
      string error = null;
      SetValidationError("SelectedRequirements", error);
    }

    protected override void CopyToViewData(ViewData viewData)
    {
      ReplaceRequirementDialogData data = (ReplaceRequirementDialogData)viewData;
      data.SelectedRequirements = _selectedRequirements.GetViewDataCollection<EntityContextViewData>();
      data.DialogSettings = this.DialogSettings != null ? this.DialogSettings.GetViewData<DialogSettingsViewData>() : null;
      data.PackageId = this.PackageId;
      data.RemoveRequirementReference = this.RemoveRequirementReference;

      // Each ticked contained requirement gets a new remote-initialized entry in
      // SelectedRequirements, pointed at its target requirement's EntityId. For example, with four
      // contained items of which two are ticked, two entries are appended on this call.
      var selectedRequirements = ContainedRequirements.Where(rshp => rshp.IsSelected);
      foreach (var item in selectedRequirements)
      {
        CreateItemInSelectedRequirements(false).Init(item.TargetRequirement.EntityId, null, this, null, null, true);
      }

      // The collection is read again after the loop so that the data object includes the entries
      // just appended.
      data.SelectedRequirements = _selectedRequirements.GetViewDataCollection<EntityContextViewData>();
    }

    public bool IsReferenceContext
    {
      get { return _isReferenceContext; }
      set
      {
        if (_isReferenceContext != value)
        {
          _isReferenceContext = value;
          Validate();
          FirePropertyChanged("IsReferenceContext");
        }
      }
    }

    private void ValidateIsReferenceContext()
    {
      string error = null; 
      SetValidationError("IsReferenceContext", error);
    }
    public override bool IsValid
    {
      // True only when the base validation passes and at least one contained requirement is
      // ticked; with three items and none ticked it is false.
      get { return base.IsValid && this.ContainedRequirements.Any(rshp => rshp.IsSelected); }
    }

    public ViewModel LastOpenedDiagram
    {
      // Reads from and writes to the parent, which must be a RequirementNodeDialogModel, or the
      // cast throws. With no parent, the getter returns null and the setter does nothing.
      get { return ParentViewModel == null ? null : ((RequirementNodeDialogModel)ParentViewModel).LastOpenedDiagram; }
      set { if (ParentViewModel != null) ((RequirementNodeDialogModel)ParentViewModel).LastOpenedDiagram = value; }
    }

    private void ValidateLastOpenedDiagram()
    {
      string error = null; 
      SetValidationError("LastOpenedDiagram", error);
    }
    public DialogSettingsViewModel DialogSettings
    {
      get
      {
        return _dialogSettings;
      }
      set
      {
        if (_dialogSettings != value)
        {
          _dialogSettings = value;
          // The new settings model is attached to this model as its parent before validation and
          // the change event run.
          if (_dialogSettings != null)
          {
            _dialogSettings.SetParentViewModel(this);
          }
          Validate();
          FirePropertyChanged("DialogSettings");
        }
      }
    }

    private void ValidateDialogSettings()
    {
      string error = null;
      SetValidationError("DialogSettings", error);
    }
  }
}
