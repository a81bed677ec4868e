/*
 * Groups short icon numbers, several of which share a value, and joins four of them onto the
 * "SYSTEMICON" prefix with "|#" to form marker strings. Two further strings pair a DLL file name
 * with a resource name, using the same pipe separator.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
    public static class SystemIconConstants
    {
        public const short IDI_APPLICATION = 32512;
        public const short IDI_ASTERISK = 32516;
        public const short IDI_EXCLAMATION = 32515;
        public const short IDI_HAND = 32513;
        public const short IDI_ERROR = 32513;
        public const short IDI_INFORMATION = 32516;
        public const short IDI_QUESTION = 32514;
        public const short IDI_WARNING = 32515;
        public const short IDI_WINLOGO = 32517;

        public const string isSystemIconString = "SYSTEMICON";

        /// <summary>
        /// Joining a string with a short is not a compile-time constant, so these are static
        /// readonly and built when the class initializes; this one yields "SYSTEMICON|#32513".
        /// </summary>
        public static readonly string isSystemIcon_MessageError = isSystemIconString + "|#" + IDI_ERROR;
        public static readonly string isSystemIcon_MessageWarning = isSystemIconString + "|#" + IDI_WARNING;
        public static readonly string isSystemIcon_MessageInformation = isSystemIconString + "|#" + IDI_INFORMATION;
        public static readonly string isSystemIcon_MessageQuestion = isSystemIconString + "|#" + IDI_QUESTION;

        public const string isDefaultIconTopicFolder = @"isProjectIcons.dll|STYLE1_TOPIC_FOLDER";
        public const string isDefaultIconXMLFormFolder = @"isProjectIcons.dll|STYLE1_FOLDER_WITH_FORMS";
    }
}
