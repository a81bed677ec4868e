/*
 * Holds the editable state of a flow-specification node in a dialog: its z-order, position and
 * size, one child FlowSpecificationDialogModel for the semantic element, and a containing lane and
 * an optional stereotype colour that are set from code. CopyFromViewData loads the five geometry
 * values and obtains the child from ViewModelFactory, and CopyToViewData writes the same values
 * back together with the child's own view data. Each geometry setter re-runs Validate before
 * raising PropertyChanged. The lane and colour are plain auto-properties that neither validate nor
 * notify, and they are not copied to or from the view data.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModelAttribute(typeof(FlowSpecificationNodeDialogData))]
	public class FlowSpecificationNodeDialogModel : ValidatingViewModel, INodeDialogViewModel
	{
	
		#region Properties
		
		#region ZIndex...
		private long _zIndex;
		public long ZIndex
		{
			get
			{
				return _zIndex;
			}
			set
			{
				// Equal values are ignored. Otherwise the new value is stored, Validate runs over
				// all eight properties, and only then is the change announced.
				if (_zIndex != value)
				{
					long oldValue = _zIndex;
					_zIndex = value;
					Validate();
					
					FirePropertyChanged("ZIndex");
				}
			}
		}
		#endregion
		
		#region Width...
		private double _width;
		public double Width
		{
			get
			{
				return _width;
			}
			set
			{
				// Doubles compare with !=, so 0.0 and -0.0 count as equal and fire nothing, while
				// NaN never equals itself and always fires.
				if (_width != value)
				{
					double oldValue = _width;
					_width = value;
					Validate();
					
					FirePropertyChanged("Width");
				}
			}
		}
		#endregion
		
		#region X...
		private double _x;
		public double X
		{
			get
			{
				return _x;
			}
			set
			{
				if (_x != value)
				{
					double oldValue = _x;
					_x = value;
					Validate();
					
					FirePropertyChanged("X");
				}
			}
		}
		#endregion
		
		#region Y...
		private double _y;
		public double Y
		{
			get
			{
				return _y;
			}
			set
			{
				if (_y != value)
				{
					double oldValue = _y;
					_y = value;
					Validate();
					
					FirePropertyChanged("Y");
				}
			}
		}
		#endregion
		
		#region Height...
		private double _height;
		public double Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (_height != value)
				{
					double oldValue = _height;
					_height = value;
					Validate();
					
					FirePropertyChanged("Height");
				}
			}
		}
		#endregion
		
		#region SemanticElement...
		private FlowSpecificationDialogModel _semanticElement;
		public FlowSpecificationDialogModel SemanticElement
		{
			get
			{
				return _semanticElement;
			}
			set
			{
				// This is a reference comparison. A new non-null child is parented to this dialog
				// model before Validate and the change event run, and assigning null only clears
				// the field.
				if (_semanticElement != value)
				{
					_semanticElement = value;
          if (_semanticElement != null)
            _semanticElement.SetParentViewModel(this);
					
					Validate();
					
					FirePropertyChanged("SemanticElement");
				}
			}
		}
		#endregion
		
		#region ContainerDiagramLane...
		/// <summary>
		/// This can be set only within this assembly, and this class raises no PropertyChanged when
		/// it is reassigned.
		/// </summary>
		public BlockDiagramLaneViewModel ContainerDiagramLane { get; internal set; }
		#endregion
		
		#region StereoTypeCustomColor...
		/// <summary>
		/// Nullable and null until code assigns it; like ContainerDiagramLane, it is neither
		/// validated on assignment nor notified.
		/// </summary>
		public long? StereoTypeCustomColor { get; set; }
		#endregion
		
		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Default constructor, needed by framework
		/// </summary>
		public FlowSpecificationNodeDialogModel()
		{
		}
		
		#endregion

		#region ViewModel members
		
		#region Validate...
		/// <summary>
		/// Validates this view model
		/// </summary>
		protected override void Validate()
		{
			// Eight validators run in sequence. None of them assigns validationError, so each
			// passes null for its property.
			ValidateZIndex();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateSemanticElement();
      ValidateContainerDiagramLane();
      ValidateStereoTypeCustomColor();
		}
		
		/// <summary>
		/// Validate the ZIndex property
		/// </summary>
		private void ValidateZIndex()
		{
			string validationError = null;
			
			
			SetValidationError("ZIndex", validationError);
		}
		
		/// <summary>
		/// Validate the Width property
		/// </summary>
		private void ValidateWidth()
		{
			string validationError = null;
			
			
			SetValidationError("Width", validationError);
		}
		
		/// <summary>
		/// Validate the X property
		/// </summary>
		private void ValidateX()
		{
			string validationError = null;
			
			
			SetValidationError("X", validationError);
		}
		
		/// <summary>
		/// Validate the Y property
		/// </summary>
		private void ValidateY()
		{
			string validationError = null;
			
			
			SetValidationError("Y", validationError);
		}
		
		/// <summary>
		/// Validate the Height property
		/// </summary>
		private void ValidateHeight()
		{
			string validationError = null;
			
			
			SetValidationError("Height", validationError);
		}
		
		/// <summary>
		/// Validate the SemanticElement property
		/// </summary>
		private void ValidateSemanticElement()
		{
			string validationError = null;
			
			
			SetValidationError("SemanticElement", validationError);
		}
		
		/// <summary>
		/// Validate the ContainerDiagramLane property
		/// </summary>
		private void ValidateContainerDiagramLane()
		{
			string validationError = null;
			
			
			SetValidationError("ContainerDiagramLane",
			                   validationError);
		}
		
		/// <summary>
		/// Validate the StereoTypeCustomColor property
		/// </summary>
		private void ValidateStereoTypeCustomColor()
		{
			string validationError = null;
			
			
			SetValidationError("StereoTypeCustomColor",
			                   validationError);
		}
		#endregion
		
		#region GetChildren...
		/// <summary>
		/// Gets a list of the children
		/// </summary>
		/// <returns>List of view models</returns>
		protected override System.Collections.Generic.List<ViewModel>
		GetChildren()
		{
			// The semantic element is appended after the inherited children; when it is unset, a
			// null entry is appended.
			System.Collections.Generic.List<ViewModel> children = base.GetChildren();
			
			children.Add(_semanticElement);
			
			return children;
		}
		#endregion
		
		#region AddChild...
		/// <summary>
		/// Adds the child view model
		/// </summary>
		/// <param name="childViewModel">Child to add</param>
		/// <param name="propertyName">Name of the property</param>
		protected override void AddChild(ViewModel childViewModel,
		                                 string propertyName)
		{
			// For SemanticElement the field is written directly, which bypasses the setter's
			// Validate and PropertyChanged. Every child, whatever its property name, is then
			// parented to this model.
			if (propertyName == "SemanticElement")
			{
				_semanticElement =
				(FlowSpecificationDialogModel)childViewModel;
			}
			else
				base.AddChild(childViewModel,
				              propertyName);
			childViewModel.SetParentViewModel(this);
		}
		#endregion
		
		#region CopyFromViewData...
		/// <summary>
		/// Copies the data from the viewData.
		/// </summary>
		/// <param name="viewData">The view data the view model is based on.</param>
    protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			// viewData must be a FlowSpecificationNodeDialogData; otherwise the as cast yields
			// null and the next line throws.
			FlowSpecificationNodeDialogData flowSpecificationNodeDialogData =
			viewData as FlowSpecificationNodeDialogData;
			
			ZIndex = flowSpecificationNodeDialogData.ZIndex;
			Width = flowSpecificationNodeDialogData.Width;
			X = flowSpecificationNodeDialogData.X;
			Y = flowSpecificationNodeDialogData.Y;
			Height = flowSpecificationNodeDialogData.Height;
			// This node is passed as parent to GetOrCreate, and view data without semantic data
			// sets SemanticElement to null.
			SemanticElement =
			(flowSpecificationNodeDialogData.SemanticElement != null)
			? ViewModelFactory.
			GetOrCreate<FlowSpecificationDialogModel>
			(this, flowSpecificationNodeDialogData.SemanticElement)
			: null;
		}
		#endregion
		
		#region CopyToViewData...
		/// <summary>
		/// Copies this view model to viewData.
		/// </summary>
		/// <param name="viewData">The view data to update.</param>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			FlowSpecificationNodeDialogData flowSpecificationNodeDialogData =
			viewData as FlowSpecificationNodeDialogData;

			flowSpecificationNodeDialogData.ZIndex = ZIndex;
			flowSpecificationNodeDialogData.Width = Width;
			flowSpecificationNodeDialogData.X = X;
			flowSpecificationNodeDialogData.Y = Y;
			flowSpecificationNodeDialogData.Height = Height;
			// The child converts itself with GetViewData, so its own edits travel back nested
			// inside this node's view data.
			flowSpecificationNodeDialogData.SemanticElement =
			(SemanticElement != null)
			? SemanticElement.
			GetViewData<FlowSpecificationDialogData>()
			: null;
		}
		#endregion
		
		#region GetObservedEntityIds...
		/// <summary>
		/// Gets the list of affected entity ids
		/// </summary>
		/// <returns>List of entity ids</returns>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId>
		GetObservedEntityIds()
		{
			// Only the node's own EntityId is observed, and nothing is yielded when it is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
		
		#endregion
	}
}
