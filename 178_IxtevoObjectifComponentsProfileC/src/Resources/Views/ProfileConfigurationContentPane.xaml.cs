/*
 * Code-behind for a closable content pane whose constructor loads the layout defined in its XAML.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationXaml.Resources.Views
{
    public partial class ProfileConfigurationContentPane : ClosableContentControl
    {
        public ProfileConfigurationContentPane()
        {
            InitializeComponent();
        }
    }
}
