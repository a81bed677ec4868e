using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for BackstageMenuWindow.xaml
    /// </summary>
    public partial class BackstageMenuWindow : Window
    {
        public BackstageMenuWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window is shown without a dialog result (ViewService.Show), so it is closed here.
        /// </summary>
        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
