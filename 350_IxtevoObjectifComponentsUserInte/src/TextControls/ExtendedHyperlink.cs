/*
 * A hyperlink whose RequestNavigate handling depends on RequestMode: it can open a web address,
 * fall back to an existing file or folder path, or start a mailto address, each through
 * Process.Start under a WaitCursor. Web addresses are checked with a regular expression and
 * repaired by putting a scheme in front. Mail addresses are checked after their domain is
 * converted to its ASCII form. InlineText replaces the link's displayed runs with a single run of
 * its text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using Ixtevo.RiaFramework.RiaXamlView;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls
{
    public class ExtendedHyperlink : Hyperlink
    {
        /// <summary>
        /// Set by DomainMapper when the domain cannot be converted, and read by IsValidEmail right
        /// after the Regex.Replace call; the field is static, so all instances share it.
        /// </summary>
        static bool _invalidEmail;
        static bool IsValidWebUrl(string url)
        {
            // Only http, https or ftp addresses match, so a bare host such as example.com fails
            // until a scheme is added.
            Regex pattern = new Regex(@"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#@\=~])*[^\.\,\)\(\s]$", RegexOptions.IgnoreCase);
            return pattern.IsMatch(url);
        }


        public bool IsValidEmail(string emailString)
        {
            // Cleared first so that a failure left by an earlier call does not reject this
            // address.
            _invalidEmail = false;

            if (string.IsNullOrEmpty(emailString))
                return false;

            // Use IdnMapping class to convert Unicode domain names.
            emailString = Regex.Replace(emailString, @"(@)(.+)$", this.DomainMapper);

            if (_invalidEmail)
                return false;

            // Return true if emailaddress is in valid e-mail format.
            return Regex.IsMatch(emailString,
                  @"^(?(\"")(\""[^\""]+?\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                  @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$",
                  RegexOptions.IgnoreCase);
        }

        private string DomainMapper(Match match)
        {
            // IdnMapping class with default property values.
            IdnMapping idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                // GetAscii throws ArgumentException for a domain it cannot map; the flag records
                // this instead of letting the exception escape, and the unconverted name is kept.
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                _invalidEmail = true;
            }
            // Group 1 is the at sign, so the replacement keeps the local part and swaps only the
            // domain.
            return match.Groups[1].Value + domainName;
        }

        #region Variables
        public RequestMode RequestMode
        {
            get { return (RequestMode)GetValue(RequestModeProperty); }
            set { SetValue(RequestModeProperty, value); }
        }

        public static readonly DependencyProperty RequestModeProperty =
            DependencyProperty.Register("RequestMode", typeof(RequestMode), typeof(ExtendedHyperlink), new UIPropertyMetadata(RequestMode.None));

        public string InlineText
        {
            get { return (string)GetValue(InlineTextProperty); }
            set { SetValue(InlineTextProperty, value); }
        }

        public static readonly DependencyProperty InlineTextProperty =
            DependencyProperty.Register("InlineText",
            typeof(string),
            typeof(ExtendedHyperlink),
            new FrameworkPropertyMetadata("…", new PropertyChangedCallback(OnInlineTextChanged)));


        private static void OnInlineTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Hyperlink editor = d as Hyperlink;
            if (editor == null)
                return;

            if (e.NewValue != e.OldValue)
            {
                editor.Inlines.Clear();
                // A null new value shows the same ellipsis as the property's default.
                Run myRun = new Run(
                    (string)e.NewValue ?? "…");

                editor.Inlines.Add(myRun);
            }
        }

        #endregion


        #region Constructor

        public ExtendedHyperlink()
            : base()
        {
            #region RequestNavigate
            // Every request is marked handled, so the base hyperlink never navigates by itself; a
            // RequestMode matched by no case, such as None, opens nothing.
            this.RequestNavigate += (s, e) =>
                {
                    switch (this.RequestMode)
                    {
                        case RequestMode.CallBrowserFromUri:
                            HandleCallBrowserFromUri(e.Uri.OriginalString);
                            break;
                        case RequestMode.CallBrowserOrOpenFolderFromUri:
                            HandleCallBrowserOrOpenFolderFromUri(e.Uri.OriginalString);
                            break;
                        case RequestMode.CallEmailClientFromUri:
                            HandleCallEmailClientFromUri(e.Uri.OriginalString);
                            break;
                    }
                    e.Handled = true;
                };
            #endregion
        }

        static bool HandleCallBrowserFromUri(string toTest)
        {
            // check if we need to add http://
            if (!IsValidWebUrl(toTest))
            {
                string toTestA = String.Format("http://{0}", toTest);

                if (!IsValidWebUrl(toTestA))
                {
                    string toTestB = String.Format("http://www.{0}", toTest);

                    if (IsValidWebUrl(toTestB))
                        toTest = toTestB;
                    else
                        return false;
                }
                else
                {
                    toTest = toTestA;
                }
            }

            using (WaitCursor wc = new WaitCursor())
                Process.Start(new ProcessStartInfo(toTest));
            return true;
        }

        static void HandleCallBrowserOrOpenFolderFromUri(string toTest)
        {
            // Web addresses win; only text that fails all three web forms is tried as a path.
            if (HandleCallBrowserFromUri(toTest))
                return;

            // we expect a valid filepath here..
            Regex fileRegEx = new Regex(@"([a-zA-Z]:(\\w+)*\\[a-zA-Z0_9]+)?");
            if (!fileRegEx.IsMatch(toTest))
                return;

            // Only a path naming an existing file or directory is started.
            if (!(File.Exists(toTest) || Directory.Exists(toTest)))
                return;

            using (WaitCursor wc = new WaitCursor())
                Process.Start(new ProcessStartInfo(toTest));
        }

        void HandleCallEmailClientFromUri(string mailtoAddress)
        {
            // The mailto prefix is removed only for validation; the original string, prefix
            // included, is what gets started.
            if (!IsValidEmail(mailtoAddress.Replace("mailto:", "")))
                return;

            using (WaitCursor wc = new WaitCursor())
                Process.Start(new ProcessStartInfo(mailtoAddress));
        }
        #endregion
    }
}
