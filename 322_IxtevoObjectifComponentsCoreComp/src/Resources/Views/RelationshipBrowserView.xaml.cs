using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
    /// <summary>
    /// The browser pane of an element's relationships: the related elements' tree below the context
    /// element's name.
    /// </summary>
    public partial class RelationshipBrowserView : UserControl
    {
        public RelationshipBrowserView()
        {
            InitializeComponent();
        }
    }
}
