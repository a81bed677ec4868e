namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// Specifies the reason for sending notification mails.
    /// </summary>
    public enum ReasonForSendingNotification
    {
        /// <summary>
        /// Indicate that the Action is configured of being afector of a measure-action state change.
        /// </summary>
        StateAction = 0,

        /// <summary>
        /// Indicate that the Action state has changed.
        /// </summary>
        StateChanged = 1,

        /// <summary>
        /// Indicate that the Element changed.
        /// </summary>
        ElementChanged,

        /// <summary>
        /// Indicate that the Element is deleted.
        /// </summary>
        ElementDeleted,

        /// <summary>
        /// Indicate that an Element is added.
        /// </summary>
        ElementAdded,

        /// <summary>
        /// Indicate that an Element is moved.
        /// </summary>
        ElementMoved,

        /// <summary>
        /// Indicate that the Action is assigned to an Cross Evaluation project.
        /// </summary>
        AssignedToProject,
    }
}
