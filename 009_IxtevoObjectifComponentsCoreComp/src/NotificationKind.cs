namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// Specifies the value indicating if system notifications or normal e-mails should be created.
    /// </summary>
    internal enum NotificationKind
    {
        /// <summary>
        /// Indicates if normal e-mails are created.
        /// </summary>
        Mail = 0,

        /// <summary>
        /// Indicates if system notifications are created.
        /// </summary>
        SystemChat = 1,
    }
}
