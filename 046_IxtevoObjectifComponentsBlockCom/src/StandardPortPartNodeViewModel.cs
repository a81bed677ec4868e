namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Media;

    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>Graph node view model for StandardPortPartNode.</summary>
    [ViewModel(typeof(StandardPortPartNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class StandardPortPartNodeViewModel : GraphNodeViewModel
    {
        /// <summary>The value of ZIndex.</summary>
        private long _zIndex;

        /// <summary>The value of RelativeCompartmentHeightsAsString.</summary>
        private string _relativeCompartmentHeightsAsString;

        /// <summary>The value of Width.</summary>
        private double _width;

        /// <summary>The value of X.</summary>
        private double _x;

        /// <summary>The value of Y.</summary>
        private double _y;

        /// <summary>The value of Height.</summary>
        private double _height;

        /// <summary>The value of IntermediaryId.</summary>
        private string _intermediaryId;

        /// <summary>The value of LabelOffsetX.</summary>
        private double _labelOffsetX;

        /// <summary>The value of LabelOffsetY.</summary>
        private double _labelOffsetY;

        /// <summary>The value of LabelFontSize.</summary>
        private double _labelFontSize;

        /// <summary>The value of LabelFontFamily.</summary>
        private FontFamily _labelFontFamily;

        /// <summary>The value of LabelFontStyle.</summary>
        private FontStyle _labelFontStyle;

        /// <summary>The value of LabelFontWeight.</summary>
        private FontWeight _labelFontWeight;

        /// <summary>The value of LabelFontStretch.</summary>
        private FontStretch _labelFontStretch;

        /// <summary>The value of LabelWidth.</summary>
        private double _labelWidth;

        /// <summary>The value of StandardPortPart.</summary>
        private StandardPortPartNodeStandardPortPartViewModel _standardPortPart;

        /// <summary>Initializes a new instance of the StandardPortPartNodeViewModel class.</summary>
        public StandardPortPartNodeViewModel()
        {
            // Run before any server data arrives so a freshly created node is never zero-sized;
            // CopyFromViewData repeats the call because server data can overwrite these values
            // with zero.
            this.SetDefaultSize();
            this.InitializeNodeElements();
        }

        /// <summary>Gets the Id of the view model to use for semantic element commands in diagram.</summary>
        public override EntityId SemanticElementId
        {
            get
            {
                // Null until the StandardPortPart child is assigned, so semantic commands on this
                // node have no target before the first copy from view data.
                return this._standardPortPart == null ? null : this._standardPortPart.EntityId;
            }
        }

        /// <summary>Gets or sets the value of ZIndex.</summary>
        public override long ZIndex
        {
            get
            {
                return this._zIndex;
            }

            set
            {
                // Setting an equal value does nothing: no validation and no change notification.
                if (this._zIndex != value)
                {
                    var oldValue = this._zIndex;

                    this._zIndex = value;

                    this.Validate();
                    this.FirePropertyChanged("ZIndex");
                }
            }
        }

        /// <summary>Gets or sets the value of RelativeCompartmentHeightsAsString.</summary>
        public override string RelativeCompartmentHeightsAsString
        {
            get
            {
                return this._relativeCompartmentHeightsAsString;
            }

            set
            {
                if (this._relativeCompartmentHeightsAsString != value)
                {
                    var oldValue = this._relativeCompartmentHeightsAsString;

                    this._relativeCompartmentHeightsAsString = value;

                    this.Validate();
                    this.FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        /// <summary>Gets or sets the value of Width.</summary>
        public override double Width
        {
            get
            {
                return this._width;
            }

            set
            {
                if (this._width != value)
                {
                    var oldValue = this._width;

                    this._width = value;

                    this.Validate();
                    this.FirePropertyChanged("Width");
                }
            }
        }

        /// <summary>Gets or sets the value of X.</summary>
        public override double X
        {
            get
            {
                return this._x;
            }

            set
            {
                // The label position depends on where the node sits, so moving the node
                // recalculates the label offset before listeners are told X changed.
                if (this._x != value)
                {
                    var oldValue = this._x;

                    this._x = value;

                    this.CalculateLabelOffset();
                    this.Validate();
                    this.FirePropertyChanged("X");
                }
            }
        }

        /// <summary>Gets or sets the value of Y.</summary>
        public override double Y
        {
            get
            {
                return this._y;
            }

            set
            {
                // Label placement follows the port side, which is derived from position, so a
                // vertical move recalculates the label offset as well.
                if (this._y != value)
                {
                    var oldValue = this._y;

                    this._y = value;

                    this.CalculateLabelOffset();
                    this.Validate();
                    this.FirePropertyChanged("Y");
                }
            }
        }

        /// <summary>Gets or sets the value of Height.</summary>
        public override double Height
        {
            get
            {
                return this._height;
            }

            set
            {
                if (this._height != value)
                {
                    var oldValue = this._height;

                    this._height = value;

                    this.Validate();
                    this.FirePropertyChanged("Height");
                }
            }
        }

        /// <summary>Gets or sets the value of IntermediaryId.</summary>
        public override string IntermediaryId
        {
            get
            {
                return this._intermediaryId;
            }

            set
            {
                if (this._intermediaryId != value)
                {
                    var oldValue = this._intermediaryId;

                    this._intermediaryId = value;

                    this.Validate();
                    this.FirePropertyChanged("IntermediaryId");
                }
            }
        }

        /// <summary>Gets or sets the value of LabelOffsetX.</summary>
        public double LabelOffsetX
        {
            get
            {
                return this._labelOffsetX;
            }

            // Private setter: the offsets are only derived in CalculateLabelOffset and are never
            // stored back to view data.
            private set
            {
                if (this._labelOffsetX != value)
                {
                    this._labelOffsetX = value;

                    this.FirePropertyChanged("LabelOffsetX");
                }
            }
        }

        /// <summary>Gets or sets the value of LabelOffsetY.</summary>
        public double LabelOffsetY
        {
            get
            {
                return this._labelOffsetY;
            }

            private set
            {
                if (this._labelOffsetY != value)
                {
                    this._labelOffsetY = value;

                    this.FirePropertyChanged("LabelOffsetY");
                }
            }
        }

        /// <summary>Gets or sets the value of LabelFontSize.</summary>
        public double LabelFontSize
        {
            get
            {
                return this._labelFontSize;
            }

            // The font properties raise no change notification of their own; their only effect
            // here is to re-measure the label and move it.
            set
            {
                if (this._labelFontSize != value)
                {
                    this._labelFontSize = value;

                    this.CalculateLabelOffset();
                }
            }
        }

        /// <summary>Gets or sets the value of LabelFontFamily.</summary>
        public FontFamily LabelFontFamily
        {
            get
            {
                return this._labelFontFamily;
            }

            set
            {
                // Compared by reference, so an equal but distinct FontFamily instance still
                // triggers a re-measure.
                if (!ReferenceEquals(this._labelFontFamily, value))
                {
                    this._labelFontFamily = value;

                    this.CalculateLabelOffset();
                }
            }
        }

        /// <summary>Gets or sets the value of LabelFontStyle.</summary>
        public FontStyle LabelFontStyle
        {
            get
            {
                return this._labelFontStyle;
            }

            set
            {
                if (this._labelFontStyle != value)
                {
                    this._labelFontStyle = value;

                    this.CalculateLabelOffset();
                }
            }
        }

        /// <summary>Gets or sets the value of LabelFontWeight.</summary>
        public FontWeight LabelFontWeight
        {
            get
            {
                return this._labelFontWeight;
            }

            set
            {
                if (this._labelFontWeight != value)
                {
                    this._labelFontWeight = value;

                    this.CalculateLabelOffset();
                }
            }
        }

        /// <summary>Gets or sets the value of LabelFontStretch.</summary>
        public FontStretch LabelFontStretch
        {
            get
            {
                return this._labelFontStretch;
            }

            set
            {
                if (this._labelFontStretch != value)
                {
                    this._labelFontStretch = value;

                    this.CalculateLabelOffset();
                }
            }
        }

        /// <summary>Gets the corner margin of the node.</summary>
        public override double CornerMargin
        {
            get
            {
                return 1;
            }
        }

        /// <summary>Gets or sets the value of LabelWidth.</summary>
        public double LabelWidth
        {
            get
            {
                return this._labelWidth;
            }

            // LabelWidth is stored but not read by the offset calculation, which measures the text
            // itself; setting it only re-runs that measurement.
            set
            {
                if (this._labelWidth != value)
                {
                    this._labelWidth = value;

                    this.CalculateLabelOffset();
                }
            }
        }

        /// <summary>Calculates the LabelOffsetX and LabelOffsetY with underlying data.</summary>
        private void CalculateLabelOffset()
        {
            // Without a port name, font family or positive font size nothing can be measured, so
            // the previous offsets are kept unchanged rather than reset.
            if (this.StandardPortPart == null ||
                this.StandardPortPart.StandardPortName == null ||
                this.LabelFontFamily == null ||
                this.LabelFontSize <= 0)
            {
                return;
            }

            // Stay at zero if measuring fails, so the label then sits as if it had no size.
            var labelWidth = 0.0;
            var labelHeight = 0.0;

            try
            {
                // Measures the label in the current culture with the chosen typeface, so the west
                // and south offsets can push the label clear of the node by its real size.
                var labelText = new FormattedText(this.StandardPortPart.StandardPortName, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(this.LabelFontFamily, this.LabelFontStyle, this.LabelFontWeight, this.LabelFontStretch), this.LabelFontSize, Brushes.Black);
                labelWidth = labelText.Width;
                labelHeight = labelText.Height;
            }
            catch
            {
            }

            // Any measuring exception is swallowed above, so the offset is still placed using
            // whatever size was obtained.
            this.CalculateLabelOffset(labelWidth, labelHeight);
        }

        /// <summary>Calculates the LabelOffsetX and LabelOffsetY with a pre-measured label size.</summary>
        /// <param name="labelWidth">Rendered label width used to calculate LabelOffsetX/LabelOffsetY.</param>
        /// <param name="labelHeight">Rendered label height used to calculate LabelOffsetX/LabelOffsetY.</param>
        public void CalculateLabelOffset(double labelWidth, double labelHeight)
        {
            // Public so a view that already measured the label can supply its size directly. East
            // and west labels sit 3 units outside the node and 3 units above its top; for example
            // a 20-wide node on the east side gives LabelOffsetX 23, and a 40-wide label on the
            // west side gives -43.
            var direction = this.GetSubNodeDirection();

            if (direction == Direction.Right)
            {
                this.LabelOffsetX = this.Width + 3;
                this.LabelOffsetY = -3;
            }
            else if (direction == Direction.Left)
            {
                this.LabelOffsetX = -(labelWidth + 3);
                this.LabelOffsetY = -3;
            }
            else if (direction == Direction.Bottom)
            {
                // On the south side the label is raised above the node by its own height plus 3; a
                // 20-high node with a 16-high label gives LabelOffsetY -39.
                this.LabelOffsetX = this.Width - 3;
                this.LabelOffsetY = -(this.Height + labelHeight + 3);
            }
            else if (direction == Direction.Top)
            {
                this.LabelOffsetY = 3;
                this.LabelOffsetX = this.Width - 3;
            }
            else
            {
                // Any side other than east, west or south uses the same placement as north.
                this.LabelOffsetY = 3;
                this.LabelOffsetX = this.Width - 3;
            }
        }

        /// <summary>Determines if an instance of StandardPortPartNodeViewModel can be added to the supplied parent model.</summary>
        /// <param name="diagramModel">Diagram model.</param>
        /// <param name="entityTypeId">Entity Type Id.</param>
        /// <returns>True when an instance of StandardPortPartNodeViewModel can be added to the supplied InternalBlockDiagramWindowModel, otherwise false.</returns>
        public static bool CanBeAddedToDiagram(InternalBlockDiagramWindowModel diagramModel, string entityTypeId)
        {
            // No diagram or entity type restriction is applied; the parameters are not read.
            return true;
        }

        /// <summary>Validate all properties.</summary>
        protected override void Validate()
        {
            // Runs on every change of a validated property; each check clears its own error, so
            // the order only affects the sequence of SetValidationError calls.
            this.ValidateZIndex();
            this.ValidateRelativeCompartmentHeightsAsString();
            this.ValidateWidth();
            this.ValidateX();
            this.ValidateY();
            this.ValidateHeight();
            this.ValidateIntermediaryId();
            this.ValidateStandardPortPart();
            this.ValidateLabelOffsetX();
            this.ValidateLabelOffsetY();
            this.ValidateLabelFontSize();
            this.ValidateLabelFontFamily();
            this.ValidateLabelFontStyle();
            this.ValidateLabelFontWeight();
            this.ValidateLabelFontStretch();
            this.ValidateLabelWidth();
        }

        /// <summary>Validates the ZIndex property.</summary>
        private void ValidateZIndex()
        {
            string message = null;

            this.SetValidationError("ZIndex", message);
        }

        /// <summary>Validates the RelativeCompartmentHeightsAsString property.</summary>
        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string message = null;

            this.SetValidationError("RelativeCompartmentHeightsAsString", message);
        }

        /// <summary>Validates the Width property.</summary>
        private void ValidateWidth()
        {
            string message = null;

            this.SetValidationError("Width", message);
        }

        /// <summary>Validates the X property.</summary>
        private void ValidateX()
        {
            string message = null;

            this.SetValidationError("X", message);
        }

        /// <summary>Validates the Y property.</summary>
        private void ValidateY()
        {
            string message = null;

            this.SetValidationError("Y", message);
        }

        /// <summary>Validates the Height property.</summary>
        private void ValidateHeight()
        {
            string message = null;

            this.SetValidationError("Height", message);
        }

        /// <summary>Validates the IntermediaryId property.</summary>
        private void ValidateIntermediaryId()
        {
            string message = null;

            this.SetValidationError("IntermediaryId", message);
        }

        /// <summary>Gets the data structures describing the relations to, and view models of, the children of this view model.</summary>
        /// <returns>A list of the described children.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var answer = base.GetChildren();

            // Added even when null, so callers of GetChildren may receive a null entry.
            answer.Add(this._standardPortPart);

            return answer;
        }

        /// <summary>Adds the supplied child ViewModel to the correct property.</summary>
        /// <param name="childViewModel">The ViewModel to add as child.</param>
        /// <param name="propertyName">The name of the property for which the child ViewModel is created.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "StandardPortPart":
                    this._standardPortPart = (StandardPortPartNodeStandardPortPartViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child gets this node as parent, including ones handed to the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>Copy from ViewData.</summary>
        /// <param name="viewData">The view data to retrieve data from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (StandardPortPartNodeViewData)viewData;
            // Each assignment goes through its setter, so X and Y re-run label placement, while
            // StandardPortPart is still the old child at that point; the explicit recalculation at
            // the end covers the new child and final size.
            this.IntermediaryId = typedViewData.IntermediaryId;
            this.ZIndex = typedViewData.ZIndex;
            this.RelativeCompartmentHeightsAsString = typedViewData.RelativeCompartmentHeightsAsString;
            this.Width = typedViewData.Width;
            this.X = typedViewData.X;
            this.Y = typedViewData.Y;
            this.Height = typedViewData.Height;
            // Reuses an existing child view model for the same view data when the factory has one,
            // otherwise creates it with this node as owner.
            this.StandardPortPart = typedViewData.StandardPortPart != null ? ViewModelFactory.GetOrCreate<StandardPortPartNodeStandardPortPartViewModel>(this, typedViewData.StandardPortPart) : null;

            // Server data with zero or negative size is replaced by the 20 by 20 default before
            // the label is placed, so the label offsets use the final size.
            this.SetDefaultSize();
            this.CalculateLabelOffset();
        }

        /// <summary>Sets default values when this element is first placed in a diagram, if no size from the server.</summary>
        private void SetDefaultSize()
        {
            // Only non-positive sizes are replaced; any positive size, however small, is kept.
            if (this.Width <= 0)
            {
                this.Width = 20;
            }

            if (this.Height <= 0)
            {
                this.Height = 20;
            }
        }

        /// <summary>Copies the data to the supplied ViewData object.</summary>
        /// <param name="viewData">The view data to store data in.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Label offsets, fonts and LabelWidth are view-only and are not written back.
            var typedViewData = (StandardPortPartNodeViewData)viewData;

            typedViewData.ZIndex = this.ZIndex;
            typedViewData.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
            typedViewData.Width = this.Width;
            typedViewData.X = this.X;
            typedViewData.Y = this.Y;
            typedViewData.Height = this.Height;
            typedViewData.StandardPortPart = this.StandardPortPart != null ? this.StandardPortPart.GetViewData<StandardPortPartNodeStandardPortPartViewData>() : null;
            typedViewData.IntermediaryId = this.IntermediaryId;
        }

        /// <summary>Gets the EntityIds of all entities that this view model is related to.</summary>
        /// <returns>An IEnumerable with all related entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nothing is observed until this node has an entity id.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>Initializes the node elements of this node.</summary>
        private void InitializeNodeElements()
        {
        }

        /// <summary>Validates the StandardPortPart property.</summary>
        private void ValidateStandardPortPart()
        {
            string message = null;

            this.SetValidationError("StandardPortPart", message);
        }

        /// <summary>Gets or sets the value of StandardPortPart.</summary>
        public StandardPortPartNodeStandardPortPartViewModel StandardPortPart
        {
            get
            {
                return this._standardPortPart;
            }

            set
            {
                if (!ReferenceEquals(this._standardPortPart, value))
                {
                    this._standardPortPart = value;
                    if (this._standardPortPart != null)
                    {
                        this._standardPortPart.SetParentViewModel(this);
                    }

                    this.Validate();
                    this.FirePropertyChanged("StandardPortPart");
                }
            }
        }

        /// <summary>Validates the LabelOffsetX property.</summary>
        private void ValidateLabelOffsetX()
        {
            string message = null;

            this.SetValidationError("LabelOffsetX", message);
        }

        /// <summary>Validates the LabelOffsetY property.</summary>
        private void ValidateLabelOffsetY()
        {
            string message = null;

            this.SetValidationError("LabelOffsetY", message);
        }

        /// <summary>Validates the LabelFontSize property.</summary>
        private void ValidateLabelFontSize()
        {
            string message = null;

            this.SetValidationError("LabelFontSize", message);
        }

        /// <summary>Validates the LabelFontFamily property.</summary>
        private void ValidateLabelFontFamily()
        {
            string message = null;

            this.SetValidationError("LabelFontFamily", message);
        }

        /// <summary>Validates the LabelFontStyle property.</summary>
        private void ValidateLabelFontStyle()
        {
            string message = null;

            this.SetValidationError("LabelFontStyle", message);
        }

        /// <summary>Validates the LabelFontWeight property.</summary>
        private void ValidateLabelFontWeight()
        {
            string message = null;

            this.SetValidationError("LabelFontWeight", message);
        }

        /// <summary>Validates the LabelFontStretch property.</summary>
        private void ValidateLabelFontStretch()
        {
            string message = null;

            this.SetValidationError("LabelFontStretch", message);
        }

        /// <summary>Validates the LabelWidth property.</summary>
        private void ValidateLabelWidth()
        {
            string message = null;

            this.SetValidationError("LabelWidth", message);
        }

        /// <summary>Overridden to provide entity ids for behaviors.</summary>
        /// <returns>List of entity ids.</returns>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Reads StandardPortPart without a null check, so this must only be enumerated once
            // the child is set.
            yield return this.StandardPortPart.StandardPortId;
        }

        /// <summary>Gets the value indicating if this viewmodel is a port node.</summary>
        public override bool IsPortNode
        {
            get
            {
                return true;
            }
        }
    }
}
