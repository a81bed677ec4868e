/*
 * Code-behind of a WPF window whose content comes entirely from its XAML; the constructor only
 * loads that markup.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for TwoFactorAuthenticationConfigurationView.xaml
    /// </summary>
    public partial class TwoFactorAuthenticationConfigurationView : Window
    {
        public TwoFactorAuthenticationConfigurationView()
        {
            InitializeComponent();
        }
    }
}
