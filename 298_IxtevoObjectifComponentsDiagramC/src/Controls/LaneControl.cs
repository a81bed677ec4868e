/*
 * A WPF HeaderedItemsControl that draws one lane of a diagram. It copies a LaneViewModel's
 * position and size into X, Y, DX and DY and raises PropertyChanged for each of them.
 * OnLaneViewModelChanged subscribes to the view model and its Region, and each of their property
 * changes is routed to a small update method that recomputes only the coordinates it affects.
 * Those methods do nothing until a template exists, so OnApplyTemplate runs them all once. The
 * template's split rectangles move a preview border with the mouse and get a state machine
 * collection that holds the add-lane state machine only while EditMode is on.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;
using EventManager = Ixtevo.RiaFramework.RiaXamlView.Adapter.EventManager;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    public class LaneControl : HeaderedItemsControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Edge rectangles taken from the template by name. When one is missing it stays null and
        /// no MouseMove handler is attached to it.
        /// </summary>
        private Rectangle _splitRectTop;
        private Rectangle _splitRectBottom;
        private Rectangle _splitRectLeft;
        private Rectangle _splitRectRight;
        /// <summary>
        /// Preview border positioned by the splitter mouse-move handlers. Those handlers use it and
        /// _body directly, so they expect the template to supply both.
        /// </summary>
        private Border _lanePreview;
        private Grid _body;
        /// <summary>
        /// Backing fields for X, Y, DX and DY, written only through the private setters by the
        /// layout update methods.
        /// </summary>
        private double _x;
        private double _y;
        private double _dx;
        private double _dy;

        #region DependencyProperties
        /// <summary>
        /// Stored here with a default of false and no change callback, so this control reacts to
        /// neither flag.
        /// </summary>
        public static readonly DependencyProperty IsLaneRevisionProperty = DependencyProperty.Register("IsLaneRevision", typeof(bool), typeof(LaneControl), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsLaneReadOnlyProperty = DependencyProperty.Register("IsLaneReadOnly", typeof(bool), typeof(LaneControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// The lane is shortened across its axis by this value times LaneViewModel.ChildLevel. With
        /// the default of 10 and ChildLevel 2, a horizontal lane in a region with DY 200 gets DY
        /// 180.
        /// </summary>
        public static readonly DependencyProperty HeaderDefaultHeightProperty = DependencyProperty.Register(
           "HeaderDefaultHeight",
           typeof(double),
           typeof(LaneControl), new UIPropertyMetadata(10.0));

        /// <summary>
        /// A change reruns the add-lane callback so the split rectangles gain or lose the add-lane
        /// state machine.
        /// </summary>
        public static readonly DependencyProperty EditModeProperty = DependencyProperty.Register(
           "EditMode",
           typeof(bool),
           typeof(LaneControl), new FrameworkPropertyMetadata(false, OnEditModeStateMachineChanged));

        public static readonly DependencyProperty AddLaneStateMachineProperty = DependencyProperty.Register(
           "AddLaneStateMachine",
           typeof(BaseAddLaneStateMachine),
           typeof(LaneControl), new FrameworkPropertyMetadata(OnAddLaneStateMachineChanged));

        /// <summary>
        /// The change callback is empty. This value is read only in SetLaneEditMode, where its
        /// runtime type is compared with the diagram's active state machine.
        /// </summary>
        public static readonly DependencyProperty SplitterTriggerStateMachineProperty = DependencyProperty.Register(
           "SplitterTriggerStateMachine",
           typeof(BaseAddRegionStateMachine),
           typeof(LaneControl), new FrameworkPropertyMetadata(OnSplitterTriggerStateMachineChanged));

        /// <summary>
        /// The change callback moves the PropertyChanged subscriptions from the old view model to
        /// the new one and recomputes the layout.
        /// </summary>
        public static readonly DependencyProperty LaneViewModelProperty = DependencyProperty.Register(
            "LaneViewModel",
            typeof(LaneViewModel),
            typeof(LaneControl), new FrameworkPropertyMetadata(OnLaneViewModelChanged));

        public static readonly DependencyProperty LaneDecoratorProperty = DependencyProperty.Register("LaneDecorator", typeof(object), typeof(LaneControl), new UIPropertyMetadata(null));
        public static readonly DependencyProperty LaneBorderDecoratorProperty = DependencyProperty.Register("LaneBorderDecorator", typeof(object), typeof(LaneControl), new UIPropertyMetadata(null));

        /// <summary>
        /// No default is given, so it starts as false. The change callback recomputes or clears
        /// EditMode.
        /// </summary>
        public static readonly DependencyProperty IsMouseInsideProperty = DependencyProperty.Register("IsMouseInside", typeof(bool), typeof(LaneControl), new FrameworkPropertyMetadata(OnIsMouseInsideChanged));

        /// <summary>
        /// Defaults to true. Setting it to false greys the lane out and turns off hit testing.
        /// </summary>
        public static readonly DependencyProperty IsClickTargetProperty = DependencyProperty.Register("IsClickTarget", typeof(bool), typeof(LaneControl), new UIPropertyMetadata(true, OnIsClickTargetPropertyChanged));
        #endregion
        #region Properties

        public object LaneDecorator
        {
            get => GetValue(LaneDecoratorProperty);
            set => SetValue(LaneDecoratorProperty, value);
        }

        public object LaneBorderDecorator
        {
            get => GetValue(LaneBorderDecoratorProperty);
            set => SetValue(LaneBorderDecoratorProperty, value);
        }

        public bool EditMode
        {
            get => (bool)GetValue(EditModeProperty);
            // PropertyChanged fires only when the value differs. Setting the dependency property
            // directly, for example through a binding, skips FirePropertyChanged but still runs
            // OnEditModeStateMachineChanged.
            set
            {
                if (EditMode != value)
                {
                    SetValue(EditModeProperty, value);
                    FirePropertyChanged("EditMode");
                }
            }
        }

        public double HeaderDefaultHeight
        {
            get => (double)GetValue(HeaderDefaultHeightProperty);
            set
            {
                if (HeaderDefaultHeight != value)
                {
                    SetValue(HeaderDefaultHeightProperty, value);
                    FirePropertyChanged("HeaderDefaultHeight");
                }
            }
        }

        public BaseAddLaneStateMachine AddLaneStateMachine
        {
            get => (BaseAddLaneStateMachine)GetValue(AddLaneStateMachineProperty);
            set
            {
                if (AddLaneStateMachine != value)
                {
                    SetValue(AddLaneStateMachineProperty, value);
                    FirePropertyChanged("AddLaneStateMachine");
                }
            }
        }

        public BaseAddRegionStateMachine SplitterTriggerStateMachine
        {
            get => (BaseAddRegionStateMachine)GetValue(SplitterTriggerStateMachineProperty);
            // Unlike the other setters, this one has no equality check and raises no
            // PropertyChanged.
            set => SetValue(SplitterTriggerStateMachineProperty, value);
        }

        public LaneViewModel LaneViewModel
        {
            get => (LaneViewModel) GetValue(LaneViewModelProperty);
            set
            {
                if (LaneViewModel != value)
                {
                    SetValue(LaneViewModelProperty, value);
                    FirePropertyChanged("LaneViewModel");
                }
            }
        }

        /// <summary>
        /// Horizontal lanes put X at LaneViewModel.Start, and vertical lanes put it at 0. It is set
        /// only by the layout update methods.
        /// </summary>
        public double X
        {
            get => _x;
            private set
            {
                if (_x != value)
                {
                    _x = value;
                    FirePropertyChanged("X");
                }
            }
        }

        /// <summary>
        /// Vertical lanes put Y at LaneViewModel.Start, and horizontal lanes put it at 0.
        /// </summary>
        public double Y
        {
            get => _y;
            private set
            {
                if (_y != value)
                {
                    _y = value;
                    FirePropertyChanged("Y");
                }
            }
        }

        /// <summary>
        /// Width of the lane: LaneViewModel.Width for horizontal lanes, or the region's DX minus
        /// the header inset for vertical lanes.
        /// </summary>
        public double DX
        {
            get => _dx;
            private set
            {
                if (_dx != value)
                {
                    _dx = value;
                    FirePropertyChanged("DX");
                }
            }
        }

        /// <summary>
        /// Height of the lane: the region's DY minus the header inset for horizontal lanes, or
        /// LaneViewModel.Width for vertical lanes.
        /// </summary>
        public double DY
        {
            get => _dy;
            private set
            {
                if (_dy != value)
                {
                    _dy = value;
                    FirePropertyChanged("DY");
                }
            }
        }
        
        public bool IsMouseInside
        {
            get => (bool)GetValue(IsMouseInsideProperty);
            // No PropertyChanged is raised here. OnIsMouseInsideChanged reacts to the new value
            // instead.
            set
            {
                if (IsMouseInside != value)
                {
                    SetValue(IsMouseInsideProperty, value);
                }
            }
        }

        public bool IsClickTarget
        {
            get => (bool)GetValue(IsClickTargetProperty);
            set => SetValue(IsClickTargetProperty, value);
        }

        public bool IsLaneRevision { get => (bool)GetValue(IsLaneRevisionProperty);
            set
            {
                if (IsLaneRevision != value)
                    SetValue(IsLaneRevisionProperty, value);
            }
        }

        public bool IsLaneReadOnly { get => (bool)GetValue(IsLaneReadOnlyProperty);
            set
            {
                if (IsLaneReadOnly != value)
                    SetValue(IsLaneReadOnlyProperty, value);
            }
        }
        #endregion Properties

        #region Constructors

        static LaneControl()
        {
            // Points the default style key at this type so WPF looks up the LaneControl theme
            // style that supplies the named template parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LaneControl), new FrameworkPropertyMetadata(typeof(LaneControl)));
        }
        #endregion Constructors

        #region PublicMethods
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _splitRectTop = GetTemplateChild("SplitRectTop") as Rectangle;
            _splitRectBottom = GetTemplateChild("SplitRectBottom") as Rectangle;
            _splitRectLeft = GetTemplateChild("SplitRectLeft") as Rectangle;
            _splitRectRight = GetTemplateChild("SplitRectRight") as Rectangle;

            _lanePreview = GetTemplateChild("LanePreview") as Border;

            _body = GetTemplateChild("SplitterBody") as Grid;

            // The top and bottom rectangles drive the vertical preview, and the left and right
            // rectangles drive the horizontal one.
            if (_splitRectTop != null)
                _splitRectTop.MouseMove += OnVerticalSplitterMouseMove;
            if (_splitRectBottom != null)
                _splitRectBottom.MouseMove += OnVerticalSplitterMouseMove;
            if (_splitRectLeft != null)
                _splitRectLeft.MouseMove += OnHorizontalSplitterMouseMove;
            if (_splitRectRight != null)
                _splitRectRight.MouseMove += OnHorizontalSplitterMouseMove;
            
            // Both callbacks skipped their work while Template was null. Calling them now pushes
            // the current state machine collection to the split rectangles that were just found.
            // The callbacks do not read the empty event args.
            OnAddLaneStateMachineChanged(this, new DependencyPropertyChangedEventArgs());
            OnSplitterTriggerStateMachineChanged(this, new DependencyPropertyChangedEventArgs());

            // The view model may have been set before the template was applied, and those updates
            // returned early. This recomputes the layout in full. It runs only once LaneViewModel
            // is set.
            if (LaneViewModel != null)
            {
                LaneOrientationKindChanged();
                LaneStartChanged();
                LaneWidthChanged();
                RegionDxChanged();
                RegionDyChanged();
            }
        }

        /// <summary>
        /// EditMode becomes true only when every link in the chain is non-null, the mouse is inside
        /// the lane, and the diagram's active state machine has exactly the same runtime type as
        /// SplitterTriggerStateMachine. Any other instance of that class therefore matches too. All
        /// other cases give false.
        /// </summary>
        void SetLaneEditMode()
        {
            var laneViewModel = LaneViewModel;
            EditMode = laneViewModel != null && 
                       IsMouseInside &&
                       laneViewModel.ParentDiagram != null &&
                       laneViewModel.ParentDiagram.ActiveStateMachine != null &&
                       SplitterTriggerStateMachine != null &&
                       SplitterTriggerStateMachine.GetType() ==
                       laneViewModel.ParentDiagram.ActiveStateMachine.GetType();
        }
        #endregion PublicMethods
        #region Event Handlers

        /// <summary>
        /// Turns the preview 90 degrees so its width, set to the body's height, runs top to bottom.
        /// It is placed at the top, 3 units right of the cursor's X relative to this control. The
        /// Canvas attached properties take effect when the preview's parent is a Canvas.
        /// </summary>
        private void OnVerticalSplitterMouseMove(object sender, MouseEventArgs e)
        {
            var treeViewItemPosition = e.GetPosition(this);
            _lanePreview.RenderTransform = new RotateTransform(90);
            _lanePreview.SetValue(WidthProperty, _body.ActualHeight);
            _lanePreview.SetValue(Canvas.TopProperty, 0.0);
            _lanePreview.SetValue(Canvas.LeftProperty, treeViewItemPosition.X + 3.0);
        }

        /// <summary>
        /// Shows the preview unrotated and as wide as the body, at the left edge, with its top 11
        /// units above the cursor's Y relative to this control.
        /// </summary>
        private void OnHorizontalSplitterMouseMove(object sender, MouseEventArgs e)
        {
            var treeViewItemPosition = e.GetPosition(this);
            _lanePreview.RenderTransform = new RotateTransform(0);
            _lanePreview.SetValue(WidthProperty, _body.ActualWidth);
            _lanePreview.SetValue(Canvas.LeftProperty, 0.0);
            _lanePreview.SetValue(Canvas.TopProperty, treeViewItemPosition.Y - 11.0);
        }
        /// <summary>
        /// When the mouse enters, the full EditMode condition is evaluated. Any other change forces
        /// EditMode to false, which in turn clears the add-lane state machine from the split
        /// rectangles.
        /// </summary>
        static void OnIsMouseInsideChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var lane = d as LaneControl;
            if (lane == null) return;
            if (e.NewValue != e.OldValue && (bool)e.NewValue == true)
            {
                lane.SetLaneEditMode();
            }
            else
            {
                lane.EditMode = false;
            }
        }

        /// <summary>
        /// Recomputes all four coordinates. It expects LaneViewModel and its Region to be set. For
        /// example, a horizontal lane with Start 50, Width 120, Region.DY 300, ChildLevel 1 and
        /// header height 10 gets X 50, Y 0, DX 120 and DY 290. A vertical lane uses the same values
        /// with the axes swapped.
        /// </summary>
        void LaneOrientationKindChanged()
        {
            // Before a template is applied, no layout is computed. OnApplyTemplate reruns this
            // method later.
            if (Template == null)
                return;
            if (LaneViewModel.Orientation.Equals(OrientationKind.Horizontal))
            {
                X = LaneViewModel.Start;
                Y = 0;
                DX = LaneViewModel.Width;
                DY = LaneViewModel.Region.DY - (HeaderDefaultHeight * LaneViewModel.ChildLevel);
            }
            else // Vertical
            {
                X = 0;
                Y = LaneViewModel.Start;
                DX = LaneViewModel.Region.DX - (HeaderDefaultHeight * LaneViewModel.ChildLevel);
                DY = LaneViewModel.Width;
            }
        }

        /// <summary>
        /// Moves only the coordinate along the lane's axis. The other three values stay unchanged.
        /// </summary>
        void LaneStartChanged()
        {
            if (Template == null)
                return;
            if (LaneViewModel.Orientation.Equals(OrientationKind.Horizontal))
            {
                X = LaneViewModel.Start;
            }
            else
            {
                Y = LaneViewModel.Start;
            }
        }
        /// <summary>
        /// Only the size along the lane's axis follows Width.
        /// </summary>
        void LaneWidthChanged()
        {
            if (Template == null)
                return;
            if (LaneViewModel.Orientation.Equals(OrientationKind.Horizontal))
            {
                DX = LaneViewModel.Width;
            }
            else
            {
                DY = LaneViewModel.Width;
            }
        }
        /// <summary>
        /// Only vertical lanes take their DX from the region. Horizontal lanes take DX from Width,
        /// so they ignore this change.
        /// </summary>
        void RegionDxChanged()
        {
            if (Template == null)
                return;
            if (LaneViewModel.Orientation.Equals(OrientationKind.Vertical))
            {
                DX = LaneViewModel.Region.DX - HeaderDefaultHeight * LaneViewModel.ChildLevel;
            }
        }
        /// <summary>
        /// Only horizontal lanes take their DY from the region, minus the header inset.
        /// </summary>
        void RegionDyChanged()
        {
            if (Template == null)
                return;
            if (LaneViewModel.Orientation.Equals(OrientationKind.Horizontal))
            {
                DY = LaneViewModel.Region.DY - HeaderDefaultHeight * LaneViewModel.ChildLevel;
            }
        }
        /// <summary>
        /// EditMode decides whether the add-lane state machine is attached, so each change
        /// republishes the collection once a template exists.
        /// </summary>
        static void OnEditModeStateMachineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var laneControl = (LaneControl)obj;
            if (laneControl.Template != null)
            {
                OnAddLaneStateMachineChanged(laneControl, new DependencyPropertyChangedEventArgs());
            }
        }

        /// <summary>
        /// Builds one ArrayList that holds AddLaneStateMachine when EditMode is on and the machine
        /// is set, and is empty otherwise. The same list instance is given to all four split
        /// rectangles through EventManager.
        /// </summary>
        static void OnAddLaneStateMachineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var laneControl = d as LaneControl;
            if (laneControl != null && laneControl.Template != null)
            {
                var stateMachineColl = (laneControl.EditMode && laneControl.AddLaneStateMachine != null) ? new ArrayList
                {
                    laneControl.AddLaneStateMachine
                } :
                     new ArrayList();
                EventManager.SetStateMachineCollection(laneControl._splitRectTop, stateMachineColl);
                EventManager.SetStateMachineCollection(laneControl._splitRectBottom, stateMachineColl);
                EventManager.SetStateMachineCollection(laneControl._splitRectLeft, stateMachineColl);
                EventManager.SetStateMachineCollection(laneControl._splitRectRight, stateMachineColl);
            }
        }
       static void OnSplitterTriggerStateMachineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Unhooks from the old view model and its Region before hooking the new ones, so a lane
        /// never listens to two view models at once. Only the Region present at this moment gets
        /// the handler.
        /// </summary>
        static void OnLaneViewModelChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var laneControl = (LaneControl)obj;
            var lvm = args.NewValue as LaneViewModel;
            var oldLVM = args.OldValue as LaneViewModel;
            if (oldLVM != null)
            {
                oldLVM.PropertyChanged -= laneControl.OnLaneVmPropertyChanged;
                if (oldLVM.Region != null)
                    oldLVM.Region.PropertyChanged -= laneControl.OnLaneVmRegionPropertyChanged;
            }
            if (lvm != null)
            {
                lvm.PropertyChanged += laneControl.OnLaneVmPropertyChanged;
                if (lvm.Region != null)
                    lvm.Region.PropertyChanged += laneControl.OnLaneVmRegionPropertyChanged;
            }

            // Passes this control's header height to the view model only when it is positive. A
            // zero or negative value leaves the view model's own value in place.
            if (lvm != null && laneControl.HeaderDefaultHeight > 0) 
                lvm.HeaderDefaultHeight = laneControl.HeaderDefaultHeight; 

            // The layout is computed only when a Region exists, because LaneOrientationKindChanged
            // reads Region.DX or Region.DY.
            if (lvm != null && lvm.Region != null)
                laneControl.LaneOrientationKindChanged();
        }
        void OnLaneVmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(!(sender is LaneViewModel)) return;
            // An Orientation change recomputes everything. Start and Width each update one value.
            // All other property names are ignored.
            switch (e.PropertyName)
            {
                case "Orientation":
                    LaneOrientationKindChanged();
                    break;
                case "Start":
                    LaneStartChanged();
                    break;
                case "Width":
                    LaneWidthChanged();
                    break;
            }
        }
        void OnLaneVmRegionPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!(sender is RegionViewModel)) return;
            // Only DX and DY matter, and each update method also checks the lane's orientation.
            switch (args.PropertyName)
            {
                case "DX":
                    RegionDxChanged();
                    break;
                case "DY":
                    RegionDyChanged();
                    break;
            }
        }

        static void OnIsClickTargetPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as LaneControl;
            if (control == null) return;
            // Restoring happens only when an Effect is present. Setting the value to true on a
            // lane that has no effect leaves opacity and hit testing as they are.
            if ((bool) e.NewValue && control.Effect != null)
            {
                control.Effect = null;
                control.Opacity = 1;
                control.IsHitTestVisible = true;
            }

            if (!(bool) e.NewValue)
            {
                // A non-target lane is grey, 40% opaque and ignores the mouse, so clicks pass
                // through to whatever lies underneath.
                control.Effect = new GreyscaleEffect();
                control.Opacity = 0.4;
                control.IsHitTestVisible = false;
            }
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this control as the sender, and only when at least one
        /// handler is attached.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
        }
        #endregion

    }
}
