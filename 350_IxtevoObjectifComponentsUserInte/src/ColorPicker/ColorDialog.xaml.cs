/*
 * Code-behind for a dialog that hosts a color picker; SelectedColor passes straight through to the
 * picker, so set it before showing and read it afterward. OK and Cancel set DialogResult, which
 * closes a modally shown window.
 */
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ColorPicker
{
    /// <summary>
    /// Interaction logic for ColorDialog.xaml
    /// </summary>
    public partial class ColorDialog
    {
        public ColorDialog()
        {
            InitializeComponent();
        }

        public System.Windows.Media.Color SelectedColor
        {
            get { return colorPicker.SelectedColor; }
            set { colorPicker.SelectedColor = value; }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Return closes without setting DialogResult, so ShowDialog reports false.
            if (e.Key == Key.Return)
            {
                Close();
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
