/*
 * Code-behind for a WPF window defined in XAML; construction just loads the markup, and no state
 * or logic is added here.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfigurableAiAssistantDialog.xaml
    /// </summary>
    public partial class ConfigurableAiAssistantDialog : Window
    {
        public ConfigurableAiAssistantDialog()
        {
            InitializeComponent();
        }
    }
}
