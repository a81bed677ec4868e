using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// An entry of the application (backstage) menu: only one entry of a menu is checked, much like a radio control.
    /// </summary>
    public class ApplicationMenuItem : RadioButton
    {
    }
}
