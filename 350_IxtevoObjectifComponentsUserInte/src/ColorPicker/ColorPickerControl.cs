using System.Windows.Controls;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorPicker
{
    /// <summary>
    /// The picker of ColorDialog: hosts a ColorSelector, which shows SelectedColor and reports the
    /// colour the user picks back into it.
    /// </summary>
    public class ColorPickerControl : UserControl
    {
        private readonly ColorSelector.ColorSelector _colorSelector = new ColorSelector.ColorSelector();

        public ColorPickerControl()
        {
            _colorSelector.ColorSelected += color => SelectedColor = color;
            Content = _colorSelector;
        }

        public Color SelectedColor
        {
            get => _colorSelector.CurrentColor;
            set => _colorSelector.CurrentColor = value;
        }
    }
}
