/*
 * Groups one project user's dated ratio entries, identified by ProjectUserId, as a list of
 * TimeIntervalWithRatioViewModel children, and maps both to and from a
 * ProjectUserTimeIntervalsViewData. ActivityResourcesTimeIntervalsViewModel keeps these as its
 * per-user children. The first partial declaration holds the id property, list management, the
 * child hooks and view data copying. The second adds the ValidatingViewModel base and the list's
 * validator. For change tracking, ProjectUserId is observed alongside the view model's own
 * EntityId.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.VisualBasic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewModel for ProjectUserTimeIntervalsViewData
    /// </summary>
    [ViewModel(typeof(ActivityViewDatas.ProjectUserTimeIntervalsViewData))]
    public partial class ProjectUserTimeIntervalsViewModel
    {

        #region default constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectUserTimeIntervalsViewModel"/> class
        /// </summary>
        public ProjectUserTimeIntervalsViewModel() {
        
            // Field initializers run first, so the backing collection exists here; the wrapper is
            // a live read-only view of it.
            TimeIntervalsWithRatio = new ReadOnlyObservableCollection<TimeIntervalWithRatioViewModel>(_timeIntervalsWithRatio);
        }

        #endregion default constructor

        #region ProjectUserId property

        private EntityId _projectUserId;

        /// <summary>
        /// Gets or sets the ProjectUserId
        /// </summary>
        public EntityId ProjectUserId {
            get {
                return _projectUserId;
            }

            set {
                // Unlike the other setters, this one always stores the id and runs Validate, even
                // for an equal value; only the notification is conditional. Going from null to
                // non-null fires it and null to null does not. From a non-null id, it fires unless
                // oldValue.EqualsIgnoreVersion reports the new value equal, in which case the new
                // instance is stored silently.
                EntityId oldValue = _projectUserId;
                _projectUserId = value;
                    
                Validate();
                if ((oldValue == null && _projectUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectUserId))) {
                    FirePropertyChanged("ProjectUserId");
                }
            }
        }
        #endregion ProjectUserId property

        #region TimeIntervalsWithRatio property

        /// <summary>
        /// List of TimeIntervalsWithRatio
        /// </summary>
        public ReadOnlyObservableCollection<TimeIntervalWithRatioViewModel> TimeIntervalsWithRatio { get; private set; }

        /// <summary>
        /// Backing list behind TimeIntervalsWithRatio; it changes only through the methods below
        /// and AddChild.
        /// </summary>
        readonly ViewModelCollection<TimeIntervalWithRatioViewModel> _timeIntervalsWithRatio =
                new ViewModelCollection<TimeIntervalWithRatioViewModel> ();

        /// <summary>
        /// Create and initialize a new TimeIntervalsWithRatio
        /// </summary>
        public TimeIntervalWithRatioViewModel CreateItemInTimeIntervalsWithRatio(bool localInitialization) {

            TimeIntervalWithRatioViewModel item;
            // When localInitialization is true, the item is built here and initialized with this
            // view model's EntityId and this as its parent. Otherwise ViewModelService builds it.
            // Either way the item is appended with this passed to Add and is returned already in
            // the list.
            if (localInitialization) {
                item = new TimeIntervalWithRatioViewModel();
                item.InitNew(EntityId, this);
            }
            else {
                item = ViewModelService.InitViewModel<TimeIntervalWithRatioViewModel>(this);
            }
            _timeIntervalsWithRatio.Add(this, item);
            return item;
        }

        /// <summary>
        /// Remove an item to TimeIntervalsWithRatio
        /// </summary>
        public void RemoveItemFromTimeIntervalsWithRatio(TimeIntervalWithRatioViewModel item) {
            // The item goes to Remove without a null check.
            _timeIntervalsWithRatio.Remove(item);
        }

        /// <summary>
        /// Add an item to TimeIntervalsWithRatio
        /// </summary>
        public void AddItemToTimeIntervalsWithRatio(TimeIntervalWithRatioViewModel item) {
            // A null item is ignored; a non-null one is appended without passing this.
            if (object.ReferenceEquals(item, null)) return;
            _timeIntervalsWithRatio.Add(item);
        }
        #endregion TimeIntervalsWithRatio property

        #region validation

        /// <summary>
        /// Validate all properties
        /// </summary>
        protected override void Validate() {
            // Runs the id validator and then the list validator; both record a null error for any
            // value.
            ValidateProjectUserId();
            ValidateTimeIntervalsWithRatio();
        }

        /// <summary>
        /// Validate ProjectUserId
        /// </summary>
        private void ValidateProjectUserId() {
            string error = null;
            SetValidationError("ProjectUserId", error);
        }
        #endregion validation

        #region children handling

        /// <summary>
        /// Retreive the children on a view model
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> result = base.GetChildren();
            // The result is the base class's children followed by every interval item in list
            // order.
            result.AddRange(_timeIntervalsWithRatio.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Add a child view model  
        /// </summary> 
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // Only the TimeIntervalsWithRatio name is handled here; a child of the wrong type
            // throws InvalidCastException on the cast, and any other name goes to the base.
            if (propertyName == "TimeIntervalsWithRatio") {
                _timeIntervalsWithRatio.Add((TimeIntervalWithRatioViewModel)childViewModel);
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for both branches, so the parent is always set after the child is stored.
            childViewModel.SetParentViewModel(this);
        }
        #endregion children handling

        #region copy from/to viewdata

        /// <summary>
        /// Copy all properties from the viewdata
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            // A view data object of any other type makes this cast throw InvalidCastException.
            ProjectUserTimeIntervalsViewData castViewData = (ProjectUserTimeIntervalsViewData)viewData;

            // Goes through the setter, so Validate always runs, and a notification fires under the
            // rules of the ProjectUserId setter.
            ProjectUserId = castViewData.ProjectUserId;

            //Initialize children from viewdata. 

            _timeIntervalsWithRatio.CopyFromViewDataCollection<TimeIntervalWithRatioViewData>(this, castViewData.TimeIntervalsWithRatio);

        }

        /// <summary>
        /// Copy all properties to the viewdata
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            // The same cast and the same exception for a mismatched type as in CopyFromViewData.
            ProjectUserTimeIntervalsViewData castViewData = (ProjectUserTimeIntervalsViewData)viewData;

            castViewData.ProjectUserId = ProjectUserId;

            // The view data's list is replaced with what GetViewDataCollection returns for the
            // current children.
            castViewData.TimeIntervalsWithRatio = _timeIntervalsWithRatio.GetViewDataCollection<TimeIntervalWithRatioViewData>();
        }
        #endregion copy from/to viewdata

        #region change tracking
        /// <summary>
        /// Yields EntityId and then ProjectUserId, skipping whichever is null, so the sequence
        /// holds zero, one or two ids, read lazily at enumeration.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (this.EntityId != null) {
                yield return this.EntityId;
            }
            if (this.ProjectUserId != null) {
                yield return this.ProjectUserId;
            }
        }

        #endregion change tracking
    }

    #region custom code

    /// <summary>
    /// ViewModel for ProjectUserTimeIntervalsViewData
    /// </summary>
    public partial class ProjectUserTimeIntervalsViewModel : ValidatingViewModel
    {

        #region TimeIntervalsWithRatio property

        /// <summary>
        /// Validate TimeIntervalsWithRatio
        /// </summary>
        private void ValidateTimeIntervalsWithRatio()
        {
            string error = null;
            // The list is not inspected; a null error is recorded whatever it contains.
            SetValidationError("TimeIntervalsWithRatio", error);
        }
        #endregion TimeIntervalsWithRatio property

    }
    #endregion custom code
}
