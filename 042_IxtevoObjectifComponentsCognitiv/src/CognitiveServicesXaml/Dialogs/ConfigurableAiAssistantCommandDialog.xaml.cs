/*
 * Code-behind for a WPF window whose content and behaviour come entirely from its XAML; the
 * constructor only loads that markup.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfigurableAiAssistantCommandDialog.xaml
    /// </summary>
    public partial class ConfigurableAiAssistantCommandDialog : Window
    {
        public ConfigurableAiAssistantCommandDialog()
        {
            InitializeComponent();
        }
    }
}
