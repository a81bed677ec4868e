using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
    #region EventHandler

    //this event is fired when the user selects another brush than current one. It provides the complete, new selected brush as argument.
    public delegate void SelectedBrushChangedEventHandler(object sender, Brush newBrush);
}
#endregion
