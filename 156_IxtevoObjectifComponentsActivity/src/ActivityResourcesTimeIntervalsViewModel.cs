/*
 * Holds the settings for a date range: default start and end times of day, a default calculation
 * mode, and two lists of child view models, one per project user and one per project, each
 * carrying dated ratio entries. It moves all of this to and from an
 * ActivityResourcesTimeIntervalsViewData. The class is split into two partial declarations: the
 * second supplies the ValidatingViewModel base and the three default-setting properties, and the
 * first overrides that base's hooks. Data comes in through CopyFromViewData, which assigns each
 * value through its setter and loads both child lists, and goes out through CopyToViewData. Each
 * setter that receives a new value reruns Validate over all seven properties before raising its
 * change notification, and outside code sees the lists only through read-only wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.VisualBasic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// ViewModel for ActivityResourcesTimeIntervalsViewData
    /// </summary>
    [ViewModel(typeof(ActivityViewDatas.ActivityResourcesTimeIntervalsViewData))]
    public partial class ActivityResourcesTimeIntervalsViewModel
    {

        #region default constructor
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivityResourcesTimeIntervalsViewModel"/> class
        /// </summary>
        public ActivityResourcesTimeIntervalsViewModel() {
        
            // Field initializers run before this constructor body, so the backing collections
            // already exist when they are wrapped. The wrappers are live views, so later adds and
            // removes on the backing collections show up through the public properties.
            // ReadOnlyObservableCollection accepts only an ObservableCollection, so
            // ViewModelCollection must derive from one.
            ProjectUserTimeIntervalsWithRatio = new ReadOnlyObservableCollection<ProjectUserTimeIntervalsViewModel>(_projectUserTimeIntervalsWithRatio);
            ProjectTimeIntervalsWithRatio = new ReadOnlyObservableCollection<TimeIntervalWithRatioViewModel>(_projectTimeIntervalsWithRatio);
        }

        #endregion default constructor

        #region FromDate property

        /// <summary>
        /// Holds default(DateTime) until it is set directly or loaded by CopyFromViewData.
        /// </summary>
        private DateTime _fromDate;

        /// <summary>
        /// Gets or sets the FromDate
        /// </summary>
        public DateTime FromDate {
            get {
                return _fromDate;
            }

            set {
                // Assigning the current value does nothing: no validation and no notification.
                // Otherwise the field is stored first, then Validate reruns every property
                // validator, not just this one, and only then PropertyChanged fires, so a listener
                // sees validation state that is already updated.
                if (_fromDate != value) {
                    DateTime oldValue = _fromDate;
                    _fromDate = value;

                    Validate();
                    FirePropertyChanged("FromDate");
                }
            }
        }
        #endregion FromDate property

        #region ToDate property

        private DateTime _toDate;

        /// <summary>
        /// Gets or sets the ToDate
        /// </summary>
        public DateTime ToDate {
            get {
                return _toDate;
            }

            set {
                // Same rule as FromDate: an equal value is ignored. Nothing here compares ToDate
                // with FromDate, and ValidateToDate records no error for any value.
                if (_toDate != value) {
                    DateTime oldValue = _toDate;
                    _toDate = value;

                    Validate();
                    FirePropertyChanged("ToDate");
                }
            }
        }
        #endregion ToDate property

        #region ProjectUserTimeIntervalsWithRatio property

        /// <summary>
        /// List of ProjectUserTimeIntervalsWithRatio
        /// </summary>
        public ReadOnlyObservableCollection<ProjectUserTimeIntervalsViewModel> ProjectUserTimeIntervalsWithRatio { get; private set; }

        /// <summary>
        /// Backing list behind ProjectUserTimeIntervalsWithRatio; it changes only through the
        /// Create, Add and Remove methods below and through AddChild.
        /// </summary>
        readonly ViewModelCollection<ProjectUserTimeIntervalsViewModel> _projectUserTimeIntervalsWithRatio =
                new ViewModelCollection<ProjectUserTimeIntervalsViewModel> ();

        /// <summary>
        /// Create and initialize a new ProjectUserTimeIntervalsWithRatio
        /// </summary>
        public ProjectUserTimeIntervalsViewModel CreateItemInProjectUserTimeIntervalsWithRatio(bool localInitialization) {

            ProjectUserTimeIntervalsViewModel item;
            // When localInitialization is true, the item is built here and InitNew gives it this
            // view model's EntityId and this as its parent. Otherwise ViewModelService builds and
            // initializes it. In both cases the item is appended through the two-argument Add that
            // also passes this, and the item returned is already in the list.
            if (localInitialization) {
                item = new ProjectUserTimeIntervalsViewModel();
                item.InitNew(EntityId, this);
            }
            else {
                item = ViewModelService.InitViewModel<ProjectUserTimeIntervalsViewModel>(this);
            }
            _projectUserTimeIntervalsWithRatio.Add(this, item);
            return item;
        }

        /// <summary>
        /// Add an item to ProjectUserTimeIntervalsWithRatio
        /// </summary>
        public void AddItemToProjectUserTimeIntervalsWithRatio(ProjectUserTimeIntervalsViewModel item) {
            // A null item is ignored without error. Unlike the create path, this one-argument Add
            // does not pass this along with the item.
            if (object.ReferenceEquals(item, null)) return;
            _projectUserTimeIntervalsWithRatio.Add(item);
        }

        /// <summary>
        /// Remove an item to ProjectUserTimeIntervalsWithRatio
        /// </summary>
        public void RemoveItemFromProjectUserTimeIntervalsWithRatio(ProjectUserTimeIntervalsViewModel item) {
            // No null check here: the item goes straight to the collection's Remove.
            _projectUserTimeIntervalsWithRatio.Remove(item);
        }
        #endregion ProjectUserTimeIntervalsWithRatio property

        #region ProjectTimeIntervalsWithRatio property

        /// <summary>
        /// List of ProjectTimeIntervalsWithRatio
        /// </summary>
        public ReadOnlyObservableCollection<TimeIntervalWithRatioViewModel> ProjectTimeIntervalsWithRatio { get; private set; }

        readonly ViewModelCollection<TimeIntervalWithRatioViewModel> _projectTimeIntervalsWithRatio =
                new ViewModelCollection<TimeIntervalWithRatioViewModel> ();

        /// <summary>
        /// Create and initialize a new ProjectTimeIntervalsWithRatio
        /// </summary>
        public TimeIntervalWithRatioViewModel CreateItemInProjectTimeIntervalsWithRatio(bool localInitialization) {

            // Mirrors CreateItemInProjectUserTimeIntervalsWithRatio for the project-level list:
            // built locally with InitNew(EntityId, this), or built by ViewModelService, then
            // appended with this passed to Add.
            TimeIntervalWithRatioViewModel item;
            if (localInitialization) {
                item = new TimeIntervalWithRatioViewModel();
                item.InitNew(EntityId, this);
            }
            else {
                item = ViewModelService.InitViewModel<TimeIntervalWithRatioViewModel>(this);
            }
            _projectTimeIntervalsWithRatio.Add(this, item);
            return item;
        }

        /// <summary>
        /// Add an item to ProjectTimeIntervalsWithRatio
        /// </summary>
        public void AddItemToProjectTimeIntervalsWithRatio(TimeIntervalWithRatioViewModel item) {
            // A null item is ignored, as in the user-level list.
            if (object.ReferenceEquals(item, null)) return;
            _projectTimeIntervalsWithRatio.Add(item);
        }

        /// <summary>
        /// Remove an item to ProjectTimeIntervalsWithRatio
        /// </summary>
        public void RemoveItemFromProjectTimeIntervalsWithRatio(TimeIntervalWithRatioViewModel item) {
            // The item is passed to Remove without a null check.
            _projectTimeIntervalsWithRatio.Remove(item);
        }
        #endregion ProjectTimeIntervalsWithRatio property

        #region validation

        /// <summary>
        /// Validate all properties
        /// </summary>
        protected override void Validate() {
            // Runs the validators from both partial declarations in a fixed order. Every setter
            // calls this method, so a change to one property records the error again for all
            // seven. Each validator shown records a null error, so this class rejects no value.
            ValidateFromDate();
            ValidateToDate();
            ValidateProjectUserTimeIntervalsWithRatio();
            ValidateProjectTimeIntervalsWithRatio();

            ValidateDefaultStartTimeOfDay();
            ValidateDefaultEndTimeOfDay();
            ValidateDefaultActivityCalculationMode();
        }

        /// <summary>
        /// Validate FromDate
        /// </summary>
        private void ValidateFromDate() {
            string error = null;
            // The error is always null, so FromDate is never flagged here.
            SetValidationError("FromDate", error);
        }

        /// <summary>
        /// Validate ToDate
        /// </summary>
        private void ValidateToDate() {
            string error = null;
            SetValidationError("ToDate", error);
        }
        #endregion validation


        #region children handling

        /// <summary>
        /// Retreive the children on a view model
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            // The result is the base class's children, then every user-level item, then every
            // project-level item, each in list order; an empty list adds nothing.
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_projectUserTimeIntervalsWithRatio.Cast<ViewModel>());
            result.AddRange(_projectTimeIntervalsWithRatio.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Add a child view model  
        /// </summary> 
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            // Routes a framework-supplied child by property name. The cast throws
            // InvalidCastException if the child's type does not match the named list, and names
            // not handled here go to the base implementation.
            if (propertyName == "ProjectUserTimeIntervalsWithRatio") {
                _projectUserTimeIntervalsWithRatio.Add((ProjectUserTimeIntervalsViewModel)childViewModel);
            }
            else if (propertyName == "ProjectTimeIntervalsWithRatio") {
                _projectTimeIntervalsWithRatio.Add((TimeIntervalWithRatioViewModel)childViewModel);
            }
            else {
                base.AddChild(childViewModel, propertyName);
            }
            // This runs after every branch, including the base one, so the child's parent is set
            // to this once the child is stored.
            childViewModel.SetParentViewModel(this);
        }
        #endregion children handling

        #region copy from/to viewdata

        /// <summary>
        /// Copy all properties from the viewdata
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            // A view data object of any other type makes this cast throw InvalidCastException.
            ActivityResourcesTimeIntervalsViewData castViewData = (ActivityResourcesTimeIntervalsViewData)viewData;

            // Values are assigned through the setters, so each one that differs from the current
            // value reruns Validate and raises PropertyChanged, while equal values raise nothing.
            FromDate = castViewData.FromDate;
            ToDate = castViewData.ToDate;

            DefaultStartTimeOfDay = castViewData.DefaultStartTimeOfDay;
            DefaultEndTimeOfDay = castViewData.DefaultEndTimeOfDay;
            DefaultActivityCalculationMode = castViewData.DefaultActivityCalculationMode;

            //Initialize children from viewdata. 

            _projectUserTimeIntervalsWithRatio.CopyFromViewDataCollection<ProjectUserTimeIntervalsViewData>(this, castViewData.ProjectUserTimeIntervalsWithRatio);
            // As on the line above, this loads the project-level list from the view data's
            // collection, passing this as the owner; both lists are loaded only after every scalar
            // property is set.
            _projectTimeIntervalsWithRatio.CopyFromViewDataCollection<TimeIntervalWithRatioViewData>(this, castViewData.ProjectTimeIntervalsWithRatio);

        }

        /// <summary>
        /// Copy all properties to the viewdata
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            // The same cast as in CopyFromViewData, with the same exception for a mismatched type.
            ActivityResourcesTimeIntervalsViewData castViewData = (ActivityResourcesTimeIntervalsViewData)viewData;

            castViewData.FromDate = FromDate;
            castViewData.ToDate = ToDate;

            castViewData.DefaultStartTimeOfDay = DefaultStartTimeOfDay;
            castViewData.DefaultEndTimeOfDay = DefaultEndTimeOfDay;
            castViewData.DefaultActivityCalculationMode = DefaultActivityCalculationMode;

            // The view data's lists are replaced with the collections that GetViewDataCollection
            // returns for the current children.
            castViewData.ProjectUserTimeIntervalsWithRatio = _projectUserTimeIntervalsWithRatio.GetViewDataCollection<ProjectUserTimeIntervalsViewData>();
            castViewData.ProjectTimeIntervalsWithRatio = _projectTimeIntervalsWithRatio.GetViewDataCollection<TimeIntervalWithRatioViewData>();
        }
        #endregion copy from/to viewdata

        #region change tracking
        /// <summary>
        /// Yields this view model's EntityId when it is set and an empty sequence when it is null.
        /// Because this is an iterator, EntityId is read when the sequence is enumerated, not when
        /// the method is called.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (this.EntityId != null) {
                yield return this.EntityId;
            }
        }

        #endregion change tracking
    }

    #region custom code

    /// <summary>
    /// ViewModel for ActivityResourcesTimeIntervalsViewData
    /// </summary>
    public partial class ActivityResourcesTimeIntervalsViewModel : ValidatingViewModel
    {

        #region DefaultStartTimeOfDay property

        /// <summary>
        /// Holds TimeSpan.Zero until it is set or loaded from view data.
        /// </summary>
        private TimeSpan _defaultStartTimeOfDay;

        /// <summary>
        /// Gets or sets the DefaultStartTimeOfDay
        /// </summary>
        public TimeSpan DefaultStartTimeOfDay
        {
            get
            {
                return _defaultStartTimeOfDay;
            }

            set
            {
                // An equal value is ignored; a change is stored, then Validate runs across every
                // property, then the notification fires.
                if (_defaultStartTimeOfDay != value)
                {
                    TimeSpan oldValue = _defaultStartTimeOfDay;
                    _defaultStartTimeOfDay = value;

                    Validate();
                    FirePropertyChanged("DefaultStartTimeOfDay");
                }
            }
        }
        #endregion DefaultStartTimeOfDay property

        #region DefaultEndTimeOfDay property

        private TimeSpan _defaultEndTimeOfDay;

        /// <summary>
        /// Gets or sets the DefaultEndTimeOfDay
        /// </summary>
        public TimeSpan DefaultEndTimeOfDay
        {
            get
            {
                return _defaultEndTimeOfDay;
            }

            set
            {
                // Same change rule as DefaultStartTimeOfDay. No check relates the end time to the
                // start time.
                if (_defaultEndTimeOfDay != value)
                {
                    TimeSpan oldValue = _defaultEndTimeOfDay;
                    _defaultEndTimeOfDay = value;

                    Validate();
                    FirePropertyChanged("DefaultEndTimeOfDay");
                }
            }
        }
        #endregion DefaultEndTimeOfDay property

        #region ActivityCalculationMode property

        /// <summary>
        /// Holds the enum's default value until it is set or loaded from view data.
        /// </summary>
        private ActivityCalculationMode _defaultActivityCalculationMode;

        /// <summary>
        /// Gets or sets the ActivityCalculationMode
        /// </summary>
        public ActivityCalculationMode DefaultActivityCalculationMode
        {
            get
            {
                return _defaultActivityCalculationMode;
            }

            set
            {
                // Enum values are compared directly; only a different member triggers validation
                // and notification.
                if (_defaultActivityCalculationMode != value)
                {
                    ActivityCalculationMode oldValue = _defaultActivityCalculationMode;
                    _defaultActivityCalculationMode = value;

                    Validate();
                    FirePropertyChanged("DefaultActivityCalculationMode");
                }
            }
        }
        #endregion ActivityCalculationMode property

        /// <summary>
        /// Validate DefaultStartTimeOfDay
        /// </summary>
        private void ValidateDefaultStartTimeOfDay()
        {
            string error = null;
            // Records a null error for every value, as do the other validators in this
            // declaration.
            SetValidationError("DefaultStartTimeOfDay", error);
        }

        /// <summary>
        /// Validate DefaultEndTimeOfDay
        /// </summary>
        private void ValidateDefaultEndTimeOfDay()
        {
            string error = null;
            SetValidationError("DefaultEndTimeOfDay", error);
        }

        /// <summary>
        /// Validate DefaultActivityCalculationMode
        /// </summary>
        private void ValidateDefaultActivityCalculationMode()
        {
            string error = null;
            SetValidationError("DefaultActivityCalculationMode", error);
        }

        #region ProjectUserTimeIntervalsWithRatio property

        /// <summary>
        /// Validate ProjectUserTimeIntervalsWithRatio
        /// </summary>
        private void ValidateProjectUserTimeIntervalsWithRatio()
        {
            string error = null;
            // The list is not inspected; a null error is recorded whatever it contains, including
            // when it is empty.
            SetValidationError("ProjectUserTimeIntervalsWithRatio", error);
        }
        #endregion ProjectUserTimeIntervalsWithRatio property

        #region ProjectTimeIntervalsWithRatio property

        /// <summary>
        /// Validate ProjectTimeIntervalsWithRatio
        /// </summary>
        private void ValidateProjectTimeIntervalsWithRatio()
        {
            string error = null;
            // Like the user-level list validator, this records a null error for any content.
            SetValidationError("ProjectTimeIntervalsWithRatio", error);
        }

        #endregion ProjectTimeIntervalsWithRatio property
    }
    #endregion custom code
}
