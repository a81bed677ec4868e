/*
 * A ListBox for guideline chapters that adds three behaviors: a routed command flips
 * ShowExpandedText, a left click on the selected item clears the selection, and a change of
 * selection scrolls the selected item into view. The command binding is set up in the constructor.
 * The template parts and both event handlers are wired in OnApplyTemplate, so the click and
 * selection behavior only begins once a template has been applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineXaml.Controls;

public class GuidelineControl : ListBox
{
    /// <summary>
    /// Commands raised from inside the control with this RoutedCommand reach the binding registered
    /// in the constructor.
    /// </summary>
    public static RoutedCommand ToggleTextExpansionCommand = new RoutedCommand();

    private readonly CommandBinding _toggleTextExpansionCommandCustomCommandBinding;
    private ScrollViewer _scrollViewer;
    private ItemsPresenter _itemsPresenter;

    public static readonly DependencyProperty ShowExpandedTextProperty =
        DependencyProperty.Register("ShowExpandedText",
            typeof(bool),
            typeof(GuidelineControl),
            new PropertyMetadata(false));

    public bool ShowExpandedText
    {
        get => (bool)GetValue(ShowExpandedTextProperty);
        set => SetValue(ShowExpandedTextProperty, value);
    }

    static GuidelineControl()
    {
        // Makes the control pick up the default style keyed by its own type instead of the ListBox
        // style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(GuidelineControl),
            new FrameworkPropertyMetadata(typeof(GuidelineControl)));
    }

    public GuidelineControl()
    {
        _toggleTextExpansionCommandCustomCommandBinding = new CommandBinding(
            ToggleTextExpansionCommand,
            ExecutedToggleTextExpansionCommand,
            CanExecuteToggleTextExpansionCommand);
        CommandBindings.Add(_toggleTextExpansionCommandCustomCommandBinding);
    }

    private GuidelineControl _guidelineControl;

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        _itemsPresenter = GetTemplateChild("PART_ItemsPresenter") as ItemsPresenter;
        _scrollViewer = GetTemplateChild("PART_ScrollViewer") as ScrollViewer;

        _guidelineControl = this;
        SelectionChanged += OnChapterSelectionChanged;

        // If user clicks on the selected item, then unselect it
        PreviewMouseLeftButtonDown += GuidelineControl_PreviewMouseLeftButtonDown;
    }

    /// <summary>
    /// Because this is the tunneling preview event, it runs before the ListBoxItem handles the
    /// click. Setting Handled stops that item from keeping or restoring its selection.
    /// </summary>
    private void GuidelineControl_PreviewMouseLeftButtonDown(object sender,
        MouseButtonEventArgs e)
    {
        if (sender is not GuidelineControl ctrl || ctrl.SelectedItem == null)
        {
            return;
        }

        DependencyObject source = (DependencyObject)e.OriginalSource;

        // Do nothing if click is in btn/header combi
        if (source.FindVisualAncestor<Grid>(cur => cur.Name == "GuidelineChapterContainer") !=
            null)
        {
            return;
        }

        if (source.TryFindParent<ButtonBase>() != null)
        {
            return;
        }

        ListBoxItem item = source.FindVisualAncestor<ListBoxItem>();

        // Data-bound items carry their data object as DataContext, so the reference comparison
        // matches only the container of the currently selected item.
        if (item == null || item.DataContext != ctrl.SelectedItem)
        {
            return;
        }

        item.IsSelected = false;
        e.Handled = true;
    }

    private void OnChapterSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is not GuidelineControl control)
        {
            return;
        }

        // If OnApplyTemplate found no "PART_ScrollViewer" part, the method falls back to a search
        // by name, and the result is cached for later calls.
        if (_scrollViewer == null)
        {
            _scrollViewer = control.FindVisualChildByName<ScrollViewer>("PART_ScrollViewer");
        }

        if (_scrollViewer == null)
        {
            return;
        }

        // Scrolling happens only when the selected item is itself a ListBoxItem, meaning items
        // added directly rather than data objects produced by binding.
        if (control.SelectedItem is not ListBoxItem item)
        {
            return;
        }

        control.ScrollIntoView(item);
    }

    private void CanExecuteToggleTextExpansionCommand(object sender, CanExecuteRoutedEventArgs e)
    {
        // The command can run only when its source is a Control, so sources that are plain visuals
        // or content elements disable it.
        e.CanExecute = e.Source is Control;
    }

    private void ExecutedToggleTextExpansionCommand(object sender, ExecutedRoutedEventArgs e)
    {
        ShowExpandedText = !ShowExpandedText;
    }
}
