/*
 * Builds the view model for a package diagram window: it loads the window's fields and seven
 * element collections from a PackageDiagramWindowData, keeps them editable, and writes them back
 * into a view data object. Each collection is a private ViewModelCollection exposed through a
 * read-only wrapper, and the wrappers are what feed the diagram's Elements list and the routing of
 * edges. The constructor fixes the wiring order: wrappers first, then registration in Elements,
 * then child observation. Most property setters re-run Validate, which clears every per-property
 * error, and then raise a change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with PackageDiagramWindowData, and the
    /// CopyFromViewData and CopyToViewData casts depend on that pairing. The command settings
    /// attribute limits extended commands to the Generic kind.
    /// </summary>
    [ViewModel( typeof( PackageDiagramWindowData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic )]
    public class PackageDiagramWindowModel : DiagramViewModel
    {
        /// <summary>
        /// Combines two flags, so both plain view model commands and commands that open in a new
        /// window apply to this diagram.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.ViewModelCommand | CommandExtensionKind.OpenAsNewWindow;
            }
        }

        private string _name;

        /// <summary>
        /// Each element collection is mutable only inside this class; outside code sees it through
        /// the matching read-only property and changes it through the CreateItemIn and
        /// RemoveItemFrom methods.
        /// </summary>
        private ViewModelCollection<PackageImportLinkViewModel> _packageImportLinks = new ViewModelCollection<PackageImportLinkViewModel>();
        private ViewModelCollection<PackageNodeViewModel> _packageNodes = new ViewModelCollection<PackageNodeViewModel>();
        /// <summary>
        /// One orthogonal routing instance is created per window model, and the RoutingStrategy
        /// property returns that same instance every time.
        /// </summary>
        private IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();
        /// <summary>
        /// Width and Height have no setter logic, and neither view data copy method reads or writes
        /// them.
        /// </summary>
        private double _width;
        private double _height;
        private ViewModelCollection<PackageMergeLinkViewModel> _packageMergeLinks = new ViewModelCollection<PackageMergeLinkViewModel>();
        private ViewModelCollection<PackageContainmentLinkViewModel> _packageContainmentLinks = new ViewModelCollection<PackageContainmentLinkViewModel>();
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _diagramDescription;
        private DateTime _revisionDateTime;
        /// <summary>
        /// Additional nodes and edges are typed only as ViewModel, so any view model type can be
        /// stored here, unlike the typed package collections.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();
        private ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();
        private string _diagramContextName;
        private EntityId _diagramContextId;
        private double _diagramContextLabelPosition;
        private readonly ViewModelCollection<RequirementPackageDiagramNodeViewModel> _childReqPackageDiagramNodes = new ViewModelCollection<RequirementPackageDiagramNodeViewModel>();
        /// <summary>
        /// Holds RevisionDateTime converted to local time and changes only through the
        /// RevisionDateTime setter; until that setter changes the value, it stays at the DateTime
        /// default.
        /// </summary>
        private DateTime _localRevisionDateTime;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// The read-only wrappers must exist before InitializeDiagramElements runs, because that
        /// method reads the public wrapper properties; run it earlier and Elements would receive
        /// null lists.
        /// </summary>
        public PackageDiagramWindowModel()
        {
            // ReadOnlyObservableCollection wraps the underlying collection rather than copying it,
            // so later Add and Remove calls on the private field appear in the public property and
            // raise its change notifications.
            PackageImportLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageImportLinkViewModel>( _packageImportLinks );
            PackageNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageNodeViewModel>( _packageNodes );
            PackageMergeLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageMergeLinkViewModel>( _packageMergeLinks );
            PackageContainmentLinks = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageContainmentLinkViewModel>( _packageContainmentLinks );
            ChildReqPackageDiagramNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<RequirementPackageDiagramNodeViewModel>( _childReqPackageDiagramNodes );
            AdditionalNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel>( _additionalNodes );
            AdditionalEdges = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel>( _additionalEdges );

            // The registration order here sets the order of the lists inside Elements: import
            // links, nodes, merge links, containment links, requirement nodes, additional nodes,
            // additional edges.
            InitializeDiagramElements();

            // Each private collection is passed to ObserveChildren after Elements is set up, so
            // all seven are watched under the same observation.
            ObserveChildren( _packageImportLinks );
            ObserveChildren( _packageNodes );
            ObserveChildren( _packageMergeLinks );
            ObserveChildren( _packageContainmentLinks );
            ObserveChildren( _childReqPackageDiagramNodes );
            ObserveChildren( _additionalNodes );
            ObserveChildren( _additionalEdges );
        }

        /// <summary>
        /// Plain string property; a change re-runs full validation before the notification fires,
        /// so listeners see the updated validation state.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Strings are compared by value, so assigning an equal string skips Validate and
                // the notification.
                if( _name != value )
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged( "Name" );
                }
            }
        }

        #region PackageImportLinks

        /// <summary>
        /// Read-only view over the import links; callers add items with
        /// CreateItemInPackageImportLinks and remove them with RemoveItemFromPackageImportLinks.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageImportLinkViewModel> PackageImportLinks
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates an import link, adds it and returns it. The default of true means a call without
        /// arguments takes the local path.
        /// </summary>
        public PackageImportLinkViewModel CreateItemInPackageImportLinks( bool localInitialization = true )
        {
            PackageImportLinkViewModel item;
            // The local path builds the item directly and gives it this diagram's EntityId and
            // this model as its parent; the other path lets ViewModelService create and set it up
            // with this model passed in.
            if( localInitialization )
            {
                item = new PackageImportLinkViewModel();
                item.InitNew( this.EntityId, this );
            }
            else
                item = ViewModelService.InitViewModel<PackageImportLinkViewModel>( this );
            // The two-argument Add passes this model with the item, unlike the one-argument Add
            // used in AddChild, which then sets the parent itself.
            _packageImportLinks.Add( this, item );

            return item;
        }

        /// <summary>
        /// Removing from the private collection also removes the item from the PackageImportLinks
        /// wrapper and from the Elements list built on it.
        /// </summary>
        public void RemoveItemFromPackageImportLinks( PackageImportLinkViewModel item )
        {
            _packageImportLinks.Remove( item );
        }

        #endregion
        #region PackageNodes

        /// <summary>
        /// Read-only view over the package nodes, filled by CopyFromViewData, AddChild or
        /// CreateItemInPackageNodes.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageNodeViewModel> PackageNodes
        {
            get;
            private set;
        }

        /// <summary>
        /// Calls one validator per property. Each passes a null reason, which clears any error
        /// stored under that property name. Because most setters call this method, changing one
        /// property re-runs every validator.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidatePackageImportLinks();
            ValidatePackageNodes();
            ValidateWidth();
            ValidateHeight();
            ValidatePackageMergeLinks();
            ValidatePackageContainmentLinks();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateDiagramDescription();
            ValidateRevisionDateTime();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();
            ValidateDiagramContextName();
            ValidateDiagramContextId(); 
            ValidateDiagramContextLabelPosition();
            ValidateChildReqPackageDiagramNodes();
            ValidateStereoTypeHierarchy();
        }

        /// <summary>
        /// No rule is checked; this only clears any validation error stored for Name.
        /// </summary>
        private void ValidateName()
        {
            string invalidReason = null;
            SetValidationError( "Name", invalidReason );
        }

        /// <summary>
        /// Starts from the base class children, then appends the seven collections in a fixed
        /// order, so base children always come first in the list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            children.AddRange( _packageImportLinks.Cast<ViewModel>() );
            children.AddRange( _packageNodes.Cast<ViewModel>() );
            children.AddRange( _packageMergeLinks.Cast<ViewModel>() );
            children.AddRange( _packageContainmentLinks.Cast<ViewModel>() );
            children.AddRange( _childReqPackageDiagramNodes.Cast<ViewModel>() );
            children.AddRange( _additionalNodes.Cast<ViewModel>() );
            children.AddRange( _additionalEdges.Cast<ViewModel>() );
            return children;
        }

        /// <summary>
        /// Routes an incoming child to a collection by its property name. The casts throw
        /// InvalidCastException when the child's type does not fit the named collection. Unknown
        /// names go to the base class.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            switch( propertyName )
            {
                case "PackageImportLinks":
                    _packageImportLinks.Add( (PackageImportLinkViewModel)childViewModel );
                    break;
                case "PackageNodes":
                    _packageNodes.Add( (PackageNodeViewModel)childViewModel );
                    break;
                case "PackageMergeLinks":
                    _packageMergeLinks.Add( (PackageMergeLinkViewModel)childViewModel );
                    break;
                case "PackageContainmentLinks":
                    _packageContainmentLinks.Add( (PackageContainmentLinkViewModel)childViewModel );
                    break;
                case "ChildReqPackageDiagramNodes":
                    _childReqPackageDiagramNodes.Add( (RequirementPackageDiagramNodeViewModel)childViewModel );
                    break;
                case "AdditionalNodes":
                    _additionalNodes.Add( childViewModel );
                    break;
                case "AdditionalEdges":
                    _additionalEdges.Add( childViewModel );
                    break;
                default:
                    base.AddChild( childViewModel, propertyName );
                    break;
            }
            // Runs after every branch, the default one included, so each added child ends with
            // this model as its parent.
            childViewModel.SetParentViewModel( this );
        }

        /// <summary>
        /// Copies the scalar values first and the collections after them. Each scalar setter runs
        /// its own change check, so an unchanged value fires no event.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws if the view data is not a PackageDiagramWindowData.
            var data = (PackageDiagramWindowData)viewData;

            // Apart from StereoTypeName, which has no Validate call, each of these setters runs
            // the full Validate pass. With several values changing, one load can validate many
            // times over.
            Name = data.Name;
            StereoTypeId = data.StereoTypeId;
            StereoTypeName = data.StereoTypeName;
            DiagramDescription = data.DiagramDescription;
            DiagramContextName = data.DiagramContextName;
            DiagramContextId = data.DiagramContextId;
            DiagramContextLabelPosition = data.DiagramContextLabelPosition;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            RevisionDateTime = data.RevisionDateTime;
            // CopyFromViewDataCollection receives this model together with each view data list and
            // fills the matching private collection, which also updates the public wrappers and
            // Elements.
            _packageImportLinks.CopyFromViewDataCollection( this, data.PackageImportLinks );
            _packageNodes.CopyFromViewDataCollection( this, data.PackageNodes );
            _packageMergeLinks.CopyFromViewDataCollection( this, data.PackageMergeLinks );
            _packageContainmentLinks.CopyFromViewDataCollection( this, data.PackageContainmentLinks );
            _childReqPackageDiagramNodes.CopyFromViewDataCollection( this, data.ChildReqPackageDiagramNodes );
            _additionalNodes.CopyFromViewDataCollection( this, data.AdditionalNodes );
            _additionalEdges.CopyFromViewDataCollection( this, data.AdditionalEdges ); 
            // Called last, once every collection holds the copied elements.
            SetElementsVisibility();
        }

        /// <summary>
        /// Yields up to three ids, skipping any that are null, in the order diagram, stereotype,
        /// diagram context. A window with only an EntityId yields one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if( EntityId != null )
                yield return EntityId;
            if( StereoTypeId != null )
                yield return StereoTypeId;
            if( DiagramContextId != null )
                yield return DiagramContextId;
        }

        #endregion

        /// <summary>
        /// Returns the single strategy instance created with the field, never a new one.
        /// </summary>
        public override IRoutingStrategy RoutingStrategy
        {
            get
            {
                return _routingStrategy;
            }
        }

        /// <summary>
        /// Setting Width runs no validation and raises no change notification, so bound views are
        /// not told of new values.
        /// </summary>
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        /// <summary>
        /// Like Width, a plain stored value with no notification or validation.
        /// </summary>
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }
        /// <summary>
        /// Clears any error under "Width"; no size rule is applied.
        /// </summary>
        private void ValidateWidth()
        {
            string invalidReason = null;
            SetValidationError( "Width", invalidReason );
        }

        private void ValidateHeight()
        {
            string invalidReason = null;
            SetValidationError( "Height", invalidReason );
        }

        private void ValidateTest()
        {
            string invalidReason = null;
            SetValidationError( "Test", invalidReason );
        }

        #region PackageNodes

        /// <summary>
        /// Same pattern as CreateItemInPackageImportLinks: local construction with this diagram's
        /// EntityId by default, otherwise ViewModelService builds the node, and either way it is
        /// added with this model.
        /// </summary>
        public PackageNodeViewModel CreateItemInPackageNodes( bool localInitialization = true )
        {
            PackageNodeViewModel item;
            if( localInitialization )
            {
                item = new PackageNodeViewModel();
                item.InitNew( this.EntityId, this );
            }
            else
                item = ViewModelService.InitViewModel<PackageNodeViewModel>( this );
            _packageNodes.Add( this, item );

            return item;
        }

        public void RemoveItemFromPackageNodes( PackageNodeViewModel item )
        {
            _packageNodes.Remove( item );
        }

        #endregion

        /// <summary>
        /// Writes the model back into view data: scalar properties first, then each collection
        /// converted through GetViewDataCollection with its view data type.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
        {
            // The cast throws if the target is not a PackageDiagramWindowData.
            var data = (PackageDiagramWindowData)viewData;

            data.Name = Name;
            data.StereoTypeId = StereoTypeId;
            data.DiagramDescription = DiagramDescription;
            data.DiagramContextName = DiagramContextName;
            data.DiagramContextId = DiagramContextId;
            data.DiagramContextLabelPosition = DiagramContextLabelPosition;
            data.StereoTypeHierarchy = StereoTypeHierarchy;
            data.RevisionDateTime = RevisionDateTime;
            // Each assignment replaces the view data's list with one produced from the current
            // view models, in the order the collection holds them.
            data.PackageImportLinks = _packageImportLinks.GetViewDataCollection<PackageImportLinkViewData>();
            data.PackageNodes = _packageNodes.GetViewDataCollection<PackageNodeViewData>();
            data.PackageMergeLinks = _packageMergeLinks.GetViewDataCollection<PackageMergeLinkViewData>();
            data.PackageContainmentLinks = _packageContainmentLinks.GetViewDataCollection<PackageContainmentLinkViewData>();
            data.ChildReqPackageDiagramNodes = _childReqPackageDiagramNodes.GetViewDataCollection<RequirementPackageDiagramNodeViewData>();
            data.AdditionalNodes = _additionalNodes.GetViewDataCollection<ViewData>();
            data.AdditionalEdges = _additionalEdges.GetViewDataCollection<ViewData>();
        }

        #region PackageMergeLinks

        /// <summary>
        /// Read-only view over the merge links, changed through CreateItemInPackageMergeLinks and
        /// RemoveItemFromPackageMergeLinks.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageMergeLinkViewModel> PackageMergeLinks
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the import link and node versions, the flag has no default, so callers must pick
        /// local or service initialization.
        /// </summary>
        public PackageMergeLinkViewModel CreateItemInPackageMergeLinks( bool localInitialization )
        {
            PackageMergeLinkViewModel item;
            if( localInitialization )
            {
                item = new PackageMergeLinkViewModel();
                item.InitNew( this.EntityId, this );
            }
            else
                item = ViewModelService.InitViewModel<PackageMergeLinkViewModel>( this );
            _packageMergeLinks.Add( this, item );

            return item;
        }

        public void RemoveItemFromPackageMergeLinks( PackageMergeLinkViewModel item )
        {
            _packageMergeLinks.Remove( item );
        }

        #endregion
        #region PackageContainmentLinks

        /// <summary>
        /// Read-only view over the containment links, changed through the matching create and
        /// remove methods.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PackageContainmentLinkViewModel> PackageContainmentLinks
        {
            get;
            private set;
        }

        /// <summary>
        /// Builds a containment link locally with this diagram's EntityId, or through
        /// ViewModelService, then adds it with this model. Callers must pass the flag.
        /// </summary>
        public PackageContainmentLinkViewModel CreateItemInPackageContainmentLinks( bool localInitialization )
        {
            PackageContainmentLinkViewModel item;
            if( localInitialization )
            {
                item = new PackageContainmentLinkViewModel();
                item.InitNew( this.EntityId, this );
            }
            else
                item = ViewModelService.InitViewModel<PackageContainmentLinkViewModel>( this );
            _packageContainmentLinks.Add( this, item );

            return item;
        }

        public void RemoveItemFromPackageContainmentLinks( PackageContainmentLinkViewModel item )
        {
            _packageContainmentLinks.Remove( item );
        }

        #endregion

        /// <summary>
        /// The name is shown to other classes but can be set only here or in a derived class. Its
        /// setter, unlike the others, does not call Validate.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            protected set
            {
                if( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( "StereoTypeName" );
                }
            }
        }

        /// <summary>
        /// The setter always stores the value and runs Validate, even when the id does not change.
        /// Only the notification is guarded.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                EntityId stereoTypeIdOld = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when the old id is not equal
                // to the new one by EqualsIgnoreVersion. Null to null raises nothing, and so does
                // an id that EqualsIgnoreVersion counts as equal.
                if( (stereoTypeIdOld == null && _stereoTypeId != null) || (stereoTypeIdOld != null && !stereoTypeIdOld.EqualsIgnoreVersion( _stereoTypeId )) )
                    FirePropertyChanged( "StereoTypeId" );
            }
        }

        private void ValidateStereoTypeName()
        {
            string invalidReason = null;
            SetValidationError( "StereoTypeName", invalidReason );
        }

        private void ValidateStereoTypeId()
        {
            string invalidReason = null;
            SetValidationError( "StereoTypeId", invalidReason );
        }

        /// <summary>
        /// Registers each read-only wrapper as a list in the base class Elements, so changes in the
        /// private collections reach the diagram without more code here.
        /// </summary>
        private void InitializeDiagramElements()
        {
            Elements.AddList( PackageImportLinks );
            Elements.AddList( PackageNodes );
            Elements.AddList( PackageMergeLinks );
            Elements.AddList( PackageContainmentLinks );
            Elements.AddList( ChildReqPackageDiagramNodes );
            Elements.AddList( AdditionalNodes );
            Elements.AddList( AdditionalEdges );
        }
        
        /// <summary>
        /// Overrides the base description with the same change-check, validate and notify steps as
        /// Name.
        /// </summary>
        public override string DiagramDescription 
        { 
            get 
            {
                return _diagramDescription;
            }
            set
            {
                if( _diagramDescription != value )
                {
                    string oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged( "DiagramDescription" );
                }
            }
        }

        private void ValidateDiagramDescription()
        {
            string invalidReason = null;
            SetValidationError( "DiagramDescription", invalidReason );
        }

        /// <summary>
        /// A changed value also refreshes the local copy before validation and the notification, so
        /// LocalRevisionDateTime is current by the time listeners react.
        /// </summary>
        public DateTime RevisionDateTime
        {
            get
            {
                return _revisionDateTime;
            }
            set
            {
                if( _revisionDateTime != value )
                {
                    DateTime oldValue = _revisionDateTime;
                    _revisionDateTime = value;
                    // ConvertTime treats the stored value as UTC: a Kind of Unspecified counts as
                    // UTC, and a Kind of Local throws ArgumentException. For example, 12:00
                    // Unspecified in a UTC+2 local zone becomes 14:00.
                    _localRevisionDateTime = TimeZoneInfo.ConvertTime( RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local );
                    Validate();
                    FirePropertyChanged( "RevisionDateTime" );
                }
            }
        }

        private void ValidateRevisionDateTime()
        {
            string invalidReason = null;
            SetValidationError( "RevisionDateTime", invalidReason );
        }

        /// <summary>
        /// Clears any error under "PackageImportLinks"; the collection's contents are not checked.
        /// </summary>
        private void ValidatePackageImportLinks()
        {
            string invalidReason = null;
            SetValidationError( "PackageImportLinks", invalidReason );
        }

        private void ValidatePackageNodes()
        {
            string invalidReason = null;
            SetValidationError( "PackageNodes", invalidReason );
        }

        private void ValidatePackageMergeLinks()
        {
            string invalidReason = null;
            SetValidationError( "PackageMergeLinks", invalidReason );
        }

        private void ValidatePackageContainmentLinks()
        {
            string invalidReason = null;
            SetValidationError( "PackageContainmentLinks", invalidReason );
        }

        #region AdditionalEdges

        /// <summary>
        /// Read-only view over edges of any view model type. No create or remove method is defined
        /// here, so it is filled through CopyFromViewData or AddChild.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel> AdditionalEdges
        {
            get;
            private set;
        }

        #endregion

        #region AdditionalNodes

        /// <summary>
        /// Read-only view over nodes of any view model type, filled only through CopyFromViewData
        /// or AddChild, as with AdditionalEdges.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ViewModel> AdditionalNodes
        {
            get;
            private set;
        }

        #endregion

        private void ValidateAdditionalEdges()
        {
            string invalidReason = null;
            SetValidationError( "AdditionalEdges", invalidReason );
        }

        private void ValidateAdditionalNodes()
        {
            string invalidReason = null;
            SetValidationError( "AdditionalNodes", invalidReason );
        }


        /// <summary>
        /// Same change-check, Validate and notify pattern as Name, keyed on the value of the
        /// string.
        /// </summary>
        public string DiagramContextName
        {
            get
            {
                return _diagramContextName;
            }
            set
            {
                if( _diagramContextName != value )
                {
                    string oldValue = _diagramContextName;
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged( "DiagramContextName" );
                }
            }
        }

        /// <summary>
        /// Stores and validates on every assignment, like StereoTypeId, and fires the notification
        /// under the same null and EqualsIgnoreVersion rule.
        /// </summary>
        public EntityId DiagramContextId
        {
            get
            {
                return _diagramContextId;
            }
            set
            {
                EntityId diagramContextIdOld = _diagramContextId;
                _diagramContextId = value;
                Validate();
                // A change from null to a context id notifies, and so does a change between ids
                // that EqualsIgnoreVersion reports as unequal.
                if( (diagramContextIdOld == null && _diagramContextId != null) || (diagramContextIdOld != null && !diagramContextIdOld.EqualsIgnoreVersion( _diagramContextId )) )
                    FirePropertyChanged( "DiagramContextId" );
            }
        }

        private void ValidateDiagramContextName()
        {
            string invalidReason = null;
            SetValidationError( "DiagramContextName", invalidReason );
        }

        private void ValidateDiagramContextId()
        {
            string invalidReason = null;
            SetValidationError( "DiagramContextId", invalidReason );
        }


        /// <summary>
        /// The double is compared with !=, so assigning the same value skips validation and the
        /// notification. NaN is never equal to itself, so assigning NaN always runs both.
        /// </summary>
        public double DiagramContextLabelPosition 
        {
            get
            {
                return _diagramContextLabelPosition;
            }
            set
            {
                if( _diagramContextLabelPosition != value )
                {
                    double oldValue = _diagramContextLabelPosition;
                    _diagramContextLabelPosition = value;
                    Validate();
                    FirePropertyChanged( "DiagramContextLabelPosition" );
                }
            }
        }

        private void ValidateDiagramContextLabelPosition()
        {
            string invalidReason = null;
            SetValidationError( "DiagramContextLabelPosition", invalidReason );
        }

        #region ChildReqPackageDiagramNodes

        /// <summary>
        /// Read-only view over the requirement package nodes, which also feed Elements and the
        /// children list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<RequirementPackageDiagramNodeViewModel> ChildReqPackageDiagramNodes
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds a requirement package node made locally with this diagram's EntityId or made by
        /// ViewModelService. Callers must pass the flag.
        /// </summary>
        public RequirementPackageDiagramNodeViewModel CreateItemInChildReqPackageDiagramNodes( bool localInitialization )
        {
            RequirementPackageDiagramNodeViewModel item;
            if( localInitialization )
            {
                item = new RequirementPackageDiagramNodeViewModel();
                item.InitNew( this.EntityId, this );
            }
            else
                item = ViewModelService.InitViewModel<RequirementPackageDiagramNodeViewModel>( this );
            _childReqPackageDiagramNodes.Add( this, item );

            return item;
        }

        /// <summary>
        /// Removing here also drops the node from ChildReqPackageDiagramNodes and the Elements list
        /// built on it.
        /// </summary>
        public void RemoveItemFromChildReqPackageDiagramNodes( RequirementPackageDiagramNodeViewModel item )
        {
            _childReqPackageDiagramNodes.Remove( item );
        }

        #endregion

        private void ValidateChildReqPackageDiagramNodes()
        {
            string invalidReason = null;
            SetValidationError( "ChildReqPackageDiagramNodes", invalidReason );
        }

        /// <summary>
        /// Has no setter of its own; its value is set only when RevisionDateTime changes.
        /// </summary>
        public DateTime LocalRevisionDateTime 
        {
            get
            {
                return _localRevisionDateTime;
            }
        }


        /// <summary>
        /// Same change-check, Validate and notify pattern as the other string properties.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if( _stereoTypeHierarchy != value )
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged( "StereoTypeHierarchy" );
                }
            }
        }

        /// <summary>
        /// Clears any error under "StereoTypeHierarchy"; this is the last validator Validate calls.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string invalidReason = null;
            SetValidationError( "StereoTypeHierarchy", invalidReason );
        }
    }
}
