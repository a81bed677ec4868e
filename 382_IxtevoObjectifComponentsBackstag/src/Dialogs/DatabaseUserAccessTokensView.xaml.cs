/*
 * Window code-behind with no logic of its own; the constructor only loads the content defined in
 * its XAML.
 */
using System.Windows;
using System.Windows.Controls;

// additional namespaces
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for DatabaseUserAccessTokensView.xaml
    /// </summary>
    public partial class DatabaseUserAccessTokensView : Window
    {
        public DatabaseUserAccessTokensView()
        {
            this.InitializeComponent();
        }
    }
}
