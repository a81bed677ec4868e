/*
 * A diagram node view model for a port part: it holds node geometry (X, Y, Width, Height, ZIndex),
 * a PortPartNodePortPartViewModel child, and derives a label position and a side Direction from
 * the node's position. CopyFromViewData assigns the fields through their setters, sets the port
 * part, replaces non-positive sizes with 20, and then recomputes the label offset and Direction
 * once the port part is present. Moving the node through X or Y recomputes both values each time.
 * The label offset comes from measuring the text "PortName :" and TypeName on two lines with WPF
 * FormattedText in the current label font, so it stays unset until a font family and a positive
 * size are supplied.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModelAttribute(typeof(PortPartNodeViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Dynamic)]
	public class PortPartNodeViewModel : GraphNodeViewModel
	{
		private long _zIndex;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private string _intermediaryId;
		private PortPartNodePortPartViewModel _portPart;
        private Direction _direction;
		private double _labelOffsetX;
		private double _labelOffsetY;
        private double _labelFontSize;
        private System.Windows.Media.FontFamily _labelFontFamily;
        private System.Windows.FontStyle _labelFontStyle;
        private System.Windows.FontWeight _labelFontWeight;
        private System.Windows.FontStretch _labelFontStretch;
        
        /// <summary>
        /// A plain auto-property: it runs no validation, raises no notification, and is not copied
        /// to or from the view data.
        /// </summary>
        public bool UsePort { get; set; }
		/// <summary>
		/// The node's semantic element is the port part's entity; the value is null while no port
		/// part is attached.
		/// </summary>
		public override EntityId SemanticElementId { get { return (_portPart == null) ? null : _portPart.EntityId; } }
		public override long ZIndex { get { return _zIndex; } set { if (_zIndex != value) { var oldValue = _zIndex; _zIndex = value; Validate(); FirePropertyChanged("ZIndex"); } } }
		public override string RelativeCompartmentHeightsAsString { get { return _relativeCompartmentHeightsAsString; } set { if (_relativeCompartmentHeightsAsString != value) { var oldValue = _relativeCompartmentHeightsAsString; _relativeCompartmentHeightsAsString = value; Validate(); FirePropertyChanged("RelativeCompartmentHeightsAsString"); } } }
		public override double Width { get { return _width; } set { if (_width != value) { var oldValue = _width; _width = value; Validate(); FirePropertyChanged("Width"); } } }
		/// <summary>
		/// The label offset is recomputed before Direction is updated, which is why
		/// CalculateLabelOffset works out the direction for itself instead of reading Direction.
		/// </summary>
		public override double X { get { return _x; } set { if (_x != value) { var oldValue = _x; _x = value; CalculateLabelOffset(); Direction = GetSubNodeDirection(); Validate(); FirePropertyChanged("X"); } } }
		public override double Y { get { return _y; } set { if (_y != value) { var oldValue = _y; _y = value; CalculateLabelOffset(); Direction = GetSubNodeDirection(); Validate(); FirePropertyChanged("Y"); } } }
		/// <summary>
		/// Unlike X and Y, a change to Height or Width does not recompute the label offset; a later
		/// move, font change or copy from data picks up the new size.
		/// </summary>
		public override double Height { get { return _height; } set { if (_height != value) { var oldValue = _height; _height = value; Validate(); FirePropertyChanged("Height"); } } }
        public override string IntermediaryId { get { return _intermediaryId; } set { if (_intermediaryId != value) { var oldValue = _intermediaryId; _intermediaryId = value; Validate(); FirePropertyChanged("IntermediaryId"); } } }
		public PortPartNodePortPartViewModel PortPart { get { return _portPart; } set { if (_portPart != value) { _portPart = value; if (_portPart != null) _portPart.SetParentViewModel(this); Validate(); FirePropertyChanged("PortPart"); } } }

		public PortPartNodeViewModel()
		{
			InitializeNodeElements();
		}

		/// <summary>
		/// Runs all validators, including those for properties such as UsePort and the label fonts
		/// whose setters never call Validate.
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
			ValidatePortPart();
            ValidateUsePort();
            ValidateDirection();
            ValidateLabelOffsetX();
            ValidateLabelOffsetY();
            ValidateLabelFontSize();
            ValidateLabelFontFamily();
            ValidateLabelFontStyle();
            ValidateLabelFontWeight();
            ValidateLabelFontStretch();
		}

		private void ValidateZIndex()
		{
			string validationError = null;
			SetValidationError("ZIndex", validationError);
		}

		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string validationError = null;
			SetValidationError("RelativeCompartmentHeightsAsString", validationError);
		}

		private void ValidateWidth()
		{
			string validationError = null;
			SetValidationError("Width", validationError);
		}

		private void ValidateX()
		{
			string validationError = null;
			SetValidationError("X", validationError);
		}

		private void ValidateY()
		{
			string validationError = null;
			SetValidationError("Y", validationError);
		}

		private void ValidateHeight()
		{
			string validationError = null;
			SetValidationError("Height", validationError);
		}

		private void ValidateIntermediaryId()
		{
			string validationError = null;
			SetValidationError("IntermediaryId", validationError);
		}

		private void ValidatePortPart()
		{
			string validationError = null;
			SetValidationError("PortPart", validationError);
		}

		protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
			children.Add(_portPart);
            return children;
        }

		/// <summary>
		/// A child registered as "PortPart" goes straight into the field, skipping the setter's
		/// validation and notification; other names go to the base. Either way the child is
		/// parented to this model.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "PortPart")
				_portPart = (PortPartNodePortPartViewModel)childViewModel;
			else
				base.AddChild(childViewModel, propertyName);
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Order matters: X and Y are assigned before PortPart, so their label recomputation
		/// returns early on a node that has no port part yet. The calls after PortPart repeat that
		/// work with the final size and the port part in place.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
        {
			var portPartNodeViewData = (PortPartNodeViewData)viewData;
			ZIndex = portPartNodeViewData.ZIndex;
			RelativeCompartmentHeightsAsString = portPartNodeViewData.RelativeCompartmentHeightsAsString;
			Width = portPartNodeViewData.Width;
			X = portPartNodeViewData.X;
			Y = portPartNodeViewData.Y;
			Height = portPartNodeViewData.Height;
			IntermediaryId = portPartNodeViewData.IntermediaryId;
			PortPart = (portPartNodeViewData.PortPart == null) ? null : ViewModelFactory.GetOrCreate<PortPartNodePortPartViewModel>(this, portPartNodeViewData.PortPart);
            // Runs before the label offset so the Right, Top and Bottom cases use the defaulted
            // Width and Height.
            SetDefaultSize();
            CalculateLabelOffset();
            Direction = GetSubNodeDirection();
        }

        /// <summary>
        /// Each dimension defaults on its own. For example, data with Width 0 and Height 15 gives
        /// Width 20 and Height 15. The assignments go through the setters, so they validate and
        /// notify.
        /// </summary>
        private void SetDefaultSize()
        {
			if (Width <= 0) Width = 20;
			if (Height <= 0) Height = 20;
        }

		/// <summary>
		/// Direction, UsePort, the label offsets and the label fonts are not written back; they
		/// exist only on the view model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
        {
			var portPartNodeViewData = (PortPartNodeViewData)viewData;
			portPartNodeViewData.ZIndex = this.ZIndex;
			portPartNodeViewData.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
			portPartNodeViewData.Width = this.Width;
			portPartNodeViewData.X = this.X;
			portPartNodeViewData.Y = this.Y;
			portPartNodeViewData.Height = this.Height;
			portPartNodeViewData.PortPart = (this.PortPart == null) ? null : this.PortPart.GetViewData<PortPartNodePortPartViewData>();
			portPartNodeViewData.IntermediaryId = this.IntermediaryId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
		}

		private void InitializeNodeElements()
		{
		}

        public override double CornerMargin => 1;
		/// <summary>
		/// Apart from CopyFromViewData and the X and Y setters, nothing shown assigns this. A
		/// change raises notification without validation.
		/// </summary>
		public Direction Direction
		{
			get { return _direction; }
			set
			{
				if (_direction != value)
				{
					_direction = value;
					FirePropertyChanged("Direction");
				}
			}
		}

		/// <summary>
		/// Returns with the previous offsets untouched when there is no port part, no port name, no
		/// font family, or a non-positive font size.
		/// </summary>
		private void CalculateLabelOffset()
		{
            if (PortPart == null || PortPart.PortName == null || LabelFontFamily == null || LabelFontSize <= 0) return;
            double labelWidth = 0.0;
            double labelHeight = 0.0;
            try
            {
                // A null TypeName formats as an empty second line, so the label then measures as
                // the port name followed by an empty line.
                var label = string.Format("{0} :\n{1}", PortPart.PortName, PortPart.TypeName);
                var formattedText = new System.Windows.Media.FormattedText(
                    label,
                    System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    new System.Windows.Media.Typeface(LabelFontFamily, LabelFontStyle, LabelFontWeight, LabelFontStretch),
                    LabelFontSize,
                    System.Windows.Media.Brushes.Black);
                labelWidth = formattedText.Width;
                labelHeight = formattedText.Height;
            }
            catch
            {
            }
            // This also runs when measuring threw. The label is then treated as 0 by 0, which only
            // changes the Left and Top results.
            CalculateLabelOffset(labelWidth, labelHeight);
		}

        /// <summary>
        /// Offsets are relative to the node's origin and are set from the side returned by
        /// GetSubNodeDirection. With Width 20, Height 20 and a 50 by 30 label: Right gives (23,
        /// -3), Left gives (-53, -3), Top gives (17, -53), and Bottom or any other side gives (17,
        /// 3).
        /// </summary>
        public void CalculateLabelOffset(double labelWidth, double labelHeight)
        {
            var direction = GetSubNodeDirection();
            if (direction == Direction.Right)
            {
                LabelOffsetX = Width+3;
                LabelOffsetY = -3;
            }
            else if (direction == Direction.Left)
            {
                LabelOffsetX = -(labelWidth + 3);
                LabelOffsetY = -3;
            }
            else if (direction == Direction.Top)
            {
                LabelOffsetX = Width-3;
                LabelOffsetY = -(Height + labelHeight + 3);
            }
            else if (direction == Direction.Bottom)
            {
                LabelOffsetY = 3;
                LabelOffsetX = Width-3;
            }
            else
            {
                LabelOffsetY = 3;
                LabelOffsetX = Width-3;
            }
        }
        /// <summary>
        /// The setter is private, so the value changes only through CalculateLabelOffset; a change
        /// raises PropertyChanged.
        /// </summary>
        public double LabelOffsetX
        {
            get { return _labelOffsetX; }
            private set
            {
                if (_labelOffsetX != value)
                {
                    _labelOffsetX = value;
                    FirePropertyChanged("LabelOffsetX");
                }
            }
        }
        public double LabelOffsetY
        {
            get { return _labelOffsetY; }
            private set
            {
                if (_labelOffsetY != value)
                {
                    _labelOffsetY = value;
                    FirePropertyChanged("LabelOffsetY");
                }
            }
        }


        /// <summary>
        /// The font setters recompute the offset but raise no notification for themselves and run
        /// no validation. Font family and size must both be set before any offset is produced.
        /// </summary>
        public double LabelFontSize
        {
            get { return _labelFontSize; }
            set { if (_labelFontSize != value) { _labelFontSize = value; CalculateLabelOffset(); } }
        }
        public System.Windows.Media.FontFamily LabelFontFamily
        {
            get { return _labelFontFamily; }
            set { if (_labelFontFamily != value) { _labelFontFamily = value; CalculateLabelOffset(); } }
        }
        public System.Windows.FontStyle LabelFontStyle
        {
            get { return _labelFontStyle; }
            set { if (_labelFontStyle != value) { _labelFontStyle = value; CalculateLabelOffset(); } }
        }
        public System.Windows.FontWeight LabelFontWeight
        {
            get { return _labelFontWeight; }
            set { if (_labelFontWeight != value) { _labelFontWeight = value; CalculateLabelOffset(); } }
        }
        public System.Windows.FontStretch LabelFontStretch
        {
            get { return _labelFontStretch; }
            set { if (_labelFontStretch != value) { _labelFontStretch = value; CalculateLabelOffset(); } }
        }

        public override double SubNodePositionOffset => 3;

        private void ValidateUsePort()
        {
            string validationError = null;
            SetValidationError("UsePort", validationError);
        }

		private void ValidateDirection()
		{
			string validationError = null;
			SetValidationError("Direction", validationError);
		}

		private void ValidateLabelOffsetX()
		{
			string validationError = null;
			SetValidationError("LabelOffsetX", validationError);
		}

		private void ValidateLabelOffsetY()
		{
			string validationError = null;
			SetValidationError("LabelOffsetY", validationError);
		}


        private void ValidateLabelFontSize()
        {
            string validationError = null;
            SetValidationError("LabelFontSize", validationError);
        }

        private void ValidateLabelFontFamily()
        {
            string validationError = null;
            SetValidationError("LabelFontFamily", validationError);
        }

        private void ValidateLabelFontStyle()
        {
            string validationError = null;
            SetValidationError("LabelFontStyle", validationError);
        }

        private void ValidateLabelFontWeight()
        {
            string validationError = null;
            SetValidationError("LabelFontWeight", validationError);
        }

        private void ValidateLabelFontStretch()
        {
            string validationError = null;
            SetValidationError("LabelFontStretch", validationError);
        }

        /// <summary>
        /// Yields exactly one id, the port id of the port part, so PortPart is expected to be set
        /// when this is enumerated.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return PortPart.PortId;
        }

        /// <summary>
        /// Marks this node as a port node for code that checks IsPortNode.
        /// </summary>
        public override bool IsPortNode => true;
    }
}
