using System;
using System.Diagnostics;
using System.IO;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Helpers
{
    /// <summary>
    /// Provides helper methods for handling links and file paths.
    /// </summary>
    public static class LinkControlHelper
    {
        /// <summary>
        /// Tries to open the current link. If the link is null, empty, or whitespace, the method returns without doing anything.
        /// <param name="link">The current link to be opened.</param>
        /// </summary>
        public static void TryOpenCurrentLink(string link)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(link))
                {
                    OpenLink(link);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = null;
                if (!string.IsNullOrEmpty(ex.Message))
                {
                    errorMessage = LocalizationService.Localize(ex.Message);
                }

                // A localized result starting with @ is treated as a key that had no translation,
                // so the generic key is tried next, then a fixed English text.
                if (errorMessage == null || errorMessage.StartsWith("@"))
                {// If message could not be found or localized use default error message
                    errorMessage = LocalizationService.Localize("LinkUserPropertyUserControl_Exception_FailedToOpenLink");
                }

                if (errorMessage == null || errorMessage.StartsWith("@"))
                {// If localization failed with a non existing key
                    errorMessage = "Could not open link.";
                }

                var error = new GeneralError(errorMessage, link ?? string.Empty);
                ErrorProvider.Instance.AddError(error); // provides a visual error message
            }
        }

         private static void OpenLink(string link)
        {
            // Paths are checked first because a file URI would fail the scheme list of the web
            // test.
            if(IsDirectoryOrFilePath(link))
            {
                HandleOpenDirectoryOrFile(link);
                return;
            }

            if (IsValidWebUrl(link))
            {
                HandleCallBrowserFromUri(link);
                return;
            }

            // A bare host name with no scheme fails both tests above and only opens with this
            // prefix.
            var validUrl = $"http://{link}";
            if (!IsValidWebUrl(validUrl))
            {
                throw new Exception("LinkUserPropertyUserControl_Exception_AddressInvalid");
            }
            HandleCallBrowserFromUri(validUrl);
        }

        private static bool IsDirectoryOrFilePath(string path)
        {
            Uri temp;
            // An absolute URI counts only with the file scheme, even if nothing exists there.
            // Other text, such as a relative path, counts only if it exists on disk.
            return Uri.TryCreate(path, UriKind.Absolute, out temp) ? temp.IsFile && temp.IsAbsoluteUri : Directory.Exists(path) || File.Exists(path);
        }

        private static bool IsValidWebUrl(string url)
        {
            Uri result;
            // Accepts absolute http, https, ftp and mailto addresses whose original text is well
            // formed.
            return Uri.TryCreate(url, UriKind.Absolute, out result) ? result.IsWellFormedOriginalString() && (result.Scheme == Uri.UriSchemeHttp || result.Scheme == Uri.UriSchemeHttps || result.Scheme == Uri.UriSchemeFtp || result.Scheme == Uri.UriSchemeMailto) : Uri.IsWellFormedUriString(url, UriKind.Absolute);
        }

        private static void HandleCallBrowserFromUri(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException("url");
            }

            try
            {
                // Surrounding whitespace is trimmed before starting. Any start failure is
                // rewrapped with a key message and keeps the original as the inner exception.
                var si = new ProcessStartInfo(url.Trim());
                Process.Start(si);
            }
            catch (Exception ex)
            {
                throw new Exception("LinkUserPropertyUserControl_Exception_FailedToOpenAddress", ex);
            }
        }
        private static void HandleOpenDirectoryOrFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException("path");
            }

            try
            {
                Process.Start(path);
            }
            catch (Exception ex)
            {
                throw new Exception("LinkUserPropertyUserControl_Exception_FailedToOpenPath", ex);
            }
        }
    }
}
