/*
 * Code-behind for a settings window that closes with a positive result from its OK handler.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Dialogs
{
    /// <summary>
    /// Interaktionslogik für QualityAssessmentOutputSettingsDialog.xaml
    /// </summary>
    public partial class QualityAssessmentOutputSettingsDialog : Window
    {
        public QualityAssessmentOutputSettingsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired from XAML; setting DialogResult closes a window opened with ShowDialog, which then
        /// returns true.
        /// </summary>
        void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
