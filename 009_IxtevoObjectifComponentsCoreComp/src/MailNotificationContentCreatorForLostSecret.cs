/*
 * Builds the single HTML mail that delivers a temporary password or two-factor pin when a reset is
 * requested. CreateMailRequests drives the flow: it picks a subject, builds a body of a greeting
 * plus the temporary value through GenerateBody and GenerateDefaultBody, and then wraps that body
 * in a MailTemplate with a footer text and footer icon. The sender address and name, the product
 * name and the footer logo path come from ServerExtensions. The footer icon bytes are cached in
 * the static MailFooterIcon field after the first successful load, so later mails reuse them.
 */
using System;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;

using log4net;

using Ixtevo.Objectif.Components.ServiceComponent;

namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
    /// <summary>
    /// All members are static; the only state is the logger and the shared footer icon cache.
    /// </summary>
    public class MailNotificationContentCreatorForLostSecret
    {
        /// <summary>
        /// Erstellt die Liste der MailRequests für "Secret ändern" - Anforderungen.
        /// </summary>
        /// <param name="password"></param>
        /// <param name="receiver"></param>
        /// <param name="passwordKind"></param>
        /// <returns></returns>
        public static IEnumerable<MailRequest> CreateMailRequests(string password, Receiver receiver, string passwordKind)
        {
            // Build the message:
            MailAddress from = new MailAddress(ServerExtensions.CurrentEndpoint.SenderMailAdress, ServerExtensions.CurrentEndpoint.SenderName);

            // Because the method is an iterator, none of its body runs until the caller enumerates
            // the result, including reading the sender from ServerExtensions. Enumerating the
            // result twice builds the mail twice.
            string html = null;
            string fileName = null;
            // This empty array is only a placeholder. CreateBodyAsInlineHtml overwrites it through
            // its out parameter, possibly with null when no icon can be loaded.
            var footerIconAsByteArray = new byte[0];

            var subject = CreateSubject(receiver.Language, passwordKind);

            var body = GenerateBody(receiver, receiver.Language, password, passwordKind);

            // The body must be built before this call because it fills the template's {{body}}
            // placeholder. This call also produces the icon bytes and icon name that are passed on
            // to the request.
            CreateBodyAsInlineHtml(out footerIconAsByteArray, out fileName, out html, body, receiver.Language);

            var attachments = new List<System.Net.Mail.Attachment>();

            // Exactly one request is yielded, addressed to the receiver's single mail address. It
            // carries an empty attachment list, and its reason is fixed to StateChanged regardless
            // of the password kind.
            yield return 
                new MailRequest(
                    null,
                    ReasonForSendingNotification.StateChanged,
                    from,
                    new[] { receiver.MailAddress },
                    attachments,
                    subject,
                    html,
                    "html",
                    footerIconAsByteArray,
                    fileName
                    );
        }

        private static string CreateSubject(MailNotificationContentCreator.Language desiredLanguage, string passwordKind)
        {
            // Only the exact lowercase string "totp" selects the two-factor subject; null,
            // "password" or any other value falls through to the password subject. Every language
            // other than DE gets English.
            if (passwordKind == "totp")
            {
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    return "Zurücksetzen der Zwei-Faktor-Authentifizierung";
                }
                return "Reset two factor authentication"; // Default is english!
            } else
            {
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    return "Zurücksetzen des Passwortes";
                }
                return "Reset your password"; // Default is english!
            }
        }

        public static void CreateBodyAsInlineHtml(
            out byte[] footerIconAsByteArray,
            out string fileName,
            out string htmlBody,
            string bodyContent,
            MailNotificationContentCreator.Language desiredLanguage)
        {
            MailTemplate template = new MailTemplate();

            //Replace Template:
            template.ReplaceKeywordWith("{{pagetitle}}", ServerExtensions.ProductInfo.ProductName);
            // Replacements run in this order. The icon is fetched before {{footericon}} is filled
            // because the name it returns is the replacement value; when no icon loads, that value
            // is null, or an empty string after an exception.
            template.ReplaceKeywordWith("{{body}}", bodyContent);
            template.ReplaceKeywordWith("{{footer}}", GenerateFooter(desiredLanguage));
            GetFooterIcon(out footerIconAsByteArray, out fileName);
            template.ReplaceKeywordWith("{{footericon}}", fileName);

            htmlBody = template.ToString();
        }

        /// <summary>
        /// Erstellt die Fußzeile der E-Mail.
        /// </summary>
        /// <param name="desiredLanguage"></param>
        /// <returns></returns>
        private static string GenerateFooter(MailNotificationContentCreator.Language desiredLanguage)
        {
            if (desiredLanguage == MailNotificationContentCreator.Language.DE)
            {
                return "Diese Benachrichtigung wurde automatisch generiert.";
            }
            return "This notification was automatically generated."; //Default ist english!
        }

        /// <summary>Erstellt den Inhalt von E-Mail-Nachrichten.</summary>
        /// <returns>Der Inhalt von Meldungen.</returns>
        private static string GenerateBody(
            Receiver receiver, MailNotificationContentCreator.Language desiredLanguage, string password, string passwordKind)
        {
            KeyValuePair<string, string> placeholderToContentMap
                = new KeyValuePair<string, string>(
                    "<MAIL_PLACEHOLDER_DEFAULT>",
                    GenerateDefaultBody(receiver, desiredLanguage, password, passwordKind)
                );

            // The body goes through a single placeholder: the content starts as the placeholder
            // text and the Replace swaps it for the default body. So mailContent equals
            // GenerateDefaultBody's result before newline handling.
            var mailContent = "<MAIL_PLACEHOLDER_DEFAULT>";

            mailContent = mailContent.Replace(placeholderToContentMap.Key, placeholderToContentMap.Value);

            // Each "\n" gains a preceding line break tag, so "a\nb" becomes "a<br>\nb". The
            // generated text already uses <br>, so this only affects newlines that arrive inside
            // the receiver name or the password.
            ReplaceReturnCharacter(ref mailContent);

            return mailContent;
        }

        public static string GenerateDefaultBody(
            Receiver receiver, MailNotificationContentCreator.Language desiredLanguage, string password, string passwordKind)
        {
            var body = String.Empty;

            body += GenerateGreeting(receiver.Name, desiredLanguage) + "<br><br>";

            // Only "totp" and "password" add the value and the validity sentence. For any other
            // kind, such as "Password" with a capital letter, the body is just the greeting
            // followed by two line breaks, while CreateSubject still picks the password subject.
            if (passwordKind == "totp")
            {
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    // The 30-minute validity is only stated in the text; nothing in this method
                    // enforces it.
                    body += "Ihr temporärer Pin für die Zwei-Faktor-Authentifizierung ist: " + password + "<br><br>Der Pin ist 30 Minuten gültig." + "<br><br>";
                }
                else
                {
                    // Default ist englisch:
                    body += "Your temporary pin for two factor authentication is: " + password + "<br><br>The pin is valid for 30 minutes." + "<br><br>";
                }
            } else if (passwordKind == "password") {
                if (desiredLanguage == MailNotificationContentCreator.Language.DE)
                {
                    body += "Ihr temporäres Passwort lautet: " + password + "<br><br>Das Passwort ist 30 Minuten gültig." + "<br><br>";
                }
                else
                {
                    // Default ist englisch:
                    body += "Your temporary password is: " + password + "<br><br>The password is valid for 30 minutes." + "<br><br>";
                }
            }

            return body;
        }

        /// <summary>Replaces all newline (\n) characters with an html line break tag</summary>
        private static void ReplaceReturnCharacter(ref string text)
        {
            // A null string is left as null rather than replaced.
            if (text == null)
            {
                return;
            }

            text = text.Replace("\n", "<br>\n");
        }

        public static string GenerateGreeting(string receiverName, MailNotificationContentCreator.Language desiredLanguage)
        {
            // Any language other than DE falls to the English greeting, not only English itself.
            // The name is inserted as given, so a null name yields "Dear ,".
            if (desiredLanguage == MailNotificationContentCreator.Language.DE)
            {
                return string.Format("Sehr geehrte(r) {0},", receiverName);
            }
            else
            {
                return string.Format("Dear {0},", receiverName);
            }
        }

        /// <summary>
        /// The logger is registered under MailNotificationContentCreator's type, so these entries
        /// appear under that class's logger name rather than this one's.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(MailNotificationContentCreator));

        /// <summary>
        /// This public static cache of the footer icon is shared by every call in the process. Once
        /// it is non-null it is served as is, so a changed logo file is not read again until the
        /// field is reset to null.
        /// </summary>
        public static byte[] MailFooterIcon = null;

        private static void GetFooterIcon(
            out byte[] footerIconAsByteArray,
            out string fileName)
        {
            try
            {
                // Callers get a ToArray copy, so changes to the returned array cannot alter the
                // cached bytes.
                if (MailFooterIcon != null)
                {
                    _logger.InfoFormat(@"Mail-Logo {0} from Cache (Len={1})", ServerExtensions.CurrentEndpoint.MailFooterLogoFileName, MailFooterIcon.Length);
                    fileName = @"MailFooterIcon";
                    footerIconAsByteArray = MailFooterIcon.ToArray();
                    return;
                }

                // The lookup order is the cache, then the configured logo file if the path is
                // non-empty and exists, then the embedded resource. A configured path that does
                // not exist falls back to the resource without any error.
                if (!string.IsNullOrEmpty(ServerExtensions.CurrentEndpoint.MailFooterLogoFileName) && File.Exists(ServerExtensions.CurrentEndpoint.MailFooterLogoFileName))
                {
                    _logger.InfoFormat(@"Caching Mail-Logo {0}", ServerExtensions.CurrentEndpoint.MailFooterLogoFileName);
                    MailFooterIcon = File.ReadAllBytes(ServerExtensions.CurrentEndpoint.MailFooterLogoFileName);
                    fileName = @"MailFooterIcon";
                    footerIconAsByteArray = MailFooterIcon.ToArray();
                    return;
                }
                else
                {
                    _logger.InfoFormat(@"Caching Mail-Logo {0}", @"Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.Resources");

                    // Both outputs are preset to null, so a missing resource stream ends the
                    // method with null bytes and a null name rather than unassigned outputs.
                    fileName = null;
                    footerIconAsByteArray = null;

                    using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(@"Ixtevo.Objectif.Components.CoreComponent.MailNotificationService.Resources.ixteVo-Logo.png"))
                    {
                        if (stream != null)
                        {
                            // using is also called "Dispose pattern": http://msdn.microsoft.com/en-us/library/aa355056(v=vs.71).aspx
                            using (MemoryStream ms = new MemoryStream())
                            {
                                stream.CopyTo(ms);

                                // The resource bytes go into the same cache as a file-based logo,
                                // so later calls take the cache branch even though no file was
                                // read.
                                MailFooterIcon = ms.ToArray();

                                ms.Close();
                            }

                            stream.Close();

                            fileName = @"MailFooterIcon";
                            footerIconAsByteArray = MailFooterIcon.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable logo file, is logged as a warning and not
                // rethrown. The name becomes empty instead of null, which differs from the
                // missing-resource case.
                _logger.Warn(ex.Message, ex);

                footerIconAsByteArray = null;
                fileName = string.Empty;
            }
        }
    } /* END OF CLASS */
}
