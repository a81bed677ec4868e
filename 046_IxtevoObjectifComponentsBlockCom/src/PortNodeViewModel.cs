/*
 * Presents a port as a small node on a diagram, with position, size, z-order and an owned
 * PortNodePortViewModel child carrying the port's own data. Setting X or Y recomputes where the
 * port's "name:type" label is drawn and which value Direction holds, both taken from
 * GetSubNodeDirection; changing a label font setting remeasures the label. CopyFromViewData loads
 * the geometry, gets the port child from ViewModelFactory, replaces non-positive sizes with 20,
 * and then recomputes label and direction once every input is in place. The port child's entity id
 * stands in as the node's semantic element id.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Windows;
	using global::System.Windows.Media;
	using global::Ixtevo.RiaFramework.RiaDiagram;
	using global::Ixtevo.RiaFramework.RiaViewData;
	using global::Ixtevo.RiaFramework.RiaViewModel;
	using global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

	/// <summary>
	/// The <code>PortNodeViewModel</code> defines a view model that represents the <code>PortNodeViewData</code> view data type.
	/// </summary>
	[ViewModel(typeof(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
	public class PortNodeViewModel : GraphNodeViewModel
	{
		private const double capCornerMargin = 1;
		/// <summary>
		/// Gap between the node and its label; SubNodePositionOffset returns the same value, so
		/// label spacing and sub-node spacing change together.
		/// </summary>
		private const double smartLabelOffset = 3;

		private long _zIndex;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private string _intermediaryId;
		private PortNodePortViewModel _port;
		private double _labelOffsetX;
		private double _labelOffsetY;
		private double _labelFontSize;
		private System.Windows.Media.FontFamily _labelFontFamily;
		private System.Windows.FontStyle _labelFontStyle;
		private System.Windows.FontWeight _labelFontWeight;
		private System.Windows.FontStretch _labelFontStretch;
		private Ixtevo.RiaFramework.RiaDiagram.Direction _direction;

		public override long ZIndex {
			get {
				return _zIndex;
			}
			set {
				if( _zIndex != value ) {
					_zIndex = value;
					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}

		public override string RelativeCompartmentHeightsAsString {
			get {
				return _relativeCompartmentHeightsAsString;
			}
			set {
				if( _relativeCompartmentHeightsAsString != value ) {
					_relativeCompartmentHeightsAsString = value;
					Validate();
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}

		/// <summary>
		/// Width feeds the label offsets, but this setter does not recompute them; they follow on
		/// the next change to X, Y, a label font setting or a load from view data.
		/// </summary>
		public override double Width {
			get {
				return _width;
			}
			set {
				if( _width != value ) {
					_width = value;
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}

		public override double X {
			get {
				return _x;
			}
			set {
				if( _x != value ) {
					_x = value;
					// CalculateLabelOffset calls GetSubNodeDirection itself, so running it before
					// Direction is updated does not make it read a stale Direction.
					CalculateLabelOffset();
					Direction = GetSubNodeDirection();
					Validate();
					FirePropertyChanged("X");
				}
			}
		}

		public override double Y {
			get {
				return _y;
			}
			set {
				if( _y != value ) {
					_y = value;
					// Same sequence as X, since a vertical move can also change what
					// GetSubNodeDirection returns.
					CalculateLabelOffset();
					Direction = GetSubNodeDirection();
					Validate();
					FirePropertyChanged("Y");
				}
			}
		}

		/// <summary>
		/// As with Width, the label offsets are not recomputed here.
		/// </summary>
		public override double Height {
			get {
				return _height;
			}
			set {
				if( _height != value ) {
					_height = value;
					Validate();
					FirePropertyChanged("Height");
				}
			}
		}

		public override string IntermediaryId {
			get {
				return _intermediaryId;
			}
			set {
				if( _intermediaryId != value ) {
					_intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}

		public PortNodePortViewModel Port {
			get {
				return _port;
			}
			set {
				if( _port != value ) {
					_port = value;
					// The new port gets this node as its parent view model; assigning null only
					// clears the field.
					if (_port != null) { _port.SetParentViewModel(this); }
					Validate();
					FirePropertyChanged("Port");
				}
			}
		}

		public PortNodeViewModel() {
			// Width and Height start at 0, so SetDefaultSize sets both to 20 before any view data
			// arrives.
			SetDefaultSize();
			InitializeNodeElements();
		}

		/// <inheritdoc/>
		protected override void Validate() {
			// The label and Direction checks run here even though their own setters never call
			// Validate; they are refreshed whenever a geometry or port setter runs.
			ValidateZIndex();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateIntermediaryId();
			ValidatePort();
			ValidateLabelOffsetX();
			ValidateLabelOffsetY();
			ValidateLabelFontSize();
			ValidateLabelFontFamily();
			ValidateLabelFontStyle();
			ValidateLabelFontWeight();
			ValidateLabelFontStretch();
			ValidateDirection();
		}

		private void ValidateZIndex() {
			string validationError = null;
			SetValidationError("ZIndex", validationError);
		}

		private void ValidateRelativeCompartmentHeightsAsString() {
			string validationError = null;
			SetValidationError("RelativeCompartmentHeightsAsString", validationError);
		}

		private void ValidateWidth() {
			string validationError = null;
			SetValidationError("Width", validationError);
		}

		private void ValidateX() {
			string validationError = null;
			SetValidationError("X", validationError);
		}

		private void ValidateY() {
			string validationError = null;
			SetValidationError("Y", validationError);
		}

		private void ValidateHeight() {
			string validationError = null;
			SetValidationError("Height", validationError);
		}

		private void ValidateIntermediaryId() {
			string validationError = null;
			SetValidationError("IntermediaryId", validationError);
		}

		private void ValidatePort() {
			string validationError = null;
			SetValidationError("Port", validationError);
		}

		/// <inheritdoc/>
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
			var result = base.GetChildren();
			result.Add(_port);
			return result;
		}

		/// <inheritdoc/>
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName) {
			// A port child goes straight into the field, bypassing the Port setter, so no
			// validation or change event follows; the parent link below is set for every child
			// either way.
			if (propertyName == "Port") {
				_port = (PortNodePortViewModel)childViewModel;
			} else {
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <inheritdoc/>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
			var data = (global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodeViewData)viewData;
			ZIndex = data.ZIndex;
			RelativeCompartmentHeightsAsString = data.RelativeCompartmentHeightsAsString;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			Height = data.Height;
			IntermediaryId = data.IntermediaryId;
			// Null port data leaves the node without a port.
			Port = (data.Port != null) ? ViewModelFactory.GetOrCreate<PortNodePortViewModel>(this, data.Port) : null;
			// Runs after the size assignments, so a width or height of 0 or less from the view
			// data becomes 20.
			SetDefaultSize();
			// X and Y were assigned above before Port, so any label computation they triggered
			// used the previous port or none; recomputing here uses the new port and the final
			// size.
			CalculateLabelOffset();
			Direction = GetSubNodeDirection();
		}

		private void SetDefaultSize() {
			if (Width <= 0) {
				Width = 20;
			}

			if (Height <= 0) {
				Height = 20;
			}
		}

		/// <inheritdoc/>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
			var data = (global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodeViewData)viewData;
			data.ZIndex = ZIndex;
			data.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			data.Width = Width;
			data.X = X;
			data.Y = Y;
			data.Height = Height;
			// Label offsets, fonts and Direction are not stored in the view data; they are derived
			// again from geometry and the port on each load.
			data.Port = (Port != null) ? Port.GetViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.PortNodePortViewData>() : null;
			data.IntermediaryId = IntermediaryId;
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
			// Only the node's own id is listed; the port's ids come from the port child's own
			// GetObservedEntityIds.
			if (EntityId != null) yield return EntityId;
		}

		private void InitializeNodeElements() {
			
		}

		protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetDevianceCommandContextEntityIds() {
			// Yields null when no port is set, since SemanticElementId is then null.
			yield return SemanticElementId;
		}

		public override Ixtevo.RiaFramework.RiaViewData.EntityId SemanticElementId {
			get {
				if (Port != null) {
					return Port.EntityId;
				}
				return null;
			}
		}

		public override double CornerMargin {
			get {
				return capCornerMargin;
			}
		}

		private void CalculateLabelOffset() {
			// Without a port, a port name, a font family or a positive font size, nothing is
			// measured and the previous offsets stay. Font size starts at 0 and the family at
			// null, so this path computes nothing until both are set.
			if (Port == null) return;
			if (Port.Name == null) return;
			if (LabelFontFamily == null) return;
			if (LabelFontSize <= 0) return;

			double labelWidth = 0;
			double labelHeight = 0;
			try {
				// The label has two lines, the port name with a colon and then the type name,
				// measured with the current typeface to get the width and height used for
				// placement.
				var formattedText = new FormattedText(
					String.Format("{0}:\n{1}", Port.Name, Port.TypeName),
					System.Globalization.CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					new Typeface(LabelFontFamily, LabelFontStyle, LabelFontWeight, LabelFontStretch),
					LabelFontSize,
					Brushes.Black);

				labelWidth = formattedText.Width;
				labelHeight = formattedText.Height;
			} catch {
				// do nothing
			}

			// If measuring throws, the exception is swallowed and placement still runs with a
			// width and height of 0.
			CalculateLabelOffset(labelWidth, labelHeight);

		}

		/// <summary>
		/// Calculate label offset
		/// </summary>
		/// <param name="labelWidth">Formatted label width.</param>
		/// <param name="labelHeight">Formatted label height.</param>
		public void CalculateLabelOffset(double labelWidth, double labelHeight) {
			// Placement uses the direction returned here, not the stored Direction. Example: a 20
			// by 20 node, a 50 by 30 label and the 3 unit gap give Right (23, -3), Left (-53, -3),
			// Top (17, -53), and Bottom or any other direction (17, 3). Only Left uses the label
			// width and only Top uses its height.
			Direction direction = GetSubNodeDirection();
			if (direction == Direction.Right) {
				LabelOffsetX = Width + smartLabelOffset;
				LabelOffsetY = -smartLabelOffset;
			} else if (direction == Direction.Left) {
				LabelOffsetX = -(labelWidth + smartLabelOffset);
				LabelOffsetY = -smartLabelOffset;
			} else if (direction == Direction.Top) {
				LabelOffsetX = Width - smartLabelOffset;
				LabelOffsetY = -(Height + labelHeight + smartLabelOffset);
			} else if (direction == Direction.Bottom) {
				LabelOffsetY = smartLabelOffset;
				LabelOffsetX = Width - smartLabelOffset;
			} else {
				LabelOffsetY = smartLabelOffset;
				LabelOffsetX = Width - smartLabelOffset;
			}
		}

		public double LabelOffsetX {
			get {
				return _labelOffsetX;
			}
			// Only CalculateLabelOffset sets the offsets; changes are announced without
			// validation.
			private set {
				if (_labelOffsetX != value) {
					_labelOffsetX = value;
					FirePropertyChanged("LabelOffsetX");
				}
			}
		}
		public double LabelOffsetY {
			get {
				return _labelOffsetY;
			}
			private set {
				if (_labelOffsetY != value) {
					_labelOffsetY = value;
					FirePropertyChanged("LabelOffsetY");
				}
			}
		}

		public double LabelFontSize {
			get { return _labelFontSize; }
			set {
				// Font setters remeasure the label but raise no change event of their own and skip
				// Validate; only resulting changes to LabelOffsetX and LabelOffsetY are announced.
				if (_labelFontSize != value) {
					_labelFontSize = value;
					CalculateLabelOffset();
				}
			}
		}

		public System.Windows.Media.FontFamily LabelFontFamily {
			get { return _labelFontFamily; }
			set {
				if (_labelFontFamily != value) {
					_labelFontFamily = value;
					CalculateLabelOffset();
				}
			}
		}

		public System.Windows.FontStyle LabelFontStyle {
			get { return _labelFontStyle; }
			set {
				if (_labelFontStyle != value) {
					_labelFontStyle = value;
					CalculateLabelOffset();
				}
			}
		}

		public System.Windows.FontWeight LabelFontWeight {
			get { return _labelFontWeight; }
			set {
				if (_labelFontWeight != value) {
					_labelFontWeight = value;
					CalculateLabelOffset();
				}
			}
		}

		public System.Windows.FontStretch LabelFontStretch {
			get { return _labelFontStretch; }
			set {
				if (_labelFontStretch != value) {
					_labelFontStretch = value;
					CalculateLabelOffset();
				}
			}
		}

		/// <summary>
		/// Port node direction.
		/// </summary>
		public Ixtevo.RiaFramework.RiaDiagram.Direction Direction {
			get { return _direction; }
			// The setter is public, but X, Y and CopyFromViewData overwrite it with
			// GetSubNodeDirection, so a value set from outside lasts only until the next move or
			// load.
			set {
				if (_direction != value) {
					_direction = value;
					FirePropertyChanged("Direction");
				}
			}
		}

		/// <summary>
		/// Offset between parent node and sub-node in order to avoid an overlapping.
		/// </summary>
		public override double SubNodePositionOffset {
			get { return smartLabelOffset; }
		}


		private void ValidateLabelOffsetX() {
			// As with the other checks, each label and direction check passes null as its error.
			string validationError = null;
			SetValidationError("LabelOffsetX", validationError);
		}

		private void ValidateLabelOffsetY() {
			string validationError = null;
			SetValidationError("LabelOffsetY", validationError);
		}
		private void ValidateLabelFontSize() {
			string validationError = null;
			SetValidationError("LabelFontSize", validationError);
		}

		private void ValidateLabelFontFamily() {
			string validationError = null;
			SetValidationError("LabelFontFamily", validationError);
		}

		private void ValidateLabelFontStyle() {
			string validationError = null;
			SetValidationError("LabelFontStyle", validationError);
		}

		private void ValidateLabelFontWeight() {
			string validationError = null;
			SetValidationError("LabelFontWeight", validationError);
		}

		private void ValidateLabelFontStretch() {
			string validationError = null;
			SetValidationError("LabelFontStretch", validationError);
		}

		private void ValidateDirection() {
			string validationError = null;
			SetValidationError("Direction", validationError);
		}

		public override bool IsPortNode {
			// Always true for this type, so code that checks the flag treats this node as a port
			// node.
			get { return true; }
		}
	}
}
