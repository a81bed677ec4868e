namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    /// <summary>
    /// Abstraction of a command in the context menu configuration file.
    /// </summary>
    public class ContextMenuCommand
    {
        /// <summary>
        /// Gets or sets the topmost type of the view model.
        /// </summary>
        /// <value>The topmost type of the view model.</value>
        public string TopmostViewModelType { get; set; }

        /// <summary>
        /// Gets or sets the type of the stereo.
        /// </summary>
        /// <value>The type of the stereo.</value>
        public string StereoType { get; set; }

        /// <summary>
        /// Gets or sets the type of the entity.
        /// </summary>
        /// <value>The type of the entity.</value>
        public string EntityType { get; set; }

        /// <summary>
        /// Gets or sets the type of the view model.
        /// </summary>
        /// <value>The type of the view model.</value>
        public string ViewModelType { get; set; }

        /// <summary>
        /// Gets or sets the type of the entity id.
        /// </summary>
        /// <value>The type of the entityId</value>
        public string EntityIdKind { get; set; }

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        /// <value>The controller.</value>
        public string Controller { get; set; }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command.</value>
        public string Command { get; set; }
    }
}
