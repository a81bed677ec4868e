/*
 * View models for a dialog that picks a project activity from a tree, and for two workload
 * calculations. Each model is filled from its view data in CopyFromViewData, and some write values
 * back in CopyToViewData. The dialog model holds the root activities. Each activity model holds
 * its own child activities in the same way, so the tree can be any depth. Each level keeps a
 * private mutable collection and exposes it through a read-only wrapper, which is also placed in
 * an ObservableCompositeList for binding. Selection is kept as IsSelected flags on child view
 * models, not as a stored field.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Root of the selection tree; it stores no selected item itself and works it out from the
    /// children's IsSelected flags.
    /// </summary>
    [ViewModel(typeof(SelectProjectActivityDialogData))]
    public class SelectProjectActivityDialogModel : ViewModel
    {
        /// <summary>
        /// The getter returns the first model that GetSelectedChildren(true) yields, or null if
        /// there is none. The setter clears IsSelected on every model that call returns, then marks
        /// the new value, so at most that one stays flagged; setting null only clears. The change
        /// event fires on every set, even when the value is the same.
        /// </summary>
        public ViewModel SelectedElement
        {
            get
            {
                return GetSelectedChildren(true).FirstOrDefault();
            }
            set
            {
                foreach (ViewModel child in GetSelectedChildren(true))
                {
                    child.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }
                FirePropertyChanged(nameof(SelectedElement));
            }
        }

        /// <summary>
        /// Defaults to Position here, while each activity node defaults to Name; the event fires
        /// only when the value really changes.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if(_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Needs RootActivities to be assigned first, because AddList receives that wrapper; the
        /// constructor keeps this order.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(RootActivities);
        }

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// The only mutable store of root activities; RootActivities wraps it read-only, so outside
        /// code sees changes but adds items only through AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SelectProjectActivityActivityViewModel> _rootActivities = new ViewModelCollection<SelectProjectActivityActivityViewModel>();
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        private ObservableCompositeList _subElements;

        public SelectProjectActivityDialogModel()
        {
            this.RootActivities = new ReadOnlyObservableCollection<SelectProjectActivityActivityViewModel>(_rootActivities);
            InitSubElements();
        }

        public ReadOnlyObservableCollection<SelectProjectActivityActivityViewModel> RootActivities { get; private set; }

        /// <summary>
        /// Appends the root activities after whatever the base returns, so framework traversals of
        /// children reach the tree nodes.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_rootActivities.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routing depends on the exact string "RootActivities"; any other name goes to the base.
        /// The parent link is set in both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "RootActivities")
                _rootActivities.Add((SelectProjectActivityActivityViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Rebuilds the root activities from the data, then clears the selection through the
        /// setter, so a selection from before the reload is dropped and listeners get a
        /// SelectedElement change.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectProjectActivityDialogData d = (SelectProjectActivityDialogData)viewData;
            _rootActivities.CopyFromViewDataCollection(this, d.RootActivities);
            SelectedElement = null;
        }

        /// <summary>
        /// Yields only this model's own EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }

    /// <summary>
    /// One tree node per activity; ChildActivities holds nodes of the same type, which gives the
    /// recursion.
    /// </summary>
    [ViewModel(typeof(SelectProjectActivityActivityViewData))]
    public class SelectProjectActivityActivityViewModel : ValidatingViewModel
    {
        private long _position;
        /// <summary>
        /// Validate runs before the change event, so validation errors are already set when
        /// listeners react.
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (_position != value)
                {
                    long oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged(nameof(Position));
                }
            }
        }
        private string _name;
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
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private string _stereoTypeName;
        /// <summary>
        /// The setter is internal and this value is never written back by CopyToViewData, so it
        /// only reflects what the view data supplied.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        private EntityId _stereoTypeId;
        /// <summary>
        /// Unlike the other setters, this one always stores and validates, even when the value is
        /// unchanged. The event fires when null becomes non-null, or when the old id differs from
        /// the new one ignoring version. Example: replacing an id with the same entity at a newer
        /// version stores the new object but raises no event.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged(nameof(StereoTypeId));
            }
        }
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Runs one check per property in a fixed order, covering the tree and UI properties as
        /// well as the data fields.
        /// </summary>
        protected override void Validate()
        {
            ValidatePosition();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateChildActivities();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
        }

        private void ValidatePosition()
        {
            string validationError = null;
            SetValidationError(nameof(Position), validationError);
        }
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }

        /// <summary>
        /// Assigns through the property setters, so each changed field validates and notifies. The
        /// child collection is then rebuilt with this node as parent, which repeats
        /// CopyFromViewData for every level below.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectProjectActivityActivityViewData d = (SelectProjectActivityActivityViewData)viewData;
            Position = d.Position;
            Name = d.Name;
            StereoTypeName = d.StereoTypeName;
            StereoTypeId = d.StereoTypeId;
            StereoTypeHierarchy = d.StereoTypeHierarchy;
            _childActivities.CopyFromViewDataCollection(this, d.ChildActivities);
        }


        /// <summary>
        /// Writes back only Position, Name and StereoTypeId; the stereotype name and hierarchy, the
        /// children and the expand or sort state are not copied.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            SelectProjectActivityActivityViewData d = (SelectProjectActivityActivityViewData)viewData;
            d.Position = Position;
            d.Name = Name;
            d.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields the node's own id, then its stereotype id, each only when non-null, so the
        /// sequence has zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        /// <summary>
        /// Mutable store behind ChildActivities, filled through AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SelectProjectActivityActivityViewModel> _childActivities = new ViewModelCollection<SelectProjectActivityActivityViewModel>();
        /// <summary>
        /// Nodes sort by Name by default and start collapsed; neither value comes from view data.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private bool _isExpanded = false;

        /// <summary>
        /// Same order as the dialog: the wrapper must exist before InitSubElements adds it to the
        /// composite list.
        /// </summary>
        public SelectProjectActivityActivityViewModel()
        {
            ChildActivities = new ReadOnlyObservableCollection<SelectProjectActivityActivityViewModel>(_childActivities);
            InitSubElements();
        }

        public ReadOnlyObservableCollection<SelectProjectActivityActivityViewModel> ChildActivities { get; private set; }

        /// <summary>
        /// Lets traversals that start at this node also reach its child activities.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_childActivities.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// The same string routing as the dialog, keyed on "ChildActivities"; the parent link is
        /// set in both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ChildActivities")
                _childActivities.Add((SelectProjectActivityActivityViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        /// <summary>
        /// Builds the list fully before assigning it to the field, so the field never holds a list
        /// without the children wrapper in it.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList list = new ObservableCompositeList();
            list.AddList(ChildActivities);

            _subElements = list;
        }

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

        /// <summary>
        /// Plain UI state: it is not copied from or to view data, and it fires its event only on a
        /// real change.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError(nameof(IsExpanded), validationError);
        }
        private void ValidateChildActivities()
        {
            string validationError = null;
            SetValidationError(nameof(ChildActivities), validationError);
        }
    }

    /// <summary>
    /// Holds one Workload value that is read from and written back to its view data.
    /// </summary>
    [ViewModel(typeof(QueryWorkloadForRequirementsViewData))]
    public class QueryWorkloadForRequirementsViewModel : ValidatingViewModel
    {
        private long _workload;
        /// <summary>
        /// Validate runs before the change event; an equal value causes no validation or event.
        /// </summary>
        public long Workload
        {
            get
            {
                return _workload;
            }
            set
            {
                if (_workload != value)
                {
                    long oldValue = _workload;
                    _workload = value;
                    Validate();
                    FirePropertyChanged(nameof(Workload));
                }
            }
        }

        protected override void Validate()
        {
            ValidateWorkload();
        }
        private void ValidateWorkload()
        {
            string validationError = null;
            SetValidationError(nameof(Workload), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryWorkloadForRequirementsViewData d = (QueryWorkloadForRequirementsViewData)viewData;
            Workload = d.Workload;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            QueryWorkloadForRequirementsViewData d = (QueryWorkloadForRequirementsViewData)viewData;
            d.Workload = Workload;
        }

        /// <summary>
        /// Observes only its own EntityId, when set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }

    /// <summary>
    /// Holds a list of relationship view models; items can be created on the client or through the
    /// view model service.
    /// </summary>
    [ViewModel(typeof(ProcessRealizeReqWorkloadCalculationViewData))]
    public class ProcessRealizeReqWorkloadCalculationViewModel : ViewModel
    {
        public ReadOnlyObservableCollection<ActivityRealizeReqRshipViewModel> ActivityRealizeReqRships { get; private set; }

        /// <summary>
        /// When localInitialization is true, the item is built here and InitNew gets this model's
        /// EntityId and this model as context. Otherwise the service creates it with this model as
        /// owner and the arguments 0 and null. Either way the item is added with the two-argument
        /// Add that takes this model, unlike AddChild, which uses the one-argument Add.
        /// </summary>
        public ActivityRealizeReqRshipViewModel CreateItemInActivityRealizeReqRships(bool localInitialization)
        {
            ActivityRealizeReqRshipViewModel item;
            if (localInitialization)
            {
                item = new ActivityRealizeReqRshipViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityRealizeReqRshipViewModel>(this, 0, null);
            }
            this._activityRealizeReqRships.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the item from the backing collection; the read-only wrapper shows the removal.
        /// </summary>
        public void RemoveItemFromActivityRealizeReqRships(ActivityRealizeReqRshipViewModel item)
        {
            this._activityRealizeReqRships.Remove(item);
        }

        /// <summary>
        /// Mutable store behind ActivityRealizeReqRships, changed only through the create and
        /// remove methods, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ActivityRealizeReqRshipViewModel> _activityRealizeReqRships = new ViewModelCollection<ActivityRealizeReqRshipViewModel>();

        public ProcessRealizeReqWorkloadCalculationViewModel()
        {
            ActivityRealizeReqRships = new ReadOnlyObservableCollection<ActivityRealizeReqRshipViewModel>(_activityRealizeReqRships);
        }

        /// <summary>
        /// Makes the relationship items visible to framework traversals of children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_activityRealizeReqRships.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routing depends on the exact name "ActivityRealizeReqRships"; the parent link is set in
        /// both branches.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ActivityRealizeReqRships")
                _activityRealizeReqRships.Add((ActivityRealizeReqRshipViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Rebuilds the relationship list from the data with this model as parent; nothing is
        /// written back because there is no CopyToViewData here.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProcessRealizeReqWorkloadCalculationViewData d = (ProcessRealizeReqWorkloadCalculationViewData)viewData;
            _activityRealizeReqRships.CopyFromViewDataCollection(this, d.ActivityRealizeReqRships);
        }

        /// <summary>
        /// Observes only its own EntityId, when set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
