using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Command that handles a Url in Help Button
    /// A: HelpButton View includes an ActionButton (hyperlink) with property binding from HelpButtonViewModel.Url.
    ///    Click event that is handled in View only acts as a fall-back (if the VM cannot handle click event).
    ///    This logic is performed for the 'Object View' as well, so it is reusable.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FormDialogHelpCommand : ViewModelCommand<FormDialogModel>
    {
        public override void Execute(FormDialogModel contextViewModel, object contextView)
        {
            // Only the first help button is used.
            var helpButton = contextViewModel.Layout.Buttons.FirstOrDefault(button => button.Type == FormLayoutButtonType.Help) as FormLayoutHelpButtonViewModel;
            if (helpButton == null)
            {
                return;
            }

            // In a form dialog the Url is a property-source wrapper; in the object view it is a
            // plain string.
            object helpUrlProperty = helpButton.Properties["Url"];

            var helpUrlPropertySource = helpUrlProperty as PropertySourceValueViewModel;
            if (helpUrlPropertySource != null)
            {
                HandleCallBrowserFromUri(helpUrlPropertySource.Value as string);
            }
            else if (helpUrlProperty is string) // Object view
            {
                HandleCallBrowserFromUri((string)helpUrlProperty);
            }
        }

        public override bool CanExecute(FormDialogModel contextViewModel)
        {
            // Layout must be non-null here because Execute reads Layout.Buttons without a check.
            return contextViewModel.Layout != null && contextViewModel.Layout.Buttons.Any(button => button.Type == FormLayoutButtonType.Help);
        }

        /// <summary>
        /// Test string for: '(http|https|ftp)://[regular expression]'
        ///
        ///     [regular expression]                : [a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$
        ///
        ///     [a-zA-Z0-9\-\.]+                    : some logic characters OR a '-' and/or a '.'
        ///     \.[a-zA-Z]{2,3}                     : punctuation sign '.' and 2 or 3 logic characters
        ///     (:[a-zA-Z0-9]*)?                    : punctuation sign ':' followed by logic characters and/or numbers zero or once (because sign '?')
        ///     /?                                  : zero or once '/'
        ///     ([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])* : any amount of bracket sign, logic character, '-', '.', '_', '?','/','\','&amp;','%',',',''','+','$','#','=','~'    
        ///     [^\.\,\)\(\s]$                     : anything but '.', ',', ')', '(', spacebar (ie: something forgotton in the text)
        /// </summary>
        static private bool IsValidWebUrl(string url)
        {
            // The pattern needs a scheme, a host ending in a 2–3 letter suffix, and a last
            // character that is not '.', ',', a bracket or whitespace.
            var r = new Regex(@"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$", RegexOptions.IgnoreCase);
            return r.IsMatch(url);
        }

        static private void HandleCallBrowserFromUri(string url)
        {
            // Null or empty URLs are ignored.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // try Url with http://
            if (!IsValidWebUrl(url))
            {
                string urlHttpAdded = String.Format("http://{0}", url);
                if (!IsValidWebUrl(urlHttpAdded))
                {
                    // try Url with http://www.[...]
                    string urlHttpWwwAdded = String.Format("http://www.{0}", url);
                    
                    if (IsValidWebUrl(urlHttpWwwAdded))
                    {
                        url = urlHttpWwwAdded;
                    }
                }
                else
                {
                    url = urlHttpAdded;
                }
            }

            // Only web addresses are handed to the shell, never local programs or files.
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps && uri.Scheme != Uri.UriSchemeFtp))
            {
                return;
            }

            // Process.Start hands the URL to the shell, which opens it in the default browser.
            Process.Start(new ProcessStartInfo(url));
        }
    }
}
