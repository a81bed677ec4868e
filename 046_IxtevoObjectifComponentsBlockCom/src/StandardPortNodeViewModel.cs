/*
 * Keeps the view-model state of a port node in a diagram: its position, size, z-order, identifier,
 * compartment-height text and one child port view model whose name is drawn as the node's label.
 * Most property setters act only on a changed value, then run Validate across every property and
 * raise a change notification. The label position is derived from the measured size of the port
 * name and from the node's sub-node direction. It is recalculated whenever X, Y or a label font
 * setting changes, and again at the end of CopyFromViewData. CopyFromViewData and CopyToViewData
 * move state between this model and a StandardPortNodeViewData.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(StandardPortNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]	
	public class StandardPortNodeViewModel : GraphNodeViewModel
	{
		private long _zIndex;
		
		public override long ZIndex
		{
			get 
			{
				return _zIndex;
			}
			set
			{
				// The equality check keeps a repeated assignment of the same value from re-running
				// Validate and raising a ZIndex notification; the other geometry setters below
				// follow the same pattern.
				if (_zIndex != value)
				{
					long oldValue = _zIndex;					
					_zIndex = value;

					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}				
		/// <summary>
		/// Follows the child port, so it is null until StandardPort is set.
		/// </summary>
		public override EntityId SemanticElementId 
		{
			get 
			{
				return _standardPort == null ? null : _standardPort.EntityId;
			}
		}
		
		private string _relativeCompartmentHeightsAsString;
		
		public override string RelativeCompartmentHeightsAsString
		{
			get 
			{
				return _relativeCompartmentHeightsAsString;
			}
			set
			{
				if (_relativeCompartmentHeightsAsString != value)
				{
					string oldValue = _relativeCompartmentHeightsAsString;					
					_relativeCompartmentHeightsAsString = value;

					Validate();
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}				
		/// <summary>
		/// Fixed at 1.0 for every port node, whatever its size.
		/// </summary>
		public override double CornerMargin	{ get { return 1.0; } }
		
		private double _width;
		
		public override double Width
		{
			get 
			{
				return _width;
			}
			set
			{
				if (_width != value)
				{
					double oldValue = _width;					
					_width = value;

					Validate();
					FirePropertyChanged("Width");
				}
			}
		}				
		
		private double _x;
		
		public override double X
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
					// Offsets are recomputed before Validate and the X notification, so listeners
					// reacting to X already see the new LabelOffsetX and LabelOffsetY.
					CalculateLabelOffset();
					Validate();
					FirePropertyChanged("X");
				}
			}
		}				
		
		private double _y;
		
		public override double Y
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
					CalculateLabelOffset();
					Validate();
					FirePropertyChanged("Y");
				}
			}
		}
		
		private double _labelOffsetX;
		/// <summary>
		///  The label offset in the X-axis according to the node size (X-axis and Y-axis) and label font size. 
		/// </summary>
		public double LabelOffsetX 
		{
			get
			{
				return _labelOffsetX;
			}
			private set
			{
				// Private setter; only CalculateLabelOffset writes it, and a notification is
				// raised only when the computed value differs.
				if(_labelOffsetX != value)
				{
					_labelOffsetX = value;
					FirePropertyChanged("LabelOffsetX");
				}
			}
        }

		private double _labelOffsetY;
		/// <summary>
		///  The label offset in the Y-axis according to the node size (X-axis and Y-axis) and label font size. 
		/// </summary>
		public double LabelOffsetY 
		{
			get
			{
				return _labelOffsetY;
			}
			private set
			{
				if(_labelOffsetY != value)
				{
					_labelOffsetY = value;
					FirePropertyChanged("LabelOffsetY");
				}
			}
		}
        private double _labelFontSize;
        public double LabelFontSize
        {
            get
            {
                return _labelFontSize;
            }
            set
            {
                // A change here only re-measures the label; this setter neither runs Validate nor
                // raises a notification, so bindings learn of the change only through LabelOffsetX
                // and LabelOffsetY.
                if(_labelFontSize != value)
                {
                    _labelFontSize = value;
                    CalculateLabelOffset();
                }
            }
        }

        private FontFamily _labelFontFamily;

        public FontFamily LabelFontFamily
        {
            get
            {
                return _labelFontFamily;
            }
            set
            {
                if(_labelFontFamily != value)
                {
                    _labelFontFamily = value;
                    CalculateLabelOffset();
                }
            }
        }

        private FontStyle _labelFontStyle;
        
        public FontStyle LabelFontStyle
        {
            get
            {
                return _labelFontStyle;
            }
            set
            {
                if(_labelFontStyle != value)
                {
                    _labelFontStyle = value;
                    CalculateLabelOffset();
                }
            }
        }

        private FontWeight _labelFontWeight;
        public FontWeight LabelFontWeight
        {
            get
            {
                return _labelFontWeight;
            }
            set
            {
                if(_labelFontWeight != value)
                {
                    _labelFontWeight = value;
                    CalculateLabelOffset();
                }
            }
        }

        private FontStretch _labelFontStretch;
        public FontStretch LabelFontStretch
        {
            get
            {
                return _labelFontStretch;
            }
            set
            {
                if(_labelFontStretch != value)
                {
                    _labelFontStretch = value;
                    CalculateLabelOffset();
                }
            }
        }

        private double _labelWidth;
        public double LabelWidth
        {
            get
            {
                return _labelWidth;
            }
            set
            {
                // Changing it re-runs the label measurement, which measures the port name itself.
                if(_labelWidth != value)
                {
                    _labelWidth = value;
                    CalculateLabelOffset();

                }
            }
        }

		private double _height;

		public override double Height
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

		private string _intermediaryId;

		public override string IntermediaryId
		{
			get 
			{
				return _intermediaryId;
			}
			set
			{
				if (_intermediaryId != value)
				{
					string oldValue = _intermediaryId;					
					_intermediaryId = value;

					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}

		/// <summary>
		/// The child port view model; its Name is the text measured for the label.
		/// </summary>
		private StandardPortNodeStandardPortViewModel _standardPort;

		public StandardPortNodeStandardPortViewModel StandardPort
		{
			get 
			{
				return _standardPort;
			}
			set
			{
				if (_standardPort != value)
				{
					_standardPort = value;
					// Assigning null is allowed and simply detaches the port; a non-null port is
					// linked back to this node before validation and notification run.
					if (_standardPort != null)
					{
						_standardPort.SetParentViewModel(this);
					}

					Validate();
					FirePropertyChanged("StandardPort");
				}
			}
		}

		/// <summary>
		/// Measures the port name with the current typeface and font size, then hands the size to
		/// the direction-based overload.
		/// </summary>
		private void CalculateLabelOffset()
		{ 
			// Without a port name, a font family or a positive font size there is nothing to
			// measure, so the previous offsets are kept unchanged.
			if(StandardPort is null || StandardPort.Name is null || LabelFontFamily is null || LabelFontSize <= 0)
			{
				return;
			}

			double labelWidth = 0.0;
			double labelHeight = 0.0;
			// Any exception from the text measurement is swallowed; labelWidth and labelHeight
			// then stay 0 and the offsets are still computed as for an empty label.
			try
			{
				FormattedText formattedText = new FormattedText(StandardPort.Name, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(LabelFontFamily, LabelFontStyle, LabelFontWeight,LabelFontStretch), LabelFontSize, Brushes.Black);
				labelWidth = formattedText.Width;
				labelHeight = formattedText.Height;
			}
			catch 
			{

			}


            CalculateLabelOffset(labelWidth, labelHeight);
		}

		/// <summary>
		/// Places the label beside the node on the side opposite the sub-node direction, using a
		/// 3-unit gap.
		/// </summary>
		public void CalculateLabelOffset( double labelWidth, double labelHeight)
		{
			// Only the direction decides the branch; Width and Height are read from the current
			// node state.
			Direction direction = GetSubNodeDirection();
            if(direction == Direction.Left)
			{
                // Left example: Width 20 gives LabelOffsetX 23, just past the right edge, with
                // LabelOffsetY -3.
                LabelOffsetX = Width + 3.0;
                LabelOffsetY = -3.0;
			}
			else if (direction == Direction.Right)
			{
                // Right example: a label 40 wide gives LabelOffsetX -43, so the text ends 3 units
                // before the node's left edge.
                LabelOffsetX = -(labelWidth + 3.0);
                LabelOffsetY = -3.0;
			}
			else if (direction == Direction.Top)
			{
                LabelOffsetX = Width - 3.0;
                // Top example: Height 20 and labelHeight 15 give LabelOffsetY -(20 + 15 + 3) =
                // -38, putting the label above the node; Width 20 gives LabelOffsetX 17.
                LabelOffsetY = -(Height + labelHeight+ 3.0);
            }
			else if (direction == Direction.Bottom)
			{
                LabelOffsetY = 3.0;
                LabelOffsetX = Width - 3.0;
			}
			else
			{
				LabelOffsetY = 3.0;
				LabelOffsetX = Width - 3.0;
            }
        }

		/// <summary>
		/// Re-checks every property after any single change, so an error recorded against one
		/// property is refreshed whenever another property changes.
		/// </summary>
		protected override void Validate()
		{
			ValidateZIndex();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();

			ValidateHeight();
			ValidateIntermediaryId();
			ValidateStandardPort();		
			ValidateLabelOffsetX();
			ValidateLabelOffsetY();
            ValidateLabelFontSize();
            ValidateLabelFontFamily();
            ValidateLabelFontStyle();
            ValidateLabelFontWeight();
            ValidateLabelFontStretch();
            ValidateLabelWidth();

        }

		
		/// <summary>
		/// Each of these validators passes a null message, which records no error for its property.
		/// </summary>
		private void ValidateZIndex()
		{
			string validationMessage = null;
    
			SetValidationError("ZIndex", validationMessage);
		}
		
		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string validationMessage = null;
    
			SetValidationError("RelativeCompartmentHeightsAsString", validationMessage);
		}
		
		private void ValidateWidth()
		{
			string validationMessage = null;
    
			SetValidationError("Width", validationMessage);
		}
		
		private void ValidateX()
		{
			string validationMessage = null;
    
			SetValidationError("X", validationMessage);
		}
		
		private void ValidateY()
		{
			string validationMessage = null;
    
			SetValidationError("Y", validationMessage);
		}
		
		private void ValidateHeight()
		{
			string validationMessage = null;
    
			SetValidationError("Height", validationMessage);
		}
		
		private void ValidateIntermediaryId()
		{
			string validationMessage = null;
    
			SetValidationError("IntermediaryId", validationMessage);
		}
		
		private void ValidateStandardPort()
		{
			string validationMessage = null;
    
			SetValidationError("StandardPort", validationMessage);
		}
		
		/// <summary>
		/// Adds the port view model to the children collected by the base class, which take part in
		/// validation.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			 List<ViewModel> childrenToValidate = base.GetChildren();
			
			 				childrenToValidate.Add(_standardPort);
			return childrenToValidate;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{ 
				case "StandardPort":
					// Sets the field directly, bypassing the StandardPort setter, so no Validate
					// call or notification happens here.
					_standardPort = (StandardPortNodeStandardPortViewModel)childViewModel;
					break;				
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, including those handled by the base class, is linked back to this node.
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Each assignment goes through its setter, so Validate runs and a notification is raised
		/// only for values that actually differ.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (StandardPortNodeViewData)viewData;
			
			ZIndex = vd.ZIndex;
			RelativeCompartmentHeightsAsString = vd.RelativeCompartmentHeightsAsString;
			Width = vd.Width;
			X = vd.X;
			Y = vd.Y;
			
			Height = vd.Height;
			IntermediaryId = vd.IntermediaryId;
			// A missing port in the view data clears any existing port instead of keeping the old
			// one.
			StandardPort = vd.StandardPort != null ? ViewModelFactory.GetOrCreate<StandardPortNodeStandardPortViewModel>(this, vd.StandardPort) : null;			

			// Runs after the copy so that a non-positive size from the view data is replaced, and
			// the label offset is then computed from the final size and port name.
			SetDefaultSize();
			CalculateLabelOffset();
		}
		/// <summary>
		/// Replaces each non-positive dimension separately; for example, Width 0 and Height 35
		/// become Width 20 and Height 35.
		/// </summary>
		private void SetDefaultSize()
		{
			if (this.Width <= 0)
			{
				Width = 20;
			}
			if (Height <= 0)
			{
				Height = 20;
			}
		}

        protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (StandardPortNodeViewData)viewData;
			
			vd.ZIndex = ZIndex;
			vd.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			vd.Width = Width;
			vd.X = X;
			vd.Y = Y;
			
			vd.Height = Height;
			// A null port writes a null port into the view data.
			vd.StandardPort = this.StandardPort?.GetViewData<StandardPortNodeStandardPortViewData>();
			vd.IntermediaryId = IntermediaryId;
		}
		
		/// <summary>
		/// Yields the node's own EntityId, or nothing when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}										
						
		private void ValidateIsTemporary()
		{
			string validationMessage = null;
    
			SetValidationError("IsTemporary", validationMessage);
		}

		private void InitializeNodeElements()
		{
			/* Do not initialize  NodeElements (children nodes), else will we get nested nodes. */
		}

		/// <summary>
		/// Fields start at 0, so SetDefaultSize sets Width and Height to 20 through their setters,
		/// which run Validate and raise notifications.
		/// </summary>
		public StandardPortNodeViewModel()
		{
            SetDefaultSize();
			InitializeNodeElements();
        }

		private void ValidateLabelOffsetX()
		{
			string validationMessage = null;
    
			SetValidationError("LabelOffsetX", validationMessage);
		}

		private void ValidateLabelOffsetY()
		{
			string validationMessage = null;
    
			SetValidationError("LabelOffsetY", validationMessage);
		}

        private void ValidateLabelFontSize()
        {
            string validationMessage = null;
            SetValidationError("LabelFontSize", validationMessage);
        }

        private void ValidateLabelFontFamily()
        {
            string validationMessage = null;
            SetValidationError("LabelFontFamily", validationMessage);
        }

        private void ValidateLabelFontStyle()
        {
            string validationMessage = null;
            SetValidationError("LabelFontStyle", validationMessage);
        }

        private void ValidateLabelFontWeight()
        {

            string validationMessage = null;
            SetValidationError("LabelFontWeight", validationMessage);

        }

        private void ValidateLabelFontStretch()
        {
            string validationMessage = null;
            SetValidationError("LabelFontStretch", validationMessage);

        }

        private void ValidateLabelWidth()
        {
            string validationMessage = null;
            SetValidationError("LabelWidth", validationMessage);
        }

        /// <summary>
        /// Yields exactly one value: the port's EntityId, or null when no port is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return this.SemanticElementId;
        }

        /// <summary>
        /// Identifies this node as a port node.
        /// </summary>
        public override bool IsPortNode
		{
			get
			{
				return true;
			}
		}

	}
}
