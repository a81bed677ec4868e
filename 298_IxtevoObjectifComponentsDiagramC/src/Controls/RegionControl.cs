/*
 * Defines a diagram region as an items control that tracks whether the mouse is over the region
 * itself or over one of its lanes, and enables an add-lane state machine on four splitter
 * rectangles from its template. OnApplyTemplate finds the named template parts and hooks mouse
 * handlers. Each mouse move runs a hit test that collects every visual under the pointer, skipping
 * the decorator and resize parts. It then marks the region or the lane under the pointer with
 * IsMouseInside and recomputes EditMode. Changes to EditMode or AddLaneStateMachine rebuild the
 * state machine list handed to EventManager for every splitter. Splitter mouse moves place a lane
 * preview, and IsClickTarget greys out and disables the region.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using EventManager = Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    public class RegionControl : System.Windows.Controls.ItemsControl
    {
        #region HeaderDefaultHeight Dependency property
        /// <summary>
        /// Default Height Dependency Property
        /// </summary>
        public static readonly DependencyProperty HeaderDefaultHeightProperty =
            DependencyProperty.Register("HeaderDefaultHeight", typeof(double), typeof(RegionControl),
                new UIPropertyMetadata((double)10));

        public double HeaderDefaultHeight
        {
            get { return (double)GetValue(HeaderDefaultHeightProperty); }
            set { SetValue(HeaderDefaultHeightProperty, value); }
        }
        #endregion

        #region EditMode Dependency property
        /// <summary>
        /// EditMode Dependency Property
        /// </summary>
        public static readonly DependencyProperty EditModeProperty =
            DependencyProperty.Register("EditMode", typeof(bool), typeof(RegionControl),
                new FrameworkPropertyMetadata(false, OnEditModeStateMachineChanged));

        /// <summary>
        /// Written by SetRegionEditMode on each mouse move and reset to false on mouse leave or
        /// when IsMouseInside turns false; every change rebuilds the splitters' state machine
        /// lists.
        /// </summary>
        public bool EditMode
        {
            get { return (bool)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }
        #endregion

        #region AddLaneStateMachine Dependency property
        /// <summary>
        /// AddLaneStateMachine Dependency Property
        /// </summary>
        public static readonly DependencyProperty AddLaneStateMachineProperty =
            DependencyProperty.Register("AddLaneStateMachine", typeof(BaseAddLaneStateMachine),
                typeof(RegionControl), new FrameworkPropertyMetadata(OnAddLaneStateMachineChanged));

        /// <summary>
        /// The state machine placed on the four splitters while EditMode is true; a change rebuilds
        /// their lists right away once a template exists.
        /// </summary>
        public BaseAddLaneStateMachine AddLaneStateMachine
        {
            get { return (BaseAddLaneStateMachine)GetValue(AddLaneStateMachineProperty); }
            set { SetValue(AddLaneStateMachineProperty, value); }
        }
        #endregion

        #region SplitterTriggerStateMachine Dependency property
        /// <summary>
        /// Splitter StateMachine Dependency Property
        /// </summary>
        public static readonly DependencyProperty SplitterTriggerStateMachineProperty =
            DependencyProperty.Register("SplitterTriggerStateMachine", typeof(BaseAddRegionStateMachine),
                typeof(RegionControl), new UIPropertyMetadata(null));

        /// <summary>
        /// Used only for its runtime type: edit mode needs the parent diagram's active state
        /// machine to be of exactly this type. The instance itself is never given to the splitters.
        /// </summary>
        public BaseAddRegionStateMachine SplitterTriggerStateMachine
        {
            get { return (BaseAddRegionStateMachine)GetValue(SplitterTriggerStateMachineProperty); }
            set { SetValue(SplitterTriggerStateMachineProperty, value); }
        }
        #endregion

        #region RegionViewModel Dependency property
        /// <summary>
        /// RegionViewModel Dependency Property
        /// </summary>
        public static readonly DependencyProperty RegionViewModelProperty =
            DependencyProperty.Register("RegionViewModel", typeof(RegionViewModel), typeof(RegionControl),
                new UIPropertyMetadata(null));

        /// <summary>
        /// Supplies ParentDiagram and its ActiveStateMachine to SetRegionEditMode; while null,
        /// EditMode stays false.
        /// </summary>
        public RegionViewModel RegionViewModel
        {
            get { return (RegionViewModel)GetValue(RegionViewModelProperty); }
            set { SetValue(RegionViewModelProperty, value); }
        }
        #endregion

        #region RegionDecorator Dependency property

        public static readonly DependencyProperty RegionDecoratorProperty =
            DependencyProperty.Register("RegionDecorator", typeof(Object), typeof(RegionControl),
                new UIPropertyMetadata(null));

        public object RegionDecorator
        {
            get { return GetValue(RegionDecoratorProperty); }
            set { SetValue(RegionDecoratorProperty, value); }
        }
        #endregion


        #region IsMouseInside Dependency property
        /// <summary>
        /// IsMouseInside Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsMouseInsideProperty =
            DependencyProperty.Register("IsMouseInside", typeof(bool), typeof(RegionControl),
                new FrameworkPropertyMetadata(OnIsMouseInsideChanged));

        /// <summary>
        /// Mouse is over the region in a way where edit operations (using state machines) can be performed
        /// on region (for instance: add a child to the region). But only if no child currently has mouse focus
        /// </summary>
        public bool IsMouseInside
        {
            // Writes through this setter skip SetValue when the value is unchanged; bindings and
            // direct SetValue calls bypass the CLR setter and therefore the check.
            get { return (bool)GetValue(IsMouseInsideProperty); }
            set
            {
                if (IsMouseInside != value)
                {
                    SetValue(IsMouseInsideProperty, value);
                }
            }
        }
        #endregion

        #region IsRegionRevision Dependency property
        /// <summary>
        /// Is Region currently where here is a edit of the diagram graph model Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsRegionRevisionProperty =
            DependencyProperty.Register("IsRegionRevision", typeof(bool), typeof(RegionControl),
                new FrameworkPropertyMetadata(false));

        public bool IsRegionRevision
        {
            get { return (bool)GetValue(IsRegionRevisionProperty); }
            set
            {
                if (IsRegionRevision != value)
                {
                    SetValue(IsRegionRevisionProperty, value);
                }
            }
        }
        #endregion

        #region IsRegionReadOnly Dependency property
        /// <summary>
        /// Is Region containing read-only data Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsRegionReadOnlyProperty =
            DependencyProperty.Register("IsRegionReadOnly", typeof(bool), typeof(RegionControl),
                new FrameworkPropertyMetadata(false));

        public bool IsRegionReadOnly
        {
            get { return (bool)GetValue(IsRegionReadOnlyProperty); }
            set
            {
                if (IsRegionReadOnly != value)
                {
                    SetValue(IsRegionReadOnlyProperty, value);
                }
            }
        }
        #endregion


        #region IsClickTarget Dependency Property

        /// <summary>
        /// Defaults to true; OnIsClickTargetPropertyChanged switches the greyed-out, non-clickable
        /// state.
        /// </summary>
        public static readonly DependencyProperty IsClickTargetProperty =
            DependencyProperty.Register("IsClickTarget", typeof(bool), typeof(RegionControl),
                new UIPropertyMetadata(true, OnIsClickTargetPropertyChanged));

        /// <summary>
        /// Mouse is over Model treebrowser and the item is
        /// valid for a click.
        /// </summary>
        public bool IsClickTarget
        {
            get { return (bool)GetValue(IsClickTargetProperty); }
            set { SetValue(IsClickTargetProperty, value); }
        }
        #endregion

        #region Constructor and static method declarations
        /// <summary>
        /// Constructor
        /// </summary>
        static RegionControl()
        {
            // In this static constructor, we will
            // override the default style key property
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RegionControl),
                new FrameworkPropertyMetadata(typeof(RegionControl)));
        }
        #endregion

        #region bind to controls in template

        /// <summary>
        /// Template parts are looked up by name with "as", so a missing or differently typed part
        /// leaves its field null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _splitRectTop = GetTemplateChild("SplitRectTop") as Rectangle;
            _splitRectBottom = GetTemplateChild("SplitRectBottom") as Rectangle;
            _splitRectLeft = GetTemplateChild("SplitRectLeft") as Rectangle;
            _splitRectRight = GetTemplateChild("SplitRectRight") as Rectangle;
            _lanePreview = GetTemplateChild("LanePreview") as Border;
            _region = GetTemplateChild("Region") as Grid;
            _decorator = GetTemplateChild("PART_RegionDecoratorAdorner") as AdornerDecorator;
            _splitterAdorner = GetTemplateChild("PART_SplitterAdorner") as AdornerDecorator;
            _resizer = GetTemplateChild("PART_ResizeHandles") as ContentControl;

            // These region-level handlers drive IsMouseInside and EditMode; the splitter handlers
            // below only move the lane preview.
            MouseLeave += OnRegionMouseLeave;
            MouseMove += OnRegionMouseMove;
            if (_splitRectTop != null)
            {
                // Top and bottom splitters share the vertical handler, left and right share the
                // horizontal one, and each is attached only when its part exists.
                _splitRectTop.MouseMove += OnVerticalSplitterMouseMove;
            }
            if (_splitRectBottom != null)
            {
                _splitRectBottom.MouseMove += OnVerticalSplitterMouseMove;
            }
            if (_splitRectLeft != null)
            {
                _splitRectLeft.MouseMove += OnHorizontalSplitterMouseMove;
            }
            if (_splitRectRight != null)
            {
                _splitRectRight.MouseMove += OnHorizontalSplitterMouseMove;
            }

            // Property changes before this point could only run with the splitter fields still
            // null, so the current list is reapplied to the parts just found. The callback ignores
            // its event arguments, which is why a default value is passed.
            OnAddLaneStateMachineChanged(this, default(DependencyPropertyChangedEventArgs));
        }

        private void OnRegionMouseMove(object sender, MouseEventArgs e)
        {
            // The handler is attached to the control itself, so the sender is this region.
            var regionControl = sender as RegionControl;
            if (regionControl == null)
            {
                return;
            }

            // A hit test does not on a region hit all its children, but only the one with
            // the highest zIndex on the location. As it would prevent adding lanes to invisible
            // region, a special hit test is performed.
            var point = e.GetPosition((IInputElement)sender);
            // Both result lists are fields reused on every move, so the previous move's hits are
            // cleared first.
            _hitResultsList.Clear();
            _lanesHitResultsList.Clear();
            // The filter and result callbacks let the hit test collect every visual under the
            // point, not only the topmost one.
            VisualTreeHelper.HitTest(regionControl,
                RegionHitTestFilter,
                RegionHitTestResult,
                new PointHitTestParameters(point));

            // Lanes flagged on the previous move are cleared before the new state is chosen, so at
            // most the lane found now stays flagged.
            regionControl.ResetLastHitLanes();
            if (_hitResultsList.Count > 0)
            {
                // Just take one lane. First one is topmost  
                var laneView = UserInterfaceComponent.UiCore.UiHelper.TryFindFromPoint<LaneControl>(regionControl, point);
                // A lane under the pointer takes the flag from the region; otherwise the region
                // itself counts as entered.
                if (laneView != null)
                {
                    regionControl.IsMouseInside = false;
                    laneView.IsMouseInside = true;
                    _lastHitLanes.Add(laneView);
                }
                else
                {
                    regionControl.IsMouseInside = true;
                }
            }
            else
            {
                // Nothing left after filtering, for example when the pointer is only over the
                // decorator or resize handles, means the mouse is not inside.
                regionControl.IsMouseInside = false;
            }

            // Runs after the flags are final because the edit mode decision depends on
            // IsMouseInside.
            SetRegionEditMode();
        }

        /// <summary>
        /// Clears IsMouseInside on the lanes recorded by earlier moves and removes them from the
        /// list.
        /// </summary>
        private void ResetLastHitLanes()
        {
            // Reset last hit lane/mouse inside

            if (_lastHitLanes.Count > 0)
            {
                for (int i = 0; i < _lastHitLanes.Count; i++)
                {
                    _lastHitLanes[i].IsMouseInside = false;
                    _lastHitLanes.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Returning Continue makes the hit test go on past the first hit and report every visual
        /// under the point.
        /// </summary>
        public HitTestResultBehavior RegionHitTestResult(HitTestResult result)
        {
            // Continue searching for all results, otherwise the first found
            // element will be returned
            _hitResultsList.Add(result.VisualHit);
            return HitTestResultBehavior.Continue;
        }

        public HitTestFilterBehavior RegionHitTestFilter(DependencyObject o)
        {
            // The decorator adorner and the resize handles are pruned together with their
            // children, so hovering over them does not count as being inside the region.
            if ((_decorator != null && o.Equals(_decorator)) || (_resizer != null && o.Equals(_resizer)))
            {
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
            }

            // The exact type comparison collects only LaneControl instances, not subclasses of it.
            if (o.GetType() == typeof(LaneControl))
            {
                _lanesHitResultsList.Add(o as LaneControl);
            }

            return HitTestFilterBehavior.Continue;
        }

        private void SetRegionEditMode()
        {
            var regionViewModel = RegionViewModel;
            // Example: if the active state machine is an instance of the same class as
            // SplitterTriggerStateMachine and the mouse is inside, EditMode becomes true. An
            // instance of a subclass gives false because the types are compared exactly.
            EditMode = regionViewModel != null && (IsMouseInside
                                                   && regionViewModel.ParentDiagram != null
                                                   && regionViewModel.ParentDiagram.ActiveStateMachine != null
                                                   && SplitterTriggerStateMachine != null
                                                   && SplitterTriggerStateMachine.GetType() ==
                                                   regionViewModel.ParentDiagram.ActiveStateMachine.GetType());
        }

        /// <summary>
        /// Leaving the region clears its own flag, its edit mode and any lane flags set during
        /// mouse moves.
        /// </summary>
        private static void OnRegionMouseLeave(object sender, MouseEventArgs e)
        {
            var regionControl = sender as RegionControl;
            if (regionControl == null)
            {
                return;
            }

            regionControl.IsMouseInside = false;
            regionControl.EditMode = false;
            regionControl.ResetLastHitLanes();
        }

        private void OnVerticalSplitterMouseMove(object sender, MouseEventArgs e)
        {
            // Vertical lane splitter retrieves a position on which the splitter is - we are only interested
            // to get the vertical position to provide a preview position for a new horizontal lane where it
            // should come. Therefore adjust the vertical position
            var position = e.GetPosition(this);
            // Rotating the preview by 90 degrees turns it upright, and its width takes the
            // adorner's height so it spans the region from top to bottom.
            _lanePreview.RenderTransform = new RotateTransform(90);
            _lanePreview.SetValue(FrameworkElement.WidthProperty, _splitterAdorner.ActualHeight);
            // Example: pointer X 100 and a preview ActualHeight of 4.4 give Left 100 + 4 + 7 =
            // 111.
            _lanePreview.SetValue(Canvas.TopProperty, 0.0);
            // Give some space for splitter
            _lanePreview.SetValue(Canvas.LeftProperty, position.X + Math.Round(_lanePreview.ActualHeight) + 7.0);
        }

        private void OnHorizontalSplitterMouseMove(object sender, MouseEventArgs e)
        {
            // Horizontal lane splitter retrieves a position on which the splitter is - we are only interested
            // to get the vertical position to provide a preview position for a new  lane where it
            // should come. Therefore adjust the vertical position
            var position = e.GetPosition(this);
            // Without rotation the preview lies flat, spans the adorner's width and starts at the
            // left edge.
            _lanePreview.RenderTransform = new RotateTransform(0);
            _lanePreview.SetValue(FrameworkElement.WidthProperty, _splitterAdorner.ActualWidth);
            // Example: pointer Y 50 gives Top 57, placing the preview just below the splitter.
            _lanePreview.SetValue(Canvas.LeftProperty, 0.0);
            // Give some space for splitter
            _lanePreview.SetValue(Canvas.TopProperty, position.Y + 7.0);
        }

        private static void OnIsMouseInsideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RegionControl control = d as RegionControl;
            if (control == null)
            {
                return;
            }

            // Only a change to false clears EditMode; a change to true leaves the decision to
            // SetRegionEditMode on the next mouse move.
            if (e.NewValue != e.OldValue && (bool)e.NewValue == false)
            {
                control.EditMode = false;
            }
        }

        /// <summary>
        /// An EditMode change rebuilds the splitters' lists, but only once a template is set.
        /// </summary>
        private static void OnEditModeStateMachineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var regionContext = d as RegionControl;
            //Checking against BackingRootNodeView == null is not reliable here
            if (regionContext != null && regionContext.Template != null)
            {
                // Setting the statemachine collection will call execute() but not on Epoc with a null CoreViewModel.
                OnAddLaneStateMachineChanged(regionContext, default(DependencyPropertyChangedEventArgs));
            }
        }

        private static void OnAddLaneStateMachineChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var regionControl = d as RegionControl;
            //Checking against BackingRootNodeView == null is not reliable here
            if (regionControl != null && regionControl.Template != null)
            {
                // Example: EditMode true with an AddLaneStateMachine set gives a one-element list;
                // EditMode false or a null machine gives an empty list, so the splitters lose the
                // add-lane behavior.
                var stateMachineList =
                    regionControl.EditMode && regionControl.AddLaneStateMachine != null
                        ? new ArrayList { regionControl.AddLaneStateMachine }
                        : new ArrayList();
                // The same list instance is handed to all four splitters.
                EventManager.SetStateMachineCollection(regionControl._splitRectTop,
                    stateMachineList);
                EventManager.SetStateMachineCollection(regionControl._splitRectBottom,
                    stateMachineList);
                EventManager.SetStateMachineCollection(regionControl._splitRectLeft,
                    stateMachineList);
                EventManager.SetStateMachineCollection(regionControl._splitRectRight,
                    stateMachineList);
            }
        }
        #endregion


        #region IsClickTarget Property Changed

        private static void OnIsClickTargetPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            RegionControl regionControl = sender as RegionControl;
            if (regionControl == null)
            {
                return;
            }

            // Restores full opacity and mouse input only when an Effect is present, which is the
            // state a previous false value left behind.
            if ((bool)e.NewValue && regionControl.Effect != null)
            {
                regionControl.Effect = null;
                regionControl.Opacity = 1;
                regionControl.IsHitTestVisible = true;
            }

            // A false value greys the region out at 40% opacity and stops hit testing, so it no
            // longer receives mouse input.
            if ((bool)e.NewValue == false)
            {
                regionControl.Effect = new GreyscaleEffect();
                regionControl.Opacity = 0.4;
                regionControl.IsHitTestVisible = false;
            }
        }
        #endregion

        #region Field declarations and properties
        private Rectangle _splitRectTop;
        private Rectangle _splitRectBottom;
        private Rectangle _splitRectLeft;
        private Rectangle _splitRectRight;
        private Border _lanePreview;
        private AdornerDecorator _splitterAdorner;
        private Grid _region;
        private AdornerDecorator _decorator;
        private ContentControl _resizer;
        /// <summary>
        /// Every visual the hit test reported on the current move; only its count is checked, to
        /// decide whether anything was hit.
        /// </summary>
        private readonly List<object> _hitResultsList = new List<object>();
        private readonly List<LaneControl> _lanesHitResultsList = new List<LaneControl>();
        /// <summary>
        /// Lanes flagged as mouse-inside by earlier moves, kept so their flags can be cleared on
        /// the next move or on mouse leave.
        /// </summary>
        private readonly List<LaneControl> _lastHitLanes = new List<LaneControl>(2);
        #endregion
    }
}
