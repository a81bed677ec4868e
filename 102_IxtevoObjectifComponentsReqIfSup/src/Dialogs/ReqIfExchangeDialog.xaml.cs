/*
 * Code-behind for a dialog whose only logic is the OK handler. That handler sets DialogResult to
 * true, which in WPF also closes a window shown with ShowDialog.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Dialogs
{
    /// <summary>
    /// Interaktionslogik für ReqIfExchangeDialog.xaml
    /// </summary>
    public partial class ReqIfExchangeDialog : Window
    {
        public ReqIfExchangeDialog()
        {
            InitializeComponent();
        }

        #region Private event handlers

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        #endregion
    }
}
