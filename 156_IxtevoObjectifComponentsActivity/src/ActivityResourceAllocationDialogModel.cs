/*
 * Backs a dialog that edits which project users are allocated to an activity, holding a name, the
 * allocated resources and the selectable project users. Each list lives in a private
 * ViewModelCollection and is published through a read-only wrapper, so it changes only through the
 * Create and Remove methods or through the framework's AddChild and CopyFromViewData hooks.
 * CopyFromViewData fills the name and both lists from ActivityResourceAllocationDialogData.
 * CopyToViewData sends back the name and the allocated resources but not the available users. Only
 * the allocated-resource list is passed to ObserveChildren.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ActivityResourceAllocationDialogData))]
    public class ActivityResourceAllocationDialogModel : ValidatingViewModel
    {
        #region Fields
        private String _name;
        /// <summary>
        /// Backing list behind ActivityResources; every change goes through this field because the
        /// exposed wrapper cannot be modified.
        /// </summary>
        private readonly ViewModelCollection<AllocatedActivityResourceViewModel> _activityResources = new ViewModelCollection<AllocatedActivityResourceViewModel>();
        private readonly ViewModelCollection<AvailableProjectUserViewModel> _availableProjectUsers = new ViewModelCollection<AvailableProjectUserViewModel>();
        #endregion

        #region Constructor
        public ActivityResourceAllocationDialogModel()
        {
            // The wrappers are built once over the backing fields, so they show every later Add
            // and Remove made on those fields.
            ActivityResources = new ReadOnlyObservableCollection<AllocatedActivityResourceViewModel>(_activityResources);
            AvailableProjectUsers = new ReadOnlyObservableCollection<AvailableProjectUserViewModel>(_availableProjectUsers);
            ObserveChildren(_activityResources);
        }
        #endregion
        #region Properties
        public ReadOnlyObservableCollection<AllocatedActivityResourceViewModel> ActivityResources { get; private set; }
        /// <summary>
        /// Creates one allocated resource, appends it and returns it. With localInitialization the
        /// item is built here and given this model's EntityId through InitNew; otherwise
        /// ViewModelService creates it with this model as the argument.
        /// </summary>
        public AllocatedActivityResourceViewModel CreateItemInActivityResources(bool localInitialization = true, bool raiseCollectionChanged = false)
        {
            AllocatedActivityResourceViewModel itemViewModel;
            if(localInitialization)
            {
                itemViewModel = new AllocatedActivityResourceViewModel();
                itemViewModel.InitNew(EntityId, this);
            }
            else
            {
                itemViewModel = ViewModelService.InitViewModel<AllocatedActivityResourceViewModel>(this);
            }
            _activityResources.Add(this, itemViewModel);
            // With raiseCollectionChanged the bound list of resources is told that it changed.
            if (raiseCollectionChanged)
                FirePropertyChanged(nameof(ActivityResources));
            return itemViewModel;
        }
        public void RemoveItemFromActivityResources(AllocatedActivityResourceViewModel item)
        {
            _activityResources.Remove(item);
        }
        /// <summary>
        /// Runs the three property checks in a fixed order; each passes a null message to
        /// SetValidationError under its own property name.
        /// </summary>
        protected override void Validate()
        {
      ValidateActivityResources();
      ValidateAvailableProjectUsers();
      ValidateName();
    }
    #endregion

        #region Overridden methods
    /// <summary>
    /// Returns the base children followed by every allocated resource and then every available
    /// user, so walks over the children reach items from both lists.
    /// </summary>
    protected override List<ViewModel> GetChildren()
    {
      var children = base.GetChildren();

      children.AddRange(_activityResources.Cast<ViewModel>());
      children.AddRange(_availableProjectUsers.Cast<ViewModel>());

      return children;
    }
    /// <summary>
    /// The framework passes the name of the property a child belongs to. "ActivityResources" and
    /// "AvailableProjectUsers" route the child into the matching backing list, and any other name
    /// goes to the base class. The cast throws InvalidCastException if the child's type does not
    /// match the name. Every child, whichever way it was routed, then gets this model as its
    /// parent.
    /// </summary>
    protected override void AddChild(ViewModel childViewModel, string propertyName)
    {
      switch (propertyName)
      {
        case "ActivityResources":
          _activityResources.Add((AllocatedActivityResourceViewModel)childViewModel);
          break;
        case "AvailableProjectUsers":
          _availableProjectUsers.Add((AvailableProjectUserViewModel)childViewModel);
          break;
        default:
          base.AddChild(childViewModel, propertyName);
          break;
      }

      childViewModel.SetParentViewModel(this);
    }
    /// <summary>
    /// Name is set through its property, so an actual change runs Validate and raises a Name
    /// notice; both lists are then refilled from the view data through CopyFromViewDataCollection.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
      var data = (ActivityResourceAllocationDialogData)viewData;

      Name = data.Name;
      _activityResources.CopyFromViewDataCollection(this, data.ActivityResources);
      _availableProjectUsers.CopyFromViewDataCollection(this, data.AvailableProjectUsers);
    }
    /// <summary>
    /// Writes back the name and the allocated resources; the AvailableProjectUsers of the view data
    /// is left as it was.
    /// </summary>
    protected override void CopyToViewData(ViewData viewData)
    {
      var data = (ActivityResourceAllocationDialogData)viewData;

      data.Name = Name;
      data.ActivityResources = _activityResources.GetViewDataCollection<AllocatedActivityResourceViewData>();
    }
    #endregion
    #region Properties
    public ReadOnlyObservableCollection<AvailableProjectUserViewModel> AvailableProjectUsers { get; private set; }
    /// <summary>
    /// Assigning an equal string does nothing. A different one is stored, validated and then
    /// announced, so listeners see an error state that already matches the new value.
    /// </summary>
    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
        {
          _name = value;
          Validate();
          FirePropertyChanged("Name");
        }
      }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Yields this model's EntityId when one is set, and an empty sequence otherwise.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
      if (EntityId != null)
      {
        yield return EntityId;
      }
    }
    /// <summary>
    /// Uses the same two creation paths as CreateItemInActivityResources, but localInitialization
    /// has no default here and no property-change notice is raised.
    /// </summary>
    public AvailableProjectUserViewModel CreateItemInAvailableProjectUsers(bool localInitialization)
    {
      AvailableProjectUserViewModel itemViewModel;
      if(localInitialization)
      {
        itemViewModel = new AvailableProjectUserViewModel();
        itemViewModel.InitNew(EntityId, this);
      }
      else
      {
        itemViewModel = ViewModelService.InitViewModel<AvailableProjectUserViewModel>(this);
      }
      _availableProjectUsers.Add(this, itemViewModel);
      return itemViewModel;
    }
      #endregion
      #region Validation
    private void ValidateName()
    {
      string notlocalizedMessage = null;

      SetValidationError("Name", notlocalizedMessage);
    }
    public void RemoveItemFromAvailableProjectUsers(AvailableProjectUserViewModel item)
    {
      _availableProjectUsers.Remove(item);
    }
    private void ValidateActivityResources()
    {
      string notlocalizedMessage = null;

      SetValidationError("ActivityResources", notlocalizedMessage);
    }
    private void ValidateAvailableProjectUsers()
    {
      string notlocalizedMessage = null;

      SetValidationError("AvailableProjectUsers", notlocalizedMessage);
    }
    #endregion

  
  }
}
