/*
 * Routed event arguments carrying a color; SelectedColor is set only by the internal constructor
 * and is read-only to handlers.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorSelector
{
  using System.Windows;
  using System.Windows.Media;

  internal class ColorChangedEventArgs : RoutedEventArgs
  {
    internal ColorChangedEventArgs(Color selectedColor)
    {
      SelectedColor = selectedColor;
    }

    public Color SelectedColor { get; private set; }
  }
}
