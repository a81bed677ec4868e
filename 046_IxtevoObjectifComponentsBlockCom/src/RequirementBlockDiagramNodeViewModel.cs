/*
 * Represents a requirement block as a node on a diagram. It keeps the node's layout (position,
 * size, z-order, expansion and compartment heights), its stereotype details, and up to two child
 * view models for the referenced block diagram. Layout and id setters run Validate and raise a
 * change notification, and the child setters also make this node the child's parent.
 * CopyFromViewData loads every value and resolves the children through ViewModelFactory, then
 * SetDefaultSize replaces non-positive sizes. SemanticElementId and
 * GetDevianceCommandContextEntityIds both derive from the BlockDiagram child's EntityId.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// The ViewModel attribute binds this type to RequirementBlockDiagramNodeViewData, the type
	/// that both copy methods cast to; the second attribute declares the generic and
	/// generic-dynamic command kinds as supported.
	/// </summary>
	[ViewModel(typeof(RequirementBlockDiagramNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
	public class RequirementBlockDiagramNodeViewModel : GraphNodeViewModel
	{
		private long _zIndex;
		private bool _isExpanded;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _intermediaryId;
		private RequirementBlockDiagramNodeBlockDiagramViewModel _blockDiagram;
		private BlockDiagramSimpleViewModel _blockDiagramSimpleView;
		private EntityId _creationSemanticElementId;
		private Nullable<long> _stereoTypeCustomColor;

		/// <summary>
		/// Returns the builder and non-persistence command flags combined with bitwise OR.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds
		{
  get
  {
   return CommandExtensionKind.BuilderCommand | CommandExtensionKind.NonPersistenceCommand;
  }
 }

  
		public RequirementBlockDiagramNodeViewModel ()
		{
			// SetDefaultSize runs before any view data is loaded, so a new node starts 200 wide
			// and 200 high with a collapsed height of 58.
			SetDefaultSize ();
			InitializeNodeElements ();
		}
		
		/// <summary>
		/// This is null until a BlockDiagram child is set by CopyFromViewData, AddChild or
		/// InitTempSemanticElement; after that it is that child's EntityId.
		/// </summary>
		public override EntityId SemanticElementId
		{
			get
   {
    if (_blockDiagram != null) {
     return _blockDiagram.EntityId;
    }
    return null;
   }
		}
		
		public override long ZIndex
	{
	get {
		return _zIndex;
	}
	set {
		// Each layout property below follows the same pattern: an unchanged value returns early;
		// otherwise the field is set, every validation check reruns and the change is announced.
		if (
			_zIndex != value) {
		var originalValue = _zIndex;
		_zIndex = value;
		Validate ();
		FirePropertyChanged (nameof (ZIndex));
		}
	}
	}
	
	public override bool IsExpanded
	{
	get {
		return _isExpanded;
	}
	set {
		if (
			_isExpanded != value) {
		var originalValue = _isExpanded;
		_isExpanded = value;
		Validate ();
		FirePropertyChanged (nameof (IsExpanded));
		}
	}
	}
	
	public override string RelativeCompartmentHeightsAsString
	{
	get {
		return _relativeCompartmentHeightsAsString;
	}
	set {
		if (
			_relativeCompartmentHeightsAsString != value) {
		var originalValue = _relativeCompartmentHeightsAsString;
		_relativeCompartmentHeightsAsString = value;
		Validate ();
		FirePropertyChanged (nameof (RelativeCompartmentHeightsAsString));
		}
	}
	}
	
	public override double Width
	{
	get {
		return _width;
	}
	set {
		// Double comparison is exact, so even a tiny difference counts as a change and reruns
		// Validate.
		if (
			_width != value) {
		var originalValue = _width;
		_width = value;
		Validate ();
		FirePropertyChanged (nameof (Width));
		}
	}
	}
	
	public override double X
	{
	get {
		return _x;
	}
	set {
		if (
			_x != value) {
		var originalValue = _x;
		_x = value;
		Validate ();
		FirePropertyChanged (nameof (X));
		}
	}
	}
	
	public override double Y
	{
	get {
		return _y;
	}
	set {
		if (
			_y != value) {
		var originalValue = _y;
		_y = value;
		Validate ();
		FirePropertyChanged (nameof (Y));
		}
	}
	}
	
	public override double Height
	{
	get {
		return _height;
	}
	set {
		if (
			_height != value) {
		var originalValue = _height;
		_height = value;
		Validate ();
		FirePropertyChanged (nameof (Height));
		}
	}
	}
	
	public override string StereoTypeName
	{
	get {
		return _stereoTypeName;
	}
	// This protected setter skips Validate; CopyFromViewData fills it from the view data.
	protected set {
		if (
			_stereoTypeName != value) {
		_stereoTypeName = value;
		FirePropertyChanged (nameof (StereoTypeName));
		}
	}
	}
	public EntityId StereoTypeId
	{
		get
   {
    return _stereoTypeId;
   }
   set
   {
    // Validate runs on every assignment, even an equal one. The notification fires only for a
    // null-to-id change or a switch to another entity, so a version-only change of the same entity
    // is stored without notice.
    var originalValue = _stereoTypeId;
    _stereoTypeId = value;
    Validate ();
    if ((originalValue == null && _stereoTypeId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_stereoTypeId)))
    {
    FirePropertyChanged (nameof (StereoTypeId));
   }
   }
		}
	public override string IntermediaryId
	{
	get {
		return _intermediaryId;
	}
	set {
		if (
			_intermediaryId != value) {
		var originalValue = _intermediaryId;
		_intermediaryId = value;
		Validate ();
		FirePropertyChanged (nameof (IntermediaryId));
		}
	}
	}
	
	public RequirementBlockDiagramNodeBlockDiagramViewModel BlockDiagram
	{
	get {
		return _blockDiagram;
	}
	private set {
		if (
			_blockDiagram != value) {
		// On a change, the new child gets this node as parent before validation and notification,
		// so handlers already see the link.
		_blockDiagram = value;
		if (_blockDiagram != null) {
			_blockDiagram.SetParentViewModel (this);
		}
		Validate ();
		FirePropertyChanged (nameof (BlockDiagram));
		}
	}
	}

        	/// <summary>
        	/// Creates a fresh block diagram child through the private setter, which sets the
        	/// parent link, then initializes it with the given id and a null second argument. From
        	/// then on SemanticElementId and GetDevianceCommandContextEntityIds report that child's
        	/// EntityId.
        	/// </summary>
        	public void InitTempSemanticElement (EntityId semanticElementId)
	{
		this.BlockDiagram = new RequirementBlockDiagramNodeBlockDiagramViewModel ();
		this.BlockDiagram.Init (semanticElementId, null);
	}


  
		      /// <summary>
		      /// Runs one check per property in declaration order; each check passes a null error,
		      /// so Validate clears any errors recorded for these properties.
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
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateBlockDiagram();
        ValidateBlockDiagramSimpleView();
ValidateCreationSemanticElementId();
ValidateStereoTypeCustomColor();
    }
	private void ValidateZIndex()
  {
      string validationError = null;
      SetValidationError(nameof(ZIndex), validationError);
  }
	private void ValidateIsExpanded()
  {
      string validationError = null;
      SetValidationError(nameof(IsExpanded), validationError);
  }
	private void ValidateRelativeCompartmentHeightsAsString()
  {
      string validationError = null;
      SetValidationError(nameof(RelativeCompartmentHeightsAsString), validationError);
  }
	private void ValidateWidth()
  {
      string validationError = null;
      SetValidationError(nameof(Width), validationError);
  }
	private void ValidateX()
  {
      string validationError = null;
      SetValidationError(nameof(X), validationError);
  }
	private void ValidateY()
  {
      string validationError = null;
      SetValidationError(nameof(Y), validationError);
  }
	private void ValidateHeight()
  {
      string validationError = null;
      SetValidationError(nameof(Height), validationError);
  }
	private void ValidateStereoTypeName()
  {
      string validationError = null;
      SetValidationError(nameof(StereoTypeName), validationError);
  }
	private void ValidateStereoTypeId()
  {
      string validationError = null;
      SetValidationError(nameof(StereoTypeId), validationError);
  }
	private void ValidateIntermediaryId()
  {
      string validationError = null;
      SetValidationError(nameof(IntermediaryId), validationError);
  }
	private void ValidateBlockDiagram()
  {
      string validationError = null;
      SetValidationError(nameof(BlockDiagram), validationError);
  }

                		      protected override List<ViewModel> GetChildren()
      {
        List<ViewModel> children = base.GetChildren();
        // Both child fields are appended as they are, so an unset child adds a null entry to the
        // list.
        children.Add(_blockDiagram);
children.Add(_blockDiagramSimpleView);
return children;
      }

            		      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
        // Children restored by name are written straight to the fields, bypassing the setters, so
        // no Validate or change notification happens; the parent link at the end is still set in
        // every branch.
        if (propertyName == "BlockDiagram")
        {
            _blockDiagram = (RequirementBlockDiagramNodeBlockDiagramViewModel)childViewModel;
        }
else if (propertyName == "BlockDiagramSimpleView")
        {
            _blockDiagramSimpleView = (BlockDiagramSimpleViewModel)childViewModel;
        }
				else
				{
					base.AddChild(childViewModel, propertyName);
				}
				childViewModel.SetParentViewModel(this);
			}
		  
		      protected override void CopyFromViewData(ViewData viewData)
      {
        var rviewData = (RequirementBlockDiagramNodeViewData)viewData;
        ZIndex = rviewData.ZIndex;
        IsExpanded = rviewData.IsExpanded;
        RelativeCompartmentHeightsAsString = rviewData.RelativeCompartmentHeightsAsString;
        Width = rviewData.Width;
        X = rviewData.X;
        Y = rviewData.Y;
        Height = rviewData.Height;
        StereoTypeName = rviewData.StereoTypeName;
        StereoTypeId = rviewData.StereoTypeId;
        IntermediaryId = rviewData.IntermediaryId;
        CreationSemanticElementId = rviewData.CreationSemanticElementId;
        StereoTypeCustomColor = rviewData.StereoTypeCustomColor;
          				// Each child comes from ViewModelFactory.GetOrCreate with this node as
          				// parent, or becomes null when its view data is absent; assigning through
          				// the setter also runs Validate and raises the notification.
          				BlockDiagram = rviewData.BlockDiagram != null
  				? ViewModelFactory.GetOrCreate<RequirementBlockDiagramNodeBlockDiagramViewModel>(this, rviewData.BlockDiagram)
  				: null;
BlockDiagramSimpleView = rviewData.BlockDiagramSimpleView != null
  				? ViewModelFactory.GetOrCreate<BlockDiagramSimpleViewModel>(this, rviewData.BlockDiagramSimpleView)
  				: null;
        // Defaults are reapplied last so that zero or negative sizes loaded above are replaced.
        // For example, view data with Width 0 and Height 150 ends with Width 200 and Height 150.
        SetDefaultSize();
      }

      private void SetDefaultSize()
      {
        // CollapsedHeight is inherited, and a value of zero or below becomes 58; Width and Height
        // become 200 under the same rule. Width and Height are set through their properties, so
        // each replacement reruns Validate and notifies.
        if (base.CollapsedHeight <= 0)
        {
          base.CollapsedHeight = 58;
        }

        if (Width <= 0)
        {
          Width = 200;
        }

        if (Height <= 0)
        {
          Height = 200;
        }
      }
    
		      protected override void CopyToViewData(ViewData viewData)
      {
        // Writes the layout values and the StereoTypeId, IntermediaryId and
        // CreationSemanticElementId values back to the view data.
        var rviewData = (RequirementBlockDiagramNodeViewData)viewData;
        rviewData.ZIndex = ZIndex;
        rviewData.IsExpanded = IsExpanded;
        rviewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
        rviewData.Width = Width;
        rviewData.X = X;
        rviewData.Y = Y;
        rviewData.Height = Height;
        rviewData.StereoTypeId = StereoTypeId;
        rviewData.IntermediaryId = IntermediaryId;
        rviewData.CreationSemanticElementId = CreationSemanticElementId;
      
 }
 
 			      /// <summary>
 			      /// Yields the node's own id, the stereotype id and the creation semantic element
 			      /// id in that order, skipping nulls, so the sequence holds zero to three ids.
 			      /// </summary>
 			      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
        if (EntityId != null)
        {
          yield return EntityId;
        }

        if (StereoTypeId != null)
        {
          yield return StereoTypeId;
        }
if (CreationSemanticElementId != null)
{
    yield return CreationSemanticElementId;
}
      }
    

		private void InitializeNodeElements ()
		{
      			        }
		public BlockDiagramSimpleViewModel BlockDiagramSimpleView
		{
		get {
			return _blockDiagramSimpleView;
		}
		private set {
			if (
				_blockDiagramSimpleView != value) {
			_blockDiagramSimpleView = value;
			if (_blockDiagramSimpleView != null) {
				_blockDiagramSimpleView.SetParentViewModel (this);
			}
			Validate ();
			FirePropertyChanged (nameof (BlockDiagramSimpleView));
			}
		}
		}

        	private void ValidateBlockDiagramSimpleView()
  {
      string validationError = null;
      SetValidationError(nameof(BlockDiagramSimpleView), validationError);
  }
        /// <summary>
        /// Yields nothing when BlockDiagram is not set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
          if (this.BlockDiagram != null)
            yield return this.BlockDiagram.EntityId;
        }

        	public EntityId CreationSemanticElementId
	{
		get
   {
    return _creationSemanticElementId;
   }
   set
   {
    // As with StereoTypeId, Validate runs on every assignment, and the notification fires only
    // when the id goes from null to set or changes entity.
    var originalValue = _creationSemanticElementId;
    _creationSemanticElementId = value;
    Validate ();
    if ((originalValue == null && _creationSemanticElementId != null) || (originalValue != null && !originalValue.EqualsIgnoreVersion(_creationSemanticElementId)))
    {
    FirePropertyChanged (nameof (CreationSemanticElementId));
   }
   }
		}
  	private void ValidateCreationSemanticElementId()
  {
      string validationError = null;
      SetValidationError(nameof(CreationSemanticElementId), validationError);
  }
      	public Nullable<long> StereoTypeCustomColor
	{
	get {
		return _stereoTypeCustomColor;
	}
	set {
		// Nullable comparison treats null and any value as different, so switching between no
		// color and a color counts as a change.
		if (
			this._stereoTypeCustomColor != value) {
		var originalValue = _stereoTypeCustomColor;
		_stereoTypeCustomColor = value;
		Validate ();
		FirePropertyChanged (nameof (StereoTypeCustomColor));
		}
	}
	}
  	private void ValidateStereoTypeCustomColor()
  {
      string validationError = null;
      SetValidationError(nameof(StereoTypeCustomColor), validationError);
  }
}
}
