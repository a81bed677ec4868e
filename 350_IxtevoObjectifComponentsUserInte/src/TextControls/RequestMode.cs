namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls
{
    /*
     * RequestMode enum.
     * Tells what kind of request is being made. Used when opening a link.
     */
    public enum RequestMode
    {
        /// <summary>
        /// The default value (0), meaning no link action is requested.
        /// </summary>
        None,

        CallBrowserFromUri,

        CallBrowserOrOpenFolderFromUri,

        CallEmailClientFromUri
    }
}
