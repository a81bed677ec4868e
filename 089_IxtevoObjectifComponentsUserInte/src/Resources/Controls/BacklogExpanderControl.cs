/*
 * Extends the WPF Expander into a backlog section. Its header can show an item count, a workload
 * state, a color code marker, navigation popups and an add button, and its size limits follow from
 * its surroundings. Most behaviour runs through dependency property change callbacks. Item count,
 * row height and inner bar visibility feed UpdateMinAndMaxHeight, which writes InnerMaxHeight and
 * MaxHeight using the number of items in the parent ItemsControl. Planned and accumulated workload
 * feed SetConditionalState, which picks State. OnApplyTemplate must run before the header, color
 * code markers and navigation buttons react, because it finds the named template parts and wires
 * their handlers. Dragging over a collapsed header starts a per-instance DispatcherTimer that
 * expands the section unless the drag leaves or drops first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls {
    using Colors = System.Windows.Media.Colors;
    public class BacklogExpanderControl : Expander {
        #region backing fields

        /// <summary>
        /// Popups found in the template by OnApplyTemplate and kept so the navigation button
        /// handlers can fill and open them. Each stays null when the template lacks that part.
        /// </summary>
        private Popup _backwardNavigationPopup;
        private Popup _forwardNavigationPopup;
        /// <summary>
        /// The PART_Header element. Its mouse and drag events give double-click toggling and
        /// expand-on-drag-over.
        /// </summary>
        private FrameworkElement _header;

        #endregion

        #region DependencyProperties

        /// <summary>
        /// Shared default for both command-provider properties. Each call returns a new empty list,
        /// so without a provider the navigation popup shows the single disabled no-views button.
        /// </summary>
        private static readonly Func<IEnumerable<DynamicViewModelCommand>> DefaultFunction = () => new List<DynamicViewModelCommand>();

        public static readonly DependencyProperty DeviderHeightProperty = DependencyProperty.Register(
            "DeviderHeight", typeof(double), typeof(BacklogExpanderControl), new PropertyMetadata(2.0));

        public static readonly DependencyProperty IsColorCodeVisibleProperty = DependencyProperty.Register(
            "IsColorCodeVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        public static readonly DependencyProperty ColorCodeBrushProperty = DependencyProperty.Register(
            "ColorCodeBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public static readonly DependencyProperty ColorCodeBorderBrushProperty = DependencyProperty.Register(
            "ColorCodeBorderBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public static readonly DependencyProperty ToggleButtonBrushProperty = DependencyProperty.Register(
            "ToggleButtonBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// The change callback collapses the expander when IsCollapsible is switched off while
        /// CollapseOnZeroItems is set.
        /// </summary>
        public static readonly DependencyProperty IsCollapsibleProperty = DependencyProperty.Register(
            "IsCollapsible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false, OnIsCollapsibleChanged));

        public static readonly DependencyProperty IsCountVisibleProperty = DependencyProperty.Register(
            "IsCountVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        /// <summary>
        /// A change here can trigger the one-time initial expansion and always recomputes the inner
        /// and outer maximum heights.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty = DependencyProperty.Register(
            "ItemsCount", typeof(int), typeof(BacklogExpanderControl), new PropertyMetadata(0, OnItemsCountChanged));

        public static readonly DependencyProperty CollapseOnZeroItemsProperty = DependencyProperty.Register(
            "CollapseOnZeroItems", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        /// <summary>
        /// Both navigation arrows start collapsed until a binding or caller shows them.
        /// </summary>
        public static readonly DependencyProperty BackwardNavigationArrowVisibilityProperty = DependencyProperty.Register(
            "BackwardNavigationArrowVisibility", typeof(Visibility), typeof(BacklogExpanderControl), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty IsBackwardNavigationPopupVisibleProperty = DependencyProperty.Register(
            "IsBackwardNavigationPopupVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        public static readonly DependencyProperty ForwardNavigationArrowVisibilityProperty = DependencyProperty.Register(
            "ForwardNavigationArrowVisibility", typeof(Visibility), typeof(BacklogExpanderControl), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty IsPinnedToggleButtonVisibleProperty = DependencyProperty.Register(
            "IsPinnedToggleButtonVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to true, so the pin toggle starts pressed.
        /// </summary>
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.Register(
            "IsPinned", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(true));

        public static readonly DependencyProperty IsForwardNavigationPopupVisibleProperty = DependencyProperty.Register(
            "IsForwardNavigationPopupVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        /// <summary>
        /// Each of the three inner bar flags adds one row to the InnerMaxHeight calculation when
        /// true, so their callbacks recompute the heights.
        /// </summary>
        public static readonly DependencyProperty IsInnerHeaderVisibleProperty = DependencyProperty.Register(
            "IsInnerHeaderVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false, OnIsInnerHeaderVisibleChanged));

        public static readonly DependencyProperty IsInnerFilterBarVisibleProperty = DependencyProperty.Register(
            "IsInnerFilterBarVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false, OnIsInnerFilterBarVisibleChanged));

        public static readonly DependencyProperty IsInnerGroupingBarVisibleProperty = DependencyProperty.Register(
            "IsInnerGroupingBarVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false, OnIsInnerGroupingBarVisibleChanged));

        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
            "HeaderText", typeof(string), typeof(BacklogExpanderControl), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty HeaderSubTextProperty = DependencyProperty.Register(
            "HeaderSubText", typeof(string), typeof(BacklogExpanderControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Both workload values default to null. A default never raises the callback, so State
        /// keeps Undefined until one of them is set. After that, SetConditionalState picks
        /// Underloaded, FullCapacity or Overloaded.
        /// </summary>
        public static readonly DependencyProperty AccumulatedWorkloadProperty = DependencyProperty.Register(
            "AccumulatedWorkload", typeof(double?), typeof(BacklogExpanderControl), new UIPropertyMetadata(null, OnSummedWorkloadChanged));

        public static readonly DependencyProperty PlannedWorkloadProperty = DependencyProperty.Register(
            "PlannedWorkload", typeof(double?), typeof(BacklogExpanderControl), new UIPropertyMetadata(null, OnPlannedWorkloadChanged));

        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
            "State", typeof(ActivityWorkloadState), typeof(BacklogExpanderControl), new UIPropertyMetadata(ActivityWorkloadState.Undefined));

        /// <summary>
        /// The callback turns this value into MaxHeight after subtracting room for sibling
        /// expanders; see OnMaxHeightSourceChanged.
        /// </summary>
        public static readonly DependencyProperty MaxHeightSourceProperty = DependencyProperty.Register(
            "MaxHeightSource", typeof(double), typeof(BacklogExpanderControl), new UIPropertyMetadata(100.0, OnMaxHeightSourceChanged));

        /// <summary>
        /// The callback derives MaxWidth from this value: one unit less, but never below MinWidth.
        /// </summary>
        public static readonly DependencyProperty MaxWidthSourceProperty = DependencyProperty.Register(
            "MaxWidthSource", typeof(double), typeof(BacklogExpanderControl), new UIPropertyMetadata(100.0, OnMaxWidthSourceChanged));

        public static readonly DependencyProperty ContainsRelatedItemProperty = DependencyProperty.Register(
            "ContainsRelatedItem", typeof(bool), typeof(BacklogExpanderControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Written by OnApplyTemplate from the color code brush or a gray application resource.
        /// </summary>
        public static readonly DependencyProperty CurrentBorderBrushProperty = DependencyProperty.Register(
            "CurrentBorderBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// Providers are invoked each time a navigation popup is about to open, so the offered
        /// commands reflect the moment of the click.
        /// </summary>
        public static readonly DependencyProperty GetPreviousOpenViewCommandsProperty = DependencyProperty.Register(
            "GetPreviousOpenViewCommands", typeof(Func<IEnumerable<DynamicViewModelCommand>>),
            typeof(BacklogExpanderControl), new PropertyMetadata(DefaultFunction));

        public static readonly DependencyProperty GetNextOpenViewCommandsProperty = DependencyProperty.Register(
            "GetNextOpenViewCommands", typeof(Func<IEnumerable<DynamicViewModelCommand>>), typeof(BacklogExpanderControl),
            new PropertyMetadata(DefaultFunction));

        public static readonly DependencyProperty IsAddButtonVisibleProperty = DependencyProperty.Register(
            "IsAddButtonVisible", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        /// <summary>
        /// Assigning a list sorts it in place by localized command name. Items added later to the
        /// same instance are not re-sorted, since the callback only runs when a different value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty AddButtonCommandsProperty = DependencyProperty.Register(
            "AddButtonCommands", typeof(List<IViewModelCommand>), typeof(BacklogExpanderControl), new PropertyMetadata(null, OnAddButtonCommandsPropertyChanged));

        public static readonly DependencyProperty AddButtonTooltipProperty = DependencyProperty.Register(
            "AddButtonTooltip", typeof(string), typeof(BacklogExpanderControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// The four state brushes default to DefaultTextColor, which is read once when these static
        /// fields initialize. OnApplyTemplate later overwrites three of them from application
        /// resources.
        /// </summary>
        public static readonly DependencyProperty UndefinedColorbrushProperty = DependencyProperty.Register(
            "UndefinedColorbrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(DefaultTextColor));

        public static readonly DependencyProperty UnderloadedColorBrushProperty = DependencyProperty.Register(
            "UnderloadedColorBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(DefaultTextColor));

        public static readonly DependencyProperty FullCapacityColorBrushProperty = DependencyProperty.Register(
            "FullCapacityColorBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(DefaultTextColor));

        public static readonly DependencyProperty OverloadedColorBrushProperty = DependencyProperty.Register(
            "OverloadedColorBrush", typeof(Brush), typeof(BacklogExpanderControl), new PropertyMetadata(DefaultTextColor));

        /// <summary>
        /// Acts as an output: UpdateMinAndMaxHeight overwrites it with (InnerRowHeight + 4) times
        /// the number of inner rows.
        /// </summary>
        public static readonly DependencyProperty InnerMaxHeightProperty = DependencyProperty.Register(
            "InnerMaxHeight", typeof(double), typeof(BacklogExpanderControl), new PropertyMetadata(100.0));

        /// <summary>
        /// Default 28. Changing it recomputes InnerMaxHeight.
        /// </summary>
        public static readonly DependencyProperty InnerRowHeightProperty = DependencyProperty.Register(
            "InnerRowHeight", typeof(double), typeof(BacklogExpanderControl), new PropertyMetadata(28.0, OnInnerRowHeightChanged));

        public static readonly DependencyProperty IsStateAvailableProperty = DependencyProperty.Register(
            "IsStateAvailable", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(true));

        /// <summary>
        /// One-shot flag. OnItemsCountChanged clears it after the first expansion it causes.
        /// </summary>
        public static readonly DependencyProperty InitialExpandOnNonZeroItemsProperty = DependencyProperty.Register(
            "InitialExpandOnNonZeroItems", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        public static readonly DependencyProperty HeaderContextMenuProperty = DependencyProperty.Register(
            "HeaderContextMenu", typeof(object), typeof(BacklogExpanderControl), new PropertyMetadata(null));

        /// <summary>
        /// Default 5. UpdateMinAndMaxHeight uses its absolute value as a lower bound on the row
        /// count, so the inner area keeps room for five rows even with fewer items.
        /// </summary>
        public static readonly DependencyProperty MinNumberOfRowsToShowProperty = DependencyProperty.Register(
            "MinNumberOfRowsToShow", typeof(int), typeof(BacklogExpanderControl), new PropertyMetadata(5));

        public static readonly DependencyProperty IgnoreSetColoredCurrentBorderBrushProperty = DependencyProperty.Register(
            "IgnoreSetColoredCurrentBorderBrush", typeof(bool), typeof(BacklogExpanderControl), new PropertyMetadata(false));

        /// <summary>
        /// Routed command for the header sub text, stored for template bindings. Defaults to null.
        /// </summary>
        public static readonly DependencyProperty HeaderSubTextNavigationCommandProperty = DependencyProperty.Register(
                "HeaderSubTextNavigationCommand", typeof(RoutedUICommand), typeof(BacklogExpanderControl), new PropertyMetadata(null));
        public RoutedUICommand HeaderSubTextNavigationCommand
        {
            get { return (RoutedUICommand)GetValue(HeaderSubTextNavigationCommandProperty); }
            set { SetValue(HeaderSubTextNavigationCommandProperty, value); }
        }
        #endregion

        #region Structural properties

        /// <summary>
        /// Supplies the commands listed in the backward navigation popup.
        /// BackwardNavigationButton_Click hands it to OpenNavigationPopup.
        /// </summary>
        public Func<IEnumerable<DynamicViewModelCommand>> GetPreviousOpenViewCommands {
            get { return (Func<IEnumerable<DynamicViewModelCommand>>)GetValue(GetPreviousOpenViewCommandsProperty); }
            set { SetValue(GetPreviousOpenViewCommandsProperty, value); }
        }

        /// <summary>
        /// Supplies the commands for the forward navigation popup, used by
        /// ForwardNavigationButton_Click.
        /// </summary>
        public Func<IEnumerable<DynamicViewModelCommand>> GetNextOpenViewCommands {
            get { return (Func<IEnumerable<DynamicViewModelCommand>>)GetValue(GetNextOpenViewCommandsProperty); }
            set { SetValue(GetNextOpenViewCommandsProperty, value); }
        }

        /// <summary>
        /// Header displayed at the top of the Control. Header can be string or Element
        /// </summary>
        public object Header {
            get { return GetValue(HeaderProperty); }
            private set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Height of dragable devider
        /// </summary>
        public double DeviderHeight {
            get { return (double)GetValue(DeviderHeightProperty); }
            set { SetValue(DeviderHeightProperty, value); }
        }

        /// <summary>
        /// Determines if a Color Code marker will be visible at the top of this backlog expander control.
        /// </summary>
        public bool IsColorCodeVisible {
            get { return (bool)GetValue(IsColorCodeVisibleProperty); }
            set { SetValue(IsColorCodeVisibleProperty, value); }
        }

        /// <summary>
        /// Color Code marker's background brush.
        /// </summary>
        public Brush ColorCodeBrush {
            get { return (Brush)GetValue(ColorCodeBrushProperty); }
            set { SetValue(ColorCodeBrushProperty, value); }
        }

        /// <summary>
        /// Color Code marker's border brush.
        /// </summary>
        public Brush ColorCodeBorderBrush {
            get { return (Brush)GetValue(ColorCodeBorderBrushProperty); }
            set { SetValue(ColorCodeBorderBrushProperty, value); }
        }

        /// <summary>
        /// Color for the toggle button
        /// </summary>
        public Brush ToggleButtonBrush {
            get { return (Brush)GetValue(ToggleButtonBrushProperty); }
            set { SetValue(ToggleButtonBrushProperty, value); }
        }

        /// <summary>
        /// Determines if this backlog expander control can be collapsed or not.
        /// </summary>
        public bool IsCollapsible {
            get { return (bool)GetValue(IsCollapsibleProperty); }
            set { SetValue(IsCollapsibleProperty, value); }
        }

        /// <summary>
        /// Determines if a "(n)" inside the header will be visible indicating the amount of contained Items within the contentPresenter.
        /// </summary>
        public bool IsCountVisible {
            get { return (bool)GetValue(IsCountVisibleProperty); }
            set { SetValue(IsCountVisibleProperty, value); }
        }

        /// <summary>
        /// Amount of contained Items within the contentPresenter shown in the expander header optionally.
        /// </summary>
        public int ItemsCount {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        /// <summary>
        /// Determines if this backlog expander control is visible or not when there are 0 items contained inside.
        /// </summary>
        public bool CollapseOnZeroItems {
            get { return (bool)GetValue(CollapseOnZeroItemsProperty); }
            set { SetValue(CollapseOnZeroItemsProperty, value); }
        }

        /// <summary>
        /// Determines if the backward-navigation arrow is visible or not.
        /// </summary>
        public Visibility BackwardNavigationArrowVisibility {
            get { return (Visibility)GetValue(BackwardNavigationArrowVisibilityProperty); }
            set { SetValue(BackwardNavigationArrowVisibilityProperty, value); }
        }

        /// <summary>
        /// Determines if the popup over the backward-navigation arrow should be shown or not.
        /// </summary>
        public bool IsBackwardNavigationPopupVisible {
            get { return (bool)GetValue(IsBackwardNavigationPopupVisibleProperty); }
            set { SetValue(IsBackwardNavigationPopupVisibleProperty, value); }
        }

        /// <summary>
        /// Determines if the forward-navigation arrow is visible or not.
        /// </summary>
        public Visibility ForwardNavigationArrowVisibility {
            get { return (Visibility)GetValue(ForwardNavigationArrowVisibilityProperty); }
            set { SetValue(ForwardNavigationArrowVisibilityProperty, value); }
        }

        /// <summary>
        /// Determines if the pinned-ToggleButton should be visble or not.
        /// </summary>
        public bool IsPinnedToggleButtonVisible {
            get { return (bool)GetValue(IsPinnedToggleButtonVisibleProperty); }
            set { SetValue(IsPinnedToggleButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Determines if the pinned-ToggleButton is pressed or not.
        /// </summary>
        public bool IsPinned {
            get { return (bool)GetValue(IsPinnedProperty); }
            set { SetValue(IsPinnedProperty, value); }
        }

        /// <summary>
        /// Determines if the popup over the forward-navigation arrow should be shown or not.
        /// </summary>
        public bool IsForwardNavigationPopupVisible {
            get { return (bool)GetValue(IsForwardNavigationPopupVisibleProperty); }
            set { SetValue(IsForwardNavigationPopupVisibleProperty, value); }
        }

        /// <summary>
        /// Determines if an inner header row should be visible or not.
        /// </summary>
        public bool IsInnerHeaderVisible {
            get { return (bool)GetValue(IsInnerHeaderVisibleProperty); }
            set { SetValue(IsInnerHeaderVisibleProperty, value); }
        }

        /// <summary>
        /// Determines if an inner FilterBar should be visible or not.
        /// </summary>
        public bool IsInnerFilterBarVisible {
            get { return (bool)GetValue(IsInnerFilterBarVisibleProperty); }
            set { SetValue(IsInnerFilterBarVisibleProperty, value); }
        }

        /// <summary>
        /// Determines if an inner GroupingBar should be visible or not.
        /// </summary>
        public bool IsInnerGroupingBarVisible {
            get { return (bool)GetValue(IsInnerGroupingBarVisibleProperty); }
            set { SetValue(IsInnerGroupingBarVisibleProperty, value); }
        }

        /// <summary>
        /// Text displayed in the header
        /// </summary>
        public string HeaderText {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>
        /// Text displayed in the header, intended for a subseciton
        /// </summary>
        public string HeaderSubText {
            get { return (string)GetValue(HeaderSubTextProperty); }
            set { SetValue(HeaderSubTextProperty, value); }
        }

        /// <summary>
        /// Sum of the contained activities workload.
        /// </summary>
        public double? AccumulatedWorkload {
            get { return (double?)GetValue(AccumulatedWorkloadProperty); }
            set { SetValue(AccumulatedWorkloadProperty, value); }
        }

        /// <summary>
        /// Planned workload of the GFC.
        /// </summary>
        public double? PlannedWorkload {
            get { return (double?)GetValue(PlannedWorkloadProperty); }
            set { SetValue(PlannedWorkloadProperty, value); }
        }

        /// <summary>
        /// Workload state either underfull, undefined or overflow.
        /// </summary>
        public ActivityWorkloadState State {
            get { return (ActivityWorkloadState)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Undefined color brush
        /// </summary>
        public Brush UndefinedColorbrush {
            get { return (Brush)GetValue(UndefinedColorbrushProperty); }
            set { SetValue(UndefinedColorbrushProperty, value); }
        }

        /// <summary>
        /// Underloaded state color brush
        /// </summary>
        public Brush UnderloadedColorBrush {
            get { return (Brush)GetValue(UnderloadedColorBrushProperty); }
            set { SetValue(UnderloadedColorBrushProperty, value); }
        }

        /// <summary>
        /// FullCapacity state color brush
        /// </summary>
        public Brush FullCapacityColorBrush {
            get { return (Brush)GetValue(FullCapacityColorBrushProperty); }
            set { SetValue(FullCapacityColorBrushProperty, value); }
        }

        /// <summary>
        /// Overloaded state color brush
        /// </summary>
        public Brush OverloadedColorBrush {
            get { return (Brush)GetValue(OverloadedColorBrushProperty); }
            set { SetValue(OverloadedColorBrushProperty, value); }
        }

        /// <summary>
        ///  The maximum height the backlog expander control shall utilize.
        /// </summary>
        public double MaxHeightSource {
            get { return (double)GetValue(MaxHeightSourceProperty); }
            set { SetValue(MaxHeightSourceProperty, value); }
        }

        /// <summary>
        /// The maximum width this backlog expander control shall utilize.
        /// </summary>
        public double MaxWidthSource {
            get { return (double)GetValue(MaxWidthSourceProperty); }
            set { SetValue(MaxWidthSourceProperty, value); }
        }

        /// <summary>
        /// The inner maximum height, depends on number shown items and row height.
        /// </summary>
        public double InnerMaxHeight {
            get { return (double)GetValue(InnerMaxHeightProperty); }
            set { SetValue(InnerMaxHeightProperty, value); }
        }

        /// <summary>
        /// The height of an inner row.
        /// </summary>
        public double InnerRowHeight {
            get { return (double)GetValue(InnerRowHeightProperty); }
            set { SetValue(InnerRowHeightProperty, value); }
        }

        /// <summary>
        /// Is used in the Backlog to check if ContainsRelatedItem Property is set.
        /// </summary>
        public bool ContainsRelatedItem {
            get { return (bool)GetValue(ContainsRelatedItemProperty); }
            set { SetValue(ContainsRelatedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current border brush within this backlog expander control.
        /// </summary>
        public Brush CurrentBorderBrush {
            get { return (Brush)GetValue(CurrentBorderBrushProperty); }
            set { SetValue(CurrentBorderBrushProperty, value); }
        }

        /// <summary>
        /// Determines if an add button next to the header should be visible or not.
        /// </summary>
        public bool IsAddButtonVisible {
            get { return (bool)GetValue(IsAddButtonVisibleProperty); }
            set { SetValue(IsAddButtonVisibleProperty, value); }
        }

        /// <summary>
        /// Commands offered by the add button next to the header.
        /// </summary>
        public List<IViewModelCommand> AddButtonCommands {
            get { return (List<IViewModelCommand>)GetValue(AddButtonCommandsProperty); }
            set { SetValue(AddButtonCommandsProperty, value); }
        }

        /// <summary>
        /// Sets the ToolTip of the add-button next to the header.
        /// </summary>
        public string AddButtonTooltip {
            get { return (string)GetValue(AddButtonTooltipProperty); }
            set { SetValue(AddButtonTooltipProperty, value); }
        }

        /// <summary>
        /// Resolved on every read. Falls back to a new black brush when the application has no
        /// TextNormalForegroundBrush resource, or when that resource is not a SolidColorBrush.
        /// </summary>
        public static object DefaultTextColor => Application.Current.TryFindResource("TextNormalForegroundBrush") as SolidColorBrush ?? new SolidColorBrush(Colors.Black);

        /// <summary>
        /// Determines if an Items-State is available.
        /// </summary>
        public bool IsStateAvailable {
            get { return (bool)GetValue(IsStateAvailableProperty); }
            set { SetValue(IsStateAvailableProperty, value); }
        }

        /// <summary>
        /// Determines if this expander is expanded on initialization, if it has 1 or more Items.
        /// </summary>
        public bool InitialExpandOnNonZeroItems {
            get { return (bool)GetValue(InitialExpandOnNonZeroItemsProperty); }
            set { SetValue(InitialExpandOnNonZeroItemsProperty, value); }
        }

        /// <summary>
        /// Object for the header's context menu, passed on through the template. Default null.
        /// </summary>
        public object HeaderContextMenu {
            get { return GetValue(HeaderContextMenuProperty); }
            set { SetValue(HeaderContextMenuProperty, value); }
        }

        /// <summary>
        /// Lower bound on inner rows; see MinNumberOfRowsToShowProperty for how
        /// UpdateMinAndMaxHeight applies it.
        /// </summary>
        public int MinNumberOfRowsToShow {
            get { return (int)GetValue(MinNumberOfRowsToShowProperty); }
            set { SetValue(MinNumberOfRowsToShowProperty, value); }
        }

        /// <summary>
        /// When true, OnApplyTemplate leaves CurrentBorderBrush untouched even though a visible
        /// color code would otherwise supply it.
        /// </summary>
        public bool IgnoreSetColoredCurrentBorderBrush {
            get { return (bool)GetValue(IgnoreSetColoredCurrentBorderBrushProperty); }
            set { SetValue(IgnoreSetColoredCurrentBorderBrushProperty, value); }
        }

        #endregion Structural Properties

        #region private helper properties

        /// <summary>
        /// Created lazily by HeaderOnDragEnter on the expander under the drag, and set back to null
        /// by EndHeaderExpandTimer. Null means no drag-over countdown exists.
        /// </summary>
        private DispatcherTimer DispatcherTimer { get; set; }

        /// <summary>
        /// Space left below the expander when the parent ItemsControl holds at most one item, or
        /// when there is no parent ItemsControl.
        /// </summary>
        private const double BottomMargin = 14;

        #endregion

        /// <summary>
        /// Makes WPF look up a default style keyed by this type instead of the inherited Expander
        /// style, so the template with the PART_ names used below comes from that style.
        /// </summary>
        static BacklogExpanderControl() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(BacklogExpanderControl), new FrameworkPropertyMetadata(typeof(BacklogExpanderControl)));
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // With a visible color code and a non-null brush, the color code colors the border
            // unless IgnoreSetColoredCurrentBorderBrush is set, in which case the current value
            // stays. In every other case the brush resource named by
            // Brushes.MediumGrayOneColorBrush is used, or null if it is missing or not a
            // SolidColorBrush.
            if (IsColorCodeVisible && ColorCodeBrush != null) {
                if (!IgnoreSetColoredCurrentBorderBrush) {
                    CurrentBorderBrush = ColorCodeBrush;
                }
            }
            else {
                CurrentBorderBrush = Application.Current.TryFindResource(Brushes.MediumGrayOneColorBrush) as SolidColorBrush;
            }

            // Replaces the state brush defaults with application resources. A missing resource, or
            // one that is not a Brush, sets the property to null.
            UnderloadedColorBrush = Application.Current.TryFindResource("UnderloadedColorBrush") as Brush;
            FullCapacityColorBrush = Application.Current.TryFindResource("UnloadedColorBrush") as Brush;
            OverloadedColorBrush = Application.Current.TryFindResource("OverloadedColorBrush") as Brush;

            // Handlers are attached here rather than in a constructor, so they exist only once a
            // template has been applied.
            Expanded += BacklogExpanderControlOnExpanded;

            // Any mouse press inside the control moves keyboard focus to the expander.
            MouseDown += (s, e) => Focus();

            // Each template part is optional. When a part is missing or of another type, the
            // matching behaviour is simply not wired.
            _header = GetTemplateChild("PART_Header") as FrameworkElement;
            if (_header != null) {
                _header.MouseLeftButtonDown += HeaderOnMouseLeftButtonDown;
                _header.DragEnter += HeaderOnDragEnter;
                _header.DragLeave += HeaderOnDragLeave;
                _header.Drop += HeaderOnDrop;
            }

            var backwardNavigationButton = GetTemplateChild("PART_BackwardNavigationButton") as TransparentButton;
            if (backwardNavigationButton != null) {
                backwardNavigationButton.Click += BackwardNavigationButton_Click;
            }

            var forwardNavigationButton = GetTemplateChild("PART_ForwardNavigationButton") as TransparentButton;
            if (forwardNavigationButton != null) {
                forwardNavigationButton.Click += ForwardNavigationButton_Click;
            }

            // The popups are only stored here. OpenNavigationPopup builds their content on demand
            // when an arrow is clicked.
            var forwardNavigationPopup = GetTemplateChild("PART_ForwardNavigationPopup") as Popup;
            if (forwardNavigationPopup != null) {
                _forwardNavigationPopup = forwardNavigationPopup;
            }

            var backwardNavigationPopup = GetTemplateChild("PART_BackwardNavigationPopup") as Popup;
            if (backwardNavigationPopup != null) {
                _backwardNavigationPopup = backwardNavigationPopup;
            }

            // Both color code markers share one handler, so a click on either toggles expansion.
            var colorCodeMarker = GetTemplateChild("PART_ColorCodeMarkerHeader") as Border;
            if (colorCodeMarker != null) {
                colorCodeMarker.MouseLeftButtonUp += OnColorCodeMouseLeftButtonUp;
            }

            var colorCodeMarkerContent = GetTemplateChild("PART_ColorCodeMarkerContent") as Border;
            if (colorCodeMarkerContent != null) {
                colorCodeMarkerContent.MouseLeftButtonUp += OnColorCodeMouseLeftButtonUp;
            }
        }

        /// <summary>
        /// If the popup is already visible, the click just hides it. Otherwise OpenNavigationPopup
        /// builds its content first, and only a true result flips the flag to show it. A false
        /// result (missing presenter, a DataContext that is not a ViewModel, or exactly one command
        /// run directly) leaves the popup hidden.
        /// </summary>
        private void BackwardNavigationButton_Click(object sender, RoutedEventArgs e) {
            if (!IsBackwardNavigationPopupVisible && !OpenNavigationPopup(_backwardNavigationPopup, "PART_BackwardNavigationPopupContentPresenter", GetPreviousOpenViewCommands)) {
                return;
            }
            IsBackwardNavigationPopupVisible = !IsBackwardNavigationPopupVisible;
        }

        /// <summary>
        /// Same toggle logic as the backward button, using the forward popup and
        /// GetNextOpenViewCommands.
        /// </summary>
        private void ForwardNavigationButton_Click(object sender, RoutedEventArgs e) {
            if (!IsForwardNavigationPopupVisible && !OpenNavigationPopup(_forwardNavigationPopup, "PART_ForwardNavigationPopupContentPresenter", GetNextOpenViewCommands)) {
                return;
            }
            IsForwardNavigationPopupVisible = !IsForwardNavigationPopupVisible;
        }

        /// <summary>
        /// Returns whether the popup should open. It needs a named ContentPresenter inside the
        /// popup and a ViewModel DataContext. With one command it navigates at once and returns
        /// false. With none it shows one disabled localized button; otherwise it shows one button
        /// per command.
        /// </summary>
        private bool OpenNavigationPopup(Popup navigationPopup, string navigationPopupContentPresenterName, Func<IEnumerable<DynamicViewModelCommand>> getCommandsFunc) {
            var navigationPopupContentPresenter = (ContentPresenter)navigationPopup.FindName(navigationPopupContentPresenterName);
            var viewModel = DataContext as ViewModel;
            if (navigationPopupContentPresenter == null || viewModel == null) {
                return false;
            }

            // The returned sequence is enumerated more than once (Count, then Single or the loop),
            // so the provider's result should yield the same items on each pass.
            var commands = getCommandsFunc.Invoke();
            // Single-command shortcut: the command is asked which view model to proceed to,
            // starting from this DataContext. That view is shown right away without a popup.
            if (commands.Count() == 1) {
                var command = commands.Single() as DynamicProceedToNextViewCmd;
                var viewModelToCall = command.QueryViewModelToProceedAction(viewModel);
                command.ShowView(viewModelToCall);
                return false;
            }

            var buttonsCotnainer = new StackPanel();
            // Example: the default provider returns an empty list, so this branch fills the popup
            // with one disabled button.
            if (commands.Count() == 0) {
                var noViewOpenButton = new Button {
                    Content = LocalizationManager.Instance.Localize("BacklogPane_NoViewsAvailable", true, false, false),
                    Style = Application.Current.TryFindResource(Styles.FlatWhiteButtonStyle) as Style,
                    IsEnabled = false,
                };
                buttonsCotnainer.Children.Add(noViewOpenButton);
            }
            else {
                foreach (var command in commands) {
                    Button button = new Button {
                        Content = command.Name,
                    };
                    button.Style = Application.Current.TryFindResource(Styles.FlatWhiteButtonStyle) as Style;
                    // Each button runs its command through a ViewCommand that also receives the
                    // button itself.
                    button.Command = new ViewCommand(command, button);
                    buttonsCotnainer.Children.Add(button);
                }
            }
            navigationPopupContentPresenter.Content = buttonsCotnainer;
            // StaysOpen false lets a click outside close the popup; Placement puts it at the mouse
            // position.
            navigationPopup.StaysOpen = false;
            navigationPopup.Placement = PlacementMode.Mouse;
            return true;
        }

        /// <summary>
        /// A single click on a color code marker toggles the enclosing collapsible expander. A
        /// double click raises two button-up events, the first with ClickCount 1 and the second
        /// with 2. The second is ignored, so a double click toggles exactly once.
        /// </summary>
        private void OnColorCodeMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            var senderElement = sender as UIElement;
            if (senderElement == null) {
                return;
            }

            var backlogExpander = senderElement.TryFindParent<BacklogExpanderControl>();
            if (backlogExpander == null) {
                return;
            }

            if (backlogExpander.IsCollapsible == false) {
                return;
            }

            if (e.ClickCount == 2) {
                return;
            }

            backlogExpander.IsExpanded = !backlogExpander.IsExpanded;
        }

        /// <summary>
        /// Example with MaxHeightSource 600 and MinHeight 40: a lone expander gets 586 (600 minus
        /// BottomMargin 14). Two items in the parent ItemsControl give 532 (600 - 28 - 40). Three
        /// or more give 492 (600 - 28 - 80). Negative results clamp to 0.
        /// </summary>
        private static void OnMaxHeightSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            // Without a parent ItemsControl the count stays 1 and the lone-expander branch
            // applies. A parent with zero items ends in that branch as well.
            int numberOfSiblingedBacklogExpanders = 1;
            var minHeight = sender.MinHeight;
            double maxHeight = 0;

            var itemsControl = sender.TryFindParent<ItemsControl>();
            if (itemsControl != null) {
                numberOfSiblingedBacklogExpanders = itemsControl.Items.Count;
            }

            if (numberOfSiblingedBacklogExpanders == 2) {
                maxHeight = sender.MaxHeightSource - 28 - minHeight;
            }
            else if (numberOfSiblingedBacklogExpanders > 2) {
                maxHeight = sender.MaxHeightSource - 28 - (2 * minHeight);
            }
            else {
                maxHeight = sender.MaxHeightSource - BottomMargin;
            }

            sender.MaxHeight = Math.Max(0, maxHeight);
        }

        private static void OnMaxWidthSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            // Example: MaxWidthSource 300 with MinWidth 50 gives 299, while MaxWidthSource 20
            // gives 50, since MaxWidth never drops below MinWidth.
            sender.MaxWidth = Math.Max(sender.MaxWidthSource - 1, sender.MinWidth);
        }

        /// <summary>
        /// Toggling the inner header adds or removes one row in UpdateMinAndMaxHeight, so both
        /// heights are recomputed.
        /// </summary>
        private static void OnIsInnerHeaderVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            if (e.NewValue != null && e.NewValue != e.OldValue) {
                sender.UpdateMinAndMaxHeight();
            }
        }

        /// <summary>
        /// Same as the inner header callback, for the inner filter bar row.
        /// </summary>
        private static void OnIsInnerFilterBarVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            if (e.NewValue != null && e.NewValue != e.OldValue) {
                sender.UpdateMinAndMaxHeight();
            }
        }

        /// <summary>
        /// Same as the inner header callback, for the inner grouping bar row.
        /// </summary>
        private static void OnIsInnerGroupingBarVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            if (e.NewValue != null && e.NewValue != e.OldValue) {
                sender.UpdateMinAndMaxHeight();
            }
        }

        private static void OnItemsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }
            if (e.NewValue == null || e.NewValue == e.OldValue) {
                return;
            }

            // One-shot expansion happens the first time the count becomes positive while
            // InitialExpandOnNonZeroItems is set. The expander opens and the flag is cleared, so
            // later count changes do not reopen a section the user collapsed.
            if (sender.InitialExpandOnNonZeroItems && sender.ItemsCount > 0) {
                sender.IsExpanded = true;
                sender.InitialExpandOnNonZeroItems = false;
            }

            // Runs on every count change, since the count sizes InnerMaxHeight.
            sender.UpdateMinAndMaxHeight();
        }

        private static void OnInnerRowHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            if (e.NewValue != null && e.NewValue != e.OldValue) {
                sender.UpdateMinAndMaxHeight();
            }
        }

        /// <summary>
        /// Computes InnerMaxHeight from the row count, then MaxHeight from the parent's item count.
        /// Example: ItemsCount 3, MinNumberOfRowsToShow 5, inner header and filter bar visible,
        /// InnerRowHeight 28. Rows are max(3, 5) + 1 = 6, plus 2 = 8, so InnerMaxHeight is (28 + 4)
        /// * 8 = 256.
        /// </summary>
        private void UpdateMinAndMaxHeight() {
            var itemsControl = this.TryFindParent<ItemsControl>();

            // calculate inner maximum height
            var innerNumberOfShownRows = Math.Max(ItemsCount, Math.Abs(MinNumberOfRowsToShow)) + 1;
            // Each visible inner bar adds one more row on top of the item rows and the extra row
            // added above.
            innerNumberOfShownRows = IsInnerHeaderVisible ? innerNumberOfShownRows + 1 : innerNumberOfShownRows;
            innerNumberOfShownRows = IsInnerFilterBarVisible ? innerNumberOfShownRows + 1 : innerNumberOfShownRows;
            innerNumberOfShownRows = IsInnerGroupingBarVisible ? innerNumberOfShownRows + 1 : innerNumberOfShownRows;
            
            var innerMaximumHeight = (InnerRowHeight + 4) * innerNumberOfShownRows;    // +4 is for margin
            InnerMaxHeight = innerMaximumHeight;

            // When there is no parent ItemsControl, MaxHeight keeps its current value, unlike in
            // OnMaxHeightSourceChanged; InnerMaxHeight has still been updated above.
            if (itemsControl == null) {
                return;
            }

            // calculat route top maximum height
            int numberOfSiblingedBacklogExpanders = itemsControl.Items.Count;
            var routeTopMinHeight = MinHeight;
            double routeTopMaxHeight = 0;
            // Same formula as OnMaxHeightSourceChanged. This expander's MinHeight is reserved once
            // for a second item, and twice when there are more.
            if (numberOfSiblingedBacklogExpanders == 2) {
                routeTopMaxHeight = MaxHeightSource - 28 - routeTopMinHeight;
            }
            else if (numberOfSiblingedBacklogExpanders > 2) {
                routeTopMaxHeight = MaxHeightSource - 28 - (2 * routeTopMinHeight);
            }
            else {
                routeTopMaxHeight = MaxHeightSource - BottomMargin;
            }

            MaxHeight = Math.Max(0, routeTopMaxHeight);
        }

        /// <summary>
        /// Recomputes heights on expansion, then queues the scroll at Loaded priority so it runs
        /// after pending layout work has measured the newly shown content.
        /// </summary>
        private void BacklogExpanderControlOnExpanded(object sender, RoutedEventArgs e) {
            var backlogExpanderControl = sender as BacklogExpanderControl;
            if (backlogExpanderControl == null) {
                return;
            }

            // The parent is looked up before queuing, so the deferred action scrolls that
            // ItemsControl to this expander, offset by its MinHeight.
            var containingItemsControl = backlogExpanderControl.TryFindParent<ItemsControl>();
            backlogExpanderControl.UpdateMinAndMaxHeight();
            backlogExpanderControl.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                                                          new Action(() => {
                                                                         containingItemsControl.ScrollToTopOfView(backlogExpanderControl, backlogExpanderControl.MinHeight);
                                                                     }));
        }

        private static void OnIsCollapsibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var sender = d as BacklogExpanderControl;
            if (sender == null) {
                return;
            }

            // WPF calls this only when the value actually changed, so a new value of false means
            // IsCollapsible just went from true to false. With CollapseOnZeroItems set, the
            // expander is then closed regardless of ItemsCount.
            if (sender.IsCollapsible == false && (bool)e.NewValue == false && sender.CollapseOnZeroItems) {
                sender.IsExpanded = false;
            }
        }

        /// <summary>
        /// A double click on the header toggles the enclosing collapsible expander. A single click
        /// does nothing here.
        /// </summary>
        private void HeaderOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var senderElement = sender as UIElement;
            if (senderElement == null) {
                return;
            }

            var backlogExpander = senderElement.TryFindParent<BacklogExpanderControl>();
            if (backlogExpander == null) {
                return;
            }

            if (backlogExpander.IsCollapsible == false) {
                return;
            }

            // Double click
            if (e.ClickCount == 2) {
                backlogExpander.IsExpanded = !backlogExpander.IsExpanded;
            }
        }

        /// <summary>
        /// Starts a 1400 ms countdown when a drag enters the header of a collapsed, collapsible
        /// expander. If it elapses before the drag leaves or drops, HeaderExpandOnDragoverTimer
        /// expands it. Expanders that are already open are skipped.
        /// </summary>
        private void HeaderOnDragEnter(object sender, DragEventArgs dragEventArgs) {
            var senderElement = sender as UIElement;
            if (senderElement == null) {
                return;
            }

            var backlogExpander = senderElement.TryFindParent<BacklogExpanderControl>();
            if (backlogExpander == null || backlogExpander.IsExpanded) {
                return;
            }

            if (backlogExpander.IsCollapsible == false) {
                return;
            }


            // Tick is subscribed only when the timer is created, so repeated drag entries reuse
            // one handler instead of stacking them.
            if (backlogExpander.DispatcherTimer == null) {
                backlogExpander.DispatcherTimer = new DispatcherTimer();
                backlogExpander.DispatcherTimer.Tick += HeaderExpandOnDragoverTimer;
            }

            backlogExpander.DispatcherTimer.Interval = TimeSpan.FromMilliseconds(1400);
            backlogExpander.DispatcherTimer.Start();
        }

        private void HeaderOnDragLeave(object sender, DragEventArgs e) {
            EndHeaderExpandTimer(sender);
        }

        private void HeaderOnDrop(object sender, DragEventArgs e) {
            EndHeaderExpandTimer(sender);
        }

        /// <summary>
        /// Shared by DragLeave and Drop. Stops the countdown, detaches the handler and drops the
        /// timer, so the next DragEnter creates a fresh one. Does nothing when no timer exists.
        /// </summary>
        private void EndHeaderExpandTimer(object sender) {
            var senderElement = sender as UIElement;
            if (senderElement == null) {
                return;
            }

            var backlogExpander = senderElement.TryFindParent<BacklogExpanderControl>();
            if (backlogExpander == null || backlogExpander.DispatcherTimer == null) {
                return;
            }

            backlogExpander.DispatcherTimer.Stop();
            backlogExpander.DispatcherTimer.Tick -= HeaderExpandOnDragoverTimer;
            backlogExpander.DispatcherTimer = null;
        }

        /// <summary>
        /// The timer stops and unsubscribes itself before expanding, so one countdown expands at
        /// most once.
        /// </summary>
        private void HeaderExpandOnDragoverTimer(object sender, EventArgs e) {
            var dispatcherTimer = sender as DispatcherTimer;

            if (dispatcherTimer == null) {
                return;
            }

            dispatcherTimer.Stop();
            dispatcherTimer.Tick -= HeaderExpandOnDragoverTimer;

            IsExpanded = true;
        }

        /// <summary>
        /// Both workload callbacks route into SetConditionalState, so State follows whichever value
        /// changed last.
        /// </summary>
        private static void OnSummedWorkloadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var backlogExpanderControl = d as BacklogExpanderControl;
            if (backlogExpanderControl == null) {
                return;
            }

            if (e.NewValue != e.OldValue) {
                backlogExpanderControl.SetConditionalState();
            }
        }

        private static void OnPlannedWorkloadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var backlogExpanderControl = d as BacklogExpanderControl;
            if (backlogExpanderControl == null) {
                return;
            }

            if (e.NewValue != e.OldValue) {
                backlogExpanderControl.SetConditionalState();
            }
        }

        /// <summary>
        /// Maps the two workloads to State. Example with planned 40: accumulated 40 gives
        /// FullCapacity, 35 gives Underloaded, and 42 gives Overloaded. A missing value on either
        /// side gives Underloaded.
        /// </summary>
        private void SetConditionalState() {
            if (!PlannedWorkload.HasValue || !AccumulatedWorkload.HasValue) {
                State = ActivityWorkloadState.Underloaded;
                return;
            }

            var plannedWorkload = (double)PlannedWorkload;
            var accumulatedWorkload = (double)AccumulatedWorkload;

            // A zero planned workload counts as Underloaded even when the accumulated value is
            // positive, for example planned 0 and accumulated 10.
            if (plannedWorkload == 0) {
                State = ActivityWorkloadState.Underloaded;
                return;
            }

            // Exact floating-point equality: planned 40.0 and accumulated 40.0000001 are not
            // equal, so that pair falls through to Overloaded.
            if (plannedWorkload == accumulatedWorkload) {
                State = ActivityWorkloadState.FullCapacity;
                return;
            }

            if (accumulatedWorkload < plannedWorkload) {
                State = ActivityWorkloadState.Underloaded;
                return;
            }

            // If either value is NaN, none of the comparisons hold and State keeps its previous
            // value.
            if (accumulatedWorkload > plannedWorkload) {
                State = ActivityWorkloadState.Overloaded;
            }
        }

        /// <summary>
        /// Sorts the newly assigned list in place, so the caller's own instance is reordered; a
        /// null list is ignored. The sort keys are localized command names compared with
        /// string.CompareTo, which follows the current culture.
        /// </summary>
        private static void OnAddButtonCommandsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var value = e.NewValue as List<IViewModelCommand>;
            if (value == null) {
                return;
            }

            value.Sort((x, y) => LocalizationManager.Instance.Localize(x.Name, false, true, false).ToString().CompareTo(LocalizationManager.Instance.Localize(y.Name, false, true, false)));
        }
    }
}
