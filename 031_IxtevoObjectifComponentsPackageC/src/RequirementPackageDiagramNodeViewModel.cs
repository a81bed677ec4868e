/*
 * View model for a requirement package node on a package diagram. The node is a resizable box with
 * position, size, z-order, expansion and stereotype data, and it has two child view models: a
 * package diagram simple view and the package diagram itself. CopyFromViewData pulls all values
 * from the view data, gets the children through ViewModelFactory.GetOrCreate and then applies
 * default sizes; CopyToViewData writes back only layout and identity values. Most setters call
 * Validate, which runs every per-property validator, before raising PropertyChanged.
 * SemanticElementId and the deviance context ids come from the PackageDiagram child, which
 * InitTempSemanticElement can also create locally.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// A class representing an instance in a PackageDiagram.
    /// </summary>
    [ViewModel( typeof( RequirementPackageDiagramNodeViewData ) )]
    [ViewModelCommandSettings( SupportedExtendedViewModelCommandKind.Generic )]
    public partial class RequirementPackageDiagramNodeViewModel : GraphNodeViewModel
    {
        #region Properties

        /// <summary>
        /// Backing fields for properties spread over the partial parts below.
        /// _packageDiagramSimpleView and _packageDiagram are the child view models that GetChildren
        /// lists and AddChild assigns directly.
        /// </summary>
        private long _zIndex;
        private string _relativeCompartmentHeightsAsString;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private PackageDiagramSimpleViewModel _packageDiagramSimpleView;
        private bool _isExpanded;
        private RequirementPackageDiagramNodePackageDiagramViewModel _packageDiagram;
        private string _stereoTypeName;
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
        private string _intermediaryId;
        private EntityId _creationSemanticElementId;
        private long? _stereoTypeCustomColor;

        #endregion

        /// <summary>
        /// Flag combination: both the Visual and the Core command extension kinds are valid for
        /// this node.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.Visual | CommandExtensionKind.Core;
            }
        }

        /// <summary>
        /// SetDefaultSize runs before any view data is copied, so a new node starts with Width and
        /// Height 200. CollapsedHeight becomes 58 if the inherited value is at or below zero.
        /// InitializeNodeElements has an empty body.
        /// </summary>
        public RequirementPackageDiagramNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        public override long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Unchanged values skip both validation and notification. A changed value runs
                // Validate first, so the validation state is already updated when listeners hear
                // of the change.
                if ( _zIndex != value )
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged( nameof(ZIndex) );
                }
            }
        }

        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }
            set
            {
                if ( _relativeCompartmentHeightsAsString != value )
                {
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged( nameof(RelativeCompartmentHeightsAsString) );
                }
            }
        }

        public override double Width
        {
            get { return _width; }
            set
            {
                // Doubles compare with !=, so -0 and 0 count as equal, while NaN never equals
                // itself and re-raises on every assignment.
                if ( _width != value )
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged( nameof(Width) );
                }
            }
        }

        public override double X
        {
            get { return _x; }
            set
            {
                if ( _x != value )
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged( nameof(X) );
                }
            }
        }

        public override double Y
        {
            get { return _y; }
            set
            {
                if ( _y != value )
                {
                    _y = value;
                    Validate();
                    FirePropertyChanged( nameof(Y) );
                }
            }
        }

        public override double Height
        {
            get { return _height; }
            set
            {
                if ( _height != value )
                {
                    _height = value;
                    Validate();
                    FirePropertyChanged( nameof(Height) );
                }
            }
        }

        public PackageDiagramSimpleViewModel PackageDiagramSimpleView
        {
            get { return _packageDiagramSimpleView; }
            set
            {
                // Reference comparison: a different child object, even one with equal content,
                // counts as a change. A new non-null child is parented to this node before
                // validation and notification.
                if ( _packageDiagramSimpleView != value )
                {
                    _packageDiagramSimpleView = value;

                    if( _packageDiagramSimpleView != null )
                        _packageDiagramSimpleView.SetParentViewModel( this );

                    Validate();
                    FirePropertyChanged( nameof(PackageDiagramSimpleView) );
                }
            }
        }

        #region Validation

        /// <summary>
        /// Runs all fourteen validators in a fixed order on each call. Every setter that calls
        /// Validate therefore re-submits the message for every property, not only for the one that
        /// changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidatePackageDiagramSimpleView();
            ValidateIsExpanded();
            ValidatePackageDiagram();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateCreationSemanticElementId();
            ValidateStereoTypeCustomColor();
        }

        #region ZIndex

        private void ValidateZIndex()
        {
            // default(string) is null, so this rule submits no message for any ZIndex; the other
            // validators below follow the same pattern for their own property.
            var errorMessage = default( string );
            SetValidationError(nameof( ZIndex ), errorMessage);
        }

        #endregion

        #region RelativeCompartmentHeightsAsString

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            var errorMessage = default( string );
            SetValidationError(nameof( RelativeCompartmentHeightsAsString ), errorMessage);
        }

        #endregion

        #region Width

        private void ValidateWidth()
        {
            var errorMessage = default( string );
            SetValidationError(nameof( Width ), errorMessage);
        }

        #endregion

        #region X

        private void ValidateX()
        {
            var errorMessage = default( string );
            SetValidationError(nameof( X ), errorMessage);
        }

        #endregion

        #region Y

        private void ValidateY()
        {
            var errorMessage = default( string );
            SetValidationError(nameof( Y ), errorMessage);
        }

        #endregion

        #region Height

        private void ValidateHeight()
        {
            var errorMessage = default( string );
            SetValidationError(nameof( Height ), errorMessage);
        }

        #endregion

        #region PackageDiagramSimpleView

        private void ValidatePackageDiagramSimpleView()
        {
            var errorMessage = default( string );
            SetValidationError(nameof( PackageDiagramSimpleView ), errorMessage);
        }

        #endregion

        #endregion

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base children, then appends both fields even when they are null, so
            // the returned list can hold null entries.
            List<ViewModel> children = base.GetChildren();
            children.Add( _packageDiagramSimpleView );
            children.Add( _packageDiagram );
            return children;
        }

        protected override void AddChild( ViewModel childViewModel, string propertyName )
        {
            // Matched by string literal, which must stay equal to the PackageDiagramSimpleView
            // property name. Both branches assign fields directly rather than through the setters,
            // so no Validate and no PropertyChanged run.
            if ( propertyName == "PackageDiagramSimpleView" )
            {
                _packageDiagramSimpleView = (PackageDiagramSimpleViewModel)childViewModel;
            }
            else if ( propertyName == nameof(PackageDiagram) )
            {
                _packageDiagram = (RequirementPackageDiagramNodePackageDiagramViewModel)childViewModel;
            }
            else
            {
                // Names other than the two child properties are left to the base class.
                base.AddChild( childViewModel, propertyName );
            }

            
            // Runs after every branch, base included, so the child always ends up parented to this
            // node.
            childViewModel.SetParentViewModel( parent: this );
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            var castedRequirementPackageDiagramNodeViewData = (RequirementPackageDiagramNodeViewData)viewData;

            // Scalar values go through their setters, each validating and notifying only on
            // change. The StereoTypeName and StereoTypeId setters do not call Validate.
            ZIndex = castedRequirementPackageDiagramNodeViewData.ZIndex;
            RelativeCompartmentHeightsAsString = castedRequirementPackageDiagramNodeViewData
                                                .RelativeCompartmentHeightsAsString;
            Width = castedRequirementPackageDiagramNodeViewData.Width;
            X = castedRequirementPackageDiagramNodeViewData.X;
            Y = castedRequirementPackageDiagramNodeViewData.Y;
            Height = castedRequirementPackageDiagramNodeViewData.Height;
            IsExpanded = castedRequirementPackageDiagramNodeViewData.IsExpanded;
            StereoTypeName = castedRequirementPackageDiagramNodeViewData.StereoTypeName;
            StereoTypeId = castedRequirementPackageDiagramNodeViewData.StereoTypeId;
            IntermediaryId = castedRequirementPackageDiagramNodeViewData.IntermediaryId;
            CreationSemanticElementId = castedRequirementPackageDiagramNodeViewData.CreationSemanticElementId;
            StereoTypeCustomColor = castedRequirementPackageDiagramNodeViewData.StereoTypeCustomColor;

            // Children are obtained from ViewModelFactory.GetOrCreate with this node as owner. A
            // null child in the view data clears the property, and the setter then validates and
            // notifies.
            PackageDiagramSimpleView = castedRequirementPackageDiagramNodeViewData.PackageDiagramSimpleView
                                      == null
                ? null
                : ViewModelFactory.GetOrCreate<PackageDiagramSimpleViewModel>(
                    this,
                    castedRequirementPackageDiagramNodeViewData.PackageDiagramSimpleView );

            PackageDiagram = castedRequirementPackageDiagramNodeViewData.PackageDiagram
                            == null
                ? null
                : ViewModelFactory.GetOrCreate<RequirementPackageDiagramNodePackageDiagramViewModel>( this,
                    castedRequirementPackageDiagramNodeViewData.PackageDiagram );

            // Runs last so that zero or negative sizes copied above are replaced. For example,
            // view data with Width 0 and Height 120 ends with Width 200 and Height 120, and a
            // later CopyToViewData writes the 200 back.
            SetDefaultSize();
        }

        private void SetDefaultSize()
        {
            // CollapsedHeight is inherited. Only values at or below zero are replaced, so a copied
            // positive size is kept.
            if ( CollapsedHeight <= 0 )
            {
                CollapsedHeight = 58d;
            }

            if ( Width <= 0 )
            {
                Width = 200d;
            }

            if ( Height <= 0 )
            {
                Height = 200d;
            }
        }

        /// <summary>
        /// Stereotype name and id, and both child view models, are read from view data but never
        /// written back here.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
        {
            // Same cast as in CopyFromViewData; view data of another type throws
            // InvalidCastException.
            var castedRequirementPackageDiagramNodeViewData = (RequirementPackageDiagramNodeViewData)viewData;

            castedRequirementPackageDiagramNodeViewData.ZIndex = ZIndex;
            castedRequirementPackageDiagramNodeViewData.RelativeCompartmentHeightsAsString =
                RelativeCompartmentHeightsAsString;
            castedRequirementPackageDiagramNodeViewData.Width = Width;
            castedRequirementPackageDiagramNodeViewData.X = X;
            castedRequirementPackageDiagramNodeViewData.Y = Y;
            castedRequirementPackageDiagramNodeViewData.Height = Height;
            castedRequirementPackageDiagramNodeViewData.IsExpanded = IsExpanded;

            castedRequirementPackageDiagramNodeViewData.IntermediaryId = IntermediaryId;
            castedRequirementPackageDiagramNodeViewData.CreationSemanticElementId = CreationSemanticElementId;
            // A null custom color is written back as null, which its property comment defines as
            // using the stereotype's default color.
            castedRequirementPackageDiagramNodeViewData.StereoTypeCustomColor = StereoTypeCustomColor;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields, in order and skipping nulls: own id, stereotype id, creation semantic
            // element id. The PackageDiagram child's id is not among them.
            if ( EntityId != null )
            {
                yield return EntityId;
            }

            if ( StereoTypeId != null )
            {
                yield return StereoTypeId;
            }

            if ( CreationSemanticElementId != null )
            {
                yield return CreationSemanticElementId;
            }
        }
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        public override bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Toggling the value validates and notifies; assigning the same value does
                // neither.
                if ( _isExpanded != value )
                {
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged( nameof(IsExpanded) );
                }
            }
        }

        #region IsExpanded

        /// <summary>
        /// Validates the predefined rules for this ViewModel to check if the state is valid.
        /// </summary>
        private void ValidateIsExpanded()
        {
            var errorMessage = default( string );
            SetValidationError( nameof(IsExpanded), errorMessage );
        }

        #endregion
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        #region Properties

        public RequirementPackageDiagramNodePackageDiagramViewModel PackageDiagram
        {
            get { return _packageDiagram; }
            private set
            {
                // The setter is private, so the property changes only inside this class: through
                // CopyFromViewData and InitTempSemanticElement, or at field level through
                // AddChild, which skips this logic.
                if ( _packageDiagram != value )
                {
                    _packageDiagram = value;

                    if( _packageDiagram != null )
                        _packageDiagram.SetParentViewModel( this );

                    Validate();
                    FirePropertyChanged( nameof(PackageDiagram) );
                }
            }
        }

        #endregion

        /// <summary>
        /// Replaces any existing PackageDiagram with a new, locally created child. The setter
        /// parents it, validates and raises PackageDiagram before Init is called with the given id
        /// and no owner.
        /// </summary>
        public void InitTempSemanticElement( EntityId semanticElementId )
        {
            PackageDiagram = new RequirementPackageDiagramNodePackageDiagramViewModel();
            PackageDiagram.Init( semanticElementId, ownerEntityId: null );
        }

        #region Validation

        /// <summary>
        /// Validates the predefined rules for this ViewModel to check if the state is valid.
        /// </summary>
        private void ValidatePackageDiagram()
        {
            var errorMessage = default( string );
            SetValidationError( nameof(PackageDiagram), errorMessage );
        }

        #endregion
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the semantic element ID of this ViewModel.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewData.EntityId SemanticElementId
        {
            get
            {
                // Derived, not stored: null until a PackageDiagram child exists, otherwise that
                // child's EntityId. It raises no change notification of its own.
                var semanticElementId = default( Ixtevo.RiaFramework.RiaViewData.EntityId );
                if( _packageDiagram != null)
                    semanticElementId = _packageDiagram.EntityId;
                return semanticElementId;
            }
        }

        #endregion
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        #region Properties

        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            protected set
            {
                // Unlike the layout setters, this one raises PropertyChanged without running
                // Validate.
                if ( _stereoTypeName != value )
                {
                    _stereoTypeName = value;
                    FirePropertyChanged( nameof(StereoTypeName) );
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the predefined rules for this ViewModel to check if the state is valid.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            var errorMessage = default( string );
            SetValidationError( nameof(StereoTypeName), errorMessage );
        }

        #endregion
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        #region Properties

        /// <summary>
        /// Gets the ID of the StereoType used for this ViewModel.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // Stored unconditionally, even when the comparison below decides not to notify.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                // Notifies for null to non-null, or for ids that differ under EqualsIgnoreVersion;
                // a version-only change is stored silently, and Validate is not called.
                if ( oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) )
                {
                    FirePropertyChanged( nameof(StereoTypeId) );
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validates the predefined rules for this ViewModel to check if the state is valid.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            var errorMessage = default( string );
            SetValidationError( nameof(StereoTypeId), errorMessage );
        }

        #endregion
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        public override string IntermediaryId
        {
            get { return _intermediaryId; }
            set
            {
                // String comparison by value; only a real change validates and notifies.
                if ( _intermediaryId != value )
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged( nameof(IntermediaryId) );
                }
            }
        }

        #region Validation

        /// <summary>
        /// Validates the predefined rules for this ViewModel to check if the state is valid.
        /// </summary>
        private void ValidateIntermediaryId()
        {
            var errorMessage = default( string );
            SetValidationError( nameof(IntermediaryId), errorMessage );
        }

        #endregion
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        /// <summary>
        /// Has no body, so the constructor's call to it has no effect.
        /// </summary>
        private void InitializeNodeElements()
        {
        }
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        /// <summary>
        /// Yields nothing when no package diagram is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Include the Package Diagram (model) as deviance command context
            // when e.g. deleting the Package Diagram Node the delete/remove commands for all
            // elements contained by the Package Diagram Node will be displayed in the same context menu.
            if (PackageDiagram != null)
                yield return PackageDiagram.EntityId;
        }
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        public EntityId CreationSemanticElementId
        {
            get { return _creationSemanticElementId; }
            set
            {
                // Unlike the other setters, Validate runs on every assignment, even when the id is
                // unchanged. Notification then follows the same EqualsIgnoreVersion rule as
                // StereoTypeId.
                var oldValue = _creationSemanticElementId;
                _creationSemanticElementId = value;

                Validate();

                if ( oldValue == null && _creationSemanticElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_creationSemanticElementId))
                {
                    FirePropertyChanged( nameof(CreationSemanticElementId) );
                }
            }
        }

        private void ValidateCreationSemanticElementId()
        {
            var errorMessage = default( string );
            SetValidationError( nameof(CreationSemanticElementId), errorMessage );
        }
    }

    public partial class RequirementPackageDiagramNodeViewModel
    {
        /// <summary>
        /// Gets or sets an optional custom color to use for the StereoType when displaying the Type Compartment on this Diagram Element ( if StereoTypeStyle allows ).
        /// If null, the StereoType's default color will be used.
        /// </summary>
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                long? oldValue = _stereoTypeCustomColor;
                long? newValue = value;
                // Nullable comparison: null equals null, and null differs from any value. For
                // example, setting 5 after null raises one notification, and setting null twice
                // raises none.
                if ( oldValue != newValue )
                {
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged( nameof( StereoTypeCustomColor ) );
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            var errorMessage = default( string );
            SetValidationError( nameof( StereoTypeCustomColor ), errorMessage );
        }
    }
}
