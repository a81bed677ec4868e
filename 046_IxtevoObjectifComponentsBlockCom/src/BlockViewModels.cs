/*
 * Wraps five kinds of view data for signals in block diagrams as bindable view models: a signal
 * with its property list, a single signal property, a dialog for editing a signal property, a
 * signal property as shown inside a node, and the diagram node that holds a signal. Each model is
 * filled from its ViewData type in CopyFromViewData, and the editable ones write their values back
 * in CopyToViewData. Setters raise PropertyChanged only when the value really changes, and the
 * validating models rerun their whole Validate pass on most edits. Child models are linked in two
 * ways, through AddChild by property name or through typed property setters, and both paths set
 * the child's parent to the owning model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

/// <summary>
/// The attribute pairs this model with SignalViewData. It owns an ordered list of signal property
/// children plus an optional current-state child.
/// </summary>
[ViewModelAttribute( typeof( SignalViewData ) )]
[ViewModelCommandSettingsAttribute( SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic )]
public class SignalViewModel : ViewModel
{
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;

    /// <summary>
    /// This is the mutable backing list, and outside code sees it only through the read-only
    /// SignalProperties wrapper. In this class only AddChild and CopyFromViewData change it.
    /// </summary>
    private readonly ViewModelCollection< SignalPropertyViewModel > _signalProperties = new ViewModelCollection< SignalPropertyViewModel >();

    /// <summary>
    /// The composite list is built once in the constructor and holds the SignalProperties wrapper
    /// rather than the backing list itself.
    /// </summary>
    private ObservableCompositeList _subElements;

    public SignalViewModel()
    {
                // The wrapper must exist before InitSubElements runs, because that method adds
                // SignalProperties to the composite list. Swapping these two lines would hand it a
                // null list.
                SignalProperties      = new ReadOnlyObservableCollection< SignalPropertyViewModel >( _signalProperties );
        InitSubElements();
    }

    private void InitSubElements()
    {
        // The list is built locally and assigned to the field only after the property list has
        // been added, so _subElements is never seen half-filled.
        ObservableCompositeList subElements = new ObservableCompositeList();
        subElements.AddList( SignalProperties );
        _subElements = subElements;
    }

    /// <summary>
    /// This has no setter, and InitSubElements is the only place the field is assigned.
    /// </summary>
    public ObservableCompositeList SubElements
    {
        get { return _subElements; }
    }

    public string Name
    {
        get { return _name; }
        internal set
        {
            if( _name != value )
            {
                _name = value;
                FirePropertyChanged( "Name" );
            }
        }
    }

    private bool _isExpanded;

    /// <summary>
    /// This flag is view-only state: CopyFromViewData never sets it, so it keeps its value across
    /// reloads from view data.
    /// </summary>
    public bool IsExpanded
    {
        get { return _isExpanded; }
        set
        {
            if( _isExpanded != value )
            {
                _isExpanded = value;
                FirePropertyChanged( "IsExpanded" );
            }
        }
    }

    public string StereoTypeName
    {
        get { return _stereoTypeName; }
        internal set
        {
            if( _stereoTypeName != value )
            {
                _stereoTypeName = value;
                FirePropertyChanged( "StereoTypeName" );
            }
        }
    }
    public EntityId StereoTypeId
    {
        get { return _stereoTypeId; }
        internal set
        {
            // The new id is stored first and the notification is decided afterwards. It fires when
            // the id goes from null to non-null, or when the old id is not EqualsIgnoreVersion to
            // the new one. For example, replacing an id with the same id at a newer version
            // updates the field silently, and null to null raises nothing.
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;

            if( ( oldValue == null && _stereoTypeId != null ) 
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
            {
                FirePropertyChanged( "StereoTypeId" );
            }
        }
    }
    private string _stereoTypeHierarchy;

    public string StereoTypeHierarchy
    {
        get { return _stereoTypeHierarchy; }
        internal set
        {
            if( _stereoTypeHierarchy != value )
            {
                _stereoTypeHierarchy = value;
                FirePropertyChanged( "StereoTypeHierarchy" );
            }
        }
    }

    public      ReadOnlyObservableCollection< SignalPropertyViewModel > SignalProperties  { get; private set; }
    private CurrentElementStateViewModel _currentElementStateView;

    /// <summary>
    /// The child list for the framework is whatever the base returns, then every signal property in
    /// list order, then the current-state child.
    /// </summary>
    protected override List< ViewModel > GetChildren()
    {
        var children = base.GetChildren();
        children.AddRange( _signalProperties.Cast<ViewModel>  ());
        children.Add( _currentElementStateView );
        return children;
    }

    /// <summary>
    /// Each child is routed by the property name it belongs to. Signal properties are appended to
    /// the list, and the state child is stored in the field directly without raising
    /// PropertyChanged. Any other name goes to the base, and in every branch the child's parent is
    /// then set to this model.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
        if( propertyName == "SignalProperties" )
        {
            _signalProperties.Add( (SignalPropertyViewModel)childViewModel );

        }
        else if( propertyName == "CurrentElementStateView" )
        {
            _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
        }
        else
        {
            base.AddChild( childViewModel, propertyName );
        }
        
        childViewModel.SetParentViewModel( this );
    }

    protected override void CopyFromViewData( ViewData viewData )
    {
        // The cast throws InvalidCastException if any other ViewData type is passed in.
        var viewModelTypedViewData = ( SignalViewData )viewData;
        Name = viewModelTypedViewData.Name;
        StereoTypeName = viewModelTypedViewData.StereoTypeName;
        // This goes through the setter, so the version-insensitive comparison decides whether the
        // stereotype id change is announced.
        StereoTypeId = viewModelTypedViewData.StereoTypeId;

        StereoTypeHierarchy = viewModelTypedViewData.StereoTypeHierarchy;


        // The view data's SignalProperties are handed to the collection together with this model
        // as the owning parent.
        _signalProperties.CopyFromViewDataCollection( this, viewModelTypedViewData.SignalProperties );
        // A missing CurrentElementStateView clears the child to null. Otherwise the factory
        // supplies a model with this model as owner, and the setter parents it and announces it
        // when the instance differs.
        CurrentElementStateView = viewModelTypedViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>( this, viewModelTypedViewData.CurrentElementStateView ) : null;
    }

    /// <summary>
    /// This reports the signal's own id and its stereotype id, each only when not null. A signal
    /// without a stereotype yields just its own id, and one with neither id yields nothing.
    /// </summary>
    protected override IEnumerable< EntityId > GetObservedEntityIds()
    {
        if( EntityId != null ) yield return EntityId;

        if( StereoTypeId != null ) yield return StereoTypeId;
    }

    public CurrentElementStateViewModel CurrentElementStateView
    {
        get { return _currentElementStateView; }
        private set
        {
            // The comparison is by reference: assigning the same instance does nothing, while a
            // different instance, even one with equal data, is stored and announced. A null value
            // clears the child and sets no parent.
            if( !ReferenceEquals( _currentElementStateView, value ) )
            {
                _currentElementStateView = value;
                if( _currentElementStateView != null )
                {
                    _currentElementStateView.SetParentViewModel( this );
                }
                FirePropertyChanged("CurrentElementStateView");
            }
        }
    }
}

/// <summary>
/// This is the leaf model for one entry of SignalViewModel.SignalProperties. It has no children of
/// its own and is filled from SignalPropertyViewData only.
/// </summary>
[ViewModelAttribute( typeof( SignalPropertyViewData ) )]
[ViewModelCommandSettingsAttribute( SupportedExtendedViewModelCommandKind.Dynamic )]
public class SignalPropertyViewModel : ViewModel
{
    private string _name;
    public string Name
    {
        get { return _name; }
        internal set
        {
            if( _name != value )
            {
                _name = value;
                FirePropertyChanged( "Name" );
            }
        }
    }
    private string _stereoTypeName;
    public string StereoTypeName
    {
        get { return _stereoTypeName; }
        internal set
        {
            if( _stereoTypeName != value )
            {
                _stereoTypeName = value;
                FirePropertyChanged( "StereoTypeName" );
            }
        }
    }
    private EntityId _stereoTypeId;
    public EntityId StereoTypeId
    {
        get { return _stereoTypeId; }
        internal set
        {
            // The decision is the same as for the signal's stereotype id: a change between ids
            // that match except for version is stored but not announced.
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;

            if( ( oldValue == null && _stereoTypeId != null ) 
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
            {
                FirePropertyChanged( "StereoTypeId" );
            }
        }
    }
    private string _stereoTypeHierarchy;

    public string StereoTypeHierarchy
    {
        get { return _stereoTypeHierarchy; }
        internal set
        {
            if( _stereoTypeHierarchy != value )
            {
                _stereoTypeHierarchy = value;
                FirePropertyChanged( "StereoTypeHierarchy" );
            }
        }
    }


    public SignalPropertyViewModel()
    {

    }

    /// <summary>
    /// All four values pass through their setters, so on a reload only the ones that differ from
    /// the current state raise PropertyChanged.
    /// </summary>
    protected override void CopyFromViewData( ViewData viewData )
    {
        var viewModelTypedViewData = ( SignalPropertyViewData )viewData;
        Name = viewModelTypedViewData.Name;
        StereoTypeName = viewModelTypedViewData.StereoTypeName;
        StereoTypeId = viewModelTypedViewData.StereoTypeId;

        StereoTypeHierarchy = viewModelTypedViewData.StereoTypeHierarchy;
    }

    /// <summary>
    /// This yields at most two ids, the property's own and its stereotype's, skipping whichever is
    /// null.
    /// </summary>
    protected override IEnumerable< EntityId > GetObservedEntityIds()
    {
        if( EntityId != null )
            yield return EntityId;

        if( StereoTypeId != null )
            yield return StereoTypeId;
    }
}

/// <summary>
/// This dialog model is for entering a signal property. Every change to Name, TypeId, Description,
/// TabPositionSettings or Element reruns the full Validate pass, and errors are recorded per
/// property name through SetValidationError.
/// </summary>
[ViewModelAttribute( typeof( SignalPropertyDialogData ) )]
public class SignalPropertyDialogModel : ValidatingViewModel, IDialogModel
{
    private string _name;
    public string Name
    {
        get { return _name; }
        // Validation runs after the field is stored and before PropertyChanged, so listeners that
        // read errors on the notification already see the result for the new name.
        set
        {
            if( _name != value )
            {
                var oldValue = _name;
                _name = value;
                Validate();
                FirePropertyChanged( "Name" );
            }
        }
    }
    public Action<ViewModel> ProcessResultAction { get; set; }

    private EntityId _typeId;

    public EntityId TypeId
    {
        get { return _typeId; }
        // Unlike the string setters, this runs Validate on every assignment, even when the same id
        // is assigned again. Its PropertyChanged rule is the version-insensitive one used for the
        // stereotype ids.
        set
        {
            EntityId oldValue = _typeId;
            _typeId = value;
            Validate();

            if( ( oldValue == null && _typeId != null ) 
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _typeId ) ) )
            {
                FirePropertyChanged( "TypeId" );
            }
        }
    }
    private string _typeName;

    public string TypeName
    {
        get { return _typeName; }
        // Setting TypeName on its own does not validate; SetTypeName is the path that also reruns
        // Validate.
        internal set
        {
            if( _typeName != value )
            {
                _typeName = value;
                FirePropertyChanged( "TypeName" );
            }
        }
    }

    public SignalPropertyDialogModel()
    {
        
    }
    /// <summary>
    /// Every property check runs in a fixed order. Only ValidateName and ValidateElement can
    /// produce a message. The other six always pass null for their property name.
    /// </summary>
    protected override void Validate()
    {
        ValidateName();
        ValidateTypeId();
        ValidateTypeName();
        ValidateElement();
        ValidateDescription();
        ValidateTabPositionSettings();
        ValidateIsReadOnly();
        ValidateProcessResultAction();
    }
    private void ValidateName()
    {
        string nameValidationError = null;
        // Null and empty names fail, but whitespace does not: a name of a single space passes,
        // while an empty name gets the localized NameIsEmpty message.
        if( string.IsNullOrEmpty( _name ) )
        {
            nameValidationError = LocalizationService.Localize( "GenericDialog_Validation_NameIsEmpty" );
        }
        SetValidationError( "Name", nameValidationError );
    }
    private void ValidateTypeId()
    {
        string typeIdValidationError = null;
        SetValidationError( "TypeId", typeIdValidationError );
    }
    private void ValidateTypeName()
    {
        string typeNameValidationError = null;
        SetValidationError( "TypeName", typeNameValidationError );
    }

    protected override void CopyFromViewData( ViewData viewData )
    {
        // The order matters for validation. Name, TypeId, Description and TabPositionSettings each
        // trigger Validate while Element still holds its previous value, so on a first load the
        // Element error is set during those passes. It is cleared only once Element is assigned on
        // the last line, and only if that element has a stereotype id.
        var viewModelTypedViewData = ( SignalPropertyDialogData )viewData;
        Name = viewModelTypedViewData.Name;
        TypeName = viewModelTypedViewData.TypeName;
        TypeId = viewModelTypedViewData.TypeId;
        Description = viewModelTypedViewData.Description;
        TabPositionSettings = viewModelTypedViewData.TabPositionSettings;
        Element = viewModelTypedViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>( this, viewModelTypedViewData.Element ) : null;
    }

    protected override void CopyToViewData( ViewData viewData )
    {
        // Element is written back as the view data held by the element model, or as null when no
        // element is set.
        var viewModelTypedViewData = ( SignalPropertyDialogData )viewData;
        viewModelTypedViewData.Name = Name;
        viewModelTypedViewData.TypeId = TypeId;
        viewModelTypedViewData.Description = Description;
        viewModelTypedViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
        viewModelTypedViewData.TabPositionSettings = TabPositionSettings;
    }

    /// <summary>
    /// This yields the dialog's own id and the chosen type id, skipping whichever is null.
    /// </summary>
    protected override IEnumerable< EntityId > GetObservedEntityIds()
    {
        if( EntityId != null )
            yield return EntityId;

        if( TypeId != null )
            yield return TypeId;
    }
    /// <summary>
    /// Other code in the assembly uses this to set the displayed type name and refresh every
    /// validation entry in one step.
    /// </summary>
    internal void SetTypeName( string name )
    {
        TypeName = name;
        Validate();
    }
    private ElementViewModel _element;

    public ElementViewModel Element
    {
        get { return _element; }
        set
        {
            // This uses the same reference rule as the other child setters. Validate runs after
            // the parent link is set and before PropertyChanged, so the Element error already
            // reflects the new element when listeners are notified.
            if( !ReferenceEquals( _element, value ) )
            {
                _element = value;
                if( _element != null )
                {
                    _element.SetParentViewModel( this );
                }
                Validate();
                FirePropertyChanged("Element");
            }
        }
    }

    /// <summary>
    /// The element must exist and carry a stereotype id. If either is missing, the localized
    /// StereotypeIsMissing message is recorded under the key Element.
    /// </summary>
    private void ValidateElement()
    {
        string elementValidationError = null;
        if( _element == null || _element.StereoTypeId == null )
        {
            elementValidationError = LocalizationService.Localize( "GenericDialog_Validation_StereotypeIsMissing" );
        }
        SetValidationError( "Element", elementValidationError );
    }

    protected override List< ViewModel > GetChildren()
    {
        var children = base.GetChildren();
        children.Add( _element );
        return children;
    }

    /// <summary>
    /// Only the Element name is handled here, and it is stored in the field directly, so neither
    /// Validate nor PropertyChanged runs. Every child still gets this model as its parent.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
        if( propertyName == "Element" )
        {
            _element = (ElementViewModel)childViewModel;

        }
        else
        {
            base.AddChild( childViewModel, propertyName );
        }
        
        childViewModel.SetParentViewModel( this );
    }
    private string _description;

    public string Description
    {
        get { return _description; }
        set
        {
            if( _description != value )
            {
                var oldValue = _description;
                _description = value;
                Validate();
                FirePropertyChanged( "Description" );
            }
        }
    }
    private void ValidateDescription()
    {
        string descriptionValidationError = null;
        SetValidationError( "Description", descriptionValidationError );
    }
    private string _tabPositionSettings;

    public string TabPositionSettings
    {
        get { return _tabPositionSettings; }
        set
        {
            if( _tabPositionSettings != value )
            {
                var oldValue = _tabPositionSettings;
                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged( "TabPositionSettings" );
            }
        }
    }
    private void ValidateTabPositionSettings()
    {
        string tabPositionSettingsValidationError = null;
        SetValidationError( "TabPositionSettings", tabPositionSettingsValidationError );
    }
    private bool _isReadOnly;

    /// <summary>
    /// This flag is not among Validate's error sources and is not copied to or from view data. Its
    /// setter only stores the flag and notifies.
    /// </summary>
    public bool IsReadOnly
    {
        get { return _isReadOnly; }
        set
        {
            if( _isReadOnly != value )
            {
                _isReadOnly = value;
                FirePropertyChanged( "IsReadOnly" );
            }
        }
    }
    private void ValidateIsReadOnly()
    {
        string isReadOnlyValidationError = null;
        SetValidationError( "IsReadOnly", isReadOnlyValidationError );
    }

    private void ValidateProcessResultAction()
    {
        string processResultActionValidationError = null;
        SetValidationError( "ProcessResultAction", processResultActionValidationError );
    }
}

/// <summary>
/// This is a read-only projection of a signal property as it appears inside a signal node, carrying
/// both a type and a stereotype. All its setters are internal, and it is filled only from
/// SignalNodeSignalPropertyViewData.
/// </summary>
[ViewModelAttribute( typeof( SignalNodeSignalPropertyViewData ) )]
[ViewModelCommandSettingsAttribute( SupportedExtendedViewModelCommandKind.Dynamic )]
public class SignalNodeSignalPropertyViewModel : ViewModel
{
    private string _typeName;
    public string TypeName
    {
        get { return _typeName; }
        internal set
        {
            if( _typeName != value )
            {
                _typeName = value;
                FirePropertyChanged( "TypeName" );
            }
        }
    }
    private string _name;
    public string Name
    {
        get { return _name; }
        internal set
        {
            if( _name != value )
            {
                _name = value;
                FirePropertyChanged( "Name" );
            }
        }
    }
    private EntityId _typeId;
    public EntityId TypeId
    {
        get { return _typeId; }
        internal set
        {
            // The change rule matches the other ids here: only null-to-value or a change beyond
            // the version is announced.
            EntityId oldValue = _typeId;
            _typeId = value;

            if( ( oldValue == null && _typeId != null ) 
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _typeId ) ) )
            {
                FirePropertyChanged( "TypeId" );
            }
        }
    }
    private string _stereoTypeName;
    public string StereoTypeName
    {
        get { return _stereoTypeName; }
        internal set
        {
            if( _stereoTypeName != value )
            {
                _stereoTypeName = value;
                FirePropertyChanged( "StereoTypeName" );
            }
        }
    }
    private EntityId _stereoTypeId;
    public EntityId StereoTypeId
    {
        get { return _stereoTypeId; }
        internal set
        {
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;

            if( ( oldValue == null && _stereoTypeId != null ) 
                || ( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
            {
                FirePropertyChanged( "StereoTypeId" );
            }
        }
    }
    private string _stereoTypeHierarchy;

    public string StereoTypeHierarchy
    {
        get { return _stereoTypeHierarchy; }
        internal set
        {
            if( _stereoTypeHierarchy != value )
            {
                _stereoTypeHierarchy = value;
                FirePropertyChanged( "StereoTypeHierarchy" );
            }
        }
    }


    public SignalNodeSignalPropertyViewModel()
    {

    }

    protected override void CopyFromViewData( ViewData viewData )
    {
        var viewModelTypedViewData = ( SignalNodeSignalPropertyViewData )viewData;
        TypeName = viewModelTypedViewData.TypeName;
        Name = viewModelTypedViewData.Name;
        TypeId = viewModelTypedViewData.TypeId;
        StereoTypeName = viewModelTypedViewData.StereoTypeName;
        StereoTypeId = viewModelTypedViewData.StereoTypeId;

        StereoTypeHierarchy = viewModelTypedViewData.StereoTypeHierarchy;
    }

    /// <summary>
    /// This yields up to three ids in the order own, type, stereotype, leaving out any that are
    /// null.
    /// </summary>
    protected override IEnumerable< EntityId > GetObservedEntityIds()
    {
        if( EntityId != null )
            yield return EntityId;

        if( TypeId != null )
            yield return TypeId;

        if( StereoTypeId != null )
            yield return StereoTypeId;
    }

    /// <summary>
    /// Unlike GetObservedEntityIds, this yields only the model's own id, and yields it even when it
    /// is null.
    /// </summary>
    protected override IEnumerable< EntityId > GetDevianceCommandContextEntityIds()
    {
        yield return EntityId;
    }
}

/// <summary>
/// This is the diagram node for a signal. It keeps the layout values the diagram needs (position,
/// size, z order, expansion, compartment heights and an intermediary id) and holds the signal model
/// whose ids act as the node's semantic element.
/// </summary>
[ViewModelAttribute( typeof( SignalNodeViewData ) )]
[ViewModelCommandSettingsAttribute( SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic )]
public class SignalNodeViewModel : GraphNodeViewModel
{
    /// <summary>
    /// SetDefaultSize runs before any view data arrives, so a new node starts at 200 by 200 with a
    /// collapsed height of 45 whenever those values are not positive. Each size assignment goes
    /// through a setter that validates and notifies.
    /// </summary>
    public SignalNodeViewModel()
    {
        SetDefaultSize(); 
        InitializeNodeElements();
    }

    /// <summary>
    /// This is null while no signal is attached, because of the null-conditional access.
    /// </summary>
    public override EntityId SemanticElementId => _signal?.EntityId;

    public EntityId SemanticElementOwnerId => _signal?.OwnerEntityId;

    private long _zIndex;
    public override long ZIndex
    {
        get { return _zIndex; }
        // All layout setters here share one pattern: do nothing if the value is equal, otherwise
        // store it, run the full Validate pass, then raise PropertyChanged. For the doubles the
        // equality is exact, so going from 100.0 to 100.0000001 counts as a change.
        set
        {
            if( _zIndex != value )
            {
                var oldValue = _zIndex;
                _zIndex = value;
                Validate();
                FirePropertyChanged( "ZIndex" );
            }
        }
    }
    private bool _isExpanded;
    public override bool IsExpanded
    {
        get { return _isExpanded; }
        set
        {
            if( _isExpanded != value )
            {
                var oldValue = _isExpanded;
                _isExpanded = value;
                Validate();
                FirePropertyChanged( "IsExpanded" );
            }
        }
    }
    private string _relativeCompartmentHeightsAsString;
    public override string RelativeCompartmentHeightsAsString
    {
        get { return _relativeCompartmentHeightsAsString; }
        set
        {
            if( _relativeCompartmentHeightsAsString != value )
            {
                var oldValue = _relativeCompartmentHeightsAsString;
                _relativeCompartmentHeightsAsString = value;
                Validate();
                FirePropertyChanged( "RelativeCompartmentHeightsAsString" );
            }
        }
    }
    private double _width;
    public override double Width
    {
        get { return _width; }
        set
        {
            if( _width != value )
            {
                var oldValue = _width;
                _width = value;
                Validate();
                FirePropertyChanged( "Width" );
            }
        }
    }
    private double _x;
    public override double X
    {
        get { return _x; }
        set
        {
            if( _x != value )
            {
                var oldValue = _x;
                _x = value;
                Validate();
                FirePropertyChanged( "X" );
            }
        }
    }
    private double _y;
    public override double Y
    {
        get { return _y; }
        set
        {
            if( _y != value )
            {
                var oldValue = _y;
                _y = value;
                Validate();
                FirePropertyChanged( "Y" );
            }
        }
    }
    private double _height;
    public override double Height
    {
        get { return _height; }
        set
        {
            if( _height != value )
            {
                var oldValue = _height;
                _height = value;
                Validate();
                FirePropertyChanged( "Height" );
            }
        }
    }
    private string _intermediaryId;
    public override string IntermediaryId
    {
        get { return _intermediaryId; }
        set
        {
            if( _intermediaryId != value )
            {
                var oldValue = _intermediaryId;
                _intermediaryId = value;
                Validate();
                FirePropertyChanged( "IntermediaryId" );
            }
        }
    }
    private SignalNodeSignalViewModel _signal;

    public SignalNodeSignalViewModel Signal
    {
        get { return _signal; }
        set
        {
            // The new signal gets this node as its parent before validation and notification.
            // Assigning null just clears the field.
            if( !ReferenceEquals( _signal, value ) )
            {
                _signal = value;
                if( _signal != null )
                {
                    _signal.SetParentViewModel( this );
                }
                Validate();
                FirePropertyChanged("Signal");
            }
        }
    }

    /// <summary>
    /// One check runs per layout property and for the signal, in a fixed order. Each of these
    /// checks passes a null error for its property name.
    /// </summary>
    protected override void Validate()
    {
        ValidateZIndex();
        ValidateIsExpanded();
        ValidateRelativeCompartmentHeightsAsString();
        ValidateWidth();
        ValidateX();
        ValidateY();
        ValidateHeight();
        ValidateIntermediaryId();
        ValidateSignal();
    }
    private void ValidateZIndex()
    {
        string zIndexValidationError = null;
        SetValidationError( "ZIndex", zIndexValidationError );
    }
    private void ValidateIsExpanded()
    {
        string isExpandedValidationError = null;
        SetValidationError( "IsExpanded", isExpandedValidationError );
    }
    private void ValidateRelativeCompartmentHeightsAsString()
    {
        string relativeCompartmentHeightsAsStringValidationError = null;
        SetValidationError( "RelativeCompartmentHeightsAsString", relativeCompartmentHeightsAsStringValidationError );
    }
    private void ValidateWidth()
    {
        string widthValidationError = null;
        SetValidationError( "Width", widthValidationError );
    }
    private void ValidateX()
    {
        string xValidationError = null;
        SetValidationError( "X", xValidationError );
    }
    private void ValidateY()
    {
        string yValidationError = null;
        SetValidationError( "Y", yValidationError );
    }
    private void ValidateHeight()
    {
        string heightValidationError = null;
        SetValidationError( "Height", heightValidationError );
    }
    private void ValidateIntermediaryId()
    {
        string intermediaryIdValidationError = null;
        SetValidationError( "IntermediaryId", intermediaryIdValidationError );
    }
    private void ValidateSignal()
    {
        string signalValidationError = null;
        SetValidationError( "Signal", signalValidationError );
    }

    protected override List< ViewModel > GetChildren()
    {
        var children = base.GetChildren();
        children.Add( _signal );
        return children;
    }

    /// <summary>
    /// The Signal name stores the child directly, skipping the setter's validation and
    /// notification. Other names go to the base, and every child is then parented to this node.
    /// </summary>
    protected override void AddChild( ViewModel childViewModel, string propertyName )
    {
        if( propertyName == "Signal" )
        {
            _signal = (SignalNodeSignalViewModel)childViewModel;

        }
        else
        {
            base.AddChild( childViewModel, propertyName );
        }
        
        childViewModel.SetParentViewModel( this );
    }

    protected override void CopyFromViewData( ViewData viewData )
    {
        var viewModelTypedViewData = ( SignalNodeViewData )viewData;
        ZIndex = viewModelTypedViewData.ZIndex;
        IsExpanded = viewModelTypedViewData.IsExpanded;
        RelativeCompartmentHeightsAsString = viewModelTypedViewData.RelativeCompartmentHeightsAsString;
        Width = viewModelTypedViewData.Width;
        X = viewModelTypedViewData.X;
        Y = viewModelTypedViewData.Y;
        Height = viewModelTypedViewData.Height;
        IntermediaryId = viewModelTypedViewData.IntermediaryId;
        // The signal is resolved through the factory with this node as owner, or cleared when the
        // view data has none.
        Signal = viewModelTypedViewData.Signal != null ? ViewModelFactory.GetOrCreate<SignalNodeSignalViewModel>( this, viewModelTypedViewData.Signal ) : null;
        // This runs after the loaded values, so stored sizes survive and only non-positive ones
        // are replaced. For example, loading Width 0 and Height 120 ends with Width 200 and Height
        // 120.
        SetDefaultSize();
    }

    /// <summary>
    /// Each dimension is checked on its own against zero or less. CollapsedHeight falls back to 45,
    /// and Width and Height fall back to 200. Values above zero, even small ones like 0.5, are left
    /// as they are.
    /// </summary>
    private void SetDefaultSize()
    {
        // Ensure that we have at least the default size
        if( CollapsedHeight <= 0 )
        {
            CollapsedHeight = 45;
        }

        if( Width <= 0 )
        {
            Width = 200;
        }

        if( Height <= 0 )
        {
            Height = 200;
        }
    }

    /// <summary>
    /// This mirrors CopyFromViewData for the layout values and the signal. The signal is written as
    /// the signal model's own view data, or null when there is none.
    /// </summary>
    protected override void CopyToViewData( ViewData viewData )
    {
        var viewModelTypedViewData = ( SignalNodeViewData )viewData;
        viewModelTypedViewData.ZIndex = ZIndex;
        viewModelTypedViewData.IsExpanded = IsExpanded;
        viewModelTypedViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
        viewModelTypedViewData.Width = Width;
        viewModelTypedViewData.X = X;
        viewModelTypedViewData.Y = Y;
        viewModelTypedViewData.Height = Height;
        viewModelTypedViewData.Signal = Signal != null ? Signal.GetViewData<SignalNodeSignalViewData>() : null;
        viewModelTypedViewData.IntermediaryId = IntermediaryId;
    }

    /// <summary>
    /// Only the node's own id is reported here, and only when it is not null.
    /// </summary>
    protected override IEnumerable< EntityId > GetObservedEntityIds()
    {
        if( EntityId != null ) yield return EntityId;
    }

    private void InitializeNodeElements()
    {
    }
 
    /// <summary>
    /// Every diagram and entity type is accepted: both parameters are ignored and the result is
    /// always true.
    /// </summary>
    public static bool CanBeAddedToDiagram(BlockDiagramWindowModel diagramModel, string entityTypeId)
    {
        return true;
    }

    /// <summary>
    /// Deviance commands get the signal's id rather than the node's own id. With no signal
    /// attached, this yields a single null.
    /// </summary>
    protected override IEnumerable< EntityId > GetDevianceCommandContextEntityIds()
    {
        yield return SemanticElementId;
    }

    /// <summary>
    /// A fresh signal model is created and assigned, which parents it to this node and runs
    /// validation. InitNew then receives the owner id and this node, and finally the dialog's name
    /// edits are wired to the signal.
    /// </summary>
    public void InitSemanticElementAndAttachTmpNodeToPropertyChanged( EntityId semanticElementOwnerId, SignalNodeDialogModel dialogModel )
    {
        Signal = new SignalNodeSignalViewModel();
        Signal.InitNew( semanticElementOwnerId, this );

        AttachTmpNodeToPropertyChanged( dialogModel );
    }
    public void AttachTmpNodeToPropertyChanged( SignalNodeDialogModel dialogModel )
    {
        // The handler reads Signal at the time of each event, so a signal assigned later receives
        // later name changes. Only the Name property is copied; other changes on the dialog's
        // semantic element have no effect here.
        dialogModel.SemanticElement.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                Signal.Name = dialogModel.SemanticElement.Name;
            }
        };
    }
}
