namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// Both values exist in ReasonForSendingNotification, but with different numbers. Never cast
    /// between the two enums.
    /// </summary>
    public enum OriginKind
    {
        /// <summary>
        /// Indicate that the Action state has changed.
        /// </summary>
        StateChanged = 0,

        /// <summary>
        /// Indicate that the project element changed.
        /// </summary>
        ElementChanged = 1,
    }
}
