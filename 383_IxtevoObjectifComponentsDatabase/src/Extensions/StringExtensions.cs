/*
 * Turns a message key into display text. Non-blank strings starting with "_MESSAGE_" go through
 * LocalizationManager, and all other strings, including null and blank ones, come back unchanged.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Extensions
{
    internal static class StringExtensions
    {
        public static string GetLocalizedErrorMessage(this string sourceMessage)
        {
            if(!string.IsNullOrWhiteSpace(sourceMessage)
               && sourceMessage.StartsWith("_MESSAGE_"))
            {
                return LocalizationManager.Instance.Localize(sourceMessage, true, false, false) as string;
            }
            return sourceMessage;
        }
    }
}
