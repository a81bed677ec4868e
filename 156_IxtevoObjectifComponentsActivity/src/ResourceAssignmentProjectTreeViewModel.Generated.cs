using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Newtonsoft.Json;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{/// <summary>
    /// Defines the ResourceAssignmentProjectTreeViewModel class.
    /// The view model defines properties that contain information shown in the view. Some of the properties can be commands 
    /// users can invoke by interacting with the view. Most of these properties correspond 
    /// to properties in the view data returned at construction.
    /// </summary>
    public partial class ResourceAssignmentProjectTreeViewModel
    {
        private readonly ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel> _activityResources = new ViewModelCollection<ResourceAssignmentActivityResourceTreeViewModel>();
        private readonly ViewModelCollection<ActivityResourceWorkloadPerDayViewModel> _workloadsPerDay = new ViewModelCollection<ActivityResourceWorkloadPerDayViewModel>();
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        /// <summary>
        /// The constructor here is public so that the framework can construct the view model.
        /// Initialization should occur inside the CopyFromViewData method, NOT in the constructor.
        /// </summary>
        public ResourceAssignmentProjectTreeViewModel()
        {
            // The read-only wrappers track the private collections, so they are created once here
            // and never replaced. InitSubElements depends on ActivityResources already being set.
            ActivityResources = new ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel>(_activityResources);
            WorkloadsPerDay = new ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel>(_workloadsPerDay);
            InitSubElements();
        }

        #region ActivityResources Methods

        /// <summary>
        /// A collection property containing view models of type ResourceAssignmentActivityResourceTreeViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<ResourceAssignmentActivityResourceTreeViewModel> ActivityResources { get; private set; }

        /// <summary>
        /// This method creates an item for the collection.
        /// </summary>
        /// <param name="localInitialization">Flag deciding whether the initialization occurs locally or needs to fetch data from the client.</param>
        /// <returns>The instance of the newly created view model.</returns>
        public ResourceAssignmentActivityResourceTreeViewModel CreateItemInActivityResources(bool localInitialization)
        {
            ResourceAssignmentActivityResourceTreeViewModel newItem;
            if (localInitialization)
            {
                newItem = new ResourceAssignmentActivityResourceTreeViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ResourceAssignmentActivityResourceTreeViewModel>(this);
            }

            // Adding with this as owner attaches the item to this node, whichever way it was
            // initialised.
            _activityResources.Add(this, newItem);


            return newItem;
        }
        /// <summary>
        /// This method removes an item from the collection.
        /// </summary>
        /// <param name="item">Instance of the view model to be removed.</param>
        public void RemoveItemFromActivityResources(ResourceAssignmentActivityResourceTreeViewModel item)
        {
            _activityResources.Remove(item);

        }
        #endregion 

        #region WorkloadsPerDay Methods

        /// <summary>
        /// A collection property containing view models of type ActivityResourceWorkloadPerDayViewModel.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityResourceWorkloadPerDayViewModel> WorkloadsPerDay { get; private set; }

        /// <summary>
        /// This method creates an item for the collection.
        /// </summary>
        /// <param name="localInitialization">Flag deciding whether the initialization occurs locally or needs to fetch data from the client.</param>
        /// <returns>The instance of the newly created view model.</returns>
        public ActivityResourceWorkloadPerDayViewModel CreateItemInWorkloadsPerDay(bool localInitialization)
        {
            ActivityResourceWorkloadPerDayViewModel newItem;
            if (localInitialization)
            {
                newItem = new ActivityResourceWorkloadPerDayViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ActivityResourceWorkloadPerDayViewModel>(this);
            }

            _workloadsPerDay.Add(this, newItem);


            return newItem;
        }
        /// <summary>
        /// This method removes an item from the collection.
        /// </summary>
        /// <param name="item">Instance of the view model to be removed.</param>
        public void RemoveItemFromWorkloadsPerDay(ActivityResourceWorkloadPerDayViewModel item)
        {
            _workloadsPerDay.Remove(item);

        }
        #endregion 


        Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                // Compared by reference, so changing the contents of the same dictionary raises no
                // notification.
                if (!Object.ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    // "Item[]" refreshes every binding that goes through the string indexer.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // AdditionalValues take precedence, so a "Name" or "TimeStamp" key there hides the
                // real property. An unknown key returns null.
                if(AdditionalValues != null && AdditionalValues.ContainsKey(index))
                {
                    return AdditionalValues[index];
                }
                if (index == "Name")
                {
                    return Name;
                }
                if (index == "TimeStamp")
                {
                    return TimeStamp;
                }
                return null;
            }
            set
            {
                // The setter throws when AdditionalValues is null, and when a key is missing it
                // adds it rather than failing.
                AdditionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }
        /// <summary>
        /// A collection property.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Each read returns a new wrapper, so bindings that compare the collection by
                // reference see a different instance every time.
                return new ReadOnlyObservableCollection < ViewModel >(_additionalChildRows);
            }
        }

        /// <summary>
        /// Method for getting children list for tree node.
        /// </summary>
        /// <returns>Returns all children for tree node.</returns>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> treeChildRows = new List<ViewModel>();

            // Tree rows are the activity resources followed by the additional rows.
            // WorkloadsPerDay is not included because those values are not tree nodes.
            treeChildRows.AddRange(_activityResources.Cast<ViewModel>());
            treeChildRows.AddRange(_additionalChildRows.Cast<ViewModel>());

            return treeChildRows;
        }

        /// <summary>
        /// Method for view model's validation.
        /// </summary>
        protected override void Validate()
        {
            ValidateActivityResources();
            ValidateWorkloadsPerDay();
            ValidateAdditionalValues();
            ValidateName();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateTimeStamp();
        }

        void ValidateAdditionalValues()
        {
            string validationError = null;
            SetValidationError("AdditionalValues", validationError);
        }
        /// <summary>
        /// Method returning all child view models.
        /// </summary>
        /// <returns>All child view models. Includes collections and single child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_activityResources.Cast<ViewModel>());
            // Unlike the tree rows, the framework's children include the per-day workloads.
            children.AddRange(_workloadsPerDay.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Method adds a view model as a child to a collection.
        /// </summary>
        /// <param name="childViewModel">Child view model.</param>
        /// <param name="propertyName">Name of the collection the child belongs to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The property name must match a collection name exactly. Any other name goes to the
            // base class. A child of the wrong type throws an InvalidCastException on the cast.
            if (propertyName == "ActivityResources")
            {
                _activityResources.Add((ResourceAssignmentActivityResourceTreeViewModel)childViewModel);
            }

            else if (propertyName == "WorkloadsPerDay")
            {
                _workloadsPerDay.Add((ActivityResourceWorkloadPerDayViewModel)childViewModel);
            }

            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }

            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set on every path, including the base path.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Method copies data from view data.
        /// </summary>
        /// <param name="viewData">View data the view model was created from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ResourceAssignmentProjectTreeViewData typedViewData = (ResourceAssignmentProjectTreeViewData)viewData;

            /*
             * This section copies values from the view data to simple view model properties.
             */
            //- PROP_SETTER START -

            Name = typedViewData.Name;
            // Name is copied here but is overwritten further down in this method.
            TimeStamp = typedViewData.TimeStamp;
            //- PROP_SETTER END -

            /*
             * This section copies values from the view data to collections.
             */
            _activityResources.CopyFromViewDataCollection(this, typedViewData.ActivityResources);
            _workloadsPerDay.CopyFromViewDataCollection(this, typedViewData.WorkloadsPerDay);
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);


            // This goes through the setter, so it runs Validate and raises notifications only when
            // the dictionary reference changes.
            AdditionalValues = typedViewData.AdditionalValues;

            // The name always takes this localized text, whatever value the view data carried.
            Name = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ActivityResourceProjectUserTreeViewModel_UnspecifiedResource");

            // The day grid depends on the interval of an enclosing assignment view model. The
            // workloads must already be copied in above, because the rebuild reads them.
            var assignmentViewModel = ViewModelNavigationService.FindParentViewModel<ProjectResourceActivityAssignmentViewModel>(this);
            if (assignmentViewModel != null)
            {
                FillWorkloadsPerDayViewModels(assignmentViewModel.IntervalStartDate, assignmentViewModel.IntervalEndDate);
                return;
            }

            // Without an enclosing assignment there is no interval, so the dictionary is left
            // empty. WorkloadsPerDay keeps its copied items.
            _activityWorkingTimePerDayByDate.Clear();
        }

        /// <summary>
        /// Method copies data to view data.
        /// </summary>
        /// <param name="viewData">View data the data will be copied to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ResourceAssignmentProjectTreeViewData typedViewData = (ResourceAssignmentProjectTreeViewData)viewData;
            typedViewData.ActivityResources = _activityResources.GetViewDataCollection<ResourceAssignmentActivityResourceTreeViewData>();
            typedViewData.WorkloadsPerDay = _workloadsPerDay.GetViewDataCollection<ActivityResourceWorkloadPerDayViewData>();
            // Name and TimeStamp are not written back; only the collections and AdditionalValues
            // are.
            typedViewData.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// Returns the entity ids the view model is interested in
        /// </summary>
        /// <returns>A collection of entity ids the view model is interested in</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A new view model without an entity observes nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        string _name;
        /// <summary>
        /// A simple string.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                // String comparison is by value, so assigning an equal string raises no
                // notifications.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }
        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }
        private void ValidateActivityResources()
        {
            string validationError = null;
            SetValidationError("ActivityResources", validationError);
        }
        private void ValidateWorkloadsPerDay()
        {
            string validationError = null;
            SetValidationError("WorkloadsPerDay", validationError);
        }
        /// <summary>
        /// An auto-property, so expanding or collapsing a node raises no change notification.
        /// </summary>
        public bool IsExpanded
        {
            get;
            set;
        }
        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);

        }
        DateTime _timeStamp;
        /// <summary>
        /// A DateTime property.
        /// </summary>
        public DateTime TimeStamp
        {
            get{ return _timeStamp; }
            internal set
            {
                // DateTime equality compares ticks only, so a change that affects only Kind counts
                // as no change.
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateTimeStamp()
        {
            string validationError = null;
            SetValidationError("TimeStamp", validationError);
        }
    }
}
