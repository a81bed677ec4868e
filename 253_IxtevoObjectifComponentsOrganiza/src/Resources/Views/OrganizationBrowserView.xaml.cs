using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserXaml.Resources.Views
{
    /// <summary>
    /// The organization browser pane: the browser's organizations, projects and resource pools as a tree, and its create commands.
    /// </summary>
    public partial class OrganizationBrowserView : UserControl
    {
        public OrganizationBrowserView()
        {
            InitializeComponent();
        }
    }
}
