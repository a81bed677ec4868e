using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    /// <summary>
    /// Has no members; this class adds no state or behaviour of its own.
    /// </summary>
    public class SelectRemoteProjectView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectRemoteProjectView" /> class.
        /// </summary>
        public SelectRemoteProjectView()
        {
        }
    }
}
