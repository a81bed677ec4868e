/*
 * Feedback window whose four text fields are dependency properties bound through DataContext =
 * this; setting a field through its property raises PropertyChanged and revalidates that field.
 * Submitting revalidates all fields, then appends the application name and version, the UI
 * culture, system and .NET data, and a list of known components to the body. Everything is posted
 * as form data to the URL in the FeedbackUrl app setting, and the JSON reply, read into
 * ResultObject, selects the thank-you or failure panel. Validation errors are counted in _errors,
 * which ValidateAll resets, and the email check reports IDN failures through _invalidEmail.
 */
#region Usings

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
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.Resources;

#endregion

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs
{
    /// <summary>
    /// Interaction logic for FeedbackDialog.xaml
    /// </summary>
    public partial class FeedbackDialog : Window, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Each field defaults to an empty string, so the getters return "" rather than null until
        /// something stores null.
        /// </summary>
        public static readonly DependencyProperty NameFieldProperty = DependencyProperty.Register("NameField", typeof(string), typeof(FeedbackDialog), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty EmailFieldProperty = DependencyProperty.Register("EmailField", typeof(string), typeof(FeedbackDialog), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty SubjectFieldProperty = DependencyProperty.Register("SubjectField", typeof(string), typeof(FeedbackDialog), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty BodyFieldProperty = DependencyProperty.Register("BodyField", typeof(string), typeof(FeedbackDialog), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Static, so components found by one dialog stay listed for every later dialog in the
        /// process; ReadAvailableComponents only ever adds to it.
        /// </summary>
        private static readonly List<ComponentInfo> AvailableComponents = new List<ComponentInfo>();

        /// <summary>
        /// Read afresh from the app settings on each submit.
        /// </summary>
        private string _feedbackUrl;
        /// <summary>
        /// Set by DomainMapper when the domain cannot be converted, and reset at the start of each
        /// IsValidEmail call.
        /// </summary>
        private bool _invalidEmail;
        /// <summary>
        /// Number of fields marked invalid since the last reset in ValidateAll.
        /// </summary>
        private int _errors;

        
        private const string FeedbackUrl = "FeedbackUrl";
        #endregion

        #region Constructor
        
        public FeedbackDialog()
        {
            this.InitializeComponent();
            // Makes the dialog itself the binding source, so XAML paths such as NameField resolve
            // to the properties below.
            this.DataContext = this;
        }
        #endregion

        public string NameField
        {
            get { return (string)GetValue(NameFieldProperty); }
            set
            {
                // Stored first so PropertyChanged listeners and the validator see the new value.
                SetValue(NameFieldProperty, value);
                OnPropertyChanged("NameField");
                ValidateNameField();
            }
        }

        public string EmailField
        {
            get { return (string)GetValue(EmailFieldProperty); }
            set
            {
                SetValue(EmailFieldProperty, value);
                OnPropertyChanged("EmailField");
                ValidateEmailField();
            }
        }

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
        
        private void CancelFeedback(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SubmitFeedback(object sender, RoutedEventArgs e)
        {
            // Stops before any network work when any of the four fields is invalid; the invalid
            // boxes stay marked.
            if (!ValidateAll())
                return;
            
            var data = new NameValueCollection();
            // Read straight from the dependency properties, which hold the same values the getters
            // return.
            var name = GetValue(NameFieldProperty) as string;
            var mail = GetValue(EmailFieldProperty) as string;
            var subject = GetValue(SubjectFieldProperty) as string;
            var body = GetValue(BodyFieldProperty) as string;

            if (string.IsNullOrEmpty(body))
                return;

            var applicationName = Assembly.GetEntryAssembly().GetName();

            string applicationInformation = string.Format("{0} {1}.{2}.{3}.{4}", applicationName.Name, applicationName.Version.Major, applicationName.Version.Minor,
                applicationName.Version.Build, applicationName.Version.Revision);

            if (!string.IsNullOrEmpty(applicationInformation))
            {
                body += "\r\n\r\n***** Application *****\r\n";
                body += applicationInformation;
            }

            // An empty subject becomes "Feedback zu App", while subject "Crash" becomes "Crash -
            // App".
            subject = string.IsNullOrEmpty(subject) ? ("Feedback zu " + applicationName.Name) : (subject + " - " + applicationName.Name);

            // The UI culture tag of the calling thread, for example "de-DE".
            string selectedCulture = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag;

            if (!string.IsNullOrEmpty(selectedCulture))
            {
                body += "\r\n\r\n***** Selected Culture *****\r\n";
                body += selectedCulture;
            }
            
            string systemInformation = GetSystemInformation();

            if (!string.IsNullOrEmpty(systemInformation))
            {
                body += "\r\n\r\n***** System Information *****\r\n";
                body += systemInformation;
            }

            // Refreshes the static list before it is formatted; each entry becomes one "name,
            // version" line.
            ReadAvailableComponents();

            var components = AvailableComponents.Aggregate(
                string.Empty,
                (current, component) => current + string.Format("{0}, {1}\r\n", component.ComponentName, component.ComponentVersion));

            if (!string.IsNullOrEmpty(components))
            {
                body += "\r\n\r\n***** Known System Components *****\r\n";
                body += components;
            }
            
            // Form keys of the upload; name and mail are sent as entered, while subject and body
            // are sent as extended above.
            data.Add("Name", name);
            data.Add("Mail", mail);
            data.Add("Subject", subject);
            data.Add("Body", body);

            // Any exception from reading the setting, uploading, or parsing the reply ends in the
            // catch below.
            try
            {
                
                var appSettingsReader = new AppSettingsReader();
                // AppSettingsReader throws when the key is missing, which lands in the catch.
                _feedbackUrl = (string)appSettingsReader.GetValue(FeedbackUrl, typeof(string));

                string dataString;

                using (WebClient client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";

                    // UploadValues sends a POST with the collection form-encoded and returns the
                    // raw response bytes.
                    var result = client.UploadValues(_feedbackUrl, data);

                    dataString = System.Text.Encoding.UTF8.GetString(result);
                }

                // Hides every panel first, so exactly one result panel is visible afterwards.
                FeedbackDescription.Visibility = Visibility.Collapsed;
                FailureGrid.Visibility = Visibility.Collapsed;
                ThankYouGrid.Visibility = Visibility.Collapsed;

                var javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // The JSON property names are matched to Failure, Exception and Details.
                var resultData = javaScriptSerializer.Deserialize<ResultObject>(dataString);
                if (resultData.Failure)
                {
                    FailureGrid.Visibility = Visibility.Visible;
                    FailureMessage.Text = resultData.Exception;
                    
                }
                else
                {
                    // SetValue bypasses the CLR setters, so clearing subject and body raises no
                    // PropertyChanged and runs no validation; name and email are kept for the next
                    // message.
                    SetValue(SubjectFieldProperty, string.Empty);
                    SetValue(BodyFieldProperty, string.Empty);
                    ThankYouGrid.Visibility = Visibility.Visible;
                }
                
            }
            catch
            {
                // FailureMessage is not touched here, so it still shows any text set by an earlier
                // failed reply.
                FeedbackDescription.Visibility = Visibility.Collapsed;
                FailureGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs all four validators rather than stopping at the first failure, so every invalid box
        /// is marked; each failure adds one to _errors through SetValidationError.
        /// </summary>
        private bool ValidateAll()
        {
            _errors = 0;
            ValidateNameField();
            ValidateEmailField();
            ValidateSubjectField();
            ValidateBodyField();

            return _errors == 0;
        }

        /// <summary>
        /// A component info that already has a version is taken as is. Otherwise the version is
        /// read from the first DLL in its binary folder, and the new entry is added only when the
        /// list does not hold it yet.
        /// </summary>
        private static void ReadAvailableComponents()
        {
            foreach (var componentInfo in AssemblyReader.AvailableComponentInfos)
            {
                if (AvailableComponents.Contains(componentInfo))
                {
                    // On a repeated submit, entries added by an earlier call land here and are
                    // traced.
                    Trace.TraceError("Component <{0}> already found.", componentInfo);
                }
                else if (componentInfo.ComponentVersion != null)
                {
                    AvailableComponents.Add(componentInfo);
                }
                else
                {
                    DirectoryInfo binaryFolder;

                    if (AssemblyReader.TryGetBinaryFolder(componentInfo.ComponentRelativePath, componentInfo.ComponentVersionString, out binaryFolder))
                    {
                        // Only the top folder is searched, and only the first DLL returned is
                        // used.
                        var filename = Directory.GetFiles(binaryFolder.FullName, "*.dll", SearchOption.TopDirectoryOnly).FirstOrDefault();

                        if (!string.IsNullOrEmpty(filename))
                        {
                            AssemblyName assemblyName;
                            try
                            {
                                // GetAssemblyName reads the version from the file without loading
                                // the assembly; a file that is not a valid assembly skips this
                                // component.
                                assemblyName = AssemblyName.GetAssemblyName(filename);
                            }
                            catch (BadImageFormatException)
                            {
                                continue;
                            }
                            // A new info carrying the version read from the file.
                            var comp = new ComponentInfo(componentInfo.ComponentName, assemblyName.Version, componentInfo.ComponentRelativePath);

                            if (!AvailableComponents.Contains(comp))
                                AvailableComponents.Add(comp);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Collects environment data one line each. If an exception occurs partway, the lines
        /// already built are kept and the exception's message and inner exception are appended.
        /// </summary>
        private string GetSystemInformation()
        {
            string systemInformation = string.Empty;

            string br = Environment.NewLine;

            try
            {
                systemInformation += string.Format("OSVersion: {0}", Environment.OSVersion) + br;
                systemInformation += string.Format("CLR Version: {0}", Environment.Version) + br;
                systemInformation += string.Format("WorkingSet: {0}", Environment.WorkingSet) + br;
                systemInformation += string.Format("TickCount: {0}", Environment.TickCount) + br;
                // Reports the bitness of the operating system, not of the process.
                systemInformation += Environment.Is64BitOperatingSystem ? ("64 bit" + br) : ("32 bit" + br);
                systemInformation += string.Format("Processors (Cores): {0}", Environment.ProcessorCount) + br;
                systemInformation += string.Format("SystemPageSize: {0}", Environment.SystemPageSize) + br;

                // May add nothing, since GetDotNetInfo returns null when the registry key is
                // absent.
                systemInformation += GetDotNetInfo();
            }
            catch (Exception ex)
            {
                systemInformation += "Error during GetSystemInformation" + br;
                systemInformation += ex.Message + br;
                // Concatenating a null inner exception adds only the line break.
                systemInformation += ex.InnerException + br;
            }

            return systemInformation;
        }

        /// <summary>
        /// Lists .NET Framework entries from the Active Setup registry key. The default value of
        /// each subkey is its display name, and only names containing ".NET Framework"
        /// (case-sensitive) are kept, each followed by its Version value or nothing.
        /// </summary>
        private static string GetDotNetInfo()
        {
            // Starts null; += on a null string acts like concatenation with an empty string, so
            // the first append works.
            string infos = null;

            string br = Environment.NewLine;

            const string subkey = @"SOFTWARE\Microsoft\Active Setup\Installed Components";

            RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(subkey);

            if (ndpKey != null)
            {
                infos += ".NET Frameworks: " + br;

                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);

                    // GetValue(null) reads the default value of the key.
                    var name = (string)versionKey.GetValue(null);

                    if (name != null && name.IndexOf(".NET Framework", StringComparison.Ordinal) >= 0)
                    {
                        var version = (string)versionKey.GetValue("Version");

                        infos += string.Format("{0} {1}", name, version ?? string.Empty) + br;
                    }
                }
            }

            return infos;
        }

        #region Validation
        private void ValidateNameField()
        {
            string error = null;

            // Blank or whitespace-only names count as missing.
            if (NameField == null || string.IsNullOrEmpty(NameField.Trim()))
            {
                error = LocalizationManager.Instance.LocalizeString(LocalizedString.FeedbackDialog_Validation_NameMustNotBeNull);
            }

            SetValidationError(tbName, error);
        }

        private void ValidateEmailField()
        {
            string error = null;

            // Empty and malformed addresses get different messages; the format check runs only on
            // a non-blank value.
            if (EmailField == null || string.IsNullOrEmpty(EmailField.Trim()))
            {
                error = LocalizationManager.Instance.LocalizeString(LocalizedString.FeedbackDialog_Validation_EmailMustNotBeNull);
            }
            else if(!IsValidEmail(EmailField))
            {
                error = LocalizationManager.Instance.LocalizeString(LocalizedString.FeedbackDialog_Validation_EmailMustBeValid);
            }

            SetValidationError(tbEmail, error);
        }

        private void ValidateSubjectField()
        {
            string error = null;

            if (SubjectField == null || string.IsNullOrEmpty(SubjectField.Trim()))
            {
                error = LocalizationManager.Instance.LocalizeString(LocalizedString.FeedbackDialog_Validation_SubjectMustNotBeNull);
            }

            SetValidationError(tbSubject, error);
        }

        private void ValidateBodyField()
        {
            string error = null;

            if (BodyField == null || string.IsNullOrEmpty(BodyField.Trim()))
            {
                error = LocalizationManager.Instance.LocalizeString(LocalizedString.FeedbackDialog_Validation_BodyMustNotBeNull);
            }

            SetValidationError(tbBody, error);
        }

        /// <summary>
        /// Marks or clears the error on the TextBox's Text binding. A box without that binding is
        /// left unmarked and adds nothing to _errors.
        /// </summary>
        private void SetValidationError(TextBox textBox, string error)
        {
            if (textBox == null)
                return;

            var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);

            if (bindingExpression == null)
                return;

            // DataErrorValidationRule only serves as the rule the error reports; the message
            // itself travels in ErrorContent.
            ValidationError validationError = new ValidationError(new DataErrorValidationRule(), bindingExpression) { ErrorContent = error };

            if (!string.IsNullOrEmpty(error))
            {
                Validation.MarkInvalid(bindingExpression, validationError);
                ++_errors;
            }
            else
            {
                Validation.ClearInvalid(bindingExpression);
            }
        }

        public bool IsValidEmail(string emailString)
        {
            _invalidEmail = false;

            if (string.IsNullOrEmpty(emailString))
                return false;

            // The pattern captures everything from the first @ to the end and hands it to
            // DomainMapper.
            emailString = Regex.Replace(emailString, @"(@)(.+)$", DomainMapper);

            if (_invalidEmail)
                return false;
            
            // Accepts either a quoted local part, or one that starts and ends with a letter or
            // digit and has no two dots in a row. This must be followed by either a bracketed IPv4
            // address or dot-separated labels ending in a label of 2 to 17 characters; case is
            // ignored.
            return Regex.IsMatch(emailString, @"^(?("")(""[^""]+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9]{2,17}))$", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Group 1 is the @ and group 2 is the domain. An invalid domain is returned unchanged but
        /// sets _invalidEmail, so IsValidEmail returns false.
        /// </summary>
        private string DomainMapper(Match match)
        {
            var idn = new IdnMapping();

            var domainName = match.Groups[2].Value;

            try
            {
                domainName = idn.GetAscii(domainName);
            }
            catch (ArgumentException)
            {
                _invalidEmail = true;
            }

            return match.Groups[1].Value + domainName;
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The event is null when nothing is subscribed, so the check avoids invoking null.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
