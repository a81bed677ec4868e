using System;
using System.Windows;
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClient
{
    /// <summary>
    /// The welcome dialog the main window shows (ViewService.Show): the start video and whether the
    /// dialog opens at the next start, which is stored when the dialog closes.
    /// </summary>
    public partial class WelcomeDialog : Window
    {
        public WelcomeDialog()
        {
            InitializeComponent();
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WelcomeDialog_Closed(object sender, EventArgs e)
        {
            (DataContext as WelcomeDialogViewModel)?.Save();
        }
    }
}
