/*
 * Code-behind for a dialog that builds a hyperlink target from a display text and either a file or
 * website path or an email address. Every text or radio change runs Validate, which clears Url,
 * derives IsValid again from the current inputs and sets Url only when the input parses.
 * InitDialog fills the inputs from an existing link, and the caller reads DisplayText,
 * SelectedType and Url after the dialog closes.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    public partial class HyperlinkDialog
    {
        /// <summary>
        /// Read-only dependency property: only code holding this key can change its value, so
        /// IsValid can be set only inside this class.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidPropertyKey = DependencyProperty.RegisterReadOnly("IsValid", typeof(bool), typeof(HyperlinkDialog), new PropertyMetadata(false));

        public HyperlinkDialog()
        {
            InitializeComponent();
        }

        private bool IsValid
        {
            get { return (bool)GetValue(IsValidPropertyKey.DependencyProperty); }
            set { SetValue(IsValidPropertyKey, value); }
        }

        private void Validate()
        {
            // Cleared first so that any failing branch below leaves Url null instead of keeping
            // the previous result.
            Url = null;

            Uri parsedUrl = null;
            // A blank display text makes the link invalid whatever the target is.
            if (DisplayText == null)
            {
                IsValid = false;
            }
            else if (SelectedType == HyperlinkType.FileOrWebsite)
            {
                if (string.IsNullOrWhiteSpace(FileOrWebsiteUrl))
                {
                    IsValid = false;
                    return;
                }

                try
                {
                    // Absolute URIs and local paths parse here, and passing the result through
                    // AbsoluteUri turns a path into a file URI with escaped characters.
                    parsedUrl = new Uri(new Uri(FileOrWebsiteUrl).AbsoluteUri); //local path or full uri
                }
                catch
                {
                    try
                    {
                        // A bare host name without a scheme throws above and is retried as an http
                        // address; only input that fails both attempts is invalid.
                        parsedUrl = new Uri("http://" + FileOrWebsiteUrl); //best guess: website
                    }
                    catch
                    {
                        IsValid = false;
                        return;
                    }
                }
                IsValid = true;
                Url = parsedUrl;
            }
            else if (SelectedType == HyperlinkType.Email)
            {
                // All three checks must pass: the text is present, it forms an absolute mailto
                // URI, and it parses as a MailAddress; once one check fails the later ones are
                // skipped.
                IsValid = !string.IsNullOrWhiteSpace(EmailAddress)
                          && Uri.TryCreate("mailto:" + EmailAddress, UriKind.Absolute, out parsedUrl)
                          && CheckEmailAddress(EmailAddress);
                if (IsValid)
                {
                    Url = parsedUrl;
                }
            }
            else
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// MailAddress throws on a malformed address, so any exception is reported as false.
        /// </summary>
        private bool CheckEmailAddress(string address)
        {
            try
            {
                new MailAddress(address);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        private void RadioButton_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            Validate();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Runs once more so that Url and IsValid reflect the final text before the dialog
            // closes with a true result.
            Validate();
            DialogResult = true;
        }

        public string DisplayText
        {
            // Whitespace-only text counts as no text.
            get { return string.IsNullOrWhiteSpace(this.HyperlinkDisplayTextBox.Text) ? null : this.HyperlinkDisplayTextBox.Text; }
            set { this.HyperlinkDisplayTextBox.Text = value; }
        }
        public HyperlinkType SelectedType
        {
            // Any state other than a checked email radio button, including null, counts as
            // FileOrWebsite.
            get { return this.EmailRadioButton.IsChecked == true ? HyperlinkType.Email : HyperlinkType.FileOrWebsite; }
            set
            {
                if (value == HyperlinkType.Email)
                {
                    this.EmailRadioButton.IsChecked = true;
                }
                else
                {
                    this.FileOrWebsiteRadioButton.IsChecked = true;
                }
            }
        }

        private string FileOrWebsiteUrl
        {
            // Returns null whenever the email option is selected, so Validate and the file picker
            // see a path only while the file or website option is active.
            get { return string.IsNullOrWhiteSpace(this.FileOrWebsiteTextBox.Text) || this.SelectedType != HyperlinkType.FileOrWebsite ? null : this.FileOrWebsiteTextBox.Text; }
            set { this.FileOrWebsiteTextBox.Text = value; }
        }
        private string EmailAddress
        {
            get { return string.IsNullOrWhiteSpace(this.EmailAddressTextBox.Text) || this.SelectedType != HyperlinkType.Email ? null : this.EmailAddressTextBox.Text; }
            set { this.EmailAddressTextBox.Text = value; }
        }

        public Uri Url { get; set; }

        private void SelectDirectoryOrFile(object sender, RoutedEventArgs e)
        {
            var fileDialog = new OpenFileDialog { Multiselect = false, RestoreDirectory = true };
            // File.Exists and Directory.Exists return false for null, so with no path entered the
            // picker opens without a preselection.
            if (File.Exists(FileOrWebsiteUrl))
            {
                fileDialog.FileName = FileOrWebsiteUrl;
            }
            else if (Directory.Exists(FileOrWebsiteUrl))
            {
                fileDialog.InitialDirectory = FileOrWebsiteUrl;
            }
            if (fileDialog.ShowDialog() == true)
            {
                // Only a confirmed selection replaces the text; cancelling keeps the previous
                // value.
                FileOrWebsiteUrl = fileDialog.FileName;
            }
        }

        public void InitDialog(Uri uri)
        {
            // A null or empty link leaves the dialog at its defaults.
            if (uri == null || string.IsNullOrEmpty(uri.OriginalString))
            {
                return;
            }

            if (uri.OriginalString.StartsWith("mailto:"))
            {
                int questionMarkIndex = uri.OriginalString.IndexOf('?');
                const int valueStart = 7; //length of mailto:
                // Any query part after '?' is cut off. For a 30-character link with '?' at index
                // 20, the length is 13, which takes characters 7 to 19. With no '?', or one at
                // index 7 or earlier, the rest of the string is used.
                var valueLength = questionMarkIndex > valueStart ? questionMarkIndex - valueStart : uri.OriginalString.Length - valueStart;

                SelectedType = HyperlinkType.Email;
                EmailAddress = uri.OriginalString.Substring(valueStart, valueLength);
            }
            else
            {
                SelectedType = HyperlinkType.FileOrWebsite;
                // File URIs are shown as local paths, so the file picker can preselect them; other
                // links keep their original text.
                FileOrWebsiteUrl = uri.IsFile ? uri.LocalPath : uri.OriginalString;
            }
        }

        public enum HyperlinkType
        {
            FileOrWebsite,
            Email
        }
    }
}
