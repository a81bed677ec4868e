/*
 * Draws one diagram edge as a templated WPF control. Its appearance and label settings are
 * dependency properties, and when the template is applied, code wires the template's named parts
 * to them. The line, the hit-test line and both edge heads get MultiBindings or converter bindings
 * that read Waypoints and the width, margin and join settings back from the templated parent, so
 * changing those properties redraws the edge. IsClickTarget is fed by a delayed binding to the
 * data context. Its change callback dims or restores the edge with opacity storyboards and a
 * greyscale effect, and then rebinds with no delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CoreAnimations;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    public class LinkControl : ItemsControl
    {
        /// <summary>
        /// Items control found by the PART_UniqueParts name in OnApplyTemplate. It is null before a
        /// template is applied, or when the template has no part of that name. The
        /// TempUniquePartsProperty callback rebinds it only while this field is set.
        /// </summary>
        private ItemsControl _tempUniqueParts;

        /// <summary>
        /// Milliseconds. Temporary edge view models use it as the IsClickTarget update delay, and
        /// it is the start offset of the dimming animation on a link's first false value.
        /// </summary>
        private const double Delay = 3000;

        /// <summary>
        /// Each wrapper below only forwards to GetValue or SetValue. Bindings, styles and
        /// animations write the dependency property directly and never pass through these setters,
        /// so any logic belongs in a property-changed callback, not here.
        /// </summary>
        public Brush DefaultLinkBrush
        {
            get { return (Brush) GetValue( DefaultLinkBrushProperty ); }
            set { SetValue( DefaultLinkBrushProperty, value ); }
        }

        public Brush ActiveLinkBrush
        {
            get { return (Brush) GetValue( ActiveLinkBrushProperty ); }
            set { SetValue( ActiveLinkBrushProperty, value ); }
        }

        public Brush PreviewLinkBrush
        {
            get { return (Brush) GetValue( PreviewLinkBrushProperty ); }
            set { SetValue( PreviewLinkBrushProperty, value ); }
        }

        /// <summary>
        /// Points of the edge. The line, hit-test line, head visibility and head position bindings
        /// all bind to this property, so assigning a new list redraws the edge. Changing items
        /// inside the same list raises no change on this dependency property, so those converter
        /// bindings are not re-evaluated.
        /// </summary>
        public IList<Position> Waypoints
        {
            get { return (IList<Position>) GetValue( WaypointsProperty ); }
            set { SetValue( WaypointsProperty, value ); }
        }

        /// <summary>
        /// Fed into both the line converter and the head visibility converter. The default is 0.
        /// </summary>
        public double ArrowMargin
        {
            get { return (double) GetValue( ArrowMarginProperty ); }
            set { SetValue( ArrowMarginProperty, value ); }
        }

        /// <summary>
        /// Zero, the default, means unset. SetEdgeHeadBindings then copies the Width of the
        /// template's source head path into this property, and the line converter, which binds it,
        /// picks up the new value.
        /// </summary>
        public double SourceEdgeHeadWidth
        {
            get { return (double) GetValue( SourceEdgeHeadWidthProperty ); }
            set { SetValue( SourceEdgeHeadWidthProperty, value ); }
        }

        public double StrokeThickness
        {
            get { return (double) GetValue( StrokeThicknessProperty ); }
            set { SetValue( StrokeThicknessProperty, value ); }
        }

        public PenLineJoin StrokeLineJoin
        {
            get { return (PenLineJoin) GetValue( StrokeLineJoinProperty ); }
            set { SetValue( StrokeLineJoinProperty, value ); }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return (DoubleCollection) GetValue( StrokeDashArrayProperty ); }
            set { SetValue( StrokeDashArrayProperty, value ); }
        }

        public PenLineCap StrokeDashCap
        {
            get { return (PenLineCap) GetValue( StrokeDashCapProperty ); }
            set { SetValue( StrokeDashCapProperty, value ); }
        }

        public bool HasSourceEdgeHead
        {
            get { return (bool) GetValue( HasSourceEdgeHeadProperty ); }
            set { SetValue( HasSourceEdgeHeadProperty, value ); }
        }

        public bool HasTargetEdgeHead
        {
            get { return (bool) GetValue( HasTargetEdgeHeadProperty ); }
            set { SetValue( HasTargetEdgeHeadProperty, value ); }
        }

        public Style SourceEdgeHeadStyle
        {
            get { return (Style) GetValue( SourceEdgeHeadStyleProperty ); }
            set { SetValue( SourceEdgeHeadStyleProperty, value ); }
        }

        /// <summary>
        /// Each side has a Default and an Alternative head style plus a Use flag. No method in this
        /// class chooses between them in code.
        /// </summary>
        public Style DefaultSourceEdgeHeadStyle
        {
            get { return (Style)GetValue( DefaultSourceEdgeHeadStyleProperty ); }
            set { SetValue( DefaultSourceEdgeHeadStyleProperty, value ); }
        }

        public Style AlternativeSourceEdgeHeadStyle
        {
            get { return (Style)GetValue( AlternativeSourceEdgeHeadStyleProperty ); }
            set { SetValue( AlternativeSourceEdgeHeadStyleProperty, value ); }
        }

        public bool UseAlternativeSourceEdgeHead
        {
            get { return (bool)GetValue( UseAlternativeSourceEdgeHeadProperty ); }
            set { SetValue( UseAlternativeSourceEdgeHeadProperty, value ); }
        }

        public DataTemplate SourceLabelContent
        {
            get { return (DataTemplate) GetValue( SourceLabelContentProperty ); }
            set { SetValue( SourceLabelContentProperty, value ); }
        }

        public DataTemplate EdgeLabelContent
        {
            get { return (DataTemplate) GetValue( EdgeLabelContentProperty ); }
            set { SetValue( EdgeLabelContentProperty, value ); }
        }

        public DataTemplate TargetLabelContent
        {
            get { return (DataTemplate) GetValue( TargetLabelContentProperty ); }
            set { SetValue( TargetLabelContentProperty, value ); }
        }

        public object TargetLabelView
        {
            get { return GetValue( TargetLabelViewProperty ); }
            set { SetValue( TargetLabelViewProperty, value ); }
        }

        public object SourceLabelView
        {
            get { return GetValue( SourceLabelViewProperty ); }
            set { SetValue(SourceLabelViewProperty, value ); }
        }

        public object EdgeLabelView
        {
            get { return GetValue( EdgeLabelViewProperty ); }
            set { SetValue(EdgeLabelViewProperty, value ); }
        }

        public Style TargetEdgeHeadStyle
        {
            get { return (Style) GetValue( TargetEdgeHeadStyleProperty ); }
            set { SetValue( TargetEdgeHeadStyleProperty, value ); }
        }

        public Style DefaultTargetEdgeHeadStyle
        {
            get { return (Style)GetValue( DefaultTargetEdgeHeadStyleProperty ); }
            set { SetValue( DefaultTargetEdgeHeadStyleProperty, value ); }
        }

        public Style AlternativeTargetEdgeHeadStyle
        {
            get { return (Style)GetValue( AlternativeTargetEdgeHeadStyleProperty ); }
            set { SetValue( AlternativeTargetEdgeHeadStyleProperty, value ); }
        }

        public bool UseAlternativeTargetEdgeHead
        {
            get { return (bool)GetValue( UseAlternativeTargetEdgeHeadProperty ); }
            set { SetValue( UseAlternativeTargetEdgeHeadProperty, value ); }
        }

        /// <summary>
        /// Same rule as SourceEdgeHeadWidth. A value of 0 is replaced with the target head path's
        /// Width when the template is applied.
        /// </summary>
        public double TargetEdgeHeadWidth
        {
            get { return (double) GetValue( TargetEdgeHeadWidthProperty ); }
            set { SetValue( TargetEdgeHeadWidthProperty, value ); }
        }

        public DataTemplate CommonLabelContent
        {
            get { return (DataTemplate) GetValue( CommonLabelContentProperty ); }
            set { SetValue( CommonLabelContentProperty, value ); }
        }

        public DataTemplate UniqueLabelContent
        {
            get { return (DataTemplate) GetValue( UniqueLabelContentProperty ); }
            set { SetValue( UniqueLabelContentProperty, value ); }
        }

        public bool IsSourceLabelVisible
        {
            get { return (bool) GetValue( IsSourceLabelVisibleProperty ); }
            set { SetValue( IsSourceLabelVisibleProperty, value ); }
        }

        public bool IsEdgeLabelVisible
        {
            get { return (bool) GetValue( IsEdgeLabelVisibleProperty ); }
            set { SetValue( IsEdgeLabelVisibleProperty, value ); }
        }

        public bool IsTargetLabelVisible
        {
            get { return (bool) GetValue( IsTargetLabelVisibleProperty ); }
            set { SetValue( IsTargetLabelVisibleProperty, value ); }
        }

        public bool UseSourceLabelView
        {
            get { return (bool) GetValue( UseSourceLabelViewProperty ); }
            set { SetValue( UseSourceLabelViewProperty, value ); }
        }

        public bool UseEdgeLabelView
        {
            get { return (bool) GetValue( UseEdgeLabelViewProperty ); }
            set { SetValue( UseEdgeLabelViewProperty, value ); }
        }

        public bool UseTargetLabelView
        {
            get { return (bool) GetValue( UseTargetLabelViewProperty ); }
            set { SetValue( UseTargetLabelViewProperty, value ); }
        }

        /// <summary>
        /// Passed to the line and head visibility converters. The default is None.
        /// </summary>
        public EdgeJoinKind EdgeJoinKind
        {
            get { return (EdgeJoinKind) GetValue( EdgeJoinKindProperty ); }
            set { SetValue( EdgeJoinKindProperty, value ); }
        }

        /// <summary>
        /// Bound into the line and head visibility converters. OnApplyTemplate also checks its
        /// type: only a MultiEdgeUniquePartViewModel lets UniqueLabelView be bound by name.
        /// </summary>
        public GraphEdgePartViewModel EdgePartViewModel
        {
            get { return (GraphEdgePartViewModel) GetValue( EdgePartViewModelProperty ); }
            set { SetValue( EdgePartViewModelProperty, value ); }
        }

        public bool IsSelected
        {
            get { return (bool) GetValue( IsSelectedProperty ); }
            set { SetValue( IsSelectedProperty, value ); }
        }

        /// <summary>
        /// When true, OnIsClickTargetPropertyChanged returns before doing anything, so a temporary
        /// edge keeps its current opacity, effect and hit testing. The delay choice in
        /// OnApplyTemplate reads IsTemporary from the GraphEdgeViewModel instead, not this
        /// property.
        /// </summary>
        public bool IsTemporary
        {
            get { return (bool) GetValue( IsTemporaryProperty ); }
            set { SetValue( IsTemporaryProperty, value ); }
        }

        public bool IsLinkRevision
        {
            get { return (bool)GetValue( IsLinkRevisionProperty ); }
            set { SetValue( IsLinkRevisionProperty, value ); }
        }

        public bool IsLinkReadOnly
        {
            get { return (bool)GetValue( IsLinkReadOnlyProperty ); }
            set { SetValue( IsLinkReadOnlyProperty, value ); }
        }

        public object CommonLabelView
        {
            get { return GetValue( CommonLabelViewProperty ); }
            set { SetValue( CommonLabelViewProperty, value ); }
        }

        public object UniqueLabelView
        {
            get { return GetValue( UniqueLabelViewProperty ); }
            set { SetValue( UniqueLabelViewProperty, value ); }
        }

        public bool UseCommonLabelView
        {
            get { return (bool) GetValue( UseCommonLabelViewProperty ); }
            set { SetValue( UseCommonLabelViewProperty, value ); }
        }

        public bool UseUniqueLabelView
        {
            get { return (bool) GetValue( UseUniqueLabelViewProperty ); }
            set { SetValue( UseUniqueLabelViewProperty, value ); }
        }

        public bool IsCommonLabelVisible
        {
            get { return (bool) GetValue( IsCommonLabelVisibleProperty ); }
            set { SetValue( IsCommonLabelVisibleProperty, value ); }
        }

        public bool IsUniqueLabelVisible
        {
            get { return (bool)GetValue( IsUniqueLabelVisibleProperty ); }
            set { SetValue( IsUniqueLabelVisibleProperty, value ); }
        }

        /// <summary>
        /// A binding path, not display text. When it is non-empty and EdgePartViewModel is a
        /// MultiEdgeUniquePartViewModel, OnApplyTemplate binds UniqueLabelView to this path on the
        /// DataContext. It is read only at template time.
        /// </summary>
        public string UniqueLabelViewName
        {
            get { return (string)GetValue( UniqueLabelViewNameProperty ); }
            set { SetValue( UniqueLabelViewNameProperty, value ); }
        }

        /// <summary>
        /// Nullable so the first value the delayed binding delivers can be told apart from later
        /// ones: the change callback treats an old value of null as a new link. A new value of null
        /// is ignored.
        /// </summary>
        public bool? IsClickTarget
        {
            get { return (bool?) GetValue( IsClickTargetProperty ); }
            set { SetValue( IsClickTargetProperty, value ); }
        }

        /// <summary>
        /// Storyboard of the click-target effect now running. Each IsClickTarget change replaces it
        /// with a new one, and the finished action sets it back to null.
        /// </summary>
        private Storyboard BlinkAnimation { get; set; }

        /// <summary>
        /// Taken from the DataContext of the nearest DiagramControl ancestor in OnApplyTemplate. It
        /// stays null when no such ancestor exists or its DataContext is of another type.
        /// </summary>
        private DiagramViewModel DiagramViewModel { get; set; }

        /// <summary>
        /// Read once in OnApplyTemplate to choose the Centered converter parameters for the head
        /// transforms. It is also bound into the line and head visibility converters, so those
        /// follow later changes while the head positions and rotations do not.
        /// </summary>
        public bool HasCenteredHeads
        {
            get { return (bool) GetValue( HasCenteredHeadsProperty ); }
            set { SetValue( HasCenteredHeadsProperty, value ); }
        }

        /// <summary>
        /// A plain CLR auto-property, not a dependency property, so it raises no change
        /// notification and cannot be the target of a binding or style setter.
        /// </summary>
        public EdgeHeads[] EdgeHeads { get; set; }

        /// <summary>
        /// Holds a binding path string, not data. Its change callback rebinds the PART_UniqueParts
        /// ItemsSource to that path on the DataContext, so setting it after the template is applied
        /// takes effect at once.
        /// </summary>
        public string TempUniquePartsProperty
        {
            get { return (string) GetValue( TempUniquePartsPropertyProperty ); }
            set { SetValue( TempUniquePartsPropertyProperty, value ); }
        }

        /// <summary>
        /// Each field is assigned once in the static constructor below, which must run before any
        /// LinkControl is created.
        /// </summary>
        public static readonly DependencyProperty DefaultLinkBrushProperty;

        public static readonly DependencyProperty ActiveLinkBrushProperty;

        public static readonly DependencyProperty PreviewLinkBrushProperty;

        public static readonly DependencyProperty WaypointsProperty;

        public static readonly DependencyProperty ArrowMarginProperty;

        public static readonly DependencyProperty SourceEdgeHeadWidthProperty;

        public static readonly DependencyProperty TargetEdgeHeadWidthProperty;

        public static readonly DependencyProperty StrokeThicknessProperty;

        public static readonly DependencyProperty StrokeLineJoinProperty;

        public static readonly DependencyProperty StrokeDashArrayProperty;

        public static readonly DependencyProperty StrokeDashCapProperty;

        public static readonly DependencyProperty HasSourceEdgeHeadProperty;

        public static readonly DependencyProperty HasTargetEdgeHeadProperty;

        public static readonly DependencyProperty SourceEdgeHeadStyleProperty;
        public static readonly DependencyProperty DefaultSourceEdgeHeadStyleProperty;
        public static readonly DependencyProperty AlternativeSourceEdgeHeadStyleProperty;
        public static readonly DependencyProperty UseAlternativeSourceEdgeHeadProperty;

        public static readonly DependencyProperty TargetEdgeHeadStyleProperty;
        public static readonly DependencyProperty DefaultTargetEdgeHeadStyleProperty;
        public static readonly DependencyProperty AlternativeTargetEdgeHeadStyleProperty;
        public static readonly DependencyProperty UseAlternativeTargetEdgeHeadProperty;

        public static readonly DependencyProperty SourceLabelContentProperty;

        public static readonly DependencyProperty EdgeLabelContentProperty;

        public static readonly DependencyProperty TargetLabelContentProperty;

        public static readonly DependencyProperty TargetLabelViewProperty;

        public static readonly DependencyProperty SourceLabelViewProperty;

        public static readonly DependencyProperty EdgeLabelViewProperty;

        public static readonly DependencyProperty UniqueLabelContentProperty;

        public static readonly DependencyProperty CommonLabelContentProperty;

        public static readonly DependencyProperty IsSourceLabelVisibleProperty;

        public static readonly DependencyProperty IsEdgeLabelVisibleProperty;

        public static readonly DependencyProperty IsTargetLabelVisibleProperty;

        public static readonly DependencyProperty UseSourceLabelViewProperty;

        public static readonly DependencyProperty UseTargetLabelViewProperty;

        public static readonly DependencyProperty UseEdgeLabelViewProperty;

        public static readonly DependencyProperty EdgeJoinKindProperty;

        public static readonly DependencyProperty EdgePartViewModelProperty;

        public static readonly DependencyProperty IsSelectedProperty;

        public static readonly DependencyProperty IsTemporaryProperty;

        public static readonly DependencyProperty IsLinkRevisionProperty;

        public static readonly DependencyProperty IsLinkReadOnlyProperty;

        public static readonly DependencyProperty UniqueLabelViewNameProperty;

        public static readonly DependencyProperty IsCommonLabelVisibleProperty;

        public static readonly DependencyProperty IsUniqueLabelVisibleProperty;

        public static readonly DependencyProperty CommonLabelViewProperty;

        public static readonly DependencyProperty UniqueLabelViewProperty;

        public static readonly DependencyProperty UseCommonLabelViewProperty;

        public static readonly DependencyProperty UseUniqueLabelViewProperty;

        public static readonly DependencyProperty IsClickTargetProperty;

        public static readonly DependencyProperty TempUniquePartsPropertyProperty;

        public static readonly DependencyProperty HasCenteredHeadsProperty;

        /// <summary>
        /// Registers every dependency property with its default value. Brushes default to black,
        /// dark gray and light gray, stroke thickness to 1, label visibility flags to true and the
        /// Use flags to false.
        /// </summary>
        static LinkControl()
        {
            DefaultLinkBrushProperty = DependencyProperty.Register(nameof(DefaultLinkBrush), typeof(Brush), typeof( LinkControl ), new FrameworkPropertyMetadata(Brushes.Black));
            ActiveLinkBrushProperty = DependencyProperty.Register(nameof(ActiveLinkBrush), typeof(Brush), typeof( LinkControl ), new FrameworkPropertyMetadata(Brushes.DarkGray));
            PreviewLinkBrushProperty = DependencyProperty.Register(nameof(PreviewLinkBrush),typeof(Brush), typeof( LinkControl ), new FrameworkPropertyMetadata(Brushes.LightGray));
            WaypointsProperty = DependencyProperty.Register(nameof(Waypoints), typeof(IList<Position>), typeof( LinkControl ), new FrameworkPropertyMetadata());
            ArrowMarginProperty = DependencyProperty.Register(nameof(ArrowMargin), typeof(double), typeof( LinkControl ), new FrameworkPropertyMetadata(0d));
            SourceEdgeHeadWidthProperty = DependencyProperty.Register(nameof(SourceEdgeHeadWidth), typeof(double), typeof( LinkControl ), new FrameworkPropertyMetadata(0d));
            TargetEdgeHeadWidthProperty = DependencyProperty.Register(nameof(TargetEdgeHeadWidth), typeof(double), typeof( LinkControl ), new FrameworkPropertyMetadata(0d));
            StrokeThicknessProperty = DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof( LinkControl ), new FrameworkPropertyMetadata(1d));
            StrokeLineJoinProperty = DependencyProperty.Register(nameof(StrokeLineJoin), typeof(PenLineJoin), typeof( LinkControl ), new FrameworkPropertyMetadata(PenLineJoin.Round));
            // The argument is a capacity, not a dash length. The collection holds no entries, so
            // by default the stroke has no dashes and draws solid.
            StrokeDashArrayProperty = DependencyProperty.Register(nameof(StrokeDashArray), typeof(DoubleCollection), typeof( LinkControl ), new FrameworkPropertyMetadata(new DoubleCollection(1)));
            StrokeDashCapProperty = DependencyProperty.Register(nameof(StrokeDashCap), typeof(PenLineCap), typeof( LinkControl ), new FrameworkPropertyMetadata(PenLineCap.Round));
            HasSourceEdgeHeadProperty = DependencyProperty.Register(nameof(HasSourceEdgeHead), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            HasTargetEdgeHeadProperty = DependencyProperty.Register(nameof(HasTargetEdgeHead), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            SourceEdgeHeadStyleProperty = DependencyProperty.Register(nameof(SourceEdgeHeadStyle), typeof(Style), typeof( LinkControl ), new FrameworkPropertyMetadata());
            DefaultSourceEdgeHeadStyleProperty = DependencyProperty.Register(nameof(DefaultSourceEdgeHeadStyle), typeof(Style), typeof( LinkControl ), new FrameworkPropertyMetadata());
            AlternativeSourceEdgeHeadStyleProperty = DependencyProperty.Register(nameof(AlternativeSourceEdgeHeadStyle), typeof(Style), typeof( LinkControl ), new FrameworkPropertyMetadata());
            UseAlternativeSourceEdgeHeadProperty = DependencyProperty.Register(nameof(UseAlternativeSourceEdgeHead), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            TargetEdgeHeadStyleProperty = DependencyProperty.Register(nameof(TargetEdgeHeadStyle), typeof(Style), typeof( LinkControl ), new FrameworkPropertyMetadata());
            DefaultTargetEdgeHeadStyleProperty = DependencyProperty.Register(nameof(DefaultTargetEdgeHeadStyle), typeof(Style), typeof( LinkControl ), new FrameworkPropertyMetadata());
            AlternativeTargetEdgeHeadStyleProperty = DependencyProperty.Register(nameof(AlternativeTargetEdgeHeadStyle), typeof(Style), typeof( LinkControl ), new FrameworkPropertyMetadata());
            UseAlternativeTargetEdgeHeadProperty = DependencyProperty.Register(nameof(UseAlternativeTargetEdgeHead), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            SourceLabelContentProperty = DependencyProperty.Register(nameof(SourceLabelContent), typeof(DataTemplate), typeof( LinkControl ), new FrameworkPropertyMetadata());
            EdgeLabelContentProperty = DependencyProperty.Register(nameof(EdgeLabelContent), typeof(DataTemplate), typeof( LinkControl ), new FrameworkPropertyMetadata());
            TargetLabelContentProperty = DependencyProperty.Register(nameof(TargetLabelContent), typeof(DataTemplate), typeof( LinkControl ), new FrameworkPropertyMetadata());
            TargetLabelViewProperty = DependencyProperty.Register(nameof(TargetLabelView), typeof(object), typeof( LinkControl ), new FrameworkPropertyMetadata());
            SourceLabelViewProperty = DependencyProperty.Register(nameof(SourceLabelView), typeof(object), typeof( LinkControl ), new FrameworkPropertyMetadata());
            EdgeLabelViewProperty = DependencyProperty.Register(nameof(EdgeLabelView), typeof(object), typeof( LinkControl ), new FrameworkPropertyMetadata());
            UniqueLabelContentProperty = DependencyProperty.Register(nameof(UniqueLabelContent), typeof(DataTemplate), typeof( LinkControl ), new FrameworkPropertyMetadata());
            CommonLabelContentProperty = DependencyProperty.Register(nameof(CommonLabelContent), typeof(DataTemplate), typeof( LinkControl ), new FrameworkPropertyMetadata());
            IsSourceLabelVisibleProperty = DependencyProperty.Register(nameof(IsSourceLabelVisible), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(true));
            IsEdgeLabelVisibleProperty = DependencyProperty.Register(nameof(IsEdgeLabelVisible), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(true));
            IsTargetLabelVisibleProperty = DependencyProperty.Register(nameof(IsTargetLabelVisible), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(true));
            UseSourceLabelViewProperty = DependencyProperty.Register(nameof(UseSourceLabelView), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            UseTargetLabelViewProperty = DependencyProperty.Register(nameof(UseTargetLabelView), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            UseEdgeLabelViewProperty = DependencyProperty.Register(nameof(UseEdgeLabelView), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            EdgeJoinKindProperty = DependencyProperty.Register(nameof(EdgeJoinKind), typeof(EdgeJoinKind), typeof( LinkControl ), new FrameworkPropertyMetadata(EdgeJoinKind.None));
            EdgePartViewModelProperty = DependencyProperty.Register(nameof(EdgePartViewModel), typeof(GraphEdgePartViewModel), typeof( LinkControl ), new FrameworkPropertyMetadata());
            IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            IsTemporaryProperty = DependencyProperty.Register(nameof(IsTemporary), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            IsLinkRevisionProperty = DependencyProperty.Register(nameof(IsLinkRevision), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            IsLinkReadOnlyProperty = DependencyProperty.Register(nameof(IsLinkReadOnly), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            // The empty default makes OnApplyTemplate skip the UniqueLabelView binding, because it
            // checks string.IsNullOrEmpty.
            UniqueLabelViewNameProperty = DependencyProperty.Register(nameof(UniqueLabelViewName), typeof(string), typeof( LinkControl ), new FrameworkPropertyMetadata(string.Empty));
            IsCommonLabelVisibleProperty = DependencyProperty.Register(nameof(IsCommonLabelVisible), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(true));
            IsUniqueLabelVisibleProperty = DependencyProperty.Register(nameof(IsUniqueLabelVisible), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(true));
            CommonLabelViewProperty = DependencyProperty.Register(nameof(CommonLabelView), typeof(object), typeof( LinkControl ), new FrameworkPropertyMetadata());
            UniqueLabelViewProperty = DependencyProperty.Register(nameof(UniqueLabelView), typeof(object), typeof( LinkControl ), new FrameworkPropertyMetadata());
            UseCommonLabelViewProperty = DependencyProperty.Register(nameof(UseCommonLabelView), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            UseUniqueLabelViewProperty = DependencyProperty.Register(nameof(UseUniqueLabelView), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));
            // Only IsClickTarget and TempUniquePartsProperty have change callbacks. IsClickTarget
            // defaults to null, so the first bound value shows up as a change from null.
            IsClickTargetProperty = DependencyProperty.Register(nameof(IsClickTarget), typeof(bool?), typeof( LinkControl ), new UIPropertyMetadata(null, OnIsClickTargetPropertyChanged));
            TempUniquePartsPropertyProperty = DependencyProperty.Register(nameof(TempUniquePartsProperty), typeof(string), typeof( LinkControl ), new FrameworkPropertyMetadata(string.Empty, OnTempUniquePartsPropertyPropertyChanged));
            HasCenteredHeadsProperty = DependencyProperty.Register(nameof(HasCenteredHeads), typeof(bool), typeof( LinkControl ), new FrameworkPropertyMetadata(false));

            // Makes WPF look up the default style keyed by typeof(LinkControl) in the theme
            // resources, which supplies the template whose parts are searched below.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkControl), new FrameworkPropertyMetadata(typeof(LinkControl)));
        }

        /// <summary>
        /// WPF calls this each time a template is applied. Every part lookup below allows for a
        /// missing element, and each run creates its bindings anew on that template's elements.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Find the elements and perform the bindings for these elements
            Polyline edgePolyline = GetTemplateChild( "PART_Polyline" ) as Polyline;
            // Second line used for hit testing. It gets the same Points binding but always with
            // the head mode "None".
            Polyline edgeHitTestPolyline = GetTemplateChild( "PART_HitTestArea" ) as Polyline;
            Path edgeHeadSource = GetTemplateChild( "PART_EdgeHeadSource" ) as Path;
            Path edgeHeadTarget = GetTemplateChild( "PART_EdgeHeadTarget" ) as Path;
            _tempUniqueParts = GetTemplateChild( "PART_UniqueParts" ) as ItemsControl;

            if ( edgePolyline != null )
            {
                // The head flags are read once here. Toggling HasSourceEdgeHead or
                // HasTargetEdgeHead later does not change the mode passed to the line converter;
                // head visibility is bound separately and does follow them.
                var hasSourceEdgeHead = (bool) GetValue( HasSourceEdgeHeadProperty );
                var hasTargetEdgeHead = (bool) GetValue( HasTargetEdgeHeadProperty );
                // Example: a source head only gives "Source", both heads give "SourceAndTarget",
                // and neither gives "None". The string becomes the WaypointsConverter parameter.
                string headMode = hasSourceEdgeHead && hasTargetEdgeHead ? "SourceAndTarget" :
                    hasSourceEdgeHead ? "Source" :
                    hasTargetEdgeHead ? "Target" : "None";

                if ( EdgePartViewModel is MultiEdgeUniquePartViewModel && !string.IsNullOrEmpty( (string) GetValue( UniqueLabelViewNameProperty ) ) )
                {
                    // The binding has no explicit source, so the path stored in
                    // UniqueLabelViewName resolves against this control's DataContext.
                    var binding = new Binding( GetValue( UniqueLabelViewNameProperty ) as string );
                    BindingOperations.SetBinding( this, UniqueLabelViewProperty, binding );
                }

                SetPolylinePointsBinding( edgePolyline, headMode );

                // Nested under the visible line's check, so the hit-test line is bound only when
                // PART_Polyline exists as well.
                if ( edgeHitTestPolyline != null )
                {
                    SetPolylinePointsBinding( edgeHitTestPolyline, "None" );
                }
            }

            // Read once and passed by value to SetEdgeHeadBindings, which builds the converter
            // parameter strings from it.
            var hasCenteredHeads = (bool) GetValue( HasCenteredHeadsProperty );

            if ( edgeHeadSource != null )
            {
                // Visibility is bound before the position bindings. The width written by
                // SetEdgeHeadBindings also feeds the line converter's TargetEdgeHeadWidth or
                // SourceEdgeHeadWidth binding.
                SetEdgeHeadVisibilityBinding( edgeHeadSource, "Source" );
                SetEdgeHeadBindings( edgeHeadSource, "Source", hasCenteredHeads );
            }

            if ( edgeHeadTarget != null )
            {
                SetEdgeHeadVisibilityBinding( edgeHeadTarget, "Target" );
                SetEdgeHeadBindings( edgeHeadTarget, "Target", hasCenteredHeads );
            }

            if ( _tempUniqueParts != null )
            {
                // Uses the current value of TempUniquePartsProperty as the path. Later changes are
                // handled by OnTempUniquePartsPropertyPropertyChanged.
                SetItemsSourceBinding( _tempUniqueParts, TempUniquePartsPropertyProperty );
            }

            var diagramControl = UiHelper.TryFindParent<DiagramControl>( this );
            if ( diagramControl != null )
            {
                // DiagramViewModel is only assigned when the cast succeeds, otherwise it keeps its
                // previous value.
                DiagramViewModel = diagramControl.DataContext as DiagramViewModel;
            }

            var graphEdgeViewModel = DataContext as GraphEdgeViewModel;
            if ( graphEdgeViewModel != null )
            {
                // Temporary edge view models get the 3000 ms Delay, so IsClickTarget values reach
                // the control late; others get 0 ms. When the DataContext is not a
                // GraphEdgeViewModel, IsClickTarget stays unbound and keeps its null default.
                SetIsClickTargetDelayBinding( this, TimeSpan.FromMilliseconds( (graphEdgeViewModel).IsTemporary ? Delay : 0 ) );
            }
        }

        /// <summary>
        /// Reacts to IsClickTarget values from the delayed binding. True restores full opacity and
        /// hit testing; false turns hit testing off and ends greyscale at 0.4 opacity. Each guard
        /// below returns early and leaves the current look unchanged.
        /// </summary>
        private static void OnIsClickTargetPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
        {
            var linkControl = sender as LinkControl;
            if ( linkControl == null )
            {
                return;
            }

            // Null is the unbound default and never starts an animation.
            if ( e.NewValue == null || e.NewValue == e.OldValue )
            {
                return;
            }

            if ( linkControl.IsTemporary )
            {
                return;
            }

            // The check is made on the control passed in as sender. The result comes from
            // IsItemDisconnected's type-name comparison.
            if ( IsItemDisconnected( linkControl ) )
            {
                return;
            }

            if ( (bool?) e.NewValue == true )
            {
                // Clearing Effect first removes a greyscale left by an earlier false value at
                // once, while the opacity animates back.
                linkControl.Effect = null;
                linkControl.IsHitTestVisible = true;

                linkControl.BlinkAnimation = new Storyboard();
                // When the storyboard finishes, it is released and Opacity is set to 1 directly on
                // the control.
                Action finishedAction = () =>
                {
                    linkControl.BlinkAnimation = null;
                    linkControl.Opacity = 1;
                };
                OpacityAnimations.AnimateOpacity( linkControl.BlinkAnimation, linkControl, TimeSpan.FromMilliseconds(0), 1, finishedAction );
                linkControl.BeginStoryboard( linkControl.BlinkAnimation );
            }

            if ( (bool?) e.NewValue == false )
            {
                // Hit testing goes off immediately, before any animation starts, so the edge stops
                // taking clicks for the whole fade.
                linkControl.IsHitTestVisible = false;

                linkControl.BlinkAnimation = new Storyboard();
                // An old value of null means this is the first value the binding has delivered, so
                // the edge has only just appeared.
                bool isNewLink = e.OldValue == null;
                Action finishedAction = () =>
                {
                    linkControl.BlinkAnimation = null;
                    var graphEdgeViewModel = linkControl.DataContext as GraphEdgeViewModel;
                    // The view model is read again when the animation ends. If a new link has
                    // become a click target in the meantime, the edge is restored instead of
                    // greyed, and hit testing turns back on.
                    if ( graphEdgeViewModel != null && isNewLink && graphEdgeViewModel.IsClickTarget )
                    {
                        linkControl.BlinkAnimation = null;
                        linkControl.Effect = null;
                        linkControl.IsHitTestVisible = true;
                        linkControl.Opacity = 1;
                        return;
                    }
                    // Otherwise the edge ends greyscale at 0.4 opacity and stays non-hit-testable.
                    linkControl.Effect = new GreyscaleEffect();
                    linkControl.Opacity = 0.4;
                };

                // A new link uses the longer AnimateOpacity overload, whose start offset is the
                // 3000 ms Delay. An existing link uses the short overload with no delay and a
                // target of 0.4.
                if ( isNewLink )
                {
                    OpacityAnimations.AnimateOpacity( linkControl.BlinkAnimation, linkControl, TimeSpan.FromMilliseconds( Delay ), TimeSpan.FromMilliseconds( 250 ), 1, 0.4, 4, finishedAction );
                }
                else
                {
                    OpacityAnimations.AnimateOpacity( linkControl.BlinkAnimation, linkControl, TimeSpan.FromMilliseconds( 0 ), 0.4, finishedAction );
                }

                linkControl.BeginStoryboard( linkControl.BlinkAnimation );

                // Rebinds with zero delay, so only the first value of a link is held back by the
                // Delay, and later IsClickTarget changes from the view model arrive at once.
                linkControl.SetIsClickTargetDelayBinding( linkControl, TimeSpan.FromMilliseconds( 0 ) );
            }
        }

        /// <summary>
        /// Before a template is applied, _tempUniqueParts is null and nothing happens here.
        /// OnApplyTemplate binds the part later from whatever value the property holds then.
        /// </summary>
        private static void OnTempUniquePartsPropertyPropertyChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            var value = d as LinkControl;

            if ( value == null )
            {
                return;
            }

            if ( value._tempUniqueParts != null )
            {
                value.SetItemsSourceBinding( value._tempUniqueParts, TempUniquePartsPropertyProperty );
            }
        }

        /// <summary>
        /// Binds the polyline's Points to a new WaypointsConverter over seven values read from this
        /// control. RelativeSource.TemplatedParent resolves to this LinkControl because the
        /// polyline comes from its template. The head mode string goes in as the converter
        /// parameter.
        /// </summary>
        private void SetPolylinePointsBinding( Polyline edgePolyline, string parameter )
        {
            // A new converter per call, so the visible line and the hit-test line each get their
            // own instance.
            var converter = new WaypointsConverter();
            var multiBinding = new MultiBinding
            {
                Converter = converter,
                ConverterParameter = parameter
            };

            var waypointsBinding = new Binding( "Waypoints" )
            {
                RelativeSource = RelativeSource.TemplatedParent
            };

            var sourceEdgeHeadWidthBinding = new Binding( "SourceEdgeHeadWidth" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var targetEdgeHeadWidthBinding = new Binding( "TargetEdgeHeadWidth" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var arrowMarginBinding = new Binding( "ArrowMargin" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var edgeJoinKindBinding = new Binding( "EdgeJoinKind" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var hasCenteredHeads = new Binding( "HasCenteredHeads" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var edgePartViewModel = new Binding( "EdgePartViewModel" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            // A MultiBinding hands values to its converter in the order they are added. The
            // converter reads Waypoints, source width, target width, margin, join kind, centered
            // flag and part view model by index, so reordering these calls changes what it reads.
            multiBinding.Bindings.Add( waypointsBinding );
            multiBinding.Bindings.Add( sourceEdgeHeadWidthBinding );
            multiBinding.Bindings.Add( targetEdgeHeadWidthBinding );
            multiBinding.Bindings.Add( arrowMarginBinding );
            multiBinding.Bindings.Add( edgeJoinKindBinding );
            multiBinding.Bindings.Add( hasCenteredHeads );
            multiBinding.Bindings.Add( edgePartViewModel );

            BindingOperations.SetBinding( edgePolyline, Polyline.PointsProperty, multiBinding );
        }

        /// <summary>
        /// Binds one head's Visibility to EdgeHeadVisibilityConverter over six values: the
        /// Has…EdgeHead flag for the side, then Waypoints, ArrowMargin, EdgeJoinKind,
        /// EdgePartViewModel and HasCenteredHeads, in the order added below. Because the flag is
        /// bound rather than read once, toggling it later shows or hides the head.
        /// </summary>
        private void SetEdgeHeadVisibilityBinding( Path edgeHeadSource, string parameter )
        {
            // Example: "Source" gives the path HasSourceEdgeHead. Only "Source" and "Target" match
            // a registered property.
            string property = "Has" + parameter + "EdgeHead";
            var converter = new EdgeHeadVisibilityConverter();
            var multiBinding = new MultiBinding
            {
                Converter = converter
            };

            var hasEdgeHeadBinding = new Binding( property )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var waypointsBinding = new Binding( "Waypoints" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var arrowMarginBinding = new Binding( "ArrowMargin" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var edgeJoinKindBinding = new Binding( "EdgeJoinKind" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var edgePartViewModel = new Binding( "EdgePartViewModel" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            var hasCenteredHeads = new Binding( "HasCenteredHeads" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.OneWay
            };

            multiBinding.Converter = converter;

            // The side name also goes to the converter, so it can tell which end of the edge it is
            // deciding for.
            multiBinding.ConverterParameter = parameter;
            multiBinding.Bindings.Add( hasEdgeHeadBinding );
            multiBinding.Bindings.Add( waypointsBinding );
            multiBinding.Bindings.Add( arrowMarginBinding );
            multiBinding.Bindings.Add( edgeJoinKindBinding );
            multiBinding.Bindings.Add( edgePartViewModel );
            multiBinding.Bindings.Add( hasCenteredHeads );

            // VisibilityProperty is the UIElement property inherited by this class, which is the
            // same dependency property as the Path's Visibility.
            BindingOperations.SetBinding( edgeHeadSource, VisibilityProperty, multiBinding );
        }

        /// <summary>
        /// Positions and rotates one head path. It fills in an unset head width from the path's
        /// Width, builds an EdgeHeadInfoConverter with the widths, and binds the rotation angle and
        /// Canvas.Left/Top to Waypoints through that converter.
        /// </summary>
        private void SetEdgeHeadBindings( Path edgeHead, string parameter, bool hasCenteredHeads )
        {
            // Only the width for the side named by the parameter is filled in. The other side
            // stays 0 in the converter built below.
            double targetEdgeHeadWidths = 0;
            double sourceEdgeHeadWidths = 0;
            if ( parameter == "Target" )
            {
                var targetEdgeHeadWidth = (double) GetValue( TargetEdgeHeadWidthProperty );
                // Zero means unset. Example: a target head path with Width 12 sets
                // TargetEdgeHeadWidth to 12, while a path with automatic width (NaN) sets 0.
                // Either write also reaches the line converter through its binding.
                if ( targetEdgeHeadWidth == 0 )
                {
                    var edgeHeadWidth = (double) edgeHead.GetValue( FrameworkElement.WidthProperty );
                    if ( double.IsNaN( edgeHeadWidth ) )
                    {
                        edgeHeadWidth = 0;
                    }
                   
                    SetValue( TargetEdgeHeadWidthProperty, edgeHeadWidth );
                    targetEdgeHeadWidths = edgeHeadWidth;
                }
                else
                {
                    targetEdgeHeadWidths = targetEdgeHeadWidth;
                }
            }

            if ( parameter == "Source" )
            {
                var sourceEdgeHeadWidth = (double) GetValue( SourceEdgeHeadWidthProperty );
                // Same rule for the source side: an explicit SourceEdgeHeadWidth wins, otherwise
                // the path's Width is copied in, with NaN taken as 0.
                if ( sourceEdgeHeadWidth == 0 )
                {
                    var edgeHeadWidth = (double) edgeHead.GetValue( FrameworkElement.WidthProperty );
                    if ( double.IsNaN( edgeHeadWidth ) )
                    {
                        edgeHeadWidth = 0;
                    }
                    
                   SetValue( SourceEdgeHeadWidthProperty, edgeHeadWidth );
                    sourceEdgeHeadWidths = edgeHeadWidth;
                }
                else
                {
                    sourceEdgeHeadWidths = sourceEdgeHeadWidth;
                }
            }

            if ( parameter == "Target" && (double) GetValue( TargetEdgeHeadWidthProperty ) == 0 )
            {
                var edgeHeadWidth = (double) edgeHead.GetValue( FrameworkElement.WidthProperty );
                SetValue( TargetEdgeHeadWidthProperty, double.IsNaN( edgeHeadWidth ) ? 0 : edgeHeadWidth );
            }

            if ( parameter == "Source" && (double) GetValue( SourceEdgeHeadWidthProperty ) == 0 )
            {
                var edgeHeadWidth = (double) edgeHead.GetValue( FrameworkElement.WidthProperty );
                SetValue( SourceEdgeHeadWidthProperty, double.IsNaN( edgeHeadWidth ) ? 0 : edgeHeadWidth );
            }

            // Example: "Target" with centered heads gives the converter parameters
            // TargetCenteredRotation, TargetCenteredX and TargetCenteredY. Without centered heads
            // it gives TargetRotation, TargetX and TargetY.
            string positionX = "X", positionY = "Y";
            var rotationAdditive = "";

            if ( hasCenteredHeads )
            {
                rotationAdditive = "Centered";
                positionX = "CenteredX";
                positionY = "CenteredY";
            }

            // Automatic height (NaN) counts as 0, which makes both offsets below 0 and leaves the
            // head unshifted.
            double edgeHeadHeight = (double) edgeHead.GetValue( FrameworkElement.HeightProperty );
            if ( double.IsNaN( edgeHeadHeight ) )
            {
                edgeHeadHeight = 0;
            }
            // The widths are fixed when the converter is built. Later width changes reach the line
            // converter but not this one, whose bindings observe only Waypoints.
            var edgeHeadInfoConverter = new EdgeHeadInfoConverter( sourceEdgeHeadWidths, targetEdgeHeadWidths );
            var edgeHeadTransformGroup = new TransformGroup();
            // Example: with Height 10, the head is moved up 5 and then rotated about the point (0,
            // -5). A TransformGroup applies its children in the order added, so the translation
            // takes effect before the rotation.
            var edgeHeadRotateTransform = new RotateTransform
            {
                CenterX = 0,
                CenterY = ( -1 ) * ( edgeHeadHeight ) / 2
            };
            var edgeHeadTranslateTransform = new TranslateTransform( 0, ( -1 ) * ( edgeHeadHeight ) / 2 );

            // All three bindings share one converter instance and differ only in the parameter
            // string, which selects the angle, X or Y that the converter returns for this side.
            Binding rotationBinding = new Binding( "Waypoints" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = edgeHeadInfoConverter,
                ConverterParameter = parameter + rotationAdditive + "Rotation",
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            Binding leftBinding = new Binding( "Waypoints" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = edgeHeadInfoConverter,
                ConverterParameter = parameter + positionX,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            Binding topBinding = new Binding( "Waypoints" )
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Converter = edgeHeadInfoConverter,
                ConverterParameter = parameter + positionY,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            BindingOperations.SetBinding( edgeHeadRotateTransform, RotateTransform.AngleProperty, rotationBinding );
            edgeHeadTransformGroup.Children.Add( edgeHeadTranslateTransform );
            edgeHeadTransformGroup.Children.Add( edgeHeadRotateTransform );
            edgeHead.RenderTransform = edgeHeadTransformGroup;
            // Canvas.Left and Canvas.Top only take effect when the head's parent panel is a
            // Canvas.
            edgeHead.SetBinding( Canvas.LeftProperty, leftBinding );
            edgeHead.SetBinding( Canvas.TopProperty, topBinding );
        }

        /// <summary>
        /// The path has no explicit source, so it reads IsClickTarget from the DataContext of the
        /// object passed in. Both callers pass this control.
        /// </summary>
        private void SetIsClickTargetDelayBinding( DependencyObject dependecyObject, TimeSpan delay )
        {
            var delayBindingExtension = new DelayBindingExtension
            {
                Path = new PropertyPath( "IsClickTarget" ),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                UpdateTargetDelay = delay
            };
            // Clearing first makes each call replace the earlier delayed binding instead of adding
            // another one, which is how the zero-delay rebind after a first false value takes
            // over.
            DelayBindingOperations.ClearBinding( dependecyObject, IsClickTargetProperty );
            DelayBindingOperations.SetBinding( dependecyObject, IsClickTargetProperty, delayBindingExtension );
        }

        /// <summary>
        /// Uses the string value of the given property as the binding path against the DataContext,
        /// one way. Example: TempUniquePartsProperty set to "Parts" binds ItemsSource to
        /// DataContext.Parts.
        /// </summary>
        private void SetItemsSourceBinding( ItemsControl itemsControl, DependencyProperty itemsSourceProperty )
        {
            var binding = new Binding( (string) GetValue( itemsSourceProperty ) )
            {
                Mode = BindingMode.OneWay
            };

            itemsControl.SetBinding( ItemsControl.ItemsSourceProperty, binding );
        }

        /// <summary>
        ///     When WPF removes an item from a container, it set the item's 'IsConnected' property to false, which causes
        ///     the effect to be cleared. This method is used to detect this case and avoid messing up the effect.
        ///     It would be better to use multiple bindings for the effect property instead of doing an animation.
        /// </summary>
        /// <param name="item"></param>
        /// <returns>True, if the item has been disconnected from the visual tree.</returns>
        private static bool IsItemDisconnected( object item )
        {
            bool result = false;
            // Compares the full name of the runtime type as a string, because that internal WPF
            // type cannot be referenced from here. Every other type gives false.
            if ( item.GetType().FullName.Equals( "MS.Internal.NamedObject" ) )
            {
                result = true;
            }

            return result;
        }
    }
}
