/*
 * Code-behind for a WPF dialog whose only logic is confirmation: the OK handler sets DialogResult,
 * which closes the window.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{	/// <summary>
    /// Interaction logic for ActorGeneralizationDialog.xaml
    /// </summary>
    public partial class ActorGeneralizationDialog : Window
    {

        #region Constructor

        public ActorGeneralizationDialog ()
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
