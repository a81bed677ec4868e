/*
 * Represents one navigation step in a view-type tree: a path with a navigation property and target
 * element names. Each path holds child property models and nested path models of its own type, so
 * paths can nest. Loading from view data assigns the scalar values through their setters and
 * rebuilds both child collections. It then computes the localized display names and, if no join
 * description was loaded, builds a default one. The private child collections are exposed
 * read-only and merged into SubElements, properties before paths, so one binding can show both
 * kinds of children.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    [ViewModel( typeof( ViewTypePathViewData ) )]
    public class ViewTypePathViewModel : ValidatingViewModel
    {
        private Guid _pathUuid;
        private string _navigationProperty;
        private string _targetElementFullName;
        private string _targetElementName;
        private string _targetElementSemanticName;
        private string _navigationPath;
        private CompositeCollection _subElements;

        public ViewTypePathViewModel()
        {
            // The read-only wrappers must exist before InitSubElements runs, because the
            // containers it builds take these properties as their collections; the backing fields
            // are already set by their initializers before the constructor body starts.
            ViewTypeProperties = new ReadOnlyObservableCollection<ViewTypePropertyViewModel>( _viewTypeProperties );
            ViewTypePaths = new ReadOnlyObservableCollection<ViewTypePathViewModel>( _viewTypePaths );
            InitSubElements();
        }

        public CompositeCollection SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Builds the merged view once; the containers hold the read-only wrappers themselves
        /// rather than copies, so later adds and removes on the private collections appear in
        /// SubElements without rebuilding it.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new CompositeCollection();
            // Properties are added first, so in the combined sequence every property of this path
            // comes before any nested path.
            subElements.Add( new CollectionContainer
            {
                Collection = ViewTypeProperties
            } );
            subElements.Add( new CollectionContainer
            {
                Collection = ViewTypePaths
            } );
            _subElements = subElements;
        }

        /// <summary>
        /// PathUuid of the ViewTypePath.
        /// </summary>
        public Guid PathUuid
        {
            get { return _pathUuid; }
            set
            {
                // Guid is a value type, so this compares values; assigning an equal Guid causes no
                // validation and no notification.
                if( _pathUuid != value )
                {
                    _pathUuid = value;
                    Validate();
                    FirePropertyChanged( "PathUuid" );
                }
            }
        }

        /// <summary>
        /// NavigationProperty of the ViewTypePath.
        /// </summary>
        public string NavigationProperty
        {
            get { return _navigationProperty; }
            set
            {
                if( _navigationProperty != value )
                {
                    _navigationProperty = value;
                    Validate();
                    FirePropertyChanged( "NavigationProperty" );
                }
            }
        }        
        /// <summary>
        /// TargetElementFullName of the ViewTypePath.
        /// </summary>
        public string TargetElementFullName
        {
            get { return _targetElementFullName; }
            set
            {
                if( _targetElementFullName != value )
                {
                    _targetElementFullName = value;
                    Validate();
                    FirePropertyChanged( "TargetElementFullName" );
                }
            }
        }
        /// <summary>
        /// TargetElementName of the ViewTypePath.
        /// </summary>
        public string TargetElementName
        {
            get { return _targetElementName; }
            set
            {
                if( _targetElementName != value )
                {
                    _targetElementName = value;
                    Validate();
                    FirePropertyChanged( "TargetElementName" );
                }
            }
        }

        /// <summary>
        /// TargetElementSemanticName of the ViewTypePath.
        /// </summary>
        public string TargetElementSemanticName
        {
            get { return _targetElementSemanticName; }
            set
            {
                if( _targetElementSemanticName != value )
                {
                    _targetElementSemanticName = value;
                    Validate();
                    FirePropertyChanged( "TargetElementSemanticName" );
                }
            }
        }

        /// <summary>
        /// NavigationPath of the ViewTypePath.
        /// </summary>
        public string NavigationPath
        {
            get { return _navigationPath; }
            set
            {
                if( _navigationPath != value )
                {
                    _navigationPath = value;
                    Validate();
                    FirePropertyChanged( "NavigationPath" );
                }
            }
        }



        /// <summary>
        /// Nested paths of this same type, so a path can contain further paths; changes come only
        /// through this class's create, remove, AddChild and load methods, since the backing
        /// collection is private.
        /// </summary>
        public ReadOnlyObservableCollection<ViewTypePathViewModel> ViewTypePaths { get; private set; }

        /// <summary>
        /// Adds a new ViewTypePathViewModel and returns it.
        /// </summary>
        public ViewTypePathViewModel CreateItemInViewTypePaths(bool localInitialization)
        {
            ViewTypePathViewModel createdItem;
            // With localInitialization the child is built here and initialized with this model's
            // EntityId and this model; otherwise creation is delegated to
            // ViewModelService.InitViewModel, passing this model.
            if( localInitialization )
            {
                createdItem = new ViewTypePathViewModel();
                createdItem.InitNew(EntityId, this);
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<ViewTypePathViewModel>( this );
            }
            // The item is added only after it has been initialized, so observers of the collection
            // never see a child before its initialization.
            _viewTypePaths.Add( this, createdItem );
            return createdItem;
        }

        /// <summary>
        /// Removes the given ViewTypePathViewModel.
        /// </summary>
        public void RemoveItemFromViewTypePaths( ViewTypePathViewModel item )
        {
            _viewTypePaths.Remove( item );
        }
        public ReadOnlyObservableCollection<ViewTypePropertyViewModel> ViewTypeProperties { get; private set; }

        /// <summary>
        /// Adds a new ViewTypePropertyViewModel and returns it.
        /// </summary>
        public ViewTypePropertyViewModel CreateItemInViewTypeProperties(bool localInitialization)
        {
            ViewTypePropertyViewModel createdItem;
            if( localInitialization )
            {
                createdItem = new ViewTypePropertyViewModel();
                createdItem.InitNew(EntityId, this );
            }
            else
            {
                createdItem = ViewModelService.InitViewModel<ViewTypePropertyViewModel>( this );
            }
            // Same order as for paths: the property child is initialized first, then added with
            // this model passed alongside it.
            _viewTypeProperties.Add( this, createdItem );
            return createdItem;
        }

        /// <summary>
        /// Removes the given ViewTypePropertyViewModel.
        /// </summary>
        public void RemoveItemFromViewTypeProperties( ViewTypePropertyViewModel item )
        {
            _viewTypeProperties.Remove( item );
        }

        /// <summary>
        /// Runs one check per value, including the child collections and the localized and
        /// description values; each check writes only its own key, so their order is free.
        /// </summary>
        protected override void Validate()
        {         
            ValidatePathUuid();
            ValidateNavigationProperty();
            ValidateTargetElementFullName();
            ValidateTargetElementName();
            ValidateTargetElementSemanticName();
            ValidateNavigationPath();
            ValidateViewTypePaths();
            ValidateViewTypeProperties();
            ValidateLocalizationKey();
            ValidateLocalizedNavigationProperty();
            ValidateLocalizedTargetEntityName();
            ValidateJoinDescription();
        }

        private void ValidatePathUuid()
        {
            string errorMessage = null;
            SetValidationError("PathUuid", errorMessage);
        }

        private void ValidateNavigationProperty()
        {
            string errorMessage = null;
            SetValidationError("NavigationProperty", errorMessage);
        }

        private void ValidateTargetElementFullName()
        {
            string errorMessage = null;
            SetValidationError("TargetElementFullName", errorMessage);
        }
        private void ValidateTargetElementName()
        {
            string errorMessage = null;
            SetValidationError("TargetElementName", errorMessage);
        }

        private void ValidateTargetElementSemanticName()
        {
            string errorMessage = null;
            SetValidationError("TargetElementSemanticName", errorMessage);
        }

        private void ValidateNavigationPath()
        {
            string errorMessage = null;
            SetValidationError("NavigationPath", errorMessage);
        }

        /// <summary>
        /// Extends the base list with every property child followed by every nested path, so the
        /// framework sees both kinds of children alongside whatever the base class reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange( _viewTypeProperties.Cast<ViewModel>() );
            children.AddRange( _viewTypePaths.Cast<ViewModel>() );
            return children;
        }

        /// <summary>
        /// Routes a child by the name of the property it belongs to: the two known names go to the
        /// matching private collection, and any other name goes to the base class.
        /// </summary>
        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            if (propertyName == "ViewTypeProperties")
            {
              // The cast throws InvalidCastException if a child registered under this name is of
              // another type.
              _viewTypeProperties.Add( (ViewTypePropertyViewModel)childViewModel );
            }
            else if (propertyName == "ViewTypePaths")
            {
              _viewTypePaths.Add( (ViewTypePathViewModel)childViewModel );
            }
            else
            {
                base.AddChild( childViewModel, propertyName );
            }
            // The parent is set for every child, including those handled by the base class.
            childViewModel.SetParentViewModel(this);

        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var typedViewData = (ViewTypePathViewData)viewData;
            // Scalars are assigned first because Localize and SetJoinDescription below read
            // TargetElementFullName, TargetElementSemanticName, TargetElementName, LocalizationKey
            // and NavigationProperty; each assignment that changes a value re-runs the full
            // Validate and notifies.
            PathUuid = typedViewData.PathUuid;
            NavigationProperty = typedViewData.NavigationProperty;
            TargetElementFullName = typedViewData.TargetElementFullName;
            TargetElementName = typedViewData.TargetElementName;
            TargetElementSemanticName = typedViewData.TargetElementSemanticName;
            NavigationPath = typedViewData.NavigationPath;
            LocalizationKey = typedViewData.LocalizationKey;
            JoinDescription = typedViewData.JoinDescription;
            // Both child collections are rebuilt from the view data, passing this model to each
            // copy.
            _viewTypeProperties.CopyFromViewDataCollection( this, typedViewData.ViewTypeProperties );
            _viewTypePaths.CopyFromViewDataCollection( this, typedViewData.ViewTypePaths );
            // The localized names are not read from the view data but derived here, so they
            // reflect the keys and names just loaded.
            Localize();
            // A join description supplied by the view data is kept; only a null one is replaced by
            // the default from SetJoinDescription, which may itself be null.
            if( JoinDescription == null )
            {
                SetJoinDescription();
            }
        }

        protected override void CopyToViewData( ViewData viewData )
        {
            var typedViewData = (ViewTypePathViewData)viewData;
            // Writes back the identity, navigation property and full target name, then both child
            // collections converted to their view data types.
            typedViewData.PathUuid = PathUuid;
            typedViewData.NavigationProperty = NavigationProperty;
            typedViewData.TargetElementFullName = TargetElementFullName;
            typedViewData.ViewTypeProperties = _viewTypeProperties.GetViewDataCollection<ViewTypePropertyViewData>();
            typedViewData.ViewTypePaths = _viewTypePaths.GetViewDataCollection<ViewTypePathViewData>();
        }

        /// <summary>
        /// EntityId is read lazily when the sequence is enumerated; a null EntityId gives an empty
        /// sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if( EntityId != null )
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Backing store for ViewTypeProperties; it is readonly, so the wrapper and the SubElements
        /// container created in the constructor stay attached to this same instance.
        /// </summary>
        private readonly ViewModelCollection<ViewTypePropertyViewModel> _viewTypeProperties = new ViewModelCollection<ViewTypePropertyViewModel>();

        private readonly ViewModelCollection<ViewTypePathViewModel> _viewTypePaths = new ViewModelCollection<ViewTypePathViewModel>();

        private void ValidateViewTypePaths()
        {
            string errorMessage = null;
            SetValidationError("ViewTypePaths", errorMessage);
        }

        private void ValidateViewTypeProperties()
        {
            string errorMessage = null;
            SetValidationError("ViewTypeProperties", errorMessage);
        }

        private string _localizationKey;

        /// <summary>
        /// LocalizationKey of the ViewTypePath.
        /// </summary>
        public string LocalizationKey
        {
            get { return _localizationKey; }
            set
            {
                if( _localizationKey != value )
                {
                    _localizationKey = value;
                    Validate();
                    FirePropertyChanged( "LocalizationKey" );
                }
            }
        }

        private void ValidateLocalizationKey()
        {
            string errorMessage = null;
            SetValidationError("LocalizationKey", errorMessage);
        }

        private string _localizedNavigationProperty;

        /// <summary>
        /// LocalizedNavigationProperty of the ViewTypePath.
        /// </summary>
        public string LocalizedNavigationProperty
        {
            // Display value derived by Localize; unlike the stored values, its setter skips
            // Validate and only raises the notification.
            get { return _localizedNavigationProperty; }
            set
            {
                if( _localizedNavigationProperty != value )
                {
                    _localizedNavigationProperty = value;
                    FirePropertyChanged( "LocalizedNavigationProperty" );
                }
            }
        }

        private string _localizedTargetEntityName;

        /// <summary>
        /// LocalizedTargetEntityName of the ViewTypePath.
        /// </summary>
        public string LocalizedTargetEntityName
        {
            get { return _localizedTargetEntityName; }
            set
            {
                if( _localizedTargetEntityName != value )
                {
                    _localizedTargetEntityName = value;
                    FirePropertyChanged( "LocalizedTargetEntityName" );
                }
            }
        }

        private void ValidateLocalizedNavigationProperty()
        {
            string errorMessage = null;
            SetValidationError("LocalizedNavigationProperty", errorMessage);
        }

        private void ValidateLocalizedTargetEntityName()
        {
            string errorMessage = null;
            SetValidationError("LocalizedTargetEntityName", errorMessage);
        }

        /// <summary>
        /// Each lookup is an extension call on a key string with a second argument: the entity name
        /// comes from TargetElementFullName with TargetElementSemanticName, and the navigation name
        /// from LocalizationKey with NavigationProperty.
        /// </summary>
        private void Localize()
        {
            LocalizedTargetEntityName = TargetElementFullName.GetLocalizedString( TargetElementSemanticName );
            LocalizedNavigationProperty = LocalizationKey.GetLocalizedString( NavigationProperty );
        }

        private string _joinDescription;

        /// <summary>
        /// JoinDescription of the ViewTypePath.
        /// </summary>
        public string JoinDescription
        {
            get { return _joinDescription; }
            set
            {
                if( _joinDescription != value )
                {
                    _joinDescription = value;
                    Validate();
                    FirePropertyChanged( "JoinDescription" );
                }
            }
        }

        private void ValidateJoinDescription()
        {
            string errorMessage = null;
            SetValidationError("JoinDescription", errorMessage);
        }

        /// <summary>
        /// The default is built only when TargetElementFullName has non-whitespace text; otherwise
        /// the description is cleared to null.
        /// </summary>
        private void SetJoinDescription()
        {
            // Create default join description
            if( !string.IsNullOrWhiteSpace( TargetElementFullName ) )
            {
                // The lookup key is LocalizationKey followed by "|Description": a LocalizationKey
                // of "Customer" gives "Customer|Description", and a null LocalizationKey formats
                // as empty, giving "|Description".
                JoinDescription = string.Format( "{0}|Description", LocalizationKey ).GetLocalizedString( TargetElementName );
                // A result identical to TargetElementName is treated as no description: with
                // TargetElementName "Order" and a lookup returning "Order", JoinDescription ends
                // up null. Both assignments go through the setter, so each change validates and
                // notifies.
                if (JoinDescription == TargetElementName)
                {
                    JoinDescription = null;
                }
            }
            else
            {
                JoinDescription = null;                
            }            
        }

    }
}
