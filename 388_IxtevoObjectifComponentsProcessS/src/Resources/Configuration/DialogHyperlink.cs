/*
 * Shows a hyperlink whose text reflects a value and, when clicked, opens a modal
 * InputParameterDialog to edit it. The abstract DialogHyperlink builds its visible text from
 * TextPrefix, InlineText and TextSuffix. It leaves that text empty when HideOnEmptyDataContext is
 * set and there is no DataContext. On click it asks the subclass for a separate child context made
 * from its DataContext and shows the dialog bound to it with ContentTemplate. Only after the
 * dialog returns true does it ask the subclass to copy the child back into the parent.
 * EmailDialogHyperlink fills the child from the parent's email input parameters, swapping each raw
 * placeholder for its localized text, and reverses the swap when saving.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    /// <summary>
    /// Subclasses supply CreateChildContext and SaveChildContext; the base class owns the click
    /// flow, the dialog and the displayed text.
    /// </summary>
    public abstract class DialogHyperlink : Hyperlink
    {
        #region Fields

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register(nameof(ContentTemplate), typeof(DataTemplate),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty HideOnEmptyDataContextProperty =
            DependencyProperty.Register(nameof(HideOnEmptyDataContext), typeof(bool),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsMultiSelectProperty =
                DependencyProperty.Register(nameof(IsMultiSelect), typeof(bool),
                typeof(DialogHyperlink), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Text shown in place of a missing value; the InlineText setter, the coercion callback and
        /// UpdateInlineText all fall back to it.
        /// </summary>
        public static readonly DependencyProperty NoValueSelectedTextProperty =
            DependencyProperty.Register(nameof(NoValueSelectedText), typeof(string),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata("…"));

        public static readonly DependencyProperty TextSuffixProperty =
            DependencyProperty.Register(nameof(TextSuffix), typeof(string),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextPrefixProperty =
            DependencyProperty.Register(nameof(TextPrefix), typeof(string),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DialogMaxHeightProperty =
            DependencyProperty.Register(nameof(DialogMaxHeight), typeof(double),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(100D));

        public static readonly DependencyProperty DialogMaxWidthProperty =
            DependencyProperty.Register(nameof(DialogMaxWidth), typeof(double),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(100D));

        /// <summary>
        /// Registered as attached, so it can be set on any DependencyObject through
        /// GetHyperlinkDialogContent and SetHyperlinkDialogContent rather than only on this class.
        /// </summary>
        public static readonly DependencyProperty HyperlinkDialogContentProperty =
            DependencyProperty.RegisterAttached("HyperlinkDialogContent", typeof(object), typeof(DialogHyperlink), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Every change runs CoerceDefaultInlineText first, which can swap the value, and then
        /// OnInlineTextChanged, which rebuilds the Run inside the hyperlink; the default is the
        /// same ellipsis as NoValueSelectedText.
        /// </summary>
        public static readonly DependencyProperty InlineTextProperty =
           DependencyProperty.Register(nameof(InlineText), typeof(string),
           typeof(DialogHyperlink), new FrameworkPropertyMetadata("…",
           new PropertyChangedCallback(OnInlineTextChanged),
           new CoerceValueCallback(CoerceDefaultInlineText)));

        /// <summary>
        /// Marker value that counts as no selection: an InlineText equal to it is coerced to
        /// NoValueSelectedText.
        /// </summary>
        public static readonly DependencyProperty NoValueTextProperty =
            DependencyProperty.Register(nameof(NoValueText), typeof(string),
            typeof(DialogHyperlink), new FrameworkPropertyMetadata(string.Empty));
        
        #endregion

        /// <summary>
        /// Both handlers are wired per instance in the constructor, so every subclass gets the
        /// dialog-on-click and hide-on-null behaviour without further setup.
        /// </summary>
        public DialogHyperlink()
        {
            Click += new RoutedEventHandler(DialogHyperlinkClick);
            DataContextChanged += new DependencyPropertyChangedEventHandler(OnDataContextChanged);
        }

        #region Properties

        public double DialogMaxWidth
        {
            get { return (double)GetValue(DialogMaxWidthProperty); }
            set { SetValue(DialogMaxWidthProperty, value); }
        }

        public double DialogMaxHeight
        {
            get { return (double)GetValue(DialogMaxHeightProperty); }
            set { SetValue(DialogMaxHeightProperty, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reacts only when the context becomes null while HideOnEmptyDataContext is set:
        /// UpdateInlineText then clears the inlines and adds nothing, so the link shows no text. A
        /// new non-null context does not rebuild the text here; the text returns on the next
        /// InlineText change.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null && HideOnEmptyDataContext) {
                UpdateInlineText(this, null);
            }
        }

        /// <summary>
        /// Runs the edit cycle: the dialog works on a child context, not on DataContext itself, so
        /// edits reach the parent only through SaveChildContext.
        /// </summary>
        private void DialogHyperlinkClick(object sender, RoutedEventArgs e)
        {
            // A fresh dialog per click, so no dialog state from an earlier edit carries over.
            var dialog = new InputParameterDialog();

            object childContext = CreateChildContext(DataContext);

            dialog.DataContext = childContext;
            dialog.ContentTemplate = ContentTemplate;

            // ShowDialog blocks until the dialog closes and returns a nullable bool.
            var dialogResult = dialog.ShowDialog();

            // Only an explicit true saves; false or null drops the child context and leaves the
            // parent untouched.
            if(dialogResult.HasValue && dialogResult.Value)
            {
                SaveChildContext(childContext, DataContext);
            }
        }

        /// <summary>
        /// Must return the object the dialog binds to, derived from the hyperlink's current
        /// DataContext, which may be null.
        /// </summary>
        protected abstract object CreateChildContext(object parentContext);

        /// <summary>
        /// Called only after the dialog returned true, with the same child object
        /// CreateChildContext returned and the current DataContext.
        /// </summary>
        protected abstract void SaveChildContext(object childContext, object parentContext);

        public static object GetHyperlinkDialogContent(DependencyObject obj) =>
            obj.GetValue(HyperlinkDialogContentProperty);

        public static void SetHyperlinkDialogContent(DependencyObject obj, object value) =>
            obj.SetValue(HyperlinkDialogContentProperty, value);

        public string InlineText
        {
            get
            {
                return (string)GetValue(InlineTextProperty);
            }
            set
            {
                // A null or empty value is stored as the current NoValueSelectedText instead, so
                // clearing this property shows the placeholder text.
                SetValue(InlineTextProperty, !string.IsNullOrEmpty(value) ? value : GetValue(NoValueSelectedTextProperty));
            }
        }

        public bool HideOnEmptyDataContext
        {
            get { return (bool)GetValue(HideOnEmptyDataContextProperty); }
            set { SetValue(HideOnEmptyDataContextProperty, value); }
        }

        public string NoValueSelectedText
        {
            get { return (string)GetValue(NoValueSelectedTextProperty); }
            set { SetValue(NoValueSelectedTextProperty, value); }
        }

        public string TextPrefix
        {
            get { return (string)GetValue(TextPrefixProperty); }
            set { SetValue(TextPrefixProperty, value); }
        }

        public string TextSuffix
        {
            get { return (string)GetValue(TextSuffixProperty); }
            set { SetValue(TextSuffixProperty, value); }
        }

        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        public string NoValueText
        {
            get { return (string)GetValue(NoValueTextProperty); }
            set { SetValue(NoValueTextProperty, value); }
        }

        public bool IsMultiSelect
        {
            get { return (bool)GetValue(IsMultiSelectProperty); }
            set { SetValue(IsMultiSelectProperty, value); }
        }

        /// <summary>
        /// Replaces a value equal to NoValueText with NoValueSelectedText and returns anything else
        /// as given. For example, with NoValueText "none" and NoValueSelectedText "…", setting
        /// "none" stores "…".
        /// </summary>
        private static object CoerceDefaultInlineText(DependencyObject d, object basevalue)
        {
            if (((string)basevalue) == ((string)d.GetValue(NoValueTextProperty))) {
                return d.GetValue(NoValueSelectedTextProperty);
            }
            return basevalue;
        }

        /// <summary>
        /// Ignores objects that are not a DialogHyperlink and passes the new string on to
        /// UpdateInlineText.
        /// </summary>
        private static void OnInlineTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var hyperlink = d as DialogHyperlink;
            if (hyperlink == null)
                return;

            if (e.NewValue != e.OldValue)
                UpdateInlineText(hyperlink, (string)e.NewValue);
        }

        /// <summary>
        /// Rebuilds the hyperlink's content as a single Run. The old inlines are cleared first, and
        /// a new Run is added unless HideOnEmptyDataContext is set and DataContext is null. A null
        /// text falls back to NoValueSelectedText. Example: TextPrefix "(", text "A" and TextSuffix
        /// ")" give one Run reading "(A)".
        /// </summary>
        private static void UpdateInlineText(DialogHyperlink hyperlink, string text = null)
        {
            hyperlink.Inlines.Clear();
            if (!hyperlink.HideOnEmptyDataContext || hyperlink.DataContext != null) {
                text = text ?? hyperlink.NoValueSelectedText;
                text = $"{hyperlink.TextPrefix}{text}{hyperlink.TextSuffix}";
                var run = new Run(text);
                hyperlink.Inlines.Add(run);
            }
        }

        #endregion
    }

    /// <summary>
    /// Edits an email subject, body and system notification text held as input parameters of the
    /// DataContext.
    /// </summary>
    class EmailDialogHyperlink : DialogHyperlink
    {
        /// <summary>
        /// Reads the three texts from the parent, then for both placeholder lists records each
        /// localized/raw pair and rewrites the texts so the dialog shows localized placeholders.
        /// Example: a raw placeholder P that localizes to Q turns a subject "Hi P" into "Hi Q" and
        /// records Q → P. A missing parameter or list is skipped, leaving the view model's default.
        /// </summary>
        protected override object CreateChildContext(object parentContext)
        {
            var childContext = new ProcessStateMachineViewModels.MailContentViewModel();

            // The lookup result is used only if it is an InputParameterModel; Value is taken only
            // when it is a string, otherwise the property becomes null.
            var emailSubjectInput = DataContextConverter.Instance.Convert(parentContext, null, "EmailSubject", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.InputParameterModel;
            if (emailSubjectInput != null)
                childContext.EmailSubject = emailSubjectInput.Value as string;

            var emailContentInput = DataContextConverter.Instance.Convert(parentContext, null, "EmailContent", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.InputParameterModel;
            if (emailContentInput != null)
                childContext.EmailContent = emailContentInput.Value as string;

            var systemNotificationContentInput = DataContextConverter.Instance.Convert(parentContext, null, "SystemNotificationContent", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.InputParameterModel;
            if (systemNotificationContentInput != null)
                childContext.SystemNotificationContent = systemNotificationContentInput.Value as string;

            // Each entry is stored with its localized text as key and raw value as value, which
            // SaveChildContext relies on to undo the swap.
            var emailPlaceholderList = DataContextConverter.Instance.Convert(parentContext, null, "EmailPlaceholder", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.StaticParameterListModel;
            if (emailPlaceholderList != null)
            {
                foreach (string placeholder in emailPlaceholderList.StaticParameterListValues.Select(p => p.Value))
                {
                    var localizedPlaceholder = CoreViewServices.LocalizationService.Localize(placeholder);
                    childContext.Placeholders.Add(localizedPlaceholder, placeholder);

                    // Null or empty texts are skipped so Replace runs only on real content.
                    if(!string.IsNullOrEmpty(childContext.EmailSubject))
                        childContext.EmailSubject = childContext.EmailSubject.Replace(placeholder, localizedPlaceholder);
                    if (!string.IsNullOrEmpty(childContext.EmailContent))
                        childContext.EmailContent = childContext.EmailContent.Replace(placeholder, localizedPlaceholder);
                    if (!string.IsNullOrEmpty(childContext.SystemNotificationContent))
                        childContext.SystemNotificationContent = childContext.SystemNotificationContent.Replace(placeholder, localizedPlaceholder);
                }
            }
                // Second placeholder list, kept apart in PlaceholdersForProperties but localized
                // and swapped into the texts the same way.
                var placeholderListForProperties = DataContextConverter.Instance.Convert(parentContext, null, "EmailPropertyPlaceholder", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.StaticParameterListModel;
                if (placeholderListForProperties != null)
                {
                    foreach (string placeholder in placeholderListForProperties.StaticParameterListValues.Select(p => p.Value))
                    {
                        var localizedPlaceholder = CoreViewServices.LocalizationService.Localize(placeholder);
                        childContext.AddToPlaceholdersForProperties(localizedPlaceholder, placeholder);

                        if (!string.IsNullOrEmpty(childContext.EmailSubject))
                            childContext.EmailSubject = childContext.EmailSubject.Replace(placeholder, localizedPlaceholder);
                        if (!string.IsNullOrEmpty(childContext.EmailContent))
                            childContext.EmailContent = childContext.EmailContent.Replace(placeholder, localizedPlaceholder);
                        if (!string.IsNullOrEmpty(childContext.SystemNotificationContent))
                            childContext.SystemNotificationContent = childContext.SystemNotificationContent.Replace(placeholder, localizedPlaceholder);
                    }
                }

            return childContext;
        }

        /// <summary>
        /// Undoes CreateChildContext before writing back: normalizes spaces, turns each localized
        /// placeholder back into its raw form, then stores the three texts on the parent's input
        /// parameters. Does nothing when the child is not a MailContentViewModel.
        /// </summary>
        protected override void SaveChildContext(object childContext, object parentContext)
        {
            ProcessStateMachineViewModels.MailContentViewModel mailContent = childContext as ProcessStateMachineViewModels.MailContentViewModel;
            if (mailContent == null)
                return;
            mailContent.EmailSubject = mailContent.EmailSubject?.Replace((char)0xA0, (char)0x20); //replace non-breaking space (HTML &nbsp) with regular space
            mailContent.EmailContent = mailContent.EmailContent?.Replace((char)0xA0, (char)0x20); //replace non-breaking space (HTML &nbsp) with regular space
            mailContent.SystemNotificationContent = mailContent.SystemNotificationContent?.Replace((char)0xA0, (char)0x20); //replace non-breaking space (HTML &nbsp) with regular space

            // Keys get the same space normalization as the texts, because a localized placeholder
            // with a non-breaking space would no longer match the already normalized text.
            // Example: key Q maps to P, so "Hi Q" is saved as "Hi P".
            foreach (var kvPair in mailContent.Placeholders)
            {
                string placeholder = kvPair.Key.Replace((char)0xA0, (char)0x20); //replace non-breaking space (HTML &nbsp) with regular space;
                string value = kvPair.Value;
                mailContent.EmailSubject = mailContent.EmailSubject?.Replace(placeholder, value);
                mailContent.EmailContent = mailContent.EmailContent?.Replace(placeholder, value);
                mailContent.SystemNotificationContent = mailContent.SystemNotificationContent?.Replace(placeholder, value);
            }
            // Same reverse swap for the property placeholders, run after the first list.
            foreach (var kvPair in mailContent.PlaceholdersForProperties)
            {
                string placeholder = kvPair.Key.Replace((char)0xA0, (char)0x20); //replace non-breaking space (HTML &nbsp) with regular space;
                string value = kvPair.Value;
                mailContent.EmailSubject = mailContent.EmailSubject?.Replace(placeholder, value);
                mailContent.EmailContent = mailContent.EmailContent?.Replace(placeholder, value);
                mailContent.SystemNotificationContent = mailContent.SystemNotificationContent?.Replace(placeholder, value);
            }

            // Parameters that are missing from the parent or are not an InputParameterModel are
            // left unchanged; the value written is the restored text, or null if it was null.
            var emailSubjectInput = DataContextConverter.Instance.Convert(parentContext, null, "EmailSubject", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.InputParameterModel;
            if (emailSubjectInput != null)
                emailSubjectInput.Value = mailContent.EmailSubject;

            var emailContentInput = DataContextConverter.Instance.Convert(parentContext, null, "EmailContent", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.InputParameterModel;
            if (emailContentInput != null)
                emailContentInput.Value = mailContent.EmailContent;

            var systemNotificationContentInput = DataContextConverter.Instance.Convert(parentContext, null, "SystemNotificationContent", System.Globalization.CultureInfo.CurrentCulture) as ProcessStateMachineViewModels.InputParameterModel;
            if (systemNotificationContentInput != null)
                systemNotificationContentInput.Value = mailContent.SystemNotificationContent;
        }
    }
}
