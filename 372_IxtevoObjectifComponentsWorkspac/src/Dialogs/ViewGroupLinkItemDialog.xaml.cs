/*
 * Edits a link item that is either a file or website address or an e-mail address, chosen by two
 * radio buttons. On load, the model's Link is split into the matching text box. Every later radio
 * or text change re-runs TryCreateUriString to update IsLinkValid and marks the model dirty. OK
 * rebuilds the link string from the current input and writes it back to the model's Link only when
 * it parses. A separate picker reads an image, resizes it and stores it on the model as the icon.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Microsoft.Win32;
using System.Net.Mail;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Dialogs
{
    /// <summary>
    /// View logic for the ViewGroupLinkItemDialog.
    /// </summary>
    public partial class ViewGroupLinkItemDialog : Window
    {
        private Uri _url;

        public ViewGroupLinkItemDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The dialog's input mode; SelectedType maps it to and from the two radio buttons.
        /// </summary>
        public enum HyperlinkType
        {
            FileOrWebsite,
            Email
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var model = DataContext as ViewGroupLinkItemViewModel;
            if (model == null)
            {
                return;
            }

            // This call comes before the empty-link check, so it also runs for an item with no
            // link.
            model.PropagateDialogValidation();
            if (string.IsNullOrWhiteSpace(model.Link))
            {
                return;
            }
            if (model.Link.StartsWith("mailto:"))
            {
                EmailRadioButton.IsChecked = true;
                // Takes the text between "mailto:" and any query. For "mailto:abc?subject=x",
                // startIdx is 7 and the '?' is at 10, so length is 3 and the text is "abc". With
                // no '?', IndexOf gives -1 and the rest of the string is taken.
                int questionmarkIdx = model.Link.IndexOf('?');
                int startIdx = "mailto:".Length;
                int length = questionmarkIdx > startIdx ? questionmarkIdx - startIdx : model.Link.Length - startIdx;
                EmailAddressTextBox.Text = model.Link.Substring(startIdx, length);
            }
            else
            {
                FileOrWebsiteRadioButton.IsChecked = true;
                FileOrWebsiteTextBox.Text = model.Link;
            }

            model.PropagateDialogValidation();
            // Filling the controls above fires the change handlers, which mark the model dirty
            // once the window is loaded. The flag is reset so that loading alone doesn't count as
            // an edit.
            model.IsDirty = false;
        }

        /// <summary>
        /// On invalid input the dialog simply stays open, with no message. Otherwise the rebuilt
        /// string replaces the model's Link and the dialog closes with true.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            var model = DataContext as ViewGroupLinkItemViewModel;
            string uri;
            if (model == null || !TryCreateUriString(out uri))
            {
                return;
            }
            
            model.Link = uri;
            
            DialogResult = true;
        }

        /// <summary>
        /// Builds the link text for the selected mode. Empty or unparsable input returns false with
        /// uriString null, and the outer catch turns any remaining exception into false. Validate
        /// and OnOk both call this, so the validity flag and what OK accepts follow the same rule.
        /// </summary>
        private bool TryCreateUriString(out string uriString)
        {
            uriString = null;
            try
            {
                switch (SelectedType)
                {
                    case HyperlinkType.FileOrWebsite:
                        if (string.IsNullOrWhiteSpace(FileOrWebsiteTextBox.Text))
                        {
                            // This is actually not invalid. If we tried to create the Uri, we would get an exception
                            // and would fall back to returning a valid uri. But currently we do not want such a uri
                            // to be committed, so we do the check here, like in the other cases.
                            return false;
                        }

                        try
                        {
                            uriString = new Uri(FileOrWebsiteTextBox.Text).OriginalString;
                        }
                        catch
                        {
                            try
                            {
                                uriString = new Uri("http://" + FileOrWebsiteTextBox.Text).OriginalString;
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        return true;
                    case HyperlinkType.Email:
                        Uri uri;
                        // An address must be non-empty, must form an absolute "mailto:" URI and
                        // must also parse as a MailAddress. The stored string is the URI's
                        // AbsoluteUri, which may be escaped differently from the typed text.
                        if (!string.IsNullOrWhiteSpace(EmailAddressTextBox.Text) && Uri.TryCreate("mailto:" + EmailAddressTextBox.Text, UriKind.Absolute, out uri) && CheckEmailAddress(EmailAddressTextBox.Text))
                        {
                            uriString = uri.AbsoluteUri;
                            return true;
                        }
                        else
                        {
                            // See comment above
                            return false;
                        }
                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Relies on the MailAddress constructor throwing for text it can't parse; any exception
        /// counts as invalid.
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

        /// <summary>
        /// Lets the user pick a jpg, png or gif file and passes it to
        /// ImageService.ReadAndResizeImage with 100 and 100 to produce the link icon. A cancelled
        /// picker, a missing model or a null buffer leaves the current icon untouched.
        /// </summary>
        private void LinkIconClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                RestoreDirectory = true,
                Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"
            };

            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            var model = DataContext as ViewGroupLinkItemViewModel;
            if (model == null)
            {
                return;
            }

            byte[] buffer = ImageService.ReadAndResizeImage(openFileDialog.FileName, 100, 100);
            if (buffer != null)
            {
                model.Icon = buffer;
            }
        }

        /// <summary>
        /// Read-only dependency property: only this class can set it through the key, and Validate
        /// is the only code here that writes it.
        /// </summary>
        private static readonly DependencyPropertyKey IsLinkValidPropertyKey =
            DependencyProperty.RegisterReadOnly(nameof(IsLinkValid), typeof(bool), typeof(ViewGroupLinkItemDialog), new PropertyMetadata(default(bool)));

        private bool IsLinkValid
        {
            get { return (bool)GetValue(IsLinkValidPropertyKey.DependencyProperty); }
            set { SetValue(IsLinkValidPropertyKey, value); }
        }

        /// <summary>
        /// Anything other than a checked e-mail radio button reads as FileOrWebsite, including an
        /// unset state.
        /// </summary>
        public HyperlinkType SelectedType
        {
            get
            {
                return EmailRadioButton.IsChecked == true ? HyperlinkType.Email : HyperlinkType.FileOrWebsite;
            }
            set
            {
                if (value == HyperlinkType.Email)
                {
                    EmailRadioButton.IsChecked = true;
                }
                else
                {
                    FileOrWebsiteRadioButton.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Change events raised before the window has loaded are ignored, so IsLinkValid keeps its
        /// default false until the first validation after loading.
        /// </summary>
        private void Validate()
        {
            if (!IsLoaded)
            {
                return;
            }

            string uriString;
            IsLinkValid = TryCreateUriString(out uriString);
        }

        /// <summary>
        /// Only changes made after loading count as edits for IsDirty.
        /// </summary>
        private void RadioButton_IsCheckedChanged(object sender, RoutedEventArgs e)
        {
            Validate();
            var model = DataContext as ViewGroupLinkItemViewModel;
            if (model != null && IsLoaded)
            {
                model.IsDirty = true;
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
            var model = DataContext as ViewGroupLinkItemViewModel;
            if (model != null && IsLoaded)
            {
                model.IsDirty = true;
            }
        }

        /// <summary>
        /// Preselects the typed path when it names an existing file or directory. A chosen file
        /// replaces the text, which raises TextChanged and so revalidates and marks the model
        /// dirty.
        /// </summary>
        private void SelectDirectoryOrFile(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog 
            {
                Multiselect = false,
                RestoreDirectory = true
            };
            if (File.Exists(FileOrWebsiteTextBox.Text))
            {
                openFileDialog.FileName = FileOrWebsiteTextBox.Text;
            }
            else if (Directory.Exists(FileOrWebsiteTextBox.Text))
            {
                openFileDialog.InitialDirectory = FileOrWebsiteTextBox.Text;
            }
            if (openFileDialog.ShowDialog() == true)
            {
                FileOrWebsiteTextBox.Text = openFileDialog.FileName;
            }
        }
    }
}
