namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    //Defines the position of the toolbar buttons
    public enum ToolbarButtonPosition
    {
        /// <summary>
        /// Top is the first member, so it is the default value of an unset field.
        /// </summary>
        Top,
        Right,
        Left,
        Bottom,
    }
}
