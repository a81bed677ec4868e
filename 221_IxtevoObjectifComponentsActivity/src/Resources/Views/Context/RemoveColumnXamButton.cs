using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views.Context
{
    /// <summary>
    /// Button of the cost view's footer bar that removes a column from the grid; it sends its command like the other buttons of the view.
    /// </summary>
    public class RemoveColumnXamButton : Button
    {
    }
}
