/*
 * View models for an activity-model component, each mirroring a view data type named in its
 * ViewModel attribute: two history dialogs that hold lists of entry view models, a diagram history
 * entry that wraps one element history view model, and simple diagram elements (control and object
 * links, flow-final and final nodes). Every class casts the incoming ViewData in CopyFromViewData
 * to its own data type and copies the fields through property setters that raise change
 * notifications. The dialogs and the diagram entry report their child view models through
 * GetChildren and attach children in AddChild, which also sets the child's parent.
 * GetObservedEntityIds yields the entity ids each model depends on: its own EntityId when set,
 * plus StereoTypeId on the link and node models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels {
    //
    // View Model
    //
    [ViewModel(typeof(ModelActivityHistoryDialogData))]
    public class ModelActivityHistoryDialogModel : ViewModel {
        /// <summary>
        /// Raises a change notification on every assignment, even when the value is the same. Name
        /// and IsRevisionCommandWorking notify only on a change. Nothing in this class reads or
        /// writes it, so bound views or outside callers drive it.
        /// </summary>
        public bool OperationSucceeded {
            get { return _operationSucceeded; }
            set {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }
        private bool _operationSucceeded = false;

        /// <summary>
        /// Same pattern as OperationSucceeded: the setter always notifies and nothing in this class
        /// sets it. The two flags are independent, and no code here keeps them mutually exclusive.
        /// </summary>
        public bool OperationFailed {
            get { return _operationFailed; }
            set {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }
        private bool _operationFailed = false;

        /// <summary>
        /// Starts as null, and every assignment notifies, including assigning null again.
        /// </summary>
        public string OperationStatus {
            get { return _operationStatus; }
            set {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }
        private string _operationStatus = null;

        /// <summary>
        /// Captures the old value before overwriting it, so the event fires only on a real
        /// transition. For example, setting true twice in a row raises one notification and setting
        /// false then raises a second.
        /// </summary>
        public bool IsRevisionCommandWorking {
            get { return _isRevisionCommandWorking; }
            set {
                bool oldValue = _isRevisionCommandWorking;
                _isRevisionCommandWorking = value;
                if( oldValue != value ) {
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }
        private bool _isRevisionCommandWorking = false;

        /// <summary>
        /// Backing store for HistoryEntries. It changes only through CreateItemInHistoryEntries,
        /// RemoveItemFromHistoryEntries, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ModelActivityHistoryEntryModel> _historyEntries = new ViewModelCollection<ModelActivityHistoryEntryModel>();

        public ModelActivityHistoryDialogModel() {
            // The read-only wrapper shares the backing collection, so views bound to
            // HistoryEntries see every add and remove made through the private field but cannot
            // modify it. The constructor builds it once, so it is available before
            // CopyFromViewData runs.
            this.HistoryEntries = new ReadOnlyObservableCollection<ModelActivityHistoryEntryModel>( this._historyEntries );
        }

        /// <summary>
        /// Only CopyFromViewData and other code in this assembly can set it. String inequality
        /// compares contents, so assigning an equal string raises no notification.
        /// </summary>
        public String Name {
            get { return this._name; }
            internal set {
                if( this._name != value ) {
                    this._name = value;
                    this.FirePropertyChanged( "Name" );
                }
            }
        }
        private String _name;

        public ReadOnlyObservableCollection<ModelActivityHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// Builds a new entry, appends it to the history list and returns it. When
        /// localInitialization is true, the entry is created directly and initialised with this
        /// dialog's EntityId and the dialog as context. Otherwise ViewModelService creates it with
        /// this dialog as the argument. Both paths end in the same Add call.
        /// </summary>
        public ModelActivityHistoryEntryModel CreateItemInHistoryEntries( Boolean localInitialization ) {
            ModelActivityHistoryEntryModel item;
            if( localInitialization ) {
                item = new ModelActivityHistoryEntryModel();
                // The entry gets the dialog's own EntityId, so it starts tied to the same entity
                // the dialog observes.
                item.InitNew( EntityId, this );
            }
            else {
                item = ViewModelService.InitViewModel<ModelActivityHistoryEntryModel>( this );
            }

            // This overload of Add receives the dialog as well as the item. AddChild instead calls
            // the single-argument overload and then sets the parent itself.
            this._historyEntries.Add( this, item );
            return item;
        }

        /// <summary>
        /// Removes the given entry from the backing collection. The entry's parent is not reset
        /// here.
        /// </summary>
        public void RemoveItemFromHistoryEntries( ModelActivityHistoryEntryModel item ) {
            this._historyEntries.Remove( item );
        }

        /// <summary>
        /// Starts from the base class list and appends every history entry in collection order, so
        /// code walking the tree sees the entries after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> result = base.GetChildren();
            result.AddRange( this._historyEntries.Cast<ViewModel>() );
            return result;
        }

        /// <summary>
        /// Routes an incoming child by property name. "HistoryEntries" goes into the entry list;
        /// any other name goes to the base class. A child sent under "HistoryEntries" must be a
        /// ModelActivityHistoryEntryModel, or the cast throws.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName ) {
            if( propertyName == "HistoryEntries" ) {
                this._historyEntries.Add( (ModelActivityHistoryEntryModel)childViewModel );
            }
            else {
                base.AddChild( childViewModel, propertyName );
            }

            // Runs after either branch, so every child added this way gets this dialog as its
            // parent, including those the base class stored.
            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Expects a ModelActivityHistoryDialogData; the direct cast throws on any other type. Name
        /// is copied first, then the entry list is rebuilt or updated from the data's collection.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ModelActivityHistoryDialogData modelActivityHistoryDialogData = (ModelActivityHistoryDialogData)viewData;

            this.Name = modelActivityHistoryDialogData.Name;

            // The dialog is passed as owner, so entries produced from the data are attached to it
            // in the same way as through CreateItemInHistoryEntries.
            this._historyEntries.CopyFromViewDataCollection( this, modelActivityHistoryDialogData.HistoryEntries );
        }

        /// <summary>
        /// Yields at most one id, the dialog's own EntityId. When it is null, the sequence is
        /// empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
        }
    }

    [ViewModel( typeof( ModelActivityDiagramHistoryEntryData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic )]
    public class ModelActivityDiagramHistoryEntryModel : ViewModel {
        /// <summary>
        /// Only CopyFromViewData assigns through this setter; AddChild writes the field directly.
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView {
            get { return this._elementHistoryEntryView; }
            private set {
                // Compares by reference, so assigning the same instance again does nothing and
                // raises no event. A different instance with equal content still counts as a
                // change.
                if( !ReferenceEquals( this._elementHistoryEntryView, value ) ) {
                    this._elementHistoryEntryView = value;
                    if (this._elementHistoryEntryView != null) {
                        // A null value is stored without a parent call. A non-null one is parented
                        // to this entry before listeners are notified, so a handler reading the
                        // property finds it attached.
                        this._elementHistoryEntryView.SetParentViewModel(this);
                    }
                
                    this.FirePropertyChanged( "ElementHistoryEntryView" );
                }
            }
        }
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        /// <summary>
        /// Appends the single nested view model to the base children as it is stored in the field.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> result = base.GetChildren();
            result.Add( this._elementHistoryEntryView );
            return result;
        }

        protected override void AddChild( ViewModel childViewModel, string propertyName ) {
            if( propertyName == "ElementHistoryEntryView" ) {
                this._elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
            else {
                base.AddChild( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Expects a ModelActivityDiagramHistoryEntryData; the direct cast throws on any other
        /// type.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ModelActivityDiagramHistoryEntryData modelActivityDiagramHistoryEntryData = (ModelActivityDiagramHistoryEntryData)viewData;

            // When the data carries an element history entry, ViewModelFactory.GetOrCreate
            // supplies its view model with this entry as the first argument. When it carries none,
            // the property is set to null, which clears any earlier view model and notifies if one
            // was set.
            this.ElementHistoryEntryView = modelActivityDiagramHistoryEntryData.ElementHistoryEntryView != null
                                                 ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>( this, modelActivityDiagramHistoryEntryData.ElementHistoryEntryView ) : null;
        }

        /// <summary>
        /// Yields only this entry's own EntityId. The nested element view model is not observed
        /// through this method.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
        }
    }

    [ViewModel( typeof( ModelActivityDiagramHistoryDialogData ) )]
    public class ModelActivityDiagramHistoryDialogModel : ViewModel {
        /// <summary>
        /// Always notifies, even for an unchanged value, as in ModelActivityHistoryDialogModel.
        /// </summary>
        public bool OperationSucceeded {
            get { return _operationSucceeded; }
            set {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }
        private bool _operationSucceeded = false;

        public bool OperationFailed {
            get { return _operationFailed; }
            set {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }
        private bool _operationFailed = false;

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }
        private string _operationStatus = null;

        /// <summary>
        /// Notifies only on a real change: setting false when it is already false raises nothing.
        /// </summary>
        public bool IsRevisionCommandWorking {
            get { return _isRevisionCommandWorking; }
            set {
                bool oldValue = _isRevisionCommandWorking;
                _isRevisionCommandWorking = value;
                if( oldValue != value ) {
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }
        private bool _isRevisionCommandWorking = false;

        /// <summary>
        /// Backing store exposed read-only through HistoryEntries. It holds diagram history
        /// entries.
        /// </summary>
        private readonly ViewModelCollection<ModelActivityDiagramHistoryEntryModel> _historyEntries = new ViewModelCollection<ModelActivityDiagramHistoryEntryModel>();

        public ModelActivityDiagramHistoryDialogModel() {
            // Wraps the private collection once, so bindings on HistoryEntries follow every later
            // change to it.
            this.HistoryEntries = new ReadOnlyObservableCollection<ModelActivityDiagramHistoryEntryModel>( this._historyEntries );
        }

        public String Name {
            get { return this._name; }
            internal set {
                if( this._name != value ) {
                    this._name = value;
                    this.FirePropertyChanged( "Name" );
                }
            }
        }
        private String _name;

        public ReadOnlyObservableCollection<ModelActivityDiagramHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// Same two creation paths as in ModelActivityHistoryDialogModel. The local path passes
        /// this dialog's EntityId to InitNew, the other path asks ViewModelService. Either way the
        /// item is appended with this dialog as owner and returned.
        /// </summary>
        public ModelActivityDiagramHistoryEntryModel CreateItemInHistoryEntries( Boolean localInitialization ) {
            ModelActivityDiagramHistoryEntryModel item;
            if( localInitialization ) {
                item = new ModelActivityDiagramHistoryEntryModel();
                item.InitNew( EntityId, this );
            }
            else {
                item = ViewModelService.InitViewModel<ModelActivityDiagramHistoryEntryModel>( this );
            }

            this._historyEntries.Add( this, item );
            return item;
        }

        public void RemoveItemFromHistoryEntries( ModelActivityDiagramHistoryEntryModel item ) {
            this._historyEntries.Remove( item );
        }

        /// <summary>
        /// A plain auto-property with no change notification. CopyFromViewData, GetChildren and
        /// AddChild in this class do not touch it, so it holds whatever a caller last assigned.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }

        /// <summary>
        /// Lists the base children followed by all diagram history entries. LastOpenedDiagram is
        /// not included.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> result = base.GetChildren();
            result.AddRange( this._historyEntries.Cast<ViewModel>() );
            return result;
        }

        /// <summary>
        /// A child under "HistoryEntries" must be a ModelActivityDiagramHistoryEntryModel, or the
        /// cast throws. Every child, whichever branch stored it, is then parented to this dialog.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName ) {
            if( propertyName == "HistoryEntries" ) {
                this._historyEntries.Add( (ModelActivityDiagramHistoryEntryModel)childViewModel );
            }
            else {
                base.AddChild( childViewModel, propertyName );
            }

            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Expects a ModelActivityDiagramHistoryDialogData; the direct cast throws on any other
        /// type. It copies Name, then syncs the entry collection from the data with this dialog as
        /// owner.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ModelActivityDiagramHistoryDialogData modelActivityDiagramHistoryDialogData = (ModelActivityDiagramHistoryDialogData)viewData;

            this.Name = modelActivityDiagramHistoryDialogData.Name;

            this._historyEntries.CopyFromViewDataCollection( this, modelActivityDiagramHistoryDialogData.HistoryEntries );
        }

        /// <summary>
        /// Yields the dialog's EntityId when set, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
        }
    }

    [ViewModel( typeof( ActivityControlLinkSimpleViewData ) )]
    public class ActivityControlLinkSimpleViewModel : ViewModel {
        /// <summary>
        /// WaypointsAsArray is computed and has no setter, so it cannot raise its own event.
        /// Subscribing to this object's own PropertyChanged relays every WaypointsAsString change
        /// as a WaypointsAsArray change, so bindings on the array re-read it.
        /// </summary>
        public ActivityControlLinkSimpleViewModel() {
            this.PropertyChanged += ( sender, e ) => {
                if( e.PropertyName == "WaypointsAsString" ) {
                    this.FirePropertyChanged( "WaypointsAsArray" );
                }
            };
        }

        #region Properties
        /// <summary>
        /// Holds the waypoints as space-separated "x,y" pairs, which WaypointsAsArray parses. It
        /// notifies only when the string changes, and that in turn triggers the WaypointsAsArray
        /// notification.
        /// </summary>
        public string WaypointsAsString {
            get { return this._waypointsAsString; }
            internal set {
                if( this._waypointsAsString != value ) {
                    this._waypointsAsString = value;
                    this.FirePropertyChanged( "WaypointsAsString" );
                }
            }
        }
        private string _waypointsAsString;

        /// <summary>
        /// The setter compares enum values and notifies only on a change.
        /// </summary>
        public EdgeJoinKind CurrentEdgeJoinKind {
            get { return this._currentEdgeJoinKind; }
            internal set {
                if( this._currentEdgeJoinKind != value ) {
                    this._currentEdgeJoinKind = value;
                    this.FirePropertyChanged( "CurrentEdgeJoinKind" );
                }
            }
        }
        private EdgeJoinKind _currentEdgeJoinKind;

        
            /// <summary>
            /// Notifies only when the string contents differ.
            /// </summary>
            public string StereoTypeName {
                get { return this._stereoTypeName; }
                internal set {
                    if( this._stereoTypeName != value ) {
                        this._stereoTypeName = value;
                        this.FirePropertyChanged( "StereoTypeName" );
                    }
                }
            }
            private string _stereoTypeName;
        
    
            /// <summary>
            /// The event fires when the id goes from null to non-null, or when a non-null old id
            /// and the new value are unequal according to EqualsIgnoreVersion. Going from null to
            /// null raises nothing. The field is written before the comparison in every case.
            /// </summary>
            public EntityId StereoTypeId {
                get { return this._stereoTypeId; }
                internal set {
                    EntityId oldValue = this._stereoTypeId;
                    this._stereoTypeId = value;
                    if((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))) {
                        this.FirePropertyChanged("StereoTypeId");
                    }
                }
            }
            private EntityId _stereoTypeId;
        
        #endregion Properties

        #region Navigation

        #endregion Navigation

        /// <summary>
        /// Expects an ActivityControlLinkSimpleViewData; the direct cast throws otherwise. Each
        /// field goes through its setter, so only the values that changed raise notifications.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ActivityControlLinkSimpleViewData viewDataPrecise = (ActivityControlLinkSimpleViewData)viewData;
            
                // Copying the string here also raises WaypointsAsArray through the constructor's
                // handler whenever the string differs.
                WaypointsAsString = viewDataPrecise.WaypointsAsString;
            
                CurrentEdgeJoinKind = viewDataPrecise.CurrentEdgeJoinKind;
            
                StereoTypeName = viewDataPrecise.StereoTypeName;
            
                StereoTypeId = viewDataPrecise.StereoTypeId;
            
        }

        /// <summary>
        /// Yields EntityId first and then StereoTypeId, skipping whichever is null, so the sequence
        /// has zero, one or two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Parses WaypointsAsString on every read and returns a new array each time. Null yields an
        /// empty array.
        /// </summary>
        public Position[] WaypointsAsArray {
            get {
                if( WaypointsAsString == null ) {
                    return new Position[0];
                }

                // Splitting on spaces with empty entries removed lets runs of spaces count as one
                // separator. An empty or all-space string gives zero tokens and an empty array.
                string[] pointStrings = WaypointsAsString.Split(new []{" "}, StringSplitOptions.RemoveEmptyEntries);
                int nrOfPoints = pointStrings.Length;
                Position[] pPoints = new Position[nrOfPoints];
                for (int i = 0; i < nrOfPoints; i++) {
                    // Each token must contain at least two comma-separated numbers. Only the first
                    // two are used. Invariant culture makes '.' the decimal separator whatever the
                    // UI culture. For example, "10,20 30.5,40" gives Position(10, 20) and
                    // Position(30.5, 40).
                    string[] coordinates = pointStrings[i].Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
                    pPoints[i] = new Position(Convert.ToDouble(coordinates[0], CultureInfo.InvariantCulture), Convert.ToDouble(coordinates[1], CultureInfo.InvariantCulture));
                }
                
                return pPoints;
            }
        }
    }

    [ViewModel( typeof( ActivityObjectLinkSimpleViewData ) )]
    public class ActivityObjectLinkSimpleViewModel : ViewModel {
        /// <summary>
        /// Relays WaypointsAsString changes as WaypointsAsArray changes, because the array is
        /// derived and has no setter of its own.
        /// </summary>
        public ActivityObjectLinkSimpleViewModel() {
            this.PropertyChanged += ( sender, e ) => {
                if( e.PropertyName == "WaypointsAsString" ) {
                    this.FirePropertyChanged( "WaypointsAsArray" );
                }
            };
        }

        #region Properties
        /// <summary>
        /// Space-separated "x,y" pairs, parsed on demand by WaypointsAsArray.
        /// </summary>
        public string WaypointsAsString {
            get { return this._waypointsAsString; }
            internal set {
                if( this._waypointsAsString != value ) {
                    this._waypointsAsString = value;
                    this.FirePropertyChanged( "WaypointsAsString" );
                }
            }
        }
        private string _waypointsAsString;

        public EdgeJoinKind CurrentEdgeJoinKind {
            get { return this._currentEdgeJoinKind; }
            internal set {
                if( this._currentEdgeJoinKind != value ) {
                    this._currentEdgeJoinKind = value;
                    this.FirePropertyChanged( "CurrentEdgeJoinKind" );
                }
            }
        }
        private EdgeJoinKind _currentEdgeJoinKind;

        
            public string StereoTypeName {
                get { return this._stereoTypeName; }
                internal set {
                    if( this._stereoTypeName != value ) {
                        this._stereoTypeName = value;
                        this.FirePropertyChanged( "StereoTypeName" );
                    }
                }
            }
            private string _stereoTypeName;
        
    
            /// <summary>
            /// Same rule as the control link: it notifies when the id goes from null to set, or
            /// when EqualsIgnoreVersion reports the old and new ids unequal. The new value is
            /// stored in every case.
            /// </summary>
            public EntityId StereoTypeId {
                get { return this._stereoTypeId; }
                internal set {
                    EntityId oldValue = this._stereoTypeId;
                    this._stereoTypeId = value;
                    if((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))) {
                        this.FirePropertyChanged("StereoTypeId");
                    }
                }
            }
            private EntityId _stereoTypeId;
        
        #endregion Properties

        #region Navigation

        #endregion Navigation

        /// <summary>
        /// Expects an ActivityObjectLinkSimpleViewData; the direct cast throws otherwise. The
        /// fields are copied through setters in a fixed order, and waypoint changes also notify
        /// WaypointsAsArray.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ActivityObjectLinkSimpleViewData viewDataPrecise = (ActivityObjectLinkSimpleViewData)viewData;
            
                WaypointsAsString = viewDataPrecise.WaypointsAsString;
            
                CurrentEdgeJoinKind = viewDataPrecise.CurrentEdgeJoinKind;
            
                StereoTypeName = viewDataPrecise.StereoTypeName;
            
                StereoTypeId = viewDataPrecise.StereoTypeId;
            
        }

        /// <summary>
        /// Yields at most two ids, EntityId before StereoTypeId, and skips either when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Null yields an empty array. Otherwise each space-separated token is read as an
        /// invariant-culture "x,y" pair, so "0,0 5.5,7" gives two positions. A fresh array is built
        /// on every read.
        /// </summary>
        public Position[] WaypointsAsArray {
            get {
                if( WaypointsAsString == null ) {
                    return new Position[0];
                }

                string[] pointStrings = WaypointsAsString.Split(new []{" "}, StringSplitOptions.RemoveEmptyEntries);
                int nrOfPoints = pointStrings.Length;
                Position[] pPoints = new Position[nrOfPoints];
                for (int i = 0; i < nrOfPoints; i++) {
                    string[] coordinates = pointStrings[i].Split(new[] {","}, StringSplitOptions.RemoveEmptyEntries);
                    pPoints[i] = new Position(Convert.ToDouble(coordinates[0], CultureInfo.InvariantCulture), Convert.ToDouble(coordinates[1], CultureInfo.InvariantCulture));
                }
                
                return pPoints;
            }
        }
    }

    [ViewModel( typeof( ActivityFlowFinalNodeSimpleViewData ) )]
    public class ActivityFlowFinalNodeSimpleViewModel : ViewModel {
        #region Properties
        /// <summary>
        /// Stacking order of the node as a long. It notifies only when the value changes.
        /// </summary>
        public long ZIndex {
            get { return this._zIndex; }
            internal set {
                if( this._zIndex != value ) {
                    this._zIndex = value;
                    this.FirePropertyChanged( "ZIndex" );
                }
            }
        }
        private long _zIndex;

        /// <summary>
        /// Notifies only when the flag actually flips.
        /// </summary>
        public bool IsExpanded {
            get { return this._isExpanded; }
            internal set {
                if( this._isExpanded != value ) {
                    this._isExpanded = value;
                    this.FirePropertyChanged( "IsExpanded" );
                }
            }
        }
        private bool _isExpanded;

        /// <summary>
        /// Width, X, Y and Height use exact double comparison. A tiny difference such as 10.0
        /// against 10.0000001 counts as a change and notifies.
        /// </summary>
        public double Width {
            get { return this._width; }
            internal set {
                if( this._width != value ) {
                    this._width = value;
                    this.FirePropertyChanged( "Width" );
                }
            }
        }
        private double _width;

        public double X {
            get { return this._x; }
            internal set {
                if( this._x != value ) {
                    this._x = value;
                    this.FirePropertyChanged( "X" );
                }
            }
        }
        private double _x;

        public double Y {
            get { return this._y; }
            internal set {
                if( this._y != value ) {
                    this._y = value;
                    this.FirePropertyChanged( "Y" );
                }
            }
        }
        private double _y;

        public double Height {
            get { return this._height; }
            internal set {
                if( this._height != value ) {
                    this._height = value;
                    this.FirePropertyChanged( "Height" );
                }
            }
        }
        private double _height;

        
            public string StereoTypeName {
                get { return this._stereoTypeName; }
                internal set {
                    if( this._stereoTypeName != value ) {
                        this._stereoTypeName = value;
                        this.FirePropertyChanged( "StereoTypeName" );
                    }
                }
            }
            private string _stereoTypeName;
        
    
            public EntityId StereoTypeId {
                get { return this._stereoTypeId; }
                internal set {
                    EntityId oldValue = this._stereoTypeId;
                    this._stereoTypeId = value;
                    if((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))) {
                        this.FirePropertyChanged("StereoTypeId");
                    }
                }
            }
            private EntityId _stereoTypeId;
        
        #endregion Properties

        #region Navigation

        #endregion Navigation

        /// <summary>
        /// Expects an ActivityFlowFinalNodeSimpleViewData; the direct cast throws otherwise. It
        /// copies stacking, expansion, geometry and stereotype fields, and each setter raises its
        /// event only when the value differs.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ActivityFlowFinalNodeSimpleViewData viewDataPrecise = (ActivityFlowFinalNodeSimpleViewData)viewData;
            
                ZIndex = viewDataPrecise.ZIndex;
            
                IsExpanded = viewDataPrecise.IsExpanded;
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( Width != viewDataPrecise.Width ) {
                    // The outer check repeats the setter's own exact comparison. With NaN both
                    // checks are true, because NaN never equals itself, so a NaN width is
                    // reassigned and notifies on every copy.
                    Width = viewDataPrecise.Width;
                }
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( X != viewDataPrecise.X ) {
                    X = viewDataPrecise.X;
                }
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( Y != viewDataPrecise.Y ) {
                    Y = viewDataPrecise.Y;
                }
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( Height != viewDataPrecise.Height ) {
                    Height = viewDataPrecise.Height;
                }
            
                // The stereotype name and id are copied last, after the geometry.
                StereoTypeName = viewDataPrecise.StereoTypeName;
            
                StereoTypeId = viewDataPrecise.StereoTypeId;
            
        }

        /// <summary>
        /// Yields EntityId and then StereoTypeId, each only when non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }
    }

    [ViewModel( typeof( ActivityFinalNodeSimpleViewData ) )]
    public class ActivityFinalNodeSimpleViewModel : ViewModel {
        #region Properties
        /// <summary>
        /// Stacking order of the node. It notifies only on a change.
        /// </summary>
        public long ZIndex {
            get { return this._zIndex; }
            internal set {
                if( this._zIndex != value ) {
                    this._zIndex = value;
                    this.FirePropertyChanged( "ZIndex" );
                }
            }
        }
        private long _zIndex;

        public bool IsExpanded {
            get { return this._isExpanded; }
            internal set {
                if( this._isExpanded != value ) {
                    this._isExpanded = value;
                    this.FirePropertyChanged( "IsExpanded" );
                }
            }
        }
        private bool _isExpanded;

        public double Width {
            get { return this._width; }
            internal set {
                if( this._width != value ) {
                    this._width = value;
                    this.FirePropertyChanged( "Width" );
                }
            }
        }
        private double _width;

        public double X {
            get { return this._x; }
            internal set {
                if( this._x != value ) {
                    this._x = value;
                    this.FirePropertyChanged( "X" );
                }
            }
        }
        private double _x;

        public double Y {
            get { return this._y; }
            internal set {
                if( this._y != value ) {
                    this._y = value;
                    this.FirePropertyChanged( "Y" );
                }
            }
        }
        private double _y;

        public double Height {
            get { return this._height; }
            internal set {
                if( this._height != value ) {
                    this._height = value;
                    this.FirePropertyChanged( "Height" );
                }
            }
        }
        private double _height;

        
            public string StereoTypeName {
                get { return this._stereoTypeName; }
                internal set {
                    if( this._stereoTypeName != value ) {
                        this._stereoTypeName = value;
                        this.FirePropertyChanged( "StereoTypeName" );
                    }
                }
            }
            private string _stereoTypeName;
        
    
            /// <summary>
            /// It notifies when the id goes from null to set, or when EqualsIgnoreVersion says the
            /// old and new ids differ. Assigning null over null stays silent.
            /// </summary>
            public EntityId StereoTypeId {
                get { return this._stereoTypeId; }
                internal set {
                    EntityId oldValue = this._stereoTypeId;
                    this._stereoTypeId = value;
                    if((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))) {
                        this.FirePropertyChanged("StereoTypeId");
                    }
                }
            }
            private EntityId _stereoTypeId;
        
        #endregion Properties

        #region Navigation

        #endregion Navigation

        /// <summary>
        /// Expects an ActivityFinalNodeSimpleViewData; the direct cast throws otherwise. The copy
        /// order and the change-only notifications match ActivityFlowFinalNodeSimpleViewModel.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData ) {
            ActivityFinalNodeSimpleViewData viewDataPrecise = (ActivityFinalNodeSimpleViewData)viewData;
            
                ZIndex = viewDataPrecise.ZIndex;
            
                IsExpanded = viewDataPrecise.IsExpanded;
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( Width != viewDataPrecise.Width ) {
                    // Assigned only when the exact double comparison differs, and the setter
                    // checks again. NaN always counts as changed.
                    Width = viewDataPrecise.Width;
                }
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( X != viewDataPrecise.X ) {
                    X = viewDataPrecise.X;
                }
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( Y != viewDataPrecise.Y ) {
                    Y = viewDataPrecise.Y;
                }
            
                // ReSharper disable CompareOfFloatsByEqualityOperator
                if( Height != viewDataPrecise.Height ) {
                    Height = viewDataPrecise.Height;
                }
            
                StereoTypeName = viewDataPrecise.StereoTypeName;
            
                StereoTypeId = viewDataPrecise.StereoTypeId;
            
        }

        /// <summary>
        /// Yields this node's EntityId and its StereoTypeId, in that order, each only when
        /// non-null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if( EntityId != null ) {
                yield return EntityId;
            }
            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }
    }
}
