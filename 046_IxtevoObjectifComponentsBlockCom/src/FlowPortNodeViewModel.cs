using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Block port view model.
    /// </summary>
    [ViewModel(typeof(FlowPortNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class FlowPortNodeViewModel : GraphNodeViewModel
    {
        private const double BLOCK_PORT_LABEL_OFFSET = 3;
        private const double BLOCK_PORT_NODE_DEFAULT_WIDTH = 20;
        private const double BLOCK_PORT_NODE_DEFAULT_HEIGHT = 20;

        private long _zIndex;
        private string _relativeCompartmentHeightsAsString;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _intermediaryId;
        private FlowPortNodeFlowPortViewModel _flowPort;

        /// <summary>
        /// Initializes a new instance of <see cref="FlowPortNodeViewModel"/>.
        /// </summary>
        public FlowPortNodeViewModel()
        {
            // Width and Height start at 0, so a new node gets 20 x 20 before any view data is
            // read.
            SetDefaultSize();
            InitializeNodeElements();
        }

        /// <summary>
        /// Z-Index of the viewmodel in its parent container context.
        /// </summary>
        public override long ZIndex
        {
            get => _zIndex;
            set
            {
                if (_zIndex != value)
                {
                    _ = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        /// <summary>
        /// Gets the corner margin, which is the minimum distance a connector may have from the node corners.
        /// </summary>
        public override double CornerMargin => 1;

        /// <summary>
        /// Get the id of the corresponding semantic element.
        /// </summary>
        public override EntityId SemanticElementId => _flowPort?.EntityId;

        /// <summary>
        /// Height distribution between the compartments of the node.
        /// </summary>
        public override string RelativeCompartmentHeightsAsString
        {
            get => _relativeCompartmentHeightsAsString;
            set
            {
                if (_relativeCompartmentHeightsAsString != value)
                {
                    _ = _relativeCompartmentHeightsAsString;
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(RelativeCompartmentHeightsAsString));
                }
            }
        }

        /// <summary>
        /// Keeper of the Width value from DropGraphNodeToDiagram.
        /// </summary>
        public override double Width
        {
            get => _width;
            set
            {
                if (_width != value)
                {
                    _ = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        /// <summary>
        /// X coordinate value for visualization.
        /// </summary>
        public override double X
        {
            get => _x;
            set
            {
                if (_x != value)
                {
                    _ = _x;
                    _x = value;
                    // The label offset and Direction depend on the position, so both are
                    // recalculated before validation and the X change event.
                    CalculateLabelOffset();
                    Direction = GetSubNodeDirection();
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        /// <summary>
        /// Y coordinate value for visualization.
        /// </summary>
        public override double Y
        {
            get => _y;
            set
            {
                if (_y != value)
                {
                    _ = _y;
                    _y = value;
                    // Same order as for X: label offset and direction follow the new position
                    // before the change event.
                    CalculateLabelOffset();
                    Direction = GetSubNodeDirection();
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        private double _labelOffsetX;
        private double _labelOffsetY;
        private double _labelFontSize;
        private FontFamily _labelFontFamily;
        private FontStyle _labelFontStyle;
        private FontWeight _labelFontWeight;
        private FontStretch _labelFontStretch;
        private Direction _direction;

        /// <summary>
        /// The x offset of the label.
        /// </summary>
        public double LabelOffsetX
        {
            get => _labelOffsetX;
            private set
            {
                if (_labelOffsetX != value)
                {
                    _labelOffsetX = value;
                    FirePropertyChanged(nameof(LabelOffsetX));
                }
            }
        }

        /// <summary>
        /// The y offset of the label.
        /// </summary>
        public double LabelOffsetY
        {
            get => _labelOffsetY;
            private set
            {
                if (_labelOffsetY != value)
                {
                    _labelOffsetY = value;
                    FirePropertyChanged(nameof(LabelOffsetY));
                }
            }
        }

        /// <summary>
        /// The font size in the label.
        /// </summary>
        public double LabelFontSize
        {
            get => _labelFontSize;
            set
            {
                if (_labelFontSize != value)
                {
                    _labelFontSize = value;
                    // The font setters raise no change event; only the recalculated LabelOffsetX
                    // and LabelOffsetY notify the view.
                    CalculateLabelOffset();
                }
            }
        }

        /// <summary>
        /// The font family in the label.
        /// </summary>
        public FontFamily LabelFontFamily
        {
            get => _labelFontFamily;
            set
            {
                if (_labelFontFamily != value)
                {
                    _labelFontFamily = value;
                    CalculateLabelOffset();
                }
            }
        }

        /// <summary>
        /// The font style in the label.
        /// </summary>
        public FontStyle LabelFontStyle
        {
            get => _labelFontStyle;
            set
            {
                if (_labelFontStyle != value)
                {
                    _labelFontStyle = value;
                    CalculateLabelOffset();
                }
            }
        }

        /// <summary>
        /// The font weigth in the label.
        /// </summary>
        public FontWeight LabelFontWeight
        {
            get => _labelFontWeight;
            set
            {
                if (_labelFontWeight != value)
                {
                    _labelFontWeight = value;
                    CalculateLabelOffset();
                }
            }
        }

        /// <summary>
        /// The font stretch in the label.
        /// </summary>
        public FontStretch LabelFontStretch
        {
            get => _labelFontStretch;
            set
            {
                if (_labelFontStretch != value)
                {
                    _labelFontStretch = value;
                    CalculateLabelOffset();
                }
            }
        }

        /// <summary>
        /// The port node direction on the block. Top, Right, Bottom or Left.
        /// </summary>
        public Direction Direction
        {
            get => _direction;
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                    FirePropertyChanged(nameof(Direction));
                }
            }
        }

        /// <summary>
        /// Calculates the label offset in each direction.
        /// </summary>
        private void CalculateLabelOffset()
        {
            // Without a port name, a font family or a positive size no text can be measured, so
            // the previous offsets are kept unchanged.
            if (FlowPort == null || FlowPort.Name == null || LabelFontFamily == null ||
                LabelFontSize <= 0)
            {
                return;
            }

            var width = 0.0;
            var height = 0.0;
            try
            {
                // Measures two lines, "name :" and the type name, so the height covers both lines
                // of the label.
                var labelContent = new FormattedText(
                    $"{FlowPort.Name} :\n{FlowPort.TypeName}",
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface
                    (
                        LabelFontFamily,
                        LabelFontStyle,
                        LabelFontWeight,
                        LabelFontStretch
                    ),
                    LabelFontSize,
                    Brushes.Black);
                width = labelContent.Width;
                height = labelContent.Height;
            }
            catch {/* ignored */}

            CalculateLabelOffset(width, height);
        }

        /// <summary>
        /// Calculates the x and the y offsets given the label width and label height.
        /// </summary>
        /// <param name="labelWidth">width of label of the block.</param>
        /// <param name="labelHeight">height of label of the block.</param>
        public void CalculateLabelOffset(double labelWidth, double labelHeight)
        {
            // Direction is worked out again here instead of read from the Direction property,
            // because the X and Y setters call this before they update Direction.
            var nodeDirection = GetSubNodeDirection();

            switch (nodeDirection)
            {
                case Direction.Right:
                    // On the right, the label starts 3 past the node's right edge: for a width of
                    // 20, X offset is 23 and Y offset is -3.
                    LabelOffsetX = Width + BLOCK_PORT_LABEL_OFFSET;
                    LabelOffsetY = -BLOCK_PORT_LABEL_OFFSET;
                    break;
                case Direction.Left:
                    // On the left, the label ends 3 before the node: for a label 50 wide, X offset
                    // is -53.
                    LabelOffsetX = -(labelWidth + BLOCK_PORT_LABEL_OFFSET);
                    LabelOffsetY = -BLOCK_PORT_LABEL_OFFSET;
                    break;
                case Direction.Bottom:
                    LabelOffsetX = Width - BLOCK_PORT_LABEL_OFFSET;
                    // At the bottom, the label sits above the node: for height 20 and label height
                    // 30, Y offset is -53, with X offset 20 - 3 = 17.
                    LabelOffsetY = -(Height + labelHeight + BLOCK_PORT_LABEL_OFFSET);
                    break;
                case Direction.Top:
                    LabelOffsetY = BLOCK_PORT_LABEL_OFFSET;
                    LabelOffsetX = Width - BLOCK_PORT_LABEL_OFFSET;
                    break;
                // Any other direction gets the same placement as Top.
                default:
                    LabelOffsetY = BLOCK_PORT_LABEL_OFFSET;
                    LabelOffsetX = Width - BLOCK_PORT_LABEL_OFFSET;
                    break;
            }
        }

        /// <summary>
        /// Does a complete validation of the view model.
        /// Causes validation errors for later display in view.
        /// </summary>
        protected override void Validate()
        {
            // Every validator is called on every change; each one currently sets a null error,
            // which clears that property's error.
            ValidateZIndex();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateIntermediaryId();
            ValidateFlowPort();
            ValidateLabelOffsetX();
            ValidateLabelOffsetY();
            ValidateLabelFontSize();
            ValidateLabelFontFamily();
            ValidateLabelFontStyle();
            ValidateLabelFontWeight();
            ValidateLabelFontStretch();
            ValidateDirection();
        }

        private void ValidateZIndex()
        {
            string error = null;
            SetValidationError(nameof(ZIndex), error);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string error = null;
            SetValidationError(nameof(RelativeCompartmentHeightsAsString), error);
        }

        private void ValidateWidth()
        {
            string error = null;
            SetValidationError(nameof(Width), error);
        }

        private void ValidateX()
        {
            string error = null;
            SetValidationError(nameof(X), error);
        }

        private void ValidateY()
        {
            string error = null;
            SetValidationError(nameof(Y), error);
        }

        /// <summary>
        /// Height of the node.
        /// </summary>
        public override double Height
        {
            get => _height;
            set
            {
                if (_height != value)
                {
                    _ = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        private void ValidateHeight()
        {
            string error = null;
            SetValidationError(nameof(Height), error);
        }

        /// <summary>
        /// Id used to maintain the relative complex diagram structure when copy, cutting and pasting.
        /// It is the IntermediaryId of the corresponding semantic element EntityId.
        /// </summary>
        public override string IntermediaryId
        {
            get => _intermediaryId;
            set
            {
                if (_intermediaryId != value)
                {
                    _ = _intermediaryId;
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }

        private void ValidateIntermediaryId()
        {
            string error = null;
            SetValidationError(nameof(IntermediaryId), error);
        }

        /// <summary>
        /// The FlowPort element of this FlowPortNode.
        /// </summary>
        public FlowPortNodeFlowPortViewModel FlowPort
        {
            get => _flowPort;
            set
            {
                if (_flowPort != value)
                {
                    _flowPort = value;
                    _flowPort?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(FlowPort));
                }
            }
        }

        private void ValidateFlowPort()
        {
            string error = null;
            SetValidationError(nameof(FlowPort), error);
        }

        /// <summary>
        /// Get all child ViewModels which are a part of the ViewModel.
        /// </summary>
        /// <returns>the child ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            // Added even when null, so callers of GetChildren may receive a null entry.
            children.Add(_flowPort);

            return children;
        }

        /// <summary>
        /// Add a child viewmodel to the viewmodel.
        /// </summary>
        /// <param name="childViewModel">the child viewmodel to add.</param>
        /// <param name="propertyName">The name of the child viewmodel collection to which the child is added.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(FlowPort):
                    // Sets the field directly, so unlike the FlowPort setter this raises no change
                    // event and skips validation.
                    _flowPort = (FlowPortNodeFlowPortViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>Reads the contents of the supplied ViewData into this ViewModel.</summary>
        /// <param name="viewData">The ViewData where the contents are read from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var flowPortNodeView = (FlowPortNodeViewData) viewData;
            
            // Width and Height are copied before X and Y, so the label offset computed in the X
            // and Y setters uses the new size.
            ZIndex = flowPortNodeView.ZIndex;
            RelativeCompartmentHeightsAsString = flowPortNodeView.RelativeCompartmentHeightsAsString;
            Width = flowPortNodeView.Width;
            X = flowPortNodeView.X;
            Y = flowPortNodeView.Y;
            Height = flowPortNodeView.Height;
            IntermediaryId = flowPortNodeView.IntermediaryId;
            // FlowPort is assigned late, so CalculateLabelOffset in the X and Y setters above may
            // return early without a port name; the offsets are calculated again at the end.
            FlowPort = flowPortNodeView.FlowPort != null
                             ? ViewModelFactory.GetOrCreate<FlowPortNodeFlowPortViewModel>(this, flowPortNodeView.FlowPort)
                             : null;
            // Restores the 20 x 20 default if the view data holds a width or height of 0 or less.
            SetDefaultSize();
            // Called after FlowPort and size are final, so the label matches the loaded port name
            // and node size.
            CalculateLabelOffset();
            Direction = GetSubNodeDirection();
        }


        /// <summary>
        /// The width and Height of the node should be set to a constant value when they are not set.
        /// </summary>
        private void SetDefaultSize()
        {
            if (Width <= 0)
            {
                Width = BLOCK_PORT_NODE_DEFAULT_WIDTH;
            }

            if (Height <= 0)
            {
                Height = BLOCK_PORT_NODE_DEFAULT_HEIGHT;
            }
        }

        /// <summary>Writes the contents of this ViewModel into the supplied ViewData.</summary>
        /// <param name="viewData">The ViewData where the contents are written to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var flowPortNodeView = (FlowPortNodeViewData) viewData;
            
            flowPortNodeView.ZIndex = ZIndex;
            flowPortNodeView.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            flowPortNodeView.Width = Width;
            flowPortNodeView.X = X;
            flowPortNodeView.Y = Y;
            flowPortNodeView.Height = Height;
            // IntermediaryId is written back, but the label offsets, font settings and Direction
            // are not; they are derived again when the view data is read.
            flowPortNodeView.FlowPort = FlowPort?.GetViewData<FlowPortNodeFlowPortViewData>();
            flowPortNodeView.IntermediaryId = IntermediaryId;
        }

        /// <summary>
        /// Gets the associated entity ids of the instance.
        /// Returns the set of associated EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>Creates the elements for the node.</summary>
        private void InitializeNodeElements()
        {
        }
        
        /// <summary>
        /// The label offset X is calculated from the node dimensions and label font size.
        /// </summary>
        private void ValidateLabelOffsetX()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelOffsetX), errorMessage);
        }

        /// <summary>
        /// The label offset Y is calculated from the node dimensions and label font size.
        /// </summary>
        private void ValidateLabelOffsetY()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelOffsetY), errorMessage);
        }

        /// <summary>
        /// Validates the label font size.
        /// </summary>
        private void ValidateLabelFontSize()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelFontSize), errorMessage);
        }

        /// <summary>
        /// Validates the label font family.
        /// </summary>
        private void ValidateLabelFontFamily()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelFontFamily), errorMessage);
        }

        /// <summary>
        /// Validates the label font style.
        /// </summary>
        private void ValidateLabelFontStyle()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelFontStyle), errorMessage);
        }

        /// <summary>
        /// Validates the label font weight.
        /// </summary>
        private void ValidateLabelFontWeight()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelFontWeight), errorMessage);
        }

        /// <summary>
        /// Validates the label font stretch.
        /// </summary>
        private void ValidateLabelFontStretch()
        {
            string errorMessage = null;
            SetValidationError(nameof(LabelFontStretch), errorMessage);
        }

        /// <summary>
        /// The direction of the port node. Top, Right, Bottom or Left.
        /// </summary>
        private void ValidateDirection()
        {
            string errorMessage = null;
            SetValidationError(nameof(Direction), errorMessage);
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields SemanticElementId even when it is null, which happens when there is no
            // FlowPort.
            yield return SemanticElementId;
        }

        public override bool IsPortNode => true;
    }
}
