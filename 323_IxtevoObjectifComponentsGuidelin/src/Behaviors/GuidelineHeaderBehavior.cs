/*
 * Lets a header Grid, or a Button inside one, swap itself for an editing TextBox when clicked.
 * OnAttached wires a mouse-down or click handler depending on the attached object's type, and both
 * handlers end in ShowHideElements. That method works out the related element names from the
 * grid's Name: a grid named "TitleContainer" needs a Label named "Title" inside it and looks for a
 * TextBox named "Title_TextBox" under the enclosing "GuidelineChapterContainer" grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineXaml.Behaviors;

public class GuidelineHeaderBehavior : Behavior<DependencyObject>
{
    protected override void OnAttached()
    {
        base.OnAttached();

        // Objects that are neither a Grid nor a Button get no handler, so the behavior does
        // nothing on them.
        if (AssociatedObject is Grid grid)
        {
            grid.MouseLeftButtonDown += MouseAction;
        }

        if (AssociatedObject is Button button)
        {
            button.Click += MouseClickAction;
        }
    }

    private void MouseAction(object sender, MouseButtonEventArgs e)
    {
        if (sender is not Grid grid)
        {
            return;
        }

        ShowHideElements(grid);
    }

    private void MouseClickAction(object sender, RoutedEventArgs e)
    {
        if (sender is not Button btn)
        {
            return;
        }

        // A button reaches the header through the Grid that FindVisualAncestor returns for it; if
        // there is none, nothing changes.
        Grid grid = btn.FindVisualAncestor<Grid>();

        if (grid == null)
        {
            return;
        }

        ShowHideElements(grid);
    }

    private void ShowHideElements(Grid grid)
    {
        Grid parent =
            grid.FindVisualAncestor<Grid>(cur => cur.Name == "GuidelineChapterContainer");

        if (parent == null) return;

        // The grid must hold a Label whose name is the grid name with every "Container" removed,
        // so only grids built as headers are switched.
        if (grid.FindVisualChildByName<Label>(grid.Name.Replace("Container", "")) == null)
        {
            return;
        }

        TextBox textBox =
            parent.FindVisualChildByName<TextBox>(grid.Name.Replace("Container", "_TextBox"));

        // The grid is collapsed only once the TextBox is found, so a missing TextBox leaves the
        // header visible.
        if (textBox != null)
        {
            grid.Visibility = Visibility.Collapsed;
            textBox.Visibility = Visibility.Visible;
        }
    }
}
