/*
 * Opens a URL in a browser, trying three ways in turn and reporting an error only when all three
 * fail. The two public LaunchBrowser overloads differ only in the localized error message they
 * pass on.
 */
using System;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using System.Diagnostics;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.HelpComponent.HelpProvider
{
    public class HelpUtility
    {
        /// <summary>
        /// First the URL goes to the shell, so the system handler opens it. On failure iexplore is
        /// started with the quoted URL, and after that the browser read from the registry. Only the
        /// first exception is reported, with the caller's message, once the third attempt also
        /// fails.
        /// </summary>
        static void LaunchBrowser(string url, string errorMessage)
        {
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = url;
                    process.Start();

                }
            }
            catch (Exception ex)
            {
                try
                {
                    using (var process = new Process())
                    {
                        process.StartInfo = new ProcessStartInfo("iexplore");
                        // Quotes inside the URL are escaped so that the whole URL stays one quoted
                        // argument.
                        process.StartInfo.Arguments = "\"" + EscapeQuotes(url) + "\"";
                        process.Start();

                    }
                }
                catch (Exception)
                {
                    try
                    {
                        using (var process = new Process())
                        {
                            process.EnableRaisingEvents = false;
                            process.StartInfo.FileName = GetDefaultBrowser();
                            process.StartInfo.Arguments = string.Format("\"{0}\"", EscapeQuotes(url));
                            process.Start();

                        }
                    }
                    catch (Exception)
                    {
                        ErrorProvider.Instance.AddError(new GeneralError(ex, errorMessage));
                    }
                }
            }

        }

        static string EscapeQuotes(string url)
        {
            if (url == null)
                return null;

            // Each double quote becomes %22, its percent-encoded form; for example, a"b becomes
            // a%22b.
            return url.Replace("\"", "%22");
        }

        public static void LaunchBrowserHelp(string url)
        {
            LaunchBrowser(url, MessageBuilder.Instance.BuildMessage("HelpComponent_Exceptions_OpenHelpUrlException"));
        }

        public static void LaunchBrowser(string url)
        {
            LaunchBrowser(url, MessageBuilder.Instance.BuildMessage("HelpComponent_Exceptions_OpenUrlException"));
        }

        static string GetDefaultBrowser()
        {
            string returnValue = string.Empty;
            RegistryKey regKey;
            // Reads the default value of the HTTP open command; when the key is absent, an empty
            // string is returned.
            using (regKey = Registry.ClassesRoot.OpenSubKey(@"HTTP\shell\open\command", false))
            {
                // Trim off quotes
                if (regKey != null)
                {
                    returnValue = regKey.GetValue(null).ToString().ToLower().Replace("\"", "");
                    // Cuts off the arguments after the executable path; for example,
                    // c:\apps\web.exe -- %1 (already lowercased and unquoted) becomes
                    // c:\apps\web.exe.
                    if (!returnValue.EndsWith("exe"))
                        returnValue = returnValue.Substring(0, returnValue.LastIndexOf(".exe", StringComparison.Ordinal) + 4);
                }

                return returnValue;
            }
        }
    }
}
