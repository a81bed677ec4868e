namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers
{
    using System;
    using System.Net.Mail;

    /// <summary>
    /// Checks e-mail addresses entered in the backstage dialogs.
    /// </summary>
    public static class EMailHelper
    {
        /// <summary>
        /// True for a single plain address such as "jane.doe@example.com"; empty text, a display
        /// name or a list of addresses is not valid.
        /// </summary>
        public static bool IsValidEmail(string eMail)
        {
            if (string.IsNullOrWhiteSpace(eMail))
            {
                return false;
            }

            try
            {
                return new MailAddress(eMail).Address == eMail.Trim();
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
