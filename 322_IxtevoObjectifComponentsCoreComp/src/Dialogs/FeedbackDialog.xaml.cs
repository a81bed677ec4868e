/*
 * A feedback window that collects name, email, subject and body, validates them, appends
 * diagnostics about the application and machine, and posts everything as a form to a URL read from
 * application settings. The four text properties raise PropertyChanged and rerun their own
 * validator when set from code. Every validator reports through SetValidationError, which marks
 * the matching TextBox binding invalid and counts the error in _errors. SubmitFeedback resets that
 * count through ValidateAll, builds the body, sends it and shows a thank-you or failure panel
 * depending on the JSON reply. Component data goes into a static list shared by all instances in
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for FeedbackDialog.xaml
    /// </summary>
    public partial class FeedbackDialog : INotifyPropertyChanged
    {
        /// <summary>
        /// Name of the appSettings key that holds the target address, not the address itself.
        /// </summary>
        private const string FeedbackUrl = "FeedbackUrl";
        /// <summary>
        /// Read again from configuration on every submit, so a missing key only surfaces when the
        /// user sends.
        /// </summary>
        private string _feedbackUrl;

        /// <summary>
        /// Set by DomainMapper while IsValidEmail runs its Regex.Replace, because the match
        /// evaluator cannot return a failure directly; IsValidEmail resets it first.
        /// </summary>
        private bool _invalidEmail;
        /// <summary>
        /// Incremented by SetValidationError for each field marked invalid and reset only by
        /// ValidateAll, so its value is meaningful just after a ValidateAll call.
        /// </summary>
        private int _errors;
        /// <summary>
        /// Static, so it persists across dialog instances and grows as ReadAvailableComponents
        /// finds new entries; entries are never removed.
        /// </summary>
        private static readonly List<ComponentInfo> AvailableComponents = new List<ComponentInfo>();
        /// <summary>
        /// Defaults to an empty string, so an untouched field reads as empty rather than null.
        /// </summary>
        public static readonly DependencyProperty NameFieldProperty = DependencyProperty.Register("NameField",
                                                                                                  typeof(string),
                                                                                                  typeof(FeedbackDialog),
                                                                                                  new FrameworkPropertyMetadata(string.Empty));

        public string NameField
        {
            // Bindings write through SetValue directly and do not run this setter, so the
            // notification and validation below happen only when the property is assigned from
            // code.
            get { return (string)GetValue(NameFieldProperty); }
            set
            {
                SetValue(NameFieldProperty, value);
                OnPropertyChanged("NameField");
                ValidateNameField();
            }
        }

        public static readonly DependencyProperty EmailFieldProperty = DependencyProperty.Register("EmailField",
                                                                                                   typeof(string),
                                                                                                   typeof(FeedbackDialog),
                                                                                                   new FrameworkPropertyMetadata(string.Empty));


        public string EmailField
        {
            get { return (string)GetValue(EmailFieldProperty); }
            set
            {
                // Validation runs on every assignment, so prefilling a bad address marks the box
                // invalid straight away.
                SetValue(EmailFieldProperty, value);
                OnPropertyChanged("EmailField");
                ValidateEmailField();
            }
        }

        public static readonly DependencyProperty SubjectFieldProperty = DependencyProperty.Register("SubjectField",
                                                                                                     typeof(string),
                                                                                                     typeof(FeedbackDialog),
                                                                                                     new FrameworkPropertyMetadata(string.Empty));

        public string SubjectField
        {
            get { return (string)GetValue(SubjectFieldProperty); }
            set
            {
                SetValue(SubjectFieldProperty, value);
                OnPropertyChanged("SubjectField");
                ValidateSubjectField();
            }
        }

        public static readonly DependencyProperty BodyFieldProperty = DependencyProperty.Register("BodyField",
                                                                                                  typeof(string),
                                                                                                  typeof(FeedbackDialog),
                                                                                                  new FrameworkPropertyMetadata(string.Empty));

        public string BodyField
        {
            get { return (string)GetValue(BodyFieldProperty); }
            set
            {
                SetValue(BodyFieldProperty, value);
                OnPropertyChanged("BodyField");
                ValidateBodyField();
            }
        }

        public FeedbackDialog()
        {
            InitializeComponent();
            // The window is its own binding source, so XAML bindings resolve against the four
            // field properties.
            DataContext = this;

            // Runs after InitializeComponent because it writes into tbName and tbEmail, which
            // exist only once the XAML is loaded.
            TryPrefillUserData();
        }

        private void TryPrefillUserData()
        {
            // Any failure while reading the active user is swallowed, leaving the fields empty so
            // the dialog still opens.
            try
            {
                var activeUser = ApplicationService.ActiveUser;
                if (activeUser == null)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(activeUser.FullName))
                {
                    // Both the box and the property are set, and assigning the property runs
                    // ValidateNameField against the new value.
                    tbName.Text = activeUser.FullName;
                    NameField = activeUser.FullName;
                }

                if (!string.IsNullOrEmpty(activeUser.EMail))
                {
                    tbEmail.Text = activeUser.EMail;
                    EmailField = activeUser.EMail;
                }
            }
            catch (Exception exception)
            {
                // just do nothing
            }
        }

        private void CancelFeedback(object sender, RoutedEventArgs e)
        {
            // Closes without sending anything; the entered text is not kept.
            Close();
        }

        private void SubmitFeedback(object sender, RoutedEventArgs e)
        {
            // Every field is revalidated here, so all four invalid markers are refreshed before
            // anything is sent.
            if (ValidateAll() == false)
            {
                return;
            }

            var data = new NameValueCollection();
            var name = GetValue(NameFieldProperty) as string;
            var mail = GetValue(EmailFieldProperty) as string;

            var subject = GetValue(SubjectFieldProperty) as string;

            var body = GetValue(BodyFieldProperty) as string;
            if (string.IsNullOrEmpty(body))
                return;

            // Supplies both the version line and the application name used in the subject.
            AssemblyName name2 =
                Assembly.GetEntryAssembly().GetName();

            string appInfo = string.Format("{0} {1}.{2}.{3}.{4}",
                name2.Name, name2.Version.Major, name2.Version.Minor, name2.Version.Build, name2.Version.Revision);

            if (string.IsNullOrEmpty(appInfo) == false)
            {
                body += "\r\n\r\n***** Application *****\r\n";
                body += appInfo;
            }

            // An empty subject becomes "Feedback zu App", and a subject "Crash" becomes "Crash -
            // App".
            subject = string.IsNullOrEmpty(subject) ? "Feedback zu " + name2.Name : subject + " - " + name2.Name;

            // selected ui culture
            var selectedCulture = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;
            if (string.IsNullOrEmpty(selectedCulture) == false)
            {
                body += "\r\n\r\n***** Selected Culture *****\r\n";
                body += selectedCulture;
            }

            // system information
            string systemInfo = GetSystemInformation();
            if (string.IsNullOrEmpty(systemInfo) == false)
            {
                body += "\r\n\r\n***** System Information *****\r\n";
                body += systemInfo;
            }

            // available components
            ReadAvailableComponents();
            // Builds one "name, version" line per component; with an empty list the result is an
            // empty string and the section below is left out.
            string components = AvailableComponents.Aggregate(string.Empty,
                (current, component) => current + string.Format("{0}, {1}\r\n", component.ComponentName, component.ComponentVersion));

            if (string.IsNullOrEmpty(components) == false)
            {
                body += "\r\n\r\n***** Known System Components *****\r\n";
                body += components;
            }

            // These four keys are the form field names the server receives.
            data.Add("Name", name);
            data.Add("Mail", mail);
            data.Add("Subject", subject);
            data.Add("Body", body);
            try
            {
                var appSettingsReader = new AppSettingsReader();
                // Throws if the key is missing or cannot be read as a string; the catch below then
                // shows the failure panel.
                _feedbackUrl = (string)appSettingsReader.GetValue(FeedbackUrl, typeof(string));
                string responseString;
                using (var client = new WebClient())
                {
                    // UploadValues sends the collection URL-encoded in the request body, which
                    // this header describes.
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

                    var response = client.UploadValues(_feedbackUrl, data);
                    responseString = Encoding.UTF8.GetString(response);
                }

                // All three panels are hidden first so that exactly one of the two result panels
                // is made visible below.
                FeedbackDescription.Visibility = Visibility.Collapsed;
                FailureGrid.Visibility = Visibility.Collapsed;
                ThankYouGrid.Visibility = Visibility.Collapsed;

                // JavaScriptSerializer maps the JSON members onto ResultObject by property name; a
                // reply that is not valid JSON throws and lands in the catch.
                var resultObject = new JavaScriptSerializer().Deserialize<ResultObject>(responseString);

                if (resultObject.Failure)
                {
                    FailureGrid.Visibility = Visibility.Visible;
                    FailureMessage.Text = resultObject.Exception;
                }
                else
                {
                    // SetValue bypasses the property setters, so the cleared fields are not
                    // revalidated and are not immediately flagged as empty.
                    SetValue(SubjectFieldProperty, string.Empty);
                    SetValue(BodyFieldProperty, string.Empty);
                    ThankYouGrid.Visibility = Visibility.Visible;
                }
            }
            catch
            {
                // Covers configuration, network and deserialization failures alike; the server's
                // message is not available here, so FailureMessage keeps its previous text.
                FeedbackDescription.Visibility =Visibility.Collapsed;
                FailureGrid.Visibility = Visibility.Visible;
            }
        }

        private bool ValidateAll()
        {
            // The count is reset before the four validators run, so it reflects only the current
            // values.
            _errors = 0;
            ValidateNameField();
            ValidateEmailField();
            ValidateSubjectField();
            ValidateBodyField();

            return _errors == 0;
        }

        /// <summary>
        /// For each known component, a version already present is taken as it is. Otherwise the
        /// version is read from the first DLL in the component's binary folder, and components
        /// without a folder or DLL are skipped.
        /// </summary>
        private static void ReadAvailableComponents()
        {
            DirectoryInfo componentPath;
            foreach (ComponentInfo component in AssemblyReader.AvailableComponentInfos)
            {
                // On later submits in the same process, entries recorded earlier are found here,
                // traced and skipped.
                if (AvailableComponents.Contains(component))
                {
                    Trace.TraceError("Component <{0}> already found.", component);
                    continue;
                }

                if (component.ComponentVersion != null)
                {
                    AvailableComponents.Add(component);
                    continue;
                }

                if (!AssemblyReader.TryGetBinaryFolder(component.ComponentRelativePath, component.ComponentVersionString, out componentPath))
                {
                    continue;
                }

                // Only the top directory is searched and the first file returned is used; which
                // file that is depends on the order Directory.GetFiles returns.
                string file = Directory.GetFiles(componentPath.FullName, "*.dll", SearchOption.TopDirectoryOnly).FirstOrDefault();
                if (string.IsNullOrEmpty(file))
                {
                    continue;
                }

                // GetAssemblyName throws for a file that is not a valid assembly, and that
                // component is then skipped.
                AssemblyName assemblyName;
                try
                {
                    // Reads the assembly's identity from the file without loading it into the
                    // process.
                    assemblyName = AssemblyName.GetAssemblyName(file);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                var componentInfo = new ComponentInfo(component.ComponentName, assemblyName.Version, component.ComponentRelativePath);
                // The rebuilt entry carries a version the original lacked, so it is checked
                // separately to avoid adding it twice when it was stored by an earlier call.
                if (!AvailableComponents.Contains(componentInfo))
                {
                    AvailableComponents.Add(componentInfo);
                }
            }
        }

        /// <summary>
        /// Lists one "label: value" line per environment fact, then the .NET entries from the
        /// registry. If any step throws, the text gathered so far is kept and the error message and
        /// inner exception are appended.
        /// </summary>
        private string GetSystemInformation()
        {
            string info = String.Empty;
            string newLine = Environment.NewLine;

            try
            {
                info += string.Format("OSVersion: {0}", Environment.OSVersion) + newLine;
                info += string.Format("CLR Version: {0}", Environment.Version) + newLine;
                info += string.Format("WorkingSet: {0}", Environment.WorkingSet) + newLine;
                info += string.Format("TickCount: {0}", Environment.TickCount) + newLine;
                // Gives "64 bit" or "32 bit" for the operating system, not for the running
                // process.
                info += (Environment.Is64BitOperatingSystem ? "64 bit" : "32 bit") + newLine;
                info += string.Format("Processors (Cores): {0}", Environment.ProcessorCount) + newLine;
                info += string.Format("SystemPageSize: {0}", Environment.SystemPageSize) + newLine;
                // GetDotNetInfo returns null when the registry key is absent, and concatenating
                // null adds nothing.
                info += GetDotNetInfo();
            }
            catch (Exception e)
            {
                info += "Error during GetSystemInformation" + newLine;
                info += e.Message + newLine;
                info += e.InnerException + newLine;
            }

            return info;
        }

        /// <summary>
        /// Scans the subkeys of the Active Setup installed-components key in HKLM and lists each
        /// one whose default value contains ".NET Framework", together with its Version value. It
        /// returns null if the key is absent, and only the header line if no subkey matches.
        /// </summary>
        private static string GetDotNetInfo()
        {
            string ret = null;
            var newLine = Environment.NewLine;
            RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Active Setup\\Installed Components");

            if (rk != null)
            {
                ret += ".NET Frameworks: " + newLine;
                foreach (string skName in rk.GetSubKeyNames())
                {
                    RegistryKey sk = rk.OpenSubKey(skName);

                    var name = (string)sk.GetValue(null);
                    // Ordinal comparison is case-sensitive, so a name spelled ".net framework"
                    // would not be listed.
                    if (name != null && name.IndexOf(".NET Framework", StringComparison.Ordinal) >= 0)
                    {
                        var version = (string)sk.GetValue("Version");
                        ret += string.Format("{0} {1}", name, version ?? string.Empty) + newLine;
                    }
                }
            }

            return ret;
        }

        private void ValidateNameField()
        {
            string error = null;

            // Whitespace-only input counts as empty because it is trimmed before the check.
            if (NameField == null ||
                string.IsNullOrEmpty(NameField.Trim()))
                error = LocalizationService.Localize("FeedbackDialog_Validation_NameMustNotBeNull");

            SetValidationError(tbName, error);
        }

        private void ValidateEmailField()
        {
            string error = null;

            if (EmailField == null ||
                string.IsNullOrEmpty(EmailField.Trim()))
                error = LocalizationService.Localize("FeedbackDialog_Validation_EmailMustNotBeNull");

            // Empty input also fails this check, so for an empty field this message replaces the
            // one set above and is the one shown.
            if (IsValidEmail(EmailField) == false)
                error = LocalizationService.Localize("FeedbackDialog_Validation_EmailMustBeValid");

            SetValidationError(tbEmail, error);
        }

        private void ValidateSubjectField()
        {
            string error = null;

            if (SubjectField == null ||
                string.IsNullOrEmpty(SubjectField.Trim()))
                error = LocalizationService.Localize("FeedbackDialog_Validation_SubjectMustNotBeNull");

            SetValidationError(tbSubject, error);
        }

        private void ValidateBodyField()
        {
            string error = null;

            if (BodyField == null ||
                string.IsNullOrEmpty(BodyField.Trim()))
                error = LocalizationService.Localize("FeedbackDialog_Validation_BodyMustNotBeNull");

            SetValidationError(tbBody, error);
        }

        /// <summary>
        /// Does nothing, and counts no error, when the box is null or its Text property has no
        /// binding, because the markers can only be attached to a binding expression.
        /// </summary>
        private void SetValidationError(TextBox textBox, string error)
        {
            if (textBox == null)
            {
                return;
            }

            BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
            if (bindingExpression == null)
            {
                return;
            }

            // DataErrorValidationRule only serves as the rule that owns this manually created
            // error; it is not run here.
            var validationError = new ValidationError(new DataErrorValidationRule(), bindingExpression) { ErrorContent = error };

            if (!string.IsNullOrEmpty(error))
            {
                // Attaches the error so that the WPF validation template and Validation.Errors
                // show it for this box.
                Validation.MarkInvalid(bindingExpression, validationError);
                _errors += 1;
            }
            else
            {
                Validation.ClearInvalid(bindingExpression);
            }
        }

        /// <summary>
        /// http://www.codeproject.com/KB/validation/EmailAddressValidation.aspx
        /// </summary>
        public bool IsValidEmail(string emailString)
        {
            // Reset before the replace because DomainMapper only ever sets it, never clears it.
            _invalidEmail = false;

            if (string.IsNullOrEmpty(emailString))
            {
                return false;
            }

            // The domain part, from the first "@" to the end, is converted to its ASCII (Punycode)
            // form, so internationalized domains can pass the ASCII-only pattern below.
            emailString = Regex.Replace(emailString, @"(@)(.+)$", DomainMapper);

            if (_invalidEmail)
            {
                return false;
            }

            // The local part must be either quoted or start and end with a letter or digit without
            // consecutive dots. The domain must be either a bracketed dotted-number address or
            // dot-separated labels ending in a 2 to 17 character top-level label.
            string pattern = @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$";

            return Regex.IsMatch(emailString, pattern, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Match evaluator for IsValidEmail: group 1 is the "@" and group 2 is the domain that
        /// follows it.
        /// </summary>
        private string DomainMapper(Match match)
        {
            var idn = new IdnMapping();

            string domainName = match.Groups[2].Value;
            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                // IdnMapping.GetAscii throws ArgumentException for a domain it cannot convert, and
                // the flag makes IsValidEmail return false. The unconverted domain is still
                // returned so that Replace can finish.
                _invalidEmail = true;
            }
            return match.Groups[1].Value + domainName;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Shape of the JSON reply: Failure selects which result panel is shown, and Exception supplies
    /// the text for the failure panel.
    /// </summary>
    internal class ResultObject
    {
        public bool Failure { get; set; }
        public string Exception { get; set; }
        public string Details { get; set; }
    }
}
