/*
 * Code-behind for a WPF dialog whose only logic is confirmation: the OK handler sets DialogResult
 * and closes it.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{	/// <summary>
    /// Interaction logic for NeedsRshipDialog.xaml
    /// </summary>
    public partial class NeedsRshipDialog : Window
    {

        #region Constructor

        public NeedsRshipDialog ()
        {
            InitializeComponent();
        }
        #endregion
        #region	Commands

        /// <summary>
        /// Setting DialogResult to true closes the window and makes a modal ShowDialog call return
        /// true.
        /// </summary>
        private void OnOk (object sender, RoutedEventArgs e )
        {	DialogResult = true;
        }
        #endregion
    }
}
