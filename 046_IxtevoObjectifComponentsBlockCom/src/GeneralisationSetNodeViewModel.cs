/*
 * Models a generalisation set node on a diagram: a small box, 20 by 20 unless given a positive
 * size, with a text label placed beside it according to the node's direction. Position, size and
 * the bound generalisation set child are loaded from GeneralisationSetNodeViewData and written
 * back to it. The label offsets and Direction are computed rather than stored, and the label font
 * properties are set from outside. Moving the node through X or Y, or changing any label font
 * property, reruns the label measurement and offset calculation. X and Y also refresh Direction
 * from GetSubNodeDirection. During loading, X and Y may be assigned before the generalisation set
 * is in place, so CopyFromViewData recalculates the label once more at its end.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationSetNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GeneralisationSetNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;
        private string _relativeCompartmentHeightsAsString;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _intermediaryId;
        private GeneralisationSetNodeGeneralisationSetViewModel _generalisationSet;
        private RiaFramework.RiaDiagram.Direction _direction;
        private double _labelOffsetX;
        private double _labelOffsetY;
        private double _labelFontSize;
        private FontFamily _labelFontFamily;
        private FontStyle _labelFontStyle;
        private FontWeight _labelFontWeight;
        private FontStretch _labelFontStretch;

        /// <summary>
        /// Width and Height start at 0, so SetDefaultSize sets both to 20 through their setters,
        /// and each of those runs Validate and raises its notification.
        /// </summary>
        public GeneralisationSetNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        /// <summary>
        /// Assigned from GetSubNodeDirection by the X and Y setters and by CopyFromViewData. The
        /// label offset calculation does not read it; it asks GetSubNodeDirection directly.
        /// </summary>
        public RiaFramework.RiaDiagram.Direction Direction
        {
            get { return this._direction; }

            set
            {
                if (this._direction != value)
                {
                    this._direction = value;
                    FirePropertyChanged("Direction");
                }
            }
        }

        public override double CornerMargin
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Entity id of the bound generalisation set, or null while none is bound. It is also the
        /// single id yielded by GetDevianceCommandContextEntityIds.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get { return this._generalisationSet?.EntityId; }
        }

        public override long ZIndex
        {
            get
            {
                return this._zIndex;
            }

            set
            {
                if (this._zIndex != value)
                {
                    var oldValue = this._zIndex;
                    this._zIndex = value;
                    this.Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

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
                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        /// <summary>
        /// Changing the width validates and notifies but does not rerun the label calculation by
        /// itself, even though the Right, Top and Bottom offsets are computed from Width.
        /// </summary>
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
                    FirePropertyChanged("Width");
                }
            }
        }

        public override double X
        {
            get
            {
                return this._x;
            }

            set
            {
                if (this._x != value)
                {
                    var oldValue = this._x;
                    this._x = value;
                    // The coordinate is stored before the label offset and Direction are
                    // recomputed, so both recomputations see the new value. The offset call
                    // returns early while no generalisation set, name or usable font is known.
                    CalculateLabelOffset();
                    Direction = GetSubNodeDirection();
                    this.Validate();
                    FirePropertyChanged("X");
                }
            }
        }

        public override double Y
        {
            get
            {
                return this._y;
            }

            set
            {
                if (this._y != value)
                {
                    var oldValue = this._y;
                    this._y = value;
                    // Same sequence as X: store the coordinate, remeasure and reposition the
                    // label, refresh Direction, then validate and notify.
                    CalculateLabelOffset();
                    Direction = GetSubNodeDirection();
                    this.Validate();
                    FirePropertyChanged("Y");
                }
            }
        }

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
                    FirePropertyChanged("Height");
                }
            }
        }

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
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        public GeneralisationSetNodeGeneralisationSetViewModel GeneralisationSet
        {
            get
            {
                return this._generalisationSet;
            }

            set
            {
                if (this._generalisationSet != value)
                {
                    this._generalisationSet = value;
                    // A non-null set is parented to this node. Assigning it does not recompute the
                    // label by itself; the loader calls CalculateLabelOffset afterwards.
                    if (this._generalisationSet != null)
                    {
                        _generalisationSet.SetParentViewModel(this);
                    }

                    this.Validate();
                    FirePropertyChanged("GeneralisationSet");
                }
            }
        }

        /// <summary>
        /// Horizontal label offset, written only by CalculateLabelOffset. The private setter raises
        /// a notification only when the value actually changes.
        /// </summary>
        public double LabelOffsetX
        {
            get { return this._labelOffsetX; }
            private set
            {
                if (this._labelOffsetX != value)
                {
                    this._labelOffsetX = value;
                    FirePropertyChanged("LabelOffsetX");
                }
            }
        }

        public double LabelOffsetY
        {
            get { return this._labelOffsetY; }
            private set
            {
                if (this._labelOffsetY != value)
                {
                    this._labelOffsetY = value;
                    FirePropertyChanged("LabelOffsetY");
                }
            }
        }

        /// <summary>
        /// Label font settings feed the text measurement. Each change reruns CalculateLabelOffset
        /// but, unlike the geometric properties, raises no notification of its own and does not
        /// validate. A size of 0 or less makes the measurement return early.
        /// </summary>
        public double LabelFontSize
        {
            get { return this._labelFontSize; }
            set
            {
                if (this._labelFontSize != value)
                {
                    this._labelFontSize = value;
                    CalculateLabelOffset();
                }
            }
        }

        public FontFamily LabelFontFamily
        {
            get { return this._labelFontFamily; }
            set
            {
                if (this._labelFontFamily != value)
                {
                    this._labelFontFamily = value;
                    CalculateLabelOffset();
                }
            }
        }

        public FontStyle LabelFontStyle
        {
            get { return this._labelFontStyle; }
            set
            {
                if (this._labelFontStyle != value)
                {
                    this._labelFontStyle = value;
                    CalculateLabelOffset();
                }
            }
        }

        public FontWeight LabelFontWeight
        {
            get { return this._labelFontWeight; }
            set
            {
                if (this._labelFontWeight != value)
                {
                    this._labelFontWeight = value;
                    CalculateLabelOffset();
                }
            }
        }

        public FontStretch LabelFontStretch
        {
            get { return this._labelFontStretch; }
            set
            {
                if (_labelFontStretch != value)
                {
                    this._labelFontStretch = value;
                    CalculateLabelOffset();
                }
            }
        }

        /// <summary>
        /// Records a result under each property name listed. Every one of these checks stores null,
        /// so none of them reports an error.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateZIndex();
            this.ValidateRelativeCompartmentHeightsAsString();
            this.ValidateWidth();
            this.ValidateX();
            this.ValidateY();
            this.ValidateHeight();
            this.ValidateIntermediaryId();
            this.ValidateGeneralisationSet();
            this.ValidateDirection();
            this.ValidateLabelOffsetX();
            this.ValidateLabelOffsetY();
            this.ValidateLabelFontSize();
            this.ValidateLabelFontFamily();
            this.ValidateLabelFontStyle();
            this.ValidateLabelFontWeight();
            this.ValidateLabelFontStretch();
        }

        private void ValidateZIndex()
        {
            string error = null;
            this.SetValidationError("ZIndex", error);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string error = null;
            this.SetValidationError("RelativeCompartmentHeightsAsString", error);
        }

        private void ValidateWidth()
        {
            string error = null;
            this.SetValidationError("Width", error);
        }

        private void ValidateX()
        {
            string error = null;
            this.SetValidationError("X", error);
        }

        private void ValidateY()
        {
            string error = null;
            this.SetValidationError("Y", error);
        }

        private void ValidateHeight()
        {
            string error = null;
            this.SetValidationError("Height", error);
        }

        private void ValidateIntermediaryId()
        {
            string error = null;
            this.SetValidationError("IntermediaryId", error);
        }

        private void ValidateGeneralisationSet()
        {
            string error = null;
            this.SetValidationError("GeneralisationSet", error);
        }

        /// <summary>
        /// Adds the generalisation set child after the children reported by the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(this._generalisationSet);
            return result;
        }

        /// <summary>
        /// Measures the label and passes the size to the positioning overload. It stops without
        /// touching the offsets when there is no generalisation set, the set has no name, no font
        /// family is set, or the font size is not positive. The width is the larger of the name's
        /// width and the width of a reference text built from the set's flags. The label is
        /// therefore placed for whichever of the two lines is wider. The height is the name's
        /// height only.
        /// </summary>
        private void CalculateLabelOffset()
        {
            if (GeneralisationSet == null || GeneralisationSet.Name == null || LabelFontFamily == null || LabelFontSize <= 0)
            {
                return;
            }

            double calculatedFixedLabelWidth = 0;
            double calculatedFixedLabelHeight = 0;

            string firstLabelValue = GeneralisationSet.IsCoverageComplete == true ? "complete" : "incomplete";
            string secondLabelValue = GeneralisationSet.IsOverlapping == true ? "overlapping" : "disjoint";
            // Doubled braces in the interpolated string produce literal braces, so a complete,
            // overlapping set gives {complete, overlapping} and an incomplete, disjoint one gives
            // {incomplete, disjoint}.
            string labelValueForMaxWidthCalculation = $"{{{firstLabelValue}, {secondLabelValue}}}";

            try
            {
                // Both texts use the same typeface and size, so their widths can be compared
                // directly. The brush only satisfies the constructor and does not affect the
                // measured size.
                FormattedText flip = new FormattedText(GeneralisationSet.Name,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface(LabelFontFamily, LabelFontStyle, LabelFontWeight, LabelFontStretch),
                        LabelFontSize, Brushes.Black);
                FormattedText refValue = new FormattedText(labelValueForMaxWidthCalculation,
                        System.Globalization.CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface(LabelFontFamily, LabelFontStyle, LabelFontWeight, LabelFontStretch),
                        LabelFontSize, Brushes.Black);
                calculatedFixedLabelWidth = Math.Max(flip.Width, refValue.Width);
                calculatedFixedLabelHeight = flip.Height;
            }
            catch
            {
            }

            CalculateLabelOffset(calculatedFixedLabelWidth, calculatedFixedLabelHeight);
        }

        /// <summary>
        /// Places the label as an offset from the node, with a 3-unit gap, based on
        /// GetSubNodeDirection rather than the stored Direction. With Width 20, Height 20 and a 50
        /// by 15 label: Right gives (23, -3), Left gives (-53, -3), Top gives (17, -38), and Bottom
        /// or any other direction gives (17, 3). Only the Left case uses the label width, and only
        /// the Top case uses the label height. The method is public, so callers can supply their
        /// own measured size.
        /// </summary>
        public void CalculateLabelOffset(double labelWidth, double labelHeight)
        {
            RiaFramework.RiaDiagram.Direction direction = GetSubNodeDirection();
            if (direction == RiaFramework.RiaDiagram.Direction.Right)
            {
                LabelOffsetX = Width + 3;
                LabelOffsetY = -3;
            }
            else if (direction == RiaFramework.RiaDiagram.Direction.Left)
            {
                LabelOffsetX = -(labelWidth + 3);
                LabelOffsetY = -3;
            }
            else if (direction == RiaFramework.RiaDiagram.Direction.Top)
            {
                LabelOffsetX = Width - 3;
                LabelOffsetY = -(Height + labelHeight + 3);
            }
            else if (direction == RiaFramework.RiaDiagram.Direction.Bottom)
            {
                LabelOffsetY = 3;
                LabelOffsetX = Width - 3;
            }
            else
            {
                LabelOffsetY = 3;
                LabelOffsetX = Width - 3;
            }
        }

        /// <summary>
        /// Takes the generalisation set child straight into the field, skipping the setter's
        /// validation and notification. Other names go to the base class, and the child is parented
        /// to this node in both cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "GeneralisationSet")
            {
                this._generalisationSet = (GeneralisationSetNodeGeneralisationSetViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the setters, so values that differ validate and raise notifications.
        /// When X and Y are set, GeneralisationSet may still be null or still be the previous set,
        /// so their label calculation can return early or use stale text. The calls at the end redo
        /// it once the child and size are in place.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            GeneralisationSetNodeViewData typedViewData = (GeneralisationSetNodeViewData)viewData;

            this.ZIndex = typedViewData.ZIndex;
            this.RelativeCompartmentHeightsAsString = typedViewData.RelativeCompartmentHeightsAsString;
            this.Width = typedViewData.Width;
            this.X = typedViewData.X;
            this.Y = typedViewData.Y;
            this.Height = typedViewData.Height;
            this.IntermediaryId = typedViewData.IntermediaryId;
            this.GeneralisationSet = typedViewData.GeneralisationSet != null ? ViewModelFactory.GetOrCreate<GeneralisationSetNodeGeneralisationSetViewModel>(this, typedViewData.GeneralisationSet) : null;

            // A loaded width or height of 0 or less is replaced with 20. For example, view data
            // with Width 0 and Height 35 yields a 20 by 35 node.
            SetDefaultSize();

            this.CalculateLabelOffset();
            Direction = GetSubNodeDirection();
        }

        private void SetDefaultSize()
        {
            if (Width <= 0)
            {
                Width = 20;
            }
            if (Height <= 0)
            {
                Height = 20;
            }
        }

        /// <summary>
        /// Writes position, size, z-order, compartment text, intermediary id and the child set.
        /// Direction, label offsets and label fonts are not written, and an absent child writes
        /// null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            GeneralisationSetNodeViewData typedViewData = (GeneralisationSetNodeViewData)viewData;

            typedViewData.ZIndex = this.ZIndex;
            typedViewData.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
            typedViewData.Width = this.Width;
            typedViewData.X = this.X;
            typedViewData.Y = this.Y;
            typedViewData.Height = this.Height;
            typedViewData.GeneralisationSet = GeneralisationSet?.GetViewData<GeneralisationSetNodeGeneralisationSetViewData>();
            typedViewData.IntermediaryId = this.IntermediaryId;
        }

        /// <summary>
        /// Observes only its own entity, yielding nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        private void InitializeNodeElements()
        {
        }

        private void ValidateDirection()
        {
            string error = null;
            this.SetValidationError("Direction", error);
        }

        private void ValidateLabelOffsetX()
        {
            string error = null;
            this.SetValidationError("LabelOffsetX", error);
        }

        private void ValidateLabelOffsetY()
        {
            string error = null;
            this.SetValidationError("LabelOffsetY", error);
        }

        private void ValidateLabelFontSize()
        {
            string error = null;
            this.SetValidationError("LabelFontSize", error);
        }

        private void ValidateLabelFontFamily()
        {
            string error = null;
            this.SetValidationError("LabelFontFamily", error);
        }

        private void ValidateLabelFontStyle()
        {
            string error = null;
            this.SetValidationError("LabelFontStyle", error);
        }

        private void ValidateLabelFontWeight()
        {
            string error = null;
            this.SetValidationError("LabelFontWeight", error);
        }

        private void ValidateLabelFontStretch()
        {
            string error = null;
            this.SetValidationError("LabelFontStretch", error);
        }

        /// <summary>
        /// Yields exactly one id, SemanticElementId, which is null when no generalisation set is
        /// bound.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return SemanticElementId;
        }

        /// <summary>
        /// Fixed to true for this node type, independent of its state.
        /// </summary>
        public override bool IsPortNode
        {
            get { return true; }
        }
    }
}
