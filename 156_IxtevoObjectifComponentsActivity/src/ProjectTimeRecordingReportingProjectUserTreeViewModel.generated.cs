/*
 * A row view model for one project user in a time-recording report tree, holding scalar fields and
 * several child collections of time rows. CopyFromViewData loads everything from a view data
 * object through the property setters, then rebuilds a dictionary of per-interval working-time
 * rows keyed by an interval key built with German culture. GetScaledValue reads figures through
 * that dictionary. Most setters validate and raise a change for their own name and for "Item[]",
 * so indexer bindings refresh too. Refresh requests are passed up to the parent row, and commands
 * are withheld while a refresh runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

/*----------------------------------------------------------------------------
Beschreibung:   Basisklasse des 
                ProjectTimeRecordingReportingProjectUserTreeViewModel für die PROJEKTZEITERFASSUNGSAUSWERTUNG

Trigger:        CreateAndAssignViewModel *Copy*
------------------------------------------------------------------------------*/

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Row view model bound to ProjectTimeRecordingReportingProjectUserTreeViewData. The attributes
    /// register the view data type and the command kinds the row supports. IRowViewModel is served
    /// by the string indexer and by the AdditionalValues and child-row members below.
    /// </summary>
    [ViewModel( typeof( ProjectTimeRecordingReportingProjectUserTreeViewData ) )]
      [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.GenericDynamic |
        SupportedExtendedViewModelCommandKind.Extended |
        SupportedExtendedViewModelCommandKind.Generic |
        SupportedExtendedViewModelCommandKind.Dynamic )]
    public class ProjectTimeRecordingReportingProjectUserTreeViewModel : ValidatingViewModel, IRowViewModel
    {

        /// <summary>
        /// Returns true unconditionally. What the base class does with the flag is decided in
        /// ValidatingViewModel; this row itself asks its parent for refreshes in
        /// GetRefreshQueryRequest.
        /// </summary>
        public override
        bool IsAutoRefreshDisabled
        {
            get { return true; }
        }

        /// <summary>
        /// Exposes the live dictionary rather than a copy. It is rebuilt only at the end of
        /// CopyFromViewData, so rows added or removed later through
        /// CreateItemInWorkingTimePerInterval or RemoveItemFromWorkingTimePerInterval do not appear
        /// in it until the next load.
        /// </summary>
        public Dictionary<string, WorkingTimePerIntervalViewModel> WorkingTimePerIntervalDictionary => _workingTimePerIntervalDictionary;

        #region EntityId-Eigenschaft StereoTypeId

        private EntityId _stereoTypeId;

        /// <summary>
        /// The setter always stores the value and runs Validate. It raises "StereoTypeId" only when
        /// the id differs from the old one ignoring version, so a value that differs only in
        /// version is stored silently, and null to null raises nothing. "Item[]" is raised on every
        /// set, even with an identical id.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                if (( oldValue == null && _stereoTypeId != null ) ||
                    ( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ))
                {
                    FirePropertyChanged( "StereoTypeId" );
                }

                FirePropertyChanged( "Item[]" );
            }
        }

        #endregion

        #region Name-Eigenschaft Name

        private string _name;

        /// <summary>
        /// String equality guards the whole setter, so assigning an equal name neither validates
        /// nor notifies. Unlike the EntityId setters, "Item[]" is raised only on a real change.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    String oldValue = _name;
                    _name = value;
                    Validate();

                    FirePropertyChanged( "Name" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region EntityId-Eigenschaft DatabaseUserId

        private EntityId _databaseUserId;

        /// <summary>
        /// Same change rule as StereoTypeId: the value is always stored and validated,
        /// "DatabaseUserId" fires only on a version-insensitive change, and "Item[]" fires on every
        /// set.
        /// </summary>
        public EntityId DatabaseUserId
        {
            get { return _databaseUserId; }
            set
            {
                EntityId oldValue = _databaseUserId;
                _databaseUserId = value;
                Validate();

                if (( oldValue == null && _databaseUserId != null ) ||
                    ( oldValue != null && !oldValue.EqualsIgnoreVersion( _databaseUserId ) ))
                {
                    FirePropertyChanged( "DatabaseUserId" );
                }

                FirePropertyChanged( "Item[]" );
            }
        }

        #endregion

        #region Text-Eigenschaft StereoTypeHierarchy

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Follows the same pattern as Name: a plain string comparison, then Validate, then both
        /// notifications.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (value != _stereoTypeHierarchy)
                {
                    String oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();

                    FirePropertyChanged( "StereoTypeHierarchy" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Decimal-Eigenschaft ActualWorkingTime

        private Double _actualWorkingTime;

        /// <summary>
        /// The Double comparison skips equal values. Because NaN never equals itself, assigning NaN
        /// again still counts as a change and raises both notifications each time.
        /// </summary>
        public Double ActualWorkingTime
        {
            get { return _actualWorkingTime; }
            set
            {
                if (value != _actualWorkingTime)
                {
                    Double oldValue = _actualWorkingTime;
                    _actualWorkingTime = value;
                    Validate();

                    FirePropertyChanged( "ActualWorkingTime" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Decimal-Eigenschaft PlannedWorkingTime

        private Double _plannedWorkingTime;

        /// <summary>
        /// Same guarded pattern as ActualWorkingTime. The value is read through the indexer under
        /// the key "PlannedWorkingTime".
        /// </summary>
        public Double PlannedWorkingTime
        {
            get { return _plannedWorkingTime; }
            set
            {
                if (value != _plannedWorkingTime)
                {
                    Double oldValue = _plannedWorkingTime;
                    _plannedWorkingTime = value;
                    Validate();

                    FirePropertyChanged( "PlannedWorkingTime" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Decimal-Eigenschaft WorkingTimeDifference

        private Double _workingTimeDifference;

        /// <summary>
        /// Same guarded pattern as ActualWorkingTime. The setter stores the value as given and does
        /// not derive it from the actual and planned times.
        /// </summary>
        public Double WorkingTimeDifference
        {
            get { return _workingTimeDifference; }
            set
            {
                if (value != _workingTimeDifference)
                {
                    Double oldValue = _workingTimeDifference;
                    _workingTimeDifference = value;
                    Validate();

                    FirePropertyChanged( "WorkingTimeDifference" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        /// <summary>
        /// Backing list for the read-only WorkingTimePerInterval view created in the constructor.
        /// It is also the source the interval dictionary is built from.
        /// </summary>
        private readonly ViewModelCollection<WorkingTimePerIntervalViewModel> _workingTimePerInterval =
            new ViewModelCollection<WorkingTimePerIntervalViewModel>();

        /// <summary>
        /// Maps an interval key from TimeRecordingReportingViewModelService.CreateIntervalKeys to
        /// its WorkingTimePerIntervalViewModel. It is cleared and refilled in CopyFromViewData.
        /// </summary>
        private Dictionary<string, WorkingTimePerIntervalViewModel> _workingTimePerIntervalDictionary =
            new Dictionary<string, WorkingTimePerIntervalViewModel>();

        /// <summary>
        /// Untyped child rows. They are listed by GetChildren and GetTreeGridChildRows but left out
        /// of SubElements.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        #region Sub-Element-Collections

        /// <summary>
        /// Activity-resource children. They are passed to ObserveChildren in the constructor but
        /// are not part of SubElements or GetTreeGridChildRows.
        /// </summary>
        private readonly ViewModelCollection<ProjectTimeRecordingReportingActivityResourceTreeViewModel> _activityResources =
            new ViewModelCollection<ProjectTimeRecordingReportingActivityResourceTreeViewModel>();

        private readonly ViewModelCollection<ProjectTimeRecordingReportingActivityTreeViewModel> _activities =
            new ViewModelCollection<ProjectTimeRecordingReportingActivityTreeViewModel>();

        private readonly ViewModelCollection<ProjectTimeRecordingReportingCostCenterTreeViewModel> _costCenters =
            new ViewModelCollection<ProjectTimeRecordingReportingCostCenterTreeViewModel>();


        #endregion

        #region ObservableCompositeList-Eigenschaft SubElements (für WPF-Databinding)

        /// <summary>
        /// Builds the binding list from activities first, then cost centers, and that order is the
        /// order a bound control shows them in. The composite is built over the readonly collection
        /// instances, so it stays valid while their contents change.
        /// </summary>
        private void InitSubElements()
        {
            ObservableCompositeList subElements = new ObservableCompositeList();

            subElements.AddList( _activities );
            subElements.AddList( _costCenters );

            _subElements = subElements;
        }

        private ObservableCompositeList _subElements;

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        #endregion

        #region Laden der Child-ViewModels bzw. Verarbeitungen nach dem Laden

        /// <summary>
        /// Each read-only wrapper is a view over its private collection, so items added through
        /// AddChild or the CreateItemIn methods show up through the public properties.
        /// InitSubElements must run here, because SubElements is null until it does.
        /// </summary>
        public ProjectTimeRecordingReportingProjectUserTreeViewModel() // Konstruktor
        {
            this.WorkingTimePerInterval =
                new ReadOnlyObservableCollection<WorkingTimePerIntervalViewModel>( _workingTimePerInterval );
            this.ActivityResources =
                new ReadOnlyObservableCollection<ProjectTimeRecordingReportingActivityResourceTreeViewModel>( _activityResources );
            this.Activities =
                new ReadOnlyObservableCollection<ProjectTimeRecordingReportingActivityTreeViewModel>( _activities );
            this.CostCenters =
                new ReadOnlyObservableCollection<ProjectTimeRecordingReportingCostCenterTreeViewModel>( _costCenters );


            InitSubElements();

            ObserveChildren( _activityResources );
        }

        /// <summary>
        /// Setters call this after storing a value. It runs one check per property and child
        /// collection. Each check shown passes a null message to SetValidationError, which reports
        /// no error for that key.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeId();
            ValidateName();
            ValidateDatabaseUserId();
            ValidateStereoTypeHierarchy();
            ValidateActualWorkingTime();
            ValidatePlannedWorkingTime();
            ValidateWorkingTimeDifference();
            ValidateWorkingTimePerInterval();
            ValidateAdditionalValues();
            ValidateIsExpanded();
            ValidateActivityResources();
            ValidateIsDisabled();
            ValidateIsActive();
            ValidateUserIsDisabled();
            ValidateDatabaseUserIsDisabled();
            ValidateUserId();
            ValidateActivities();
            ValidateCostCenters();
        }

        /// <summary>
        /// Reports no error for StereoTypeId. The methods for Name, DatabaseUserId and
        /// StereoTypeHierarchy below follow the same shape for their own keys.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string msg = null;
            SetValidationError( "StereoTypeId", msg );
        }

        private void ValidateName()
        {
            string msg = null;
            SetValidationError( "Name", msg );
        }

        private void ValidateDatabaseUserId()
        {
            string msg = null;
            SetValidationError( "DatabaseUserId", msg );
        }

        private void ValidateStereoTypeHierarchy()
        {
            string msg = null;
            SetValidationError( "StereoTypeHierarchy", msg );
        }

        /// <summary>
        /// Looks up the per-interval row by intervalKey and asks it for the value named by
        /// attributeKey. A blank or whitespace key on either side returns 0, and so does an
        /// interval key missing from the dictionary. For example, an interval whose row was dropped
        /// as a duplicate or never loaded yields 0. The intervalKey must be built the same way as
        /// in CopyFromViewData to match.
        /// </summary>
        public double GetScaledValue( string attributeKey, string intervalKey )
        {
            if (string.IsNullOrWhiteSpace( attributeKey ) ||
                string.IsNullOrWhiteSpace( intervalKey ))
            {
                return 0;
            }

            if (_workingTimePerIntervalDictionary.TryGetValue( intervalKey, out var item ))
            {
                return item.GetWorkingTimeValue( attributeKey );
            }

            return 0;
        }

        /// <summary>
        /// Reports no error for ActualWorkingTime. The checks for the planned time, the difference,
        /// the child collections and AdditionalValues that follow have the same shape.
        /// </summary>
        private void ValidateActualWorkingTime()
        {
            string msg = null;
            SetValidationError( "ActualWorkingTime", msg );
        }

        private void ValidatePlannedWorkingTime()
        {
            string msg = null;
            SetValidationError( "PlannedWorkingTime", msg );
        }

        private void ValidateWorkingTimeDifference()
        {
            string msg = null;
            SetValidationError( "WorkingTimeDifference", msg );
        }

        private void ValidateActivityResources()
        {
            string msg = null;
            SetValidationError( "ActivityResources", msg );
        }

        private void ValidateWorkingTimePerInterval()
        {
            string msg = null;
            SetValidationError( "WorkingTimePerInterval", msg );
        }

        private void ValidateAdditionalValues()
        {
            string msg = null;
            SetValidationError( "AdditionalValues", msg );
        }

        /// <summary>
        /// Extends the base list with the children in this order: interval rows, activity
        /// resources, activities, cost centers, then additional rows. The order is the order
        /// callers of GetChildren see them in.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();

            list.AddRange( _workingTimePerInterval );
            list.AddRange( _activityResources );
            list.AddRange( _activities );
            list.AddRange( _costCenters );
            list.AddRange( _additionalChildRows );

            return list;
        }

        /// <summary>
        /// Routes a child into the collection named by propertyName. A child of the wrong type for
        /// that name makes the cast throw InvalidCastException before anything is added. Names not
        /// listed here go to the base class.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if (( propertyName == "WorkingTimePerInterval" ))
            {
                _workingTimePerInterval.Add( ( WorkingTimePerIntervalViewModel ) childViewModel );
            }
            else if (( propertyName == "ActivityResources" ))
            {
                _activityResources.Add( ( ProjectTimeRecordingReportingActivityResourceTreeViewModel ) childViewModel );
            }
            else if (( propertyName == "Activities" ))
            {
                _activities.Add( ( ProjectTimeRecordingReportingActivityTreeViewModel ) childViewModel );
            }
            else if (( propertyName == "CostCenters" ))
            {
                _costCenters.Add( ( ProjectTimeRecordingReportingCostCenterTreeViewModel ) childViewModel );
            }
            else if (( propertyName == "AdditionalChildRows" ))
            {
                _additionalChildRows.Add( childViewModel );
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }

            // Runs on every path, the base one included, so each added child knows this row as its
            // parent.
            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Assigns the scalars through their setters, so each one validates and notifies. It then
        /// merges the five child collections, sets AdditionalValues and rebuilds the interval
        /// dictionary. The dictionary step must come after the WorkingTimePerInterval merge,
        /// because it reads the freshly loaded rows. The cast throws if viewData is of another
        /// type.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            ProjectTimeRecordingReportingProjectUserTreeViewData data = ( ProjectTimeRecordingReportingProjectUserTreeViewData ) viewData;

            this.StereoTypeId = data.StereoTypeId;
            this.Name = data.Name;
            this.DatabaseUserId = data.DatabaseUserId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
            this.ActualWorkingTime = data.ActualWorkingTime;
            this.PlannedWorkingTime = data.PlannedWorkingTime;
            this.WorkingTimeDifference = data.WorkingTimeDifference;
            // IsDisabled and IsActive have internal setters. This load is where the class itself
            // assigns them, and the string indexer cannot set them.
            this.IsDisabled = data.IsDisabled;
            this.IsActive = data.IsActive;
            this.UserIsDisabled = data.UserIsDisabled;
            this.DatabaseUserIsDisabled = data.DatabaseUserIsDisabled;
            this.UserId = data.UserId;

            _workingTimePerInterval.CopyFromViewDataCollection<WorkingTimePerIntervalViewData>( this, data.WorkingTimePerInterval );
            _activityResources.CopyFromViewDataCollection<ProjectTimeRecordingReportingActivityResourceTreeViewData>( this, data.ActivityResources );
            _activities.CopyFromViewDataCollection<ProjectTimeRecordingReportingActivityTreeViewData>( this, data.Activities );
            _costCenters.CopyFromViewDataCollection<ProjectTimeRecordingReportingCostCenterTreeViewData>( this, data.CostCenters );
            _additionalChildRows.CopyFromViewDataCollection<ViewData>( this, data.AdditionalChildRows );

            this.AdditionalValues = data.AdditionalValues;

            // The keys use a fixed German culture, so any caller building an intervalKey for
            // GetScaledValue must use CreateIntervalKeys with the same culture to get a match.
            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo( "de-DE" );
            // Clearing first ensures intervals from a previous load do not linger alongside the
            // new ones.
            _workingTimePerIntervalDictionary.Clear();

            foreach (WorkingTimePerIntervalViewModel workingTime in this.WorkingTimePerInterval)
            {
                var key = TimeRecordingReportingViewModelService.CreateIntervalKeys( workingTime.IntervalStartDate,
                    workingTime.TimeScaleUnit,
                    culture );

                // When two rows give the same key, for example two rows with equal start date and
                // time scale unit, the first one kept wins and the later one cannot be reached
                // through the dictionary.
                if (!_workingTimePerIntervalDictionary.ContainsKey( key ))
                {
                    _workingTimePerIntervalDictionary.Add( key, workingTime );
                }
            }

            // This is raised once per load after the rebuild, even when the contents are
            // unchanged, because the dictionary instance stays the same.
            this.FirePropertyChanged( nameof( WorkingTimePerIntervalDictionary ) );
        }

        /// <summary>
        /// Writes the row back into its view data. ActualWorkingTime, PlannedWorkingTime,
        /// WorkingTimeDifference and AdditionalChildRows are not written here, so the target keeps
        /// whatever values it already had for them. The collections are converted through
        /// GetViewDataCollection.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
        {
            ProjectTimeRecordingReportingProjectUserTreeViewData data = ( ProjectTimeRecordingReportingProjectUserTreeViewData ) viewData;

            data.StereoTypeId = this.StereoTypeId;
            data.Name = this.Name;
            data.DatabaseUserId = this.DatabaseUserId;
            data.UserIsDisabled = this.UserIsDisabled;
            data.DatabaseUserIsDisabled = this.DatabaseUserIsDisabled;
            data.UserId = this.UserId;

            data.WorkingTimePerInterval = _workingTimePerInterval.GetViewDataCollection<WorkingTimePerIntervalViewData>();
            data.ActivityResources = _activityResources.GetViewDataCollection<ProjectTimeRecordingReportingActivityResourceTreeViewData>();
            data.Activities = _activities.GetViewDataCollection<ProjectTimeRecordingReportingActivityTreeViewData>();
            data.CostCenters = _costCenters.GetViewDataCollection<ProjectTimeRecordingReportingCostCenterTreeViewData>();

            data.AdditionalValues = this.AdditionalValues;
            data.StereoTypeHierarchy = this.StereoTypeHierarchy;
            data.IsDisabled = this.IsDisabled;
            data.IsActive = this.IsActive;
        }

        #endregion

        #region Eigenschaft ActivityResources

        /// <summary>
        /// A read-only view over _activityResources, set once in the constructor. Callers add and
        /// remove items through CreateItemInActivityResources and RemoveItemFromActivityResources.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectTimeRecordingReportingActivityResourceTreeViewModel> ActivityResources
        { get; private set; }

        /// <summary>
        /// Überschriebene Methode, die die zu überwachenden Entity-IDs liefert.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this row's own EntityId, then StereoTypeId, DatabaseUserId and UserId, in
            // that order and skipping nulls. Changes to any of these entities are what this row
            // observes.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }

            if (this.DatabaseUserId != null)
            {
                yield return this.DatabaseUserId;
            }

            if (this.UserId != null)
            {
                yield return this.UserId;
            }
        }

        #endregion

        /// <summary>
        /// With localInitialization the child is created here and initialized with this row's
        /// EntityId and this row as parent. Otherwise ViewModelService initializes it. In both
        /// cases it is added through the overload that takes this row.
        /// </summary>
        public ProjectTimeRecordingReportingActivityResourceTreeViewModel CreateItemInActivityResources( bool localInitialization )
        {
            ProjectTimeRecordingReportingActivityResourceTreeViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ProjectTimeRecordingReportingActivityResourceTreeViewModel();
                viewModel.InitNew( this.EntityId, this );
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectTimeRecordingReportingActivityResourceTreeViewModel>( this );
            }

            _activityResources.Add( this, viewModel );

            return viewModel;
        }

        #region WTDB-Eigenschaft IsExpanded

        /// <summary>
        /// A plain auto-property. Setting it raises no change notification and runs no validation,
        /// and it is neither copied from nor written to the view data.
        /// </summary>
        public bool IsExpanded { get; set; }

        private void ValidateIsExpanded()
        {
            string msg = null;
            SetValidationError( "IsExpanded", msg );
        }

        #endregion

        #region Bool-Eigenschaft IsDisabled

        private bool _isDisabled;

        /// <summary>
        /// The setter has no Validate call. Only code in the same assembly can set it, here through
        /// CopyFromViewData. Setting this key through the indexer lands in AdditionalValues
        /// instead, and the getter then returns that stored entry ahead of this property.
        /// </summary>
        public bool IsDisabled
        {
            get { return _isDisabled; }
            internal set
            {
                if (value != _isDisabled)
                {
                    this._isDisabled = value;

                    FirePropertyChanged( "IsDisabled" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Bool-Eigenschaft IsActive

        private bool _isActive;

        /// <summary>
        /// Behaves like IsDisabled: an internal setter, no validation, and not settable through the
        /// indexer.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            internal set
            {
                if (value != _isActive)
                {
                    this._isActive = value;

                    FirePropertyChanged( "IsActive" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        private void ValidateIsDisabled()
        {
            string msg = null;
            SetValidationError( "IsDisabled", msg );
        }

        private void ValidateIsActive()
        {
            string msg = null;
            SetValidationError( "IsActive", msg );
        }

        #region Bool-Eigenschaft UserIsDisabled

        private bool _userIsDisabled;

        /// <summary>
        /// Validates and notifies only on a real change. It is also settable through the indexer
        /// with a boxed bool; a null value there throws when it is unboxed.
        /// </summary>
        public bool UserIsDisabled
        {
            get { return _userIsDisabled; }
            set
            {
                if (value != _userIsDisabled)
                {
                    bool oldValue = _userIsDisabled;
                    _userIsDisabled = value;
                    Validate();

                    FirePropertyChanged( "UserIsDisabled" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region Bool-Eigenschaft DatabaseUserIsDisabled

        private bool _databaseUserIsDisabled;

        /// <summary>
        /// Same pattern as UserIsDisabled, copied both ways with the view data.
        /// </summary>
        public bool DatabaseUserIsDisabled
        {
            get { return _databaseUserIsDisabled; }
            set
            {
                if (value != _databaseUserIsDisabled)
                {
                    bool oldValue = _databaseUserIsDisabled;
                    _databaseUserIsDisabled = value;
                    Validate();

                    FirePropertyChanged( "DatabaseUserIsDisabled" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }

        #endregion

        #region EntityId-Eigenschaft UserId

        private EntityId _userId;

        /// <summary>
        /// Same change rule as the other EntityId setters: always stored and validated, "UserId"
        /// raised only on a version-insensitive change, and "Item[]" raised on every set.
        /// </summary>
        public EntityId UserId
        {
            get { return _userId; }
            set
            {
                EntityId oldValue = _userId;
                _userId = value;
                Validate();

                if (( oldValue == null && _userId != null ) ||
                    ( oldValue != null && !oldValue.EqualsIgnoreVersion( _userId ) ))
                {
                    FirePropertyChanged( "UserId" );
                }

                FirePropertyChanged( "Item[]" );
            }
        }

        #endregion

        private void ValidateUserIsDisabled()
        {
            string msg = null;
            SetValidationError( "UserIsDisabled", msg );
        }

        private void ValidateDatabaseUserIsDisabled()
        {
            string msg = null;
            SetValidationError( "DatabaseUserIsDisabled", msg );
        }

        private void ValidateUserId()
        {
            string msg = null;
            SetValidationError( "UserId", msg );
        }

        /// <summary>
        /// Removes the item from the backing list, which the public read-only view reflects. The
        /// result of Remove is ignored, so an item that is not present is silently skipped.
        /// </summary>
        public void RemoveItemFromActivityResources( ProjectTimeRecordingReportingActivityResourceTreeViewModel item )
        {
            _activityResources.Remove( item );
        }

        #region Eigenschaft Activities

        public ReadOnlyObservableCollection<ProjectTimeRecordingReportingActivityTreeViewModel> Activities
        { get; private set; }

        #endregion

        #region Eigenschaft CostCenters

        public ReadOnlyObservableCollection<ProjectTimeRecordingReportingCostCenterTreeViewModel> CostCenters
        { get; private set; }

        #endregion

        /// <summary>
        /// Same creation pattern as CreateItemInActivityResources. A new activity also appears in
        /// SubElements, because the composite wraps _activities.
        /// </summary>
        public ProjectTimeRecordingReportingActivityTreeViewModel CreateItemInActivities( bool localInitialization )
        {
            ProjectTimeRecordingReportingActivityTreeViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ProjectTimeRecordingReportingActivityTreeViewModel();
                viewModel.InitNew( this.EntityId, this );
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectTimeRecordingReportingActivityTreeViewModel>( this );
            }

            _activities.Add( this, viewModel );

            return viewModel;
        }

        /// <summary>
        /// Removing from _activities also drops the item from SubElements and from later
        /// GetTreeGridChildRows results.
        /// </summary>
        public void RemoveItemFromActivities( ProjectTimeRecordingReportingActivityTreeViewModel item )
        {
            _activities.Remove( item );
        }

        private void ValidateActivities()
        {
            string msg = null;
            SetValidationError( "Activities", msg );
        }

        /// <summary>
        /// Same creation pattern. The child also appears in SubElements, after all activities.
        /// </summary>
        public ProjectTimeRecordingReportingCostCenterTreeViewModel CreateItemInCostCenters( bool localInitialization )
        {
            ProjectTimeRecordingReportingCostCenterTreeViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ProjectTimeRecordingReportingCostCenterTreeViewModel();
                viewModel.InitNew( this.EntityId, this );
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectTimeRecordingReportingCostCenterTreeViewModel>( this );
            }

            _costCenters.Add( this, viewModel );

            return viewModel;
        }

        public void RemoveItemFromCostCenters( ProjectTimeRecordingReportingCostCenterTreeViewModel item )
        {
            _costCenters.Remove( item );
        }

        private void ValidateCostCenters()
        {
            string msg = null;
            SetValidationError( "CostCenters", msg );
        }

        #region WorkingTimePerInterval

        public ReadOnlyObservableCollection<WorkingTimePerIntervalViewModel> WorkingTimePerInterval
        {get;private set;
}

        /// <summary>
        /// Adds the new interval row to the collection only. It becomes reachable through
        /// WorkingTimePerIntervalDictionary and GetScaledValue only after the next
        /// CopyFromViewData.
        /// </summary>
        public WorkingTimePerIntervalViewModel CreateItemInWorkingTimePerInterval( bool localInitialization )
        {
            WorkingTimePerIntervalViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new WorkingTimePerIntervalViewModel();
                viewModel.InitNew( this.EntityId, this );
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<WorkingTimePerIntervalViewModel>( this );
            }

            _workingTimePerInterval.Add( this, viewModel );

            return viewModel;
        }

        /// <summary>
        /// The dictionary is not touched here, so a removed row stays reachable through
        /// GetScaledValue until the next load.
        /// </summary>
        public void RemoveItemFromWorkingTimePerInterval( WorkingTimePerIntervalViewModel item )
        {
            _workingTimePerInterval.Remove( item );
        }

        #endregion

        #region Eigenschaft AdditionalValues

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Compares by reference, so storing the same dictionary instance again raises nothing even
        /// if its contents changed. It is set only in CopyFromViewData, which stores the dictionary
        /// it receives from the view data.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get { return _additionalValues; }
            private set
            {
                if (! ReferenceEquals( _additionalValues, value )) // kann bei Dictionaries so gehandhabt werden
                {
                    Dictionary<string, object> oldValue = _additionalValues;
                    _additionalValues = value;
                    Validate();

                    FirePropertyChanged( "AdditionalValues" );
                    FirePropertyChanged( "Item[]" );
                }
            }
        }


        #endregion

        #region Indexer Eigenschaft

        /// <summary>
        /// The getter checks AdditionalValues first, so an entry there hides the named property of
        /// the same key. For example, a stored "Name" entry is returned instead of Name. Keys that
        /// match nothing return null, and doubles and bools come back boxed.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (( _additionalValues != null ) && ( _additionalValues.ContainsKey( index ) ))
                {
                    return _additionalValues[index];
                }

                if (( index == "StereoTypeId" ))
                {
                    EntityId value = StereoTypeId;
                    return value;
                }
                else if (( index == "Name" ))
                {
                    string value = Name;
                    return value;
                }
                else if (( index == "DatabaseUserId" ))
                {
                    EntityId value = DatabaseUserId;
                    return value;
                }
                else if (( index == "StereoTypeHierarchy" ))
                {
                    string value = StereoTypeHierarchy;
                    return value;
                }
                else if (( index == "ActualWorkingTime" ))
                {
                    Double value = ActualWorkingTime;
                    return value;
                }
                else if (( index == "PlannedWorkingTime" ))
                {
                    Double value = PlannedWorkingTime;
                    return value;
                }
                else if (( index == "WorkingTimeDifference" ))
                {
                    Double value = WorkingTimeDifference;
                    return value;
                }
                else if (( index == "IsDisabled" ))
                {
                    bool value = IsDisabled;
                    return value;
                }
                else if (( index == "IsActive" ))
                {
                    bool value = IsActive;
                    return value;
                }
                else if (( index == "UserIsDisabled" ))
                {
                    bool value = UserIsDisabled;
                    return value;
                }
                else if (( index == "DatabaseUserIsDisabled" ))
                {
                    bool value = DatabaseUserIsDisabled;
                    return value;
                }
                else if (( index == "UserId" ))
                {
                    EntityId value = UserId;
                    return value;
                }

                return null;
            }
            // Named keys cast value to the property type, so a wrong type throws
            // InvalidCastException and null for a Double or bool key throws on unboxing. All other
            // keys, IsDisabled and IsActive included, are written into _additionalValues, which
            // throws NullReferenceException while that dictionary is null.
            set
            {
                if (( index == "StereoTypeId" ))
                {
                    StereoTypeId = ( EntityId ) value;
                }
                else if (( index == "Name" ))
                {
                    Name = ( string ) value;
                }
                else if (( index == "DatabaseUserId" ))
                {
                    DatabaseUserId = ( EntityId ) value;
                }
                else if (( index == "StereoTypeHierarchy" ))
                {
                    StereoTypeHierarchy = ( string ) value;
                }
                else if (( index == "ActualWorkingTime" ))
                {
                    ActualWorkingTime = ( Double ) value;
                }
                else if (( index == "PlannedWorkingTime" ))
                {
                    PlannedWorkingTime = ( Double ) value;
                }
                else if (( index == "WorkingTimeDifference" ))
                {
                    WorkingTimeDifference = ( Double ) value;
                }
                else if (( index == "UserIsDisabled" ))
                {
                    UserIsDisabled = ( bool ) value;
                }
                else if (( index == "DatabaseUserIsDisabled" ))
                {
                    DatabaseUserIsDisabled = ( bool ) value;
                }
                else if (( index == "UserId" ))
                {
                    UserId = ( EntityId ) value;
                }
                else
                {
                    _additionalValues[index] = value;

                    FirePropertyChanged( "Item[]" ); // Annahme: childViewModel.SetParentViewModel(this) wird verwendet!
                }
            }
        }

        #endregion

        #region Eigenschaft AdditionalChildRows

        /// <summary>
        /// Each read creates a new wrapper over the same list, so two reads return different
        /// objects that show the same items.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get { return new ReadOnlyObservableCollection<ViewModel>( _additionalChildRows ); }
        }

        #endregion

        /// <summary>
        /// Builds a new list on each call with activities, then cost centers, then additional rows.
        /// Interval rows and activity resources are left out, unlike GetChildren.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> list = new List<ViewModel>();

            list.AddRange( _activities.Cast<ViewModel>() );
            list.AddRange( _costCenters.Cast<ViewModel>() );
            list.AddRange( _additionalChildRows.Cast<ViewModel>() );

            return list;
        }
        /// <summary>
        /// While this row or the top-most view model is refreshing, a new empty dictionary is
        /// returned, so no command is offered during a reload.
        /// </summary>
        public override Dictionary<string, IViewModelCommand> Commands
        {
            get
            {
                if ( IsRefreshing || TopMostViewModel.IsRefreshing )
                {
                    return new Dictionary<string, IViewModelCommand>();
                }
				
                return base.Commands;
            }
        }
		
        /// <summary>
        /// Same refresh guard as Commands, returning an empty sequence instead of the base generic
        /// commands.
        /// </summary>
        public override IEnumerable<IViewModelCommand> GenericCommands
        {
            get
            {
                if ( IsRefreshing || TopMostViewModel.IsRefreshing )
                {
                    return Enumerable.Empty< IViewModelCommand >();                    
                }
				
                return base.GenericCommands;
            }
        }
        /// <summary>
        /// Yields DatabaseUserId as the only context id, even when it is null, unlike
        /// GetObservedEntityIds, which skips nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return DatabaseUserId;
            yield break;
        }
        /// <summary>
        /// Any row with a parent hands the request unchanged to that parent, so the query and the
        /// view model to refresh are chosen higher up the tree. Only a row without a parent uses
        /// the base implementation.
        /// </summary>
        public override Boolean GetRefreshQueryRequest( Int32 depth, Boolean refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed )
        {
            if ( ParentViewModel != null )
            {
                return ParentViewModel.GetRefreshQueryRequest( depth, refreshLoadedCompleteSubTree, out queryRequest, out viewModelToBeRefreshed );
            }
			
            return base.GetRefreshQueryRequest( depth, refreshLoadedCompleteSubTree, out queryRequest, out viewModelToBeRefreshed );
        }
    }

}
