/*
 * Code-behind for the activity resource dialog. OnOk sets DialogResult to true, which closes a
 * window shown with ShowDialog and makes that call return true.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ActivityResourceDialog.xaml
    /// </summary>
    public partial class ActivityResourceDialog : Window
    {
        public ActivityResourceDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
