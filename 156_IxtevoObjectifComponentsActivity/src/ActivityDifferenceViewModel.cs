/*
 * Presents one row of a comparison tree built from two activity view models: a baseline and a
 * current one. The row also carries the difference data (kind, position, date difference kind,
 * names of differing properties) and a nested collection of child rows. CopyFromViewData fills the
 * scalars, resolves both activities through the view model factory, loads the children and then
 * hooks the activities' events. CopyToViewData writes the scalars back and sends each activity
 * only as an entity id reference. Most IActivityView members read through to the current activity,
 * falling back to defaults, or for name, stereotype and uuid to the baseline, while setters write
 * only to the current activity. Notifications from both activities and from the child collection
 * are raised again from this object, so bindings on the row follow changes underneath.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    /// <summary>
    /// Implements IActivityView so a difference row can stand where an activity row is expected;
    /// interface members delegate to CurrentActivity, to BaselineActivity or return fixed values,
    /// as noted on each member below.
    /// </summary>
    [ViewModel( typeof( ActivityDifferenceViewData ) )]
[ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic )]
    [IsRefreshContextData]
    public class ActivityDifferenceViewModel : ValidatingViewModel, IActivityView {
        #region Private Fields
        /// <summary>
        /// Owned, writable store of child rows; outside code sees it only through the read-only
        /// ChildActivityDifferences wrapper, and its CollectionChanged event is what feeds
        /// SubElementsCollectionChanged.
        /// </summary>
        private readonly ViewModelCollection<ActivityDifferenceViewModel> _childActivityDifferences = new ViewModelCollection<ActivityDifferenceViewModel>();
        private bool _isExpanded;
        private DifferenceKind _differenceKind;
        private long _position;
        private ActivityViewModel _baselineActivity;
        private ActivityViewModel _currentActivity;
        private DateDifferenceKind _dateDifferenceKind;
        /// <summary>
        /// Compared by reference in the setter, so assigning a new list with the same contents
        /// still counts as a change and triggers validation and notification.
        /// </summary>
        private List<String> _differentPropertyNames;
        /// <summary>
        /// Created on first read of SubElements and kept for the lifetime of the row; stays null
        /// until then.
        /// </summary>
        private ObservableCompositeList _subElements;
        #endregion
        #region Events
        /// <summary>
        /// Raised only by forwarding the matching event of the current or baseline activity, with
        /// this row as sender.
        /// </summary>
        public event EventHandler<EventArgs> InputControlCollectionChanged;
        /// <summary>
        /// Raised both when the child row collection changes and when either activity reports a
        /// sub-element change, always with this row as sender.
        /// </summary>
        public event EventHandler<EventArgs> SubElementsCollectionChanged;
        #endregion
        #region Constructor(s)
        /// <summary>
        /// The constructor wraps the child store, listens to this row's own change notifications
        /// and listens to changes of the child store; none of this needs the activities to be set
        /// yet.
        /// </summary>
        public ActivityDifferenceViewModel() : base() {
            ChildActivityDifferences = new ReadOnlyObservableCollection<ActivityDifferenceViewModel>( this._childActivityDifferences );
            // Reacts only to the notification for CurrentActivity, which its setter raises after
            // assigning; other property names return at once.
            PropertyChanged += ( sender, e) => {
                if( e.PropertyName != nameof( CurrentActivity ) )
                    return;
                // CustomColor and StereoTypeCustomColor are computed from CurrentActivity, so a
                // new current activity means both may have new values and bindings must re-read
                // them.
                FirePropertyChanged( nameof( CustomColor ) );
                FirePropertyChanged( nameof( StereoTypeCustomColor ) );

                // Removing before adding keeps exactly one subscription on an activity that is
                // assigned again, since removing a handler that is not attached does nothing.
                if( CurrentActivity != null ) {
                    CurrentActivity.PropertyChanged -= CurrentActivityPropertyChanged;
                    CurrentActivity.PropertyChanged += CurrentActivityPropertyChanged;
                }
            };
            // Every add or remove on the child store therefore reaches listeners of
            // SubElementsCollectionChanged.
            _childActivityDifferences.CollectionChanged += ChildActivityDifferencesCollectionChanged;
        }

        #endregion
        /// <summary>
        /// Passes the collection's own NotifyCollectionChangedEventArgs through, so listeners can
        /// inspect what changed although the event is typed with EventArgs.
        /// </summary>
        private void ChildActivityDifferencesCollectionChanged( object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e ) {
            if( SubElementsCollectionChanged != null ) {
                SubElementsCollectionChanged( this, e );
            }
        }
        #region Public Properties

        
        
        /// <summary>
        /// Unlike the other stored properties, the setter does not call Validate; it only stores
        /// the value and notifies when the value really changes.
        /// </summary>
        public bool IsExpanded {
            get { return _isExpanded; }
            set {
                if( _isExpanded != value ) {
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
            }
        }

        /// <summary>
        /// Attached to the current activity by the constructor's handler; it forwards only the two
        /// color notifications and ignores every other property name.
        /// </summary>
        private void CurrentActivityPropertyChanged( object sender, PropertyChangedEventArgs e ) {
            if( e.PropertyName != nameof( CustomColor )
                && e.PropertyName != nameof( StereoTypeCustomColor ) )
                return;
            // A sender that is not an ActivityViewModel is ignored instead of raising an exception
            // on the cast.
            var current = sender as ActivityViewModel;
            if( current == null )
                return;
            // An activity that has since been given another parent is no longer this row's current
            // activity; the handler detaches itself from it on its next color notification and
            // raises nothing.
            if( current.ParentViewModel != this ) {
                current.PropertyChanged -= CurrentActivityPropertyChanged;
                return;
            }
            // Raises both names, whichever of the two changed, since each is read through from the
            // current activity.
            FirePropertyChanged( nameof( CustomColor ) );
            FirePropertyChanged( nameof( StereoTypeCustomColor ) );
        }
        /// <summary>
        /// Like the other stored properties, the setter does nothing when the value is equal,
        /// otherwise stores it, runs Validate and only then raises the change notification.
        /// </summary>
        public DifferenceKind DifferenceKind {
            get { return _differenceKind; }
            set {
                if( _differenceKind != value ) {
					_differenceKind = value;
					Validate();
					FirePropertyChanged("DifferenceKind");
				}
            }
        }

        
        
        public long Position {
            get { return _position; }
            set {
                if( _position != value ) {
					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
            }
        }

        
        
        /// <summary>
        /// Assigning an activity makes this row its parent view model; assigning null just clears
        /// the field, and the old activity keeps whatever parent it had.
        /// </summary>
        public ActivityViewModel BaselineActivity {
            get { return _baselineActivity; }
            set {
                if( _baselineActivity != value ) {
					_baselineActivity = value;
                    // The parent link is what lets CurrentActivityPropertyChanged accept color
                    // notifications from an activity as coming from this row's current activity.
                    if( _baselineActivity!=null )
					    _baselineActivity.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("BaselineActivity");
				}
            }
        }

        
        /// <summary>
        /// Same pattern as BaselineActivity; in addition the notification raised here triggers the
        /// constructor's handler, which refreshes the color properties and attaches the color
        /// listener.
        /// </summary>
        public ActivityViewModel CurrentActivity {
            get { return _currentActivity; }
            set {
                if( _currentActivity != value ) {
					_currentActivity = value;
                    if( _currentActivity!=null )
					    _currentActivity.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("CurrentActivity");
				}
            }
        }

        /// <summary>
        /// String indexer for bindings that address columns by name; it reads only the current
        /// activity and returns null when the key is null or empty or when there is no current
        /// activity, even if a baseline exists. Assigned values are discarded by the empty setter.
        /// </summary>
        public Object this[ String index ] {
            get {
                if( string.IsNullOrEmpty( index ) || CurrentActivity == null )
                    return null;
                String indexName = index;
                // Replace removes every occurrence of the text, not just the leading one; for
                // example "CurrentActivity.[StartDate]" becomes "[StartDate]".
                if( indexName.StartsWith( "CurrentActivity." ) ) {
                    indexName = indexName.Replace( "CurrentActivity.", "" );
                }
                // Trim strips all leading and trailing brackets, so "[StartDate]" becomes
                // "StartDate" and the lookup below matches plain names.
                indexName = indexName.Trim( '[', ']' );
                // Additional values are checked first, so an entry keyed "Name" there hides the
                // built-in Name case below.
                if( CurrentActivity.AdditionalValues != null && CurrentActivity.AdditionalValues.ContainsKey( indexName ) ) {
                    return CurrentActivity.AdditionalValues[indexName];
                }
                // Each case returns the current activity's member of the same name; keys are
                // matched exactly and case-sensitively.
                switch( indexName ) {
                    case "Position":
                        return CurrentActivity.Position;
                    case "StartDate":
                        return CurrentActivity.StartDate;
                    case "EndDate":
                        return CurrentActivity.EndDate;
                    case "DurationUnit":
                        return CurrentActivity.DurationUnit;
                    case "DurationInTicks":
                        return CurrentActivity.DurationInTicks;
                    case "Restriction":
                        return CurrentActivity.Restriction;
                    case "WorkloadUnit":
                        return CurrentActivity.WorkloadUnit;
                    case "RestrictionDate":
                        return CurrentActivity.RestrictionDate;
                    case "WorkloadInResourceTicks":
                        return CurrentActivity.WorkloadInResourceTicks;
                    case "IsStarted":
                        return CurrentActivity.IsStarted;
                    case "IsFinished":
                       return CurrentActivity.IsFinished;
                    case "CalculationMode":
                       return CurrentActivity.CalculationMode;
                    case "Name":
                       return CurrentActivity.Name;
                    case "PercentageDone":
                       return CurrentActivity.PercentageDone;
                    // ReSharper disable once StringLiteralTypo
                    case "InternalPersonalPlannedCosts":
                        return CurrentActivity.InternalPersonalPlannedCosts;
                    case "StereoTypeName":
                       return CurrentActivity.StereoTypeName;
                    case "StereoTypeId":
                       return CurrentActivity.StereoTypeId;
                    case "StereoTypeHierarchy":
                       return CurrentActivity.StereoTypeHierarchy;
                    case "CurrentStateIcon":
                       return CurrentActivity.CurrentStateIcon;
                    case "CurrentStateName":
                       return CurrentActivity.CurrentStateName;
                    case "CurrentStateId":
                       return CurrentActivity.CurrentStateId;
                    case "AssignedResources":
                       return CurrentActivity.AssignedResources;
                    case "Uuid":
                        return CurrentActivity.Uuid;
                    case "RestrictionNotPossible":
                        return CurrentActivity.RestrictionNotPossible;
                    case "HasViolatedStart":
                        return CurrentActivity.HasViolatedStart;
                    case "HasViolatedEnd":
                        return CurrentActivity.HasViolatedEnd;
                    case "FixedPlannedWorkloadInTicks":
                       return CurrentActivity.FixedPlannedWorkloadInTicks;
                    case "SchedulingKind":
                        return CurrentActivity.SchedulingKind;
                    case "WorkloadFromRequirements":
                        return CurrentActivity.WorkloadFromRequirements;
                    case "CalculatedStartDate":
                        return CurrentActivity.CalculatedStartDate;
                    case "CalculatedEndDate":
                        return CurrentActivity.CalculatedEndDate;
                    case "Identifier":
                        return CurrentActivity.Identifier;
                    case "ActivityKind":
                        return CurrentActivity.ActivityKind;
                    case "IsProgramActivity":
                        return CurrentActivity.IsProgramActivity;
                    case "CustomColor":
                        return CurrentActivity.CustomColor;
                    case "ActivityCalculationKind":
                        return CurrentActivity.ActivityCalculationKind;
                    case "StereoTypeCustomColor":
                        return CurrentActivity.StereoTypeCustomColor;
                    case "IsCriticalPath":
                        return CurrentActivity.IsCriticalPath;
                    case "FreeBuffer":
                        return CurrentActivity.FreeBuffer;
                    case "TimeStamp":
                        return CurrentActivity.TimeStamp;
                    // ReSharper disable once StringLiteralTypo
                    case "InternalPersonalActualCosts":
                        return CurrentActivity.InternalPersonalActualCosts;
                    case "InternalPersonalPlannedCumulatedCosts":
                        return CurrentActivity.InternalPersonalPlannedCumulatedCosts;
                    case "ExternalPersonalPlannedCumulatedCosts":
                        return CurrentActivity.ExternalPersonalPlannedCumulatedCosts;
                    case "ExternalPersonalActualCosts":
                        return CurrentActivity.ExternalPersonalActualCosts;
                    // ReSharper disable once StringLiteralTypo
                    case "ExternalPersonalPlannedCosts":
                        return CurrentActivity.ExternalPersonalPlannedCosts;
                    case "AdditionalPlannedCosts":
                        return CurrentActivity.AdditionalPlannedCosts;
                    case "AdditionalPlannedCumulatedCosts":
                        return CurrentActivity.AdditionalPlannedCumulatedCosts;
                    case "AdditionalActualCosts":
                        return CurrentActivity.AdditionalActualCosts;
                    case "AdditionalActualCumulatedCosts":
                        return CurrentActivity.AdditionalActualCumulatedCosts;
                    case "InternalPersonalActualCumulatedCosts":
                        return CurrentActivity.InternalPersonalActualCumulatedCosts;
                    case "ExternalPersonalActualCumulatedCosts":
                        return CurrentActivity.ExternalPersonalActualCumulatedCosts;
                    case "CumulatedBudget":
                        return CurrentActivity.CumulatedBudget;
                    case "DistributedBudget":
                        return CurrentActivity.DistributedBudget;
                    case "FreeBudget":
                        return CurrentActivity.FreeBudget;
                    case "RemainingInternalPersonalPlannedCosts":
                        return CurrentActivity.RemainingInternalPersonalPlannedCosts;
                    case "RemainingExternalPersonalPlannedCosts":
                        return CurrentActivity.RemainingExternalPersonalPlannedCosts;
                    case "RemainingAdditionalPlannedCosts":
                        return CurrentActivity.RemainingAdditionalPlannedCosts;
                    case "RemainingInternalPersonalCosts":
                        return CurrentActivity.RemainingInternalPersonalCosts;
                    case "RemainingExternalPersonalCosts":
                        return CurrentActivity.RemainingExternalPersonalCosts;
                    case "RemainingAdditionalPlannedCumulatedCosts":
                        return CurrentActivity.RemainingAdditionalPlannedCumulatedCosts;
                    case "AdditionalPlannedRemainingCosts":
                        return CurrentActivity.AdditionalPlannedRemainingCosts;
                    case "TopMostCustomizedViewTypeUuid":
                        return CurrentActivity.TopMostCustomizedViewTypeUuid;
                    // Any key that is neither an additional value nor listed above yields null
                    // instead of an error.
                    default:
                        return null;
                }
            }
            // ReSharper disable once ValueParameterNotUsed
            set{}
        }
        #endregion

        #region Child Properties
        /// <summary>
        /// Read-only view over the private child store; the setter is private and assigned once in
        /// the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ActivityDifferenceViewModel> ChildActivityDifferences { get; private set; }

        // Methods for data binding on a list (Add/Remove)

        public ActivityDifferenceViewModel CreateItemInChildActivityDifferences( bool localInitialization ) {
            // Creates a child row, adds it to this row and returns it. With local initialization
            // the child is constructed here and initialized with this row's EntityId and this row
            // as parent; otherwise the view model service builds it with this row, 0 and null as
            // arguments.
            ActivityDifferenceViewModel childViewModel;
            if( localInitialization ) {
                childViewModel = new ActivityDifferenceViewModel();
                childViewModel.InitNew( EntityId, this );
            }
            else
                childViewModel = ViewModelService.InitViewModel<ActivityDifferenceViewModel>( this, 0, null );
            // Adding to the store raises CollectionChanged, so SubElementsCollectionChanged fires
            // before the child is returned.
            _childActivityDifferences.Add( this, childViewModel );
            return childViewModel;
        }

        /// <summary>
        /// Removal also goes through the store, so listeners of SubElementsCollectionChanged are
        /// told about it.
        /// </summary>
        public void RemoveItemFromChildActivityDifferences( ActivityDifferenceViewModel item ) {
            _childActivityDifferences.Remove( item );
        }

        #endregion

        /// <summary>
        /// Children are listed as the base children, then baseline, then current activity, then
        /// every child row in collection order.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            children.Add( _baselineActivity );
            children.Add( _currentActivity );
            children.AddRange( _childActivityDifferences );
            return children;
        }

        /// <summary>
        /// Assigns the backing fields directly, bypassing the property setters, so no Validate
        /// call, no change notification and no color listener hookup happen on this path.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName ) {
            if( propertyName == nameof( BaselineActivity ) )
                _baselineActivity = (ActivityViewModel)childViewModel;
            else if( propertyName == nameof( CurrentActivity ) )
                _currentActivity = (ActivityViewModel)childViewModel;
            else if( propertyName == nameof( ChildActivityDifferences ) )
                _childActivityDifferences.Add( (ActivityDifferenceViewModel)childViewModel );
            else
                base.AddChild( childViewModel, propertyName );
            // Runs for every branch, including the one handled by the base class, so each child
            // added here gets this row as parent.
            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Assumes the view data is an ActivityDifferenceViewData; any other type makes the cast
        /// throw. Scalars go through their setters, so each changed value validates and notifies.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            var castViewData = (ActivityDifferenceViewData)viewData;
            DifferenceKind = castViewData.DifferenceKind;
            Position = castViewData.Position;
            DateDifferenceKind = castViewData.DateDifferenceKind;
            DifferentPropertyNames = castViewData.DifferentPropertyNames;
            // A null reference in the view data clears the activity, and a present one is resolved
            // through the factory for this row; the setter then makes this row its parent.
            BaselineActivity = castViewData.BaselineActivity!=null ? ViewModelFactory.GetOrCreate<ActivityViewModel>( this, castViewData.BaselineActivity ) : null;
            CurrentActivity = castViewData.CurrentActivity!=null ? ViewModelFactory.GetOrCreate<ActivityViewModel>( this, castViewData.CurrentActivity ) : null;
			// Child rows are loaded after both activities are set, and the store raises its
			// collection events as it changes.
			_childActivityDifferences.CopyFromViewDataCollection(this, castViewData.ChildActivityDifferences);
            // Must come after the activities are assigned, because it subscribes to whatever
            // CurrentActivity and BaselineActivity hold at this point; an activity that is null
            // here gets no forwarding handlers.
            RegisterEventHandler();
        }

        /// <summary>
        /// Attaches the same three forwarding handlers to both activities, so changes on either one
        /// surface on this row.
        /// </summary>
        private void RegisterEventHandler() {
            if( CurrentActivity != null ) {
                CurrentActivity.PropertyChanged += OnActivityPropertyChanged;
                CurrentActivity.SubElementsCollectionChanged += OnActivitySubElementsCollectionChanged;
                CurrentActivity.InputControlCollectionChanged += OnActivityInputControlCollectionChanged;
            }
            if( BaselineActivity != null ) {
                BaselineActivity.PropertyChanged += OnActivityPropertyChanged;
                BaselineActivity.SubElementsCollectionChanged += OnActivitySubElementsCollectionChanged;
                BaselineActivity.InputControlCollectionChanged += OnActivityInputControlCollectionChanged;
            }
        }

        /// <summary>
        /// Forwards with this row as sender, so listeners never see the activity itself.
        /// </summary>
        private void OnActivityInputControlCollectionChanged( object sender, EventArgs e ) {
            if( InputControlCollectionChanged != null ) {
                InputControlCollectionChanged( this, e );
            }
        }

        /// <summary>
        /// Shares SubElementsCollectionChanged with the child store handler, so one listener
        /// receives both kinds of change.
        /// </summary>
        private void OnActivitySubElementsCollectionChanged( object sender, EventArgs e ) {
            if( SubElementsCollectionChanged != null ) {
                SubElementsCollectionChanged( this, e );
            }
        }

        /// <summary>
        /// Raises the same property name on this row for any property change of either activity; a
        /// baseline change to Name, for instance, makes bindings re-read Name here even though Name
        /// reads the current activity first.
        /// </summary>
        private void OnActivityPropertyChanged( object sender, PropertyChangedEventArgs e ) {
            FirePropertyChanged( e.PropertyName );
        }

        /// <summary>
        /// Observes only this row's own entity; the activities and child rows are not included.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            // When EntityId is null the sequence is empty.
            if( EntityId != null )
                yield return EntityId;
        }
        
        
		/// <summary>
		/// Same store, validate, notify sequence as the other stored properties, and only when the
		/// value differs.
		/// </summary>
		public DateDifferenceKind DateDifferenceKind {
            get { return _dateDifferenceKind; }
            set {
                if( _dateDifferenceKind != value ) {
					_dateDifferenceKind = value;
					Validate();
					FirePropertyChanged("DateDifferenceKind");
				}
            }
        }

        
        
		/// <summary>
		/// The list is stored as given, not copied, so changes made to it later by its owner are
		/// not seen by the setter.
		/// </summary>
		public List<String> DifferentPropertyNames {
            get { return _differentPropertyNames; }
            set {
                if( _differentPropertyNames != value ) {
					_differentPropertyNames = value;
					Validate();
					FirePropertyChanged("DifferentPropertyNames");
				}
            }
        }

        /// <summary>
        /// A row with no current activity is never editable; otherwise it follows the current
        /// activity.
        /// </summary>
        public bool IsEditable {
            get { return CurrentActivity != null && CurrentActivity.IsEditable; }
        }
        /// <summary>
        /// Runs one check per property; each check passes a null message under its property name,
        /// so after a call no shown check reports an error.
        /// </summary>
        protected override void Validate() {
            ValidateDifferenceKind();
            ValidatePosition();
            ValidateBaselineActivity();
            ValidateCurrentActivity();
            ValidateChildActivityDifferences();
            ValidateDateDifferenceKind();
            ValidateDifferentPropertyNames();
            ValidateIsExpanded();
            ValidateDurationUnit();
            ValidateWorkloadUnit();
            ValidateDurationInTicks();
            ValidateFixedPlannedWorkloadInTicks();
            ValidateWorkloadInResourceTicks();
            ValidatePercentageDone();
            ValidateName();
            ValidateStartDate();
            ValidateEndDate();
            ValidateRestrictionDate();
            ValidateSchedulingKind();
            ValidateCalculationMode();
            ValidateRestriction();
            ValidateCreateActivityViewModel();
        }
        /// <summary>
        /// Each of these checks builds no message and hands null to SetValidationError for its key.
        /// </summary>
        private void ValidateDifferenceKind(){
            String message = null;
            SetValidationError("DifferenceKind", message);
        }
        private void ValidatePosition(){
            String message = null;
            SetValidationError("Position", message);
        }
        private void ValidateBaselineActivity(){
            String message = null;
            SetValidationError("BaselineActivity", message);
        }
        private void ValidateCurrentActivity(){
            String message = null;
            SetValidationError("CurrentActivity", message);
        }
        private void ValidateDateDifferenceKind(){
            String message = null;
            SetValidationError("DateDifferenceKind", message);
        }
        private void ValidateDifferentPropertyNames(){
            String message = null;
            SetValidationError("DifferentPropertyNames", message);
        }
        /// <summary>
        /// Assumes an ActivityDifferenceViewData, like CopyFromViewData; the scalars are written
        /// exactly as held.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData ) {
             var castViewData = (ActivityDifferenceViewData)viewData;
             castViewData.DifferenceKind = DifferenceKind;
             castViewData.Position = Position;
             castViewData.DateDifferenceKind = DateDifferenceKind;
             castViewData.DifferentPropertyNames = DifferentPropertyNames;
             // These two full view data assignments are replaced below whenever the activity
             // exists, and stay null when it does not.
             castViewData.BaselineActivity = this.BaselineActivity?.GetViewData<ActivityViewData>();
             castViewData.CurrentActivity = this.CurrentActivity?.GetViewData<ActivityViewData>();
             // The written view data ends up holding for each activity only a new ActivityViewData
             // carrying its EntityId, so activity details are sent as a reference and not as
             // content.
             if( this.CurrentActivity != null ) {
	             castViewData.CurrentActivity = new ActivityViewData();
	             castViewData.CurrentActivity.EntityId = this.CurrentActivity.EntityId;
             }
             if( this.BaselineActivity != null ) {
	             castViewData.BaselineActivity = new ActivityViewData();
	             castViewData.BaselineActivity.EntityId = this.BaselineActivity.EntityId;
             }
        }
        private void ValidateChildActivityDifferences(){
            String message = null;
            SetValidationError("ChildActivityDifferences", message);
        }
        /// <summary>
        /// Both colors are null when there is no current activity; the baseline's colors are never
        /// used.
        /// </summary>
        public long? CustomColor { get{ return CurrentActivity?.CustomColor; } }
        public long? StereoTypeCustomColor { get{ return CurrentActivity?.StereoTypeCustomColor; } }

        /// <summary>
        /// Recomputed through the utility on every read rather than stored.
        /// </summary>
        public ViewModel GanttViewModel { get{ return ProjectPlanViewModelUtil.GetGanttViewModel( this ); } }
        private void ValidateIsExpanded(){
            String message = null;
            SetValidationError("IsExpanded", message);
        }
        /// <summary>
        /// Returns false regardless of the activities; the indexer key of the same name reads the
        /// current activity's value instead.
        /// </summary>
        public bool IsCriticalPath{
            get { return false; }
        }
        /// <summary>
        /// Null when there is no current activity.
        /// </summary>
        public GanttActivityLabelSettings GetActivityLabelSettings() { return CurrentActivity?.GetActivityLabelSettings(); }

        /// <summary>
        /// Lets code holding the IActivityView interface get at the underlying view model, which is
        /// this row itself.
        /// </summary>
        public ViewModel AsViewModel { get { return this; } }
        public EntityId CurrentStateId { get { return CurrentActivity?.CurrentStateId; } }
        public byte[] CurrentStateIcon { get { return CurrentActivity?.CurrentStateIcon; } }
        public string CurrentStateName { get { return CurrentActivity?.CurrentStateName; } }
        /// <summary>
        /// Getter returns the enum default with no current activity; the setter writes through to
        /// the current activity and is silently dropped when there is none.
        /// </summary>
        public TimeUnit DurationUnit {
            get { return ( CurrentActivity?.DurationUnit ) ?? default( TimeUnit ); }
            set
            {
                if( CurrentActivity != null )
                    CurrentActivity.DurationUnit = value;
            }
        }
        public WorkloadUnit WorkloadUnit {
            get { return ( CurrentActivity?.WorkloadUnit ) ?? default( WorkloadUnit ); }
            set
            {
                if( CurrentActivity != null )
                    CurrentActivity.WorkloadUnit = value;
            }
        }
        /// <summary>
        /// Zero when there is no current activity; assignments are lost in that case, as with the
        /// other write-through properties below.
        /// </summary>
        public long DurationInTicks {
            get { return ( CurrentActivity?.DurationInTicks ) ?? 0; }
            set
            {
                if( CurrentActivity != null )
                    CurrentActivity.DurationInTicks = value;
            }
        }
        public long FixedPlannedWorkloadInTicks {
            get { return ( CurrentActivity?.FixedPlannedWorkloadInTicks ) ?? 0; }
            set
            {
                if( CurrentActivity != null )
                    CurrentActivity.FixedPlannedWorkloadInTicks = value;
            }
        }
        /// <summary>
        /// Read-only; it has no setter, unlike the other workload values.
        /// </summary>
        public long WorkloadFromRequirements {
            get { return ( CurrentActivity?.WorkloadFromRequirements ) ?? 0; }
        }
        public long WorkloadInResourceTicks {
            get { return ( CurrentActivity?.WorkloadInResourceTicks ) ?? 0; }
            set {
                if( CurrentActivity != null )
                    CurrentActivity.WorkloadInResourceTicks = value;
            }
        }
        /// <summary>
        /// Every cost below reads the current activity and falls back to 0.0, so a row with only a
        /// baseline shows zero costs, not the baseline's figures.
        /// </summary>
        public double InternalPersonalPlannedCosts { get { return ( CurrentActivity?.InternalPersonalPlannedCosts ) ?? 0.0; } }
        public double InternalPersonalPlannedCumulatedCosts { get { return ( CurrentActivity?.InternalPersonalPlannedCumulatedCosts ) ?? 0.0; } }
        public double RemainingInternalPersonalPlannedCosts { get { return ( CurrentActivity?.RemainingInternalPersonalPlannedCosts ) ?? 0.0; } }
        public double InternalPersonalActualCosts { get { return ( CurrentActivity?.InternalPersonalActualCosts ) ?? 0.0; } }
        public double InternalPersonalActualCumulatedCosts { get { return ( CurrentActivity?.InternalPersonalActualCumulatedCosts ) ?? 0.0; } }
        public double RemainingInternalPersonalCosts { get { return ( CurrentActivity?.RemainingInternalPersonalCosts ) ?? 0.0; } }
        public double ExternalPersonalPlannedCosts { get { return ( CurrentActivity?.ExternalPersonalPlannedCosts ) ?? 0.0; } }
        public double ExternalPersonalPlannedCumulatedCosts { get { return ( CurrentActivity?.ExternalPersonalPlannedCumulatedCosts ) ?? 0.0; } }
        public double RemainingExternalPersonalPlannedCosts { get { return ( CurrentActivity?.RemainingExternalPersonalPlannedCosts ) ?? 0.0; } }
        public double ExternalPersonalActualCosts { get { return ( CurrentActivity?.ExternalPersonalActualCosts ) ?? 0.0; } }
        public double ExternalPersonalActualCumulatedCosts { get { return ( CurrentActivity?.ExternalPersonalActualCumulatedCosts ) ?? 0.0; } }
        public double RemainingExternalPersonalCosts { get { return ( CurrentActivity?.RemainingExternalPersonalCosts ) ?? 0.0; } }
        public double AdditionalPlannedCosts { get { return ( CurrentActivity?.AdditionalPlannedCosts ) ?? 0.0; } }
        public double AdditionalPlannedCumulatedCosts { get { return ( CurrentActivity?.AdditionalPlannedCumulatedCosts ) ?? 0.0; } }
        public double AdditionalActualCosts { get { return ( CurrentActivity?.AdditionalActualCosts ) ?? 0.0; } }
        public double AdditionalActualCumulatedCosts { get { return ( CurrentActivity?.AdditionalActualCumulatedCosts ) ?? 0.0; } }
        public double RemainingAdditionalPlannedCosts { get { return ( CurrentActivity?.RemainingAdditionalPlannedCosts ) ?? 0.0; } }

        /// <summary>
        /// Budget and buffer values follow the same rule: current activity or zero.
        /// </summary>
        public double CumulatedBudget { get { return ( CurrentActivity?.CumulatedBudget ) ?? 0.0; } }
        public double DistributedBudget { get { return ( CurrentActivity?.DistributedBudget ) ?? 0.0; } }
        public double FreeBudget { get { return ( CurrentActivity?.FreeBudget ) ?? 0.0; } }
        public long FreeBuffer { get { return ( CurrentActivity?.FreeBuffer ) ?? 0; } }
        /// <summary>
        /// Write-through like DurationInTicks; reads 0 and drops writes when there is no current
        /// activity.
        /// </summary>
        public long PercentageDone {
            get { return ( CurrentActivity?.PercentageDone ) ?? 0;}
            set {
                if( CurrentActivity != null )
                    CurrentActivity.PercentageDone = value;
            }
        }
        /// <summary>
        /// Reads the current activity's name, or the baseline's when there is no current activity,
        /// or null when neither exists; writes go only to the current activity.
        /// </summary>
        public string Name {
            get {
                return ( CurrentActivity != null ) ? CurrentActivity.Name : BaselineActivity?.Name;
            }
             set{
                if( CurrentActivity != null )
                    CurrentActivity.Name = value;
             }
        }
        /// <summary>
        /// Same fallback order as Name: current activity, then baseline, then null.
        /// </summary>
        public string StereoTypeName {
            get {
                return ( CurrentActivity != null ) ? CurrentActivity.StereoTypeName : BaselineActivity?.StereoTypeName;
            }
        }
        public string StereoTypeHierarchy {
            get {
                return ( CurrentActivity != null ) ? CurrentActivity.StereoTypeHierarchy : BaselineActivity?.StereoTypeHierarchy;
            }
        }
        /// <summary>
        /// Null without a current activity; the baseline date is exposed separately as
        /// BaselineStartDate.
        /// </summary>
        public DateTime? StartDate {
            get {
                return ( CurrentActivity != null ) ? CurrentActivity.StartDate : null;
            }
            set {
                // A null value is ignored, so the date cannot be cleared through this property;
                // only a concrete date is written.
                if( CurrentActivity != null && value.HasValue )
                    CurrentActivity.StartDate = value.Value;
            }
        }
        public DateTime? EndDate {
            get {
                return ( CurrentActivity != null ) ? CurrentActivity.EndDate : null;
            }
             set {
                if( CurrentActivity != null && value.HasValue )
                    CurrentActivity.EndDate = value.Value;
             }
        }
        /// <summary>
        /// Baseline dates stay separate from StartDate and EndDate so both schedules can be shown
        /// side by side; each is null when no baseline exists.
        /// </summary>
        public DateTime? BaselineStartDate {
            get {
                return ( BaselineActivity != null ) ? BaselineActivity.StartDate : null;
            }
        }
        public DateTime? BaselineEndDate {
            get {
                return ( BaselineActivity != null ) ? BaselineActivity.EndDate : null;
            }
        }
        /// <summary>
        /// Falls back to default(DateTime), that is DateTime.MinValue, when there is no current
        /// activity.
        /// </summary>
        public DateTime CalculatedStartDate {
            get {
                return CurrentActivity?.CalculatedStartDate ?? default(DateTime);
            }
        }
        public DateTime CalculatedEndDate {
            get {
                return CurrentActivity?.CalculatedEndDate ?? default(DateTime);
            }
        }
        /// <summary>
        /// Unlike StartDate, a null value here is passed through and clears the restriction date on
        /// the current activity.
        /// </summary>
        public DateTime? RestrictionDate {
            get {
                return CurrentActivity?.RestrictionDate;
            }
            set {
                if( CurrentActivity != null )
                    CurrentActivity.RestrictionDate = value;
            }
        }
        /// <summary>
        /// These flags are false when there is no current activity; the baseline is not consulted.
        /// </summary>
        public bool IsStarted { get { return CurrentActivity != null && CurrentActivity.IsStarted; } }
        public bool IsFinished { get { return CurrentActivity != null && CurrentActivity.IsFinished; } }
        public bool IsProgramActivity{ get { return CurrentActivity != null && CurrentActivity.IsProgramActivity; } }

        /// <summary>
        /// With both activities present the row is a milestone only if both are; for example a
        /// current milestone whose baseline is not gives false. With one side missing the other
        /// decides, and with none the result is false.
        /// </summary>
        public bool IsMilestone {
            get {
                if( CurrentActivity != null && BaselineActivity != null )
                    return CurrentActivity.IsMilestone && BaselineActivity.IsMilestone;
                if( CurrentActivity != null )
                    return CurrentActivity.IsMilestone;
                return BaselineActivity != null && BaselineActivity.IsMilestone;
            }
        }
        public bool IsDurationVisible { get { return CurrentActivity != null && CurrentActivity.IsDurationVisible; } }
        public bool RestrictionNotPossible { get { return CurrentActivity != null && CurrentActivity.RestrictionNotPossible; } }
        public bool HasViolatedStart { get { return CurrentActivity != null && CurrentActivity.HasViolatedStart; } }
        public bool HasViolatedEnd { get { return CurrentActivity != null && CurrentActivity.HasViolatedEnd; } }
        /// <summary>
        /// Uses the current activity's uuid, else the baseline's, else Guid.Empty; the ?? applies
        /// only to the baseline branch.
        /// </summary>
        public Guid Uuid {
            get {
                return ( CurrentActivity != null )? CurrentActivity.Uuid : BaselineActivity?.Uuid ?? default(Guid);
            }
        }
        /// <summary>
        /// The child rows themselves serve as the children of this activity view.
        /// </summary>
        public IEnumerable<IActivityView> ChildActivities {
            get {
                return ChildActivityDifferences;
            }
        }

        /// <summary>
        /// The composite list is built once around the child row collection, so later child
        /// additions and removals appear in it without rebuilding.
        /// </summary>
        public ObservableCompositeList SubElements {
            get {
                if( _subElements != null )
                    return _subElements;
                _subElements = new ObservableCompositeList();
                _subElements.AddList( this.ChildActivityDifferences );
                return _subElements;
            }
        }
        /// <summary>
        /// Both control flow lists come from the current activity only and are empty sequences,
        /// never null, when it is missing.
        /// </summary>
        public IEnumerable<PredecessorViewModel> InputControlFlows {
            get {
                return CurrentActivity?.InputControlFlows ?? System.Linq.Enumerable.Empty<PredecessorViewModel>();
            }
        }
        public IEnumerable<SuccessorViewModel> OutputControlFlows {
            get {
                return CurrentActivity?.OutputControlFlows ?? System.Linq.Enumerable.Empty<SuccessorViewModel>();
            }
        }
        /// <summary>
        /// Write-through like the other enum properties: default when no current activity, writes
        /// dropped then.
        /// </summary>
        public ActivitySchedulingKind SchedulingKind {
            get { return ( CurrentActivity?.SchedulingKind ) ?? default( ActivitySchedulingKind ); }
            set {
                if( CurrentActivity != null )
                    CurrentActivity.SchedulingKind = value;
            }
        }
        public ActivityCalculationMode CalculationMode {
            get { return ( CurrentActivity?.CalculationMode ) ?? default( ActivityCalculationMode ); }
            set {
                if( CurrentActivity != null )
                    CurrentActivity.CalculationMode = value;
            }
        }
        public ActivityRestrictionKind Restriction {
            get { return ( CurrentActivity?.Restriction ) ?? default( ActivityRestrictionKind ); }
            set {
                if( CurrentActivity != null )
                    CurrentActivity.Restriction = value;
            }
        }
        /// <summary>
        /// All label values below read the current activity and are null without one.
        /// </summary>
        public Object FixedSummaryTaskLeftLabel { get { return CurrentActivity?.FixedSummaryTaskLeftLabel; } }
        public Object FixedSummaryTaskCenterLabel { get { return CurrentActivity?.FixedSummaryTaskCenterLabel; } }
        public Object FixedSummaryTaskRightLabel { get { return CurrentActivity?.FixedSummaryTaskRightLabel; } }
        public Object SummaryTaskLeftLabel { get { return CurrentActivity?.SummaryTaskLeftLabel; } }
        public Object SummaryTaskCenterLabel { get { return CurrentActivity?.SummaryTaskCenterLabel; } }
        public Object SummaryTaskRightLabel { get { return CurrentActivity?.SummaryTaskRightLabel; } }
        public Object FixedTaskLeftLabel { get { return CurrentActivity?.FixedTaskLeftLabel; } }
        public Object FixedTaskCenterLabel { get { return CurrentActivity?.FixedTaskCenterLabel; } }
        public Object FixedTaskRightLabel { get { return CurrentActivity?.FixedTaskRightLabel; } }
        public Object StandardTaskLeftLabel { get { return CurrentActivity?.StandardTaskLeftLabel; } }
        public Object StandardTaskCenterLabel { get { return CurrentActivity?.StandardTaskCenterLabel; } }
        public Object StandardTaskRightLabel { get { return CurrentActivity?.StandardTaskRightLabel; } }
        public Object ReferencedTaskLeftLabel { get { return CurrentActivity?.ReferencedTaskLeftLabel; } }
        public Object ReferencedTaskCenterLabel { get { return CurrentActivity?.ReferencedTaskCenterLabel; } }
        public Object ReferencedTaskRightLabel { get { return CurrentActivity?.ReferencedTaskRightLabel; } }
        public Object MilestoneTaskLeftLabel { get { return CurrentActivity?.MilestoneTaskLeftLabel; } }
        public Object MilestoneTaskRightLabel { get { return CurrentActivity?.MilestoneTaskRightLabel; } }
        public Object ReferencedMilestoneTaskLeftLabel { get { return CurrentActivity?.ReferencedMilestoneTaskLeftLabel; } }
        public Object ReferencedMilestoneTaskRightLabel { get { return CurrentActivity?.ReferencedMilestoneTaskRightLabel; } }
        public bool IsCalculatedDurationOutOfBounds { get { return CurrentActivity != null && CurrentActivity.IsCalculatedDurationOutOfBounds; } }
        /// <summary>
        /// Null when the Gantt view model is not an IProjectPlanView.
        /// </summary>
        public IProjectPlanView ProjectPlanView { get { return GanttViewModel as IProjectPlanView; } }
        /// <summary>
        /// Difference rows never offer inline activity creation; both flags are constant false.
        /// </summary>
        public bool HasInlineCreateActivityRow { get { return false; } }
        public bool CanHaveInlineActivityButton { get { return false; } }
        /// <summary>
        /// Same null-message check pattern as the earlier validators, one per pass-through
        /// property.
        /// </summary>
        private void ValidateDurationUnit(){
            String message = null;
            SetValidationError("DurationUnit", message);
        }
        private void ValidateWorkloadUnit(){
            String message = null;
            SetValidationError("WorkloadUnit", message);
        }
        private void ValidateDurationInTicks(){
            String message = null;
            SetValidationError("DurationInTicks", message);
        }
        private void ValidateFixedPlannedWorkloadInTicks(){
            String message = null;
            SetValidationError("FixedPlannedWorkloadInTicks", message);
        }
        private void ValidateWorkloadInResourceTicks(){
            String message = null;
            SetValidationError("WorkloadInResourceTicks", message);
        }
        private void ValidatePercentageDone(){
            String message = null;
            SetValidationError("PercentageDone", message);
        }
        private void ValidateName(){
            String message = null;
            SetValidationError("Name", message);
        }
        private void ValidateStartDate(){
            String message = null;
            SetValidationError("StartDate", message);
        }
        private void ValidateEndDate(){
            String message = null;
            SetValidationError("EndDate", message);
        }
        private void ValidateRestrictionDate(){
            String message = null;
            SetValidationError("RestrictionDate", message);
        }
        private void ValidateSchedulingKind(){
            String message = null;
            SetValidationError("SchedulingKind", message);
        }
        private void ValidateCalculationMode(){
            String message = null;
            SetValidationError("CalculationMode", message);
        }
        private void ValidateRestriction(){
            String message = null;
            SetValidationError("Restriction", message);
        }
        /// <summary>
        /// Stereotype changes are never offered on a difference row.
        /// </summary>
        public bool CanChangeStereoType { get { return false; } }
        // ReSharper disable once ValueParameterNotUsed
        public CreateActivityViewModel CreateActivityViewModel { get { return null; } set { } }
        /// <summary>
        /// Keeps the validation key for CreateActivityViewModel in step with the other keys; that
        /// property always reads null and ignores assignments.
        /// </summary>
        private void ValidateCreateActivityViewModel(){
            String message = null;
            SetValidationError("CreateActivityViewModel", message);
        }
        /// <summary>
        /// Explicit implementations hand the base view model members to IActivityView callers
        /// unchanged.
        /// </summary>
        ViewModel IActivityView.ParentViewModel => ParentViewModel;

        EntityId IActivityView.EntityId => EntityId;

        ViewModelState IActivityView.ViewModelState => ViewModelState;

        long IActivityView.InstanceId => InstanceId;

        bool IActivityView.HasLazyLoadedChildren => HasLazyLoadedChildren;

        bool IActivityView.AreLazyChildrenLoaded => AreLazyChildrenLoaded;
    }
}
