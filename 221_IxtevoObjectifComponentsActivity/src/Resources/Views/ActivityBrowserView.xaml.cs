using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// The activity browser pane: the tree of the browser's elements and their sub-elements, and its
    /// create command.
    /// </summary>
    public partial class ActivityBrowserView : ContentControl
    {
        public ActivityBrowserView()
        {
            InitializeComponent();
        }
    }
}
