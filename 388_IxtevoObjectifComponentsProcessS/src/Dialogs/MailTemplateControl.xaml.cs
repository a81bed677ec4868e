/*
 * Lets the user insert placeholder and property keys into one of three text boxes of a
 * MailContentViewModel: the e-mail subject, the e-mail body or the system notification text. When
 * any of these boxes loses focus, its handler writes three shared fields: which box was active,
 * its caret position and its selection length. Picking an entry in a combo box then splices that
 * entry's key into the recorded box at the recorded spot. Each combo box is reset to no selection
 * after a pick, so choosing the same entry again raises a new change. Switching tabs records the
 * visible tab's content box as the target.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using ProcessStateMachineViewModels;

    /// <summary>
    /// Interaction logic for MailTemplateControl.xaml
    /// </summary>
    public partial class MailTemplateControl
    {
        /// <summary>
        /// Key of the text box that last lost focus: "Subject", "Content" or
        /// "SystemNotificationContent". It stays empty until one of them loses focus, and while
        /// empty, insertions do nothing.
        /// </summary>
        private string _lastActiveTextbox = string.Empty;
        /// <summary>
        /// Caret or selection start saved from that text box. It is advanced past each inserted
        /// key, so successive insertions land one after another.
        /// </summary>
        private int _lastActiveTextboxSelectionStart;
        private int _lastActiveTextboxSelectionLength;

        public MailTemplateControl()
        {
            InitializeComponent();
        }

        private void PlaceholderComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without a MailContentViewModel as DataContext, nothing is inserted and the selection
            // is not reset.
            var model = this.DataContext as MailContentViewModel;
            if (model == null)
            {
                return;
            }

            // The index is checked against the model's placeholder list. Clearing the selection to
            // -1 below raises this handler again, and that second call falls through without
            // inserting.
            if (PlaceholderComboBox.SelectedIndex >= 0
                && PlaceholderComboBox.SelectedIndex < model.Placeholders.Count)
            {
                // Items are KeyValuePair<string,string> and only the Key is inserted. An item of
                // another type yields the default pair, whose null key is skipped.
                var selectedPlaceHolder = PlaceholderComboBox.SelectedItem as System.Collections.Generic.KeyValuePair<string, string>? ?? default(System.Collections.Generic.KeyValuePair<string, string>);
                var text = selectedPlaceHolder.Key;
                if (!string.IsNullOrEmpty(text))
                {
                    InsertStringIntoLastActiveTextbox(text);
                }
            }

            if (PlaceholderComboBox.SelectedIndex != -1)
            {
                PlaceholderComboBox.SelectedIndex = -1;
            }
        }

        private void PropertyComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = this.DataContext as MailContentViewModel;
            if (model == null)
            {
                return;
            }

            // The e-mail and system notification tabs each have their own property combo box. The
            // model flag set on tab change decides which one is read and cleared.
            var propertyComboBoxToUse = model.IsEmailTabSelected
                ? PropertyComboBox
                : SystemNotififcationPropertyComboBox;

            if (propertyComboBoxToUse.SelectedIndex >= 0
                && propertyComboBoxToUse.SelectedIndex < model.PlaceholdersForProperties.Count)
            {
                var selectedProperty = propertyComboBoxToUse.SelectedItem as System.Collections.Generic.KeyValuePair<string, string>? ?? default(System.Collections.Generic.KeyValuePair<string, string>);
                var text = selectedProperty.Key;
                if (!string.IsNullOrEmpty(text))
                {
                    InsertStringIntoLastActiveTextbox(text);
                }
            }

            if (propertyComboBoxToUse.SelectedIndex != -1)
            {
                propertyComboBoxToUse.SelectedIndex = -1;
            }
        }

        private void TabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var model = this.DataContext as MailContentViewModel;
            if (model == null)
            {
                return;
            }

            // Tab 0 is the e-mail tab; any other index counts as the system notification tab.
            model.IsEmailTabSelected = TabControl.SelectedIndex == 0;

            // Calling the LostFocus handler directly makes the new tab's content box the insertion
            // target, even if it never had focus. The e-mail subject is never chosen this way.
            if(model.IsEmailTabSelected)
            {
                EmailContent_OnLostFocus(null, null);
            }
            else
            {
                SystemNotificationContent_OnLostFocus(null, null);
            }
        }

        private void InsertStringIntoLastActiveTextbox(string textToInsert)
        {
            switch (_lastActiveTextbox)
            {
                case "Subject":
                    // With no selection, the key is inserted at the caret. For example, "Hello"
                    // with start 2 and key "{X}" becomes "He{X}llo", and start becomes 5.
                    if (_lastActiveTextboxSelectionLength == 0)
                    { 
                        EmailSubject.Text = EmailSubject.Text.Insert(
                            _lastActiveTextboxSelectionStart,
                            textToInsert);
                        _lastActiveTextboxSelectionStart += textToInsert.Length;
                    }
                    else
                    {
                        // A selection is replaced: the text before start and the text after start
                        // plus length are kept around the key. The stored length is then reset, so
                        // a further insertion does not delete text again.
                        var firstPart = EmailSubject.Text.Substring(0, _lastActiveTextboxSelectionStart);
                        var lastPart = EmailSubject.Text.Substring(_lastActiveTextboxSelectionStart + _lastActiveTextboxSelectionLength);
                        EmailSubject.Text = firstPart + textToInsert + lastPart;
                        _lastActiveTextboxSelectionStart += textToInsert.Length;
                        _lastActiveTextboxSelectionLength = 0;
                    }
                    
                    // Focus returns to the box with the caret placed right after the inserted key.
                    EmailSubject.Focus();
                    EmailSubject.SelectionStart = _lastActiveTextboxSelectionStart;
                    break;
                // Same insert-or-replace steps as for the subject, applied to the e-mail body.
                case "Content":
                    if (EmailContent.SelectionLength == 0)
                    {
                        EmailContent.Text = EmailContent.Text.Insert(
                            _lastActiveTextboxSelectionStart,
                            textToInsert);
                        _lastActiveTextboxSelectionStart += textToInsert.Length;
                    }
                    else
                    {
                        var firstPart = EmailContent.Text.Substring(0, _lastActiveTextboxSelectionStart);
                        var lastPart = EmailContent.Text.Substring(_lastActiveTextboxSelectionStart + _lastActiveTextboxSelectionLength);
                        EmailContent.Text = firstPart + textToInsert + lastPart;
                        _lastActiveTextboxSelectionStart += textToInsert.Length;
                        _lastActiveTextboxSelectionLength = 0;
                    }

                    EmailContent.Focus();
                    EmailContent.SelectionStart = _lastActiveTextboxSelectionStart;
                    break;
                // Same steps again for the system notification text.
                case "SystemNotificationContent":
                    if (SystemNotificationContent.SelectionLength == 0)
                    {
                        SystemNotificationContent.Text = SystemNotificationContent.Text.Insert(
                            _lastActiveTextboxSelectionStart,
                            textToInsert);
                        _lastActiveTextboxSelectionStart += textToInsert.Length;
                    }
                    else
                    {
                        var firstPart = SystemNotificationContent.Text.Substring(0, _lastActiveTextboxSelectionStart);
                        var lastPart = SystemNotificationContent.Text.Substring(_lastActiveTextboxSelectionStart + _lastActiveTextboxSelectionLength);
                        SystemNotificationContent.Text = firstPart + textToInsert + lastPart;
                        _lastActiveTextboxSelectionStart += textToInsert.Length;
                        _lastActiveTextboxSelectionLength = 0;
                    }

                    SystemNotificationContent.Focus();
                    SystemNotificationContent.SelectionStart = _lastActiveTextboxSelectionStart;
                    break;
            }
        }

        /// <summary>
        /// Runs when the subject box loses focus, including when the user clicks a combo box. The
        /// position captured here is therefore where the key will go.
        /// </summary>
        private void EmailSubject_OnLostFocus(object sender, RoutedEventArgs e)
        {
            _lastActiveTextbox = "Subject";
            _lastActiveTextboxSelectionStart = EmailSubject.SelectionStart;
            _lastActiveTextboxSelectionLength = EmailSubject.SelectionLength;
        }

        private void EmailContent_OnLostFocus(object sender, RoutedEventArgs e)
        {
            _lastActiveTextbox = "Content";
            _lastActiveTextboxSelectionStart = EmailContent.SelectionStart;
            _lastActiveTextboxSelectionLength = EmailContent.SelectionLength;
        }

        private void SystemNotificationContent_OnLostFocus(object sender, RoutedEventArgs e)
        {
            _lastActiveTextbox = "SystemNotificationContent";
            _lastActiveTextboxSelectionStart = SystemNotificationContent.SelectionStart;
            _lastActiveTextboxSelectionLength = SystemNotificationContent.SelectionLength;
        }
    }
}
