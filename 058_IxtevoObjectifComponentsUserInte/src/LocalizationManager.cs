/*
 * Resolves localization keys for the UI through a pluggable ILocalizationProvider and tracks the
 * UI culture, which lives on the current thread's CurrentUICulture. Setting CurrentCulture to a
 * new language reloads the localization assemblies and raises CultureChanged, which reaches
 * LocalizationData bindings so they re-read their text. Localize is the core lookup: it unpacks
 * composite "_MESSAGE_|key|arg|..." keys such as MessageBuilder builds and resolves
 * "_METALOCALIZATIONKEY_" arguments through GetLocalizedMetaResource. It then formats the text and
 * tidies its spaces. The LocalizeString and LocalizeEnumValue wrappers turn results into strings,
 * and the shared object is whatever was assigned to Instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using Ixtevo.RiaFramework.RiaResources;
using Ixtevo.RiaFramework.RiaViewModel;
using log4net;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization
{
    public class LocalizationManager : INotifyPropertyChanged, ILocalizationManager
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LocalizationManager));
        /// <summary>
        /// Localize uses these three regexes in this order: runs of two or more spaces collapse to
        /// one, a space-wrapped pair of apostrophes becomes one space, and the last space in the
        /// text becomes a non-breaking space. With the last step, "Save the file" keeps "the file"
        /// together on one line.
        /// </summary>
        private static readonly Regex MultipleSpaceOccurrencesRegex = new Regex("[ ]{2,}", RegexOptions.Compiled);
        private static readonly Regex EmptyQuotationsOccurrencesRegex = new Regex("[ ][']{2}[ ]", RegexOptions.Compiled);
        private static readonly Regex SingleWordsOnOneLineRegex = new Regex(" (?=[^ ]*$)", RegexOptions.Compiled);
        private static readonly string NonBreakingSpaceCharacter = Convert.ToChar(0xA0).ToString(System.Globalization.CultureInfo.InvariantCulture);
        private const string OccurrencesRegexReplacementValue = " ";

        private const string MultipleSpaceOccurrencesPattern = "[ ]{2,}";
        private const string EmptyQuotationsOccurrencesPattern = "[ ][']{2}[ ]";
        private const string SingleWordsOnOneLinePattern = " (?=[^ ]*$)";

        /// <summary>
        /// LocalizeString turns a result that starts with one of these prefixes back into root
        /// form. It does this by replacing every occurrence of each prefix with its root.
        /// </summary>
        public const string MetamodelLocalizationKey = "METALOCALIZATIONKEYROOT";
        public const string MetamodelLocalizationKeyWithPrefix_Prefix = "_METALOCALIZATIONKEY_";
        public const string MessageRoot = "MESSAGE";
        public const string MessageWithPrefix_Prefix = "_MESSAGE_";
        public const string LocalizeRoot = "LOCALIZE";
        public const string LocalizeWithPrefix_Prefix = "_LOCALIZE_";

        // Example: "_METALOCALIZATIONKEY_ClassName%PropertyName%%Stereotype"
        public const string MetamodelLocalizationKeyWithPrefix_PropertyJoinString = "%";
        public const string MetamodelLocalizationKeyWithPrefix_StereoTypeJoinString = "%%";
        public const string MetamodelLocalizationKey_JoinString = "|";

        /// <summary>
        /// This is not created lazily, so Instance is null until something assigns it.
        /// </summary>
        private static LocalizationManager _localizationManager;
        /// <summary>
        /// Fallback culture cached by BestMatchingCulture. It is cleared when CurrentCulture
        /// changes language.
        /// </summary>
        private CultureInfo _bestMatchingCulture;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler CultureChanged;

        /// <summary>
        /// When this is null, AvailableCultures is empty and Localize skips the lookup, going
        /// straight to the placeholder rules.
        /// </summary>
        public virtual ILocalizationProvider LocalizationProvider { get; set; }

        public virtual CultureInfo CurrentCulture 
        {
            get
            {
                return Thread.CurrentThread.CurrentUICulture;
            }
            set
            {
                // Cultures are compared by IETF tag, so assigning an equal culture causes no
                // reloading and raises no CultureChanged, yet PropertyChanged still fires below.
                // Resources are reloaded before CultureChanged is raised, so listeners that
                // re-read their values find the new culture's texts.
                if (value.IetfLanguageTag != Thread.CurrentThread.CurrentUICulture.IetfLanguageTag)
                {
                    LogUiLanguageChanged(Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, value.IetfLanguageTag);
                    Thread.CurrentThread.CurrentUICulture = value;
                    _bestMatchingCulture = null;
                    LoadLocalizationResourcesFromKnowComponents();
                    RaiseCultureChanged();
                }

                this.FirePropertyChanged("CurrentCulture");
            }
        }

        /// <summary>
        /// Any exception is swallowed, so logging cannot stop a culture change. The stack trace
        /// records which caller changed the culture.
        /// </summary>
        private static void LogUiLanguageChanged(string from, string to)
        {
            try
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
                OutputProvider.Instance.LogInfo("LocalizationManager - CurrentCulture changed from {0} to {1}. ({2})", from, to, st);
            }
            catch (Exception)
            {
            }
        }

        private static void LoadLocalizationResourcesFromKnowComponents()
        {
            LoadLocalizationResourcesFromKnowComponents(Thread.CurrentThread.CurrentUICulture.IetfLanguageTag);
        }

        /// <summary>
        /// Loads resources for the given IETF tag into the application resources from the client
        /// component Bin folder, then the core components, then the localization assemblies.
        /// Failures of the first and third steps are ignored. An exception from the core step is
        /// not caught, so in the CurrentCulture setter CultureChanged is then not raised.
        /// </summary>
        protected static void LoadLocalizationResourcesFromKnowComponents(string culture)
        {
            // Client:
            try
            {
                System.IO.DirectoryInfo clientPath = new System.IO.DirectoryInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, @"Objectif\Components\ClientComponent\Bin"));
                Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.LoadLocalizationAssembliesFromDir(clientPath, culture, Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.GetApplicationResources());
            }
            catch (Exception)
            {
            }

            Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.LoadLocalizationResourcesFromCoreComponents(culture, Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.GetApplicationResources());

            try
            {
                Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.LoadLocalizationAssemblies(culture, Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.GetApplicationResources());
            }
            catch (Exception)
            {
            }

        }


        public virtual IEnumerable<CultureInfo> AvailableCultures
        {
            get
            {
                if (LocalizationProvider == null)
                    return Enumerable.Empty<CultureInfo>();

                return LocalizationProvider.AvailableCultures;
            }
        }

        public static LocalizationManager Instance
        {
            get { return _localizationManager; }
            set { _localizationManager = value; }
        }


        /// <summary>
        /// An exact match is returned without caching, so it is recomputed on each read. A
        /// fallback, once cached, is kept until CurrentCulture is changed. Example: current
        /// "de-AT" picks the first available name starting with "de", otherwise "de-DE".
        /// </summary>
        public virtual CultureInfo BestMatchingCulture
        {
            get
            {
                if (_bestMatchingCulture == null)
                {
                    IEnumerable<CultureInfo> availableCultures = this.AvailableCultures;
                    CultureInfo current = System.Threading.Thread.CurrentThread.CurrentUICulture;
                    string language = current.TwoLetterISOLanguageName;

                    if (availableCultures == null)
                    {
                        throw new ArgumentNullException("No localization ressource available!");
                    }

                    if (availableCultures.Contains(current))
                    {
                        return current;
                    }

                    // With a null provider the list is empty, so every culture falls to de-DE.
                    // Another example: current "fr-FR" with de-DE and en-US available finds no
                    // "fr" name and also yields de-DE.
                    _bestMatchingCulture = availableCultures.FirstOrDefault(cultureInfo => cultureInfo.Name.StartsWith(language)) ??
                                           new System.Globalization.CultureInfo("de-DE");
                }

                return _bestMatchingCulture;
            }
        }

        void RaiseCultureChanged()
        {
            if (CultureChanged != null)
                CultureChanged(this, EventArgs.Empty);
        }

        public virtual string LocalizeString(string localizationKey, bool returnPlaceholder = true, bool returnUntranslatedValue = false, bool removeUnderscoreFromResource = false)
        {
            object localizedObject = Localize(localizationKey, returnPlaceholder, returnUntranslatedValue, removeUnderscoreFromResource);

            if (localizedObject == null)
                return null;

            string localizedString = localizedObject.ToString();

            // If a result starts with a prefix, every occurrence of all three prefixes is replaced
            // by its root. For example, "_MESSAGE_|A|_METALOCALIZATIONKEY_B" becomes
            // "MESSAGE|A|METALOCALIZATIONKEYROOTB"; other results, including "@key@" placeholders,
            // pass unchanged.
            return
                localizedString.StartsWith(MetamodelLocalizationKeyWithPrefix_Prefix) ||
                localizedString.StartsWith(MessageWithPrefix_Prefix) ||
                localizedString.StartsWith(LocalizeWithPrefix_Prefix) ?
                    localizedString
                        .Replace(MetamodelLocalizationKeyWithPrefix_Prefix, MetamodelLocalizationKey)
                        .Replace(MessageWithPrefix_Prefix, MessageRoot)
                        .Replace(LocalizeWithPrefix_Prefix, LocalizeRoot) :
                    localizedString;
        }

        /// <summary>
        /// A lookup that takes a missing key as null unless a placeholder is asked for. With space
        /// replacement off, a found text is the resource as it stands, without the tidying of spaces
        /// Localize gives it. A missing key throws only with haltOnRequiredMissingKeyEnabled, and is
        /// entered into the application's resources, holding its key, only with createResourceEntryEnabled.
        /// </summary>
        public virtual string LocalizeString(string key, bool spaceReplacementEnabled, bool haltOnRequiredMissingKeyEnabled, bool createResourceEntryEnabled, bool returnPlaceholder = false)
        {
            // Through Localize the key gets prefix parsing, formatting and space tidying, with the
            // placeholder off so a miss comes back as null. The direct provider lookup takes the
            // key verbatim.
            object localized = spaceReplacementEnabled || key == null || LocalizationProvider == null ? Localize(key, false) : LocalizationProvider.TryFindResource(key);

            if (localized == null && key != null && haltOnRequiredMissingKeyEnabled)
                throw new KeyNotFoundException("Localization key not found: " + key);

            // Storing the key as its own value makes later lookups of it succeed, and the key is
            // returned now.
            if (localized == null && key != null && createResourceEntryEnabled && LocalizationProvider?.LocalizationResources is System.Windows.Application application)
                application.Resources[key] = localized = key;

            return localized?.ToString() ?? (returnPlaceholder && key != null ? "@" + key + "@" : null);
        }

        /// <summary>
        /// A null key returns null. A null provider, or a non-string resource, falls through to the
        /// placeholder rules at the end; with logNotFound such a key is logged as not found.
        /// </summary>
        public virtual object Localize(string localizationKey, bool returnPlaceholder = true, bool returnUntranslatedValue = false, bool removeUnderscoreFromResource = false, bool logNotFound = false)
        {
            if (localizationKey == null)
                return null;

            // CurrentCulture is virtual. If an override reports a culture other than the thread's,
            // the thread's UI culture is set to it before the lookup.
            if (CurrentCulture != null && !CurrentCulture.Equals(Thread.CurrentThread.CurrentUICulture))
                Thread.CurrentThread.CurrentUICulture = CurrentCulture;

            if (LocalizationProvider != null)
            {
                object[] formatArgs = null;

                if (localizationKey.StartsWith(MessageWithPrefix_Prefix))
                {
                    // Several message prefixes mean several messages, each localized on its own
                    // and joined with newlines; a null result becomes an empty line. For example,
                    // "_MESSAGE_|A|x_MESSAGE_|B|" yields the texts for "_MESSAGE_|A|x" and
                    // "_MESSAGE_|B|".
                    if (Regex.Matches(localizationKey, MessageWithPrefix_Prefix).Count > 1)
                        return string.Join(Environment.NewLine, LocalizedSubMessages(localizationKey, returnPlaceholder, returnUntranslatedValue));

                    // values[0] is the prefix, values[1] the key and the rest the arguments, e.g.
                    // "_MESSAGE_|Saved|File" looks up "Saved" with the one argument "File". A
                    // message key needs a "|" after the prefix, or values[1] is out of range.
                    string[] values = localizationKey.Split(new[] { MetamodelLocalizationKey_JoinString }, StringSplitOptions.None);
                    localizationKey = values[1];

                    // Parameters are represented with a pattern like _METALOCALIZATIONKEY_ClassName%PropertyName%%Stereotype
                    // If the message prefix is given, the localizationKey contains only the class name, so this string
                    // has to be processed to get the requested information.
                    if (values.Length > 2)
                    {
                        List<object> propertyValues = new List<object>();

                        foreach (string parameter in values.ToList().Skip(2))
                        {
                            // Plain arguments pass as they stand, and metamodel arguments are
                            // replaced by their localized names. An empty trailing part, as in
                            // "_MESSAGE_|Saved|", still counts as one empty argument.
                            if (!parameter.StartsWith(MetamodelLocalizationKeyWithPrefix_Prefix))
                            {
                                propertyValues.Add(parameter);
                            }
                            else
                            {
                                string propertyValue = GetLocalizedMetaResource(parameter);
                                propertyValues.Add(propertyValue);
                            }
                        }

                        if (propertyValues.Any())
                            formatArgs = propertyValues.ToArray();
                    }
                }

                if (localizationKey.StartsWith(LocalizeWithPrefix_Prefix))
                {
                    // For "_LOCALIZE_|Key" only "Key" is looked up. A miss then gives null or the
                    // bare key, never "@Key@".
                    localizationKey = localizationKey.Split(new[] { MetamodelLocalizationKey_JoinString }, StringSplitOptions.None)[1];
                    returnPlaceholder = false; // It's ok to don't localize keys with this prefix
                }
      
                object localForm = LocalizationProvider.TryFindResource(localizationKey);
                // Every underscore is stripped, e.g. "_Save" becomes "Save". ToString also turns a
                // non-string resource into a string, which then passes the string test below.
                if (removeUnderscoreFromResource && (localForm != null))
                {
                    localForm = localForm.ToString().Replace("_", "");
                }
                
                if (formatArgs != null && localForm != null)
                {
                    // The (string) cast and string.Format can both throw, e.g. for a non-string
                    // resource or "{1}" with one argument. Either failure is ignored and the text
                    // stays unformatted. Otherwise "Saved {0}" with "File" gives "Saved File".
                    try
                    {
                        localForm = string.Format((string)localForm, formatArgs);
                    }
                    catch (Exception)
                    {
                    }
                }


                string result = localForm as string;
                if (result != null)
                {
                    // Collapsing spaces first lets the apostrophe pattern see single spaces. For
                    // example, "a  '' b end" becomes "a '' b end", then "a b end", then "a b end"
                    // with a non-breaking space before "end".
                    result = MultipleSpaceOccurrencesRegex.Replace(result, OccurrencesRegexReplacementValue);
                    result = EmptyQuotationsOccurrencesRegex.Replace(result, OccurrencesRegexReplacementValue);
                    result = SingleWordsOnOneLineRegex.Replace(result, NonBreakingSpaceCharacter);

                    return result;
                }
            }

            if (logNotFound)
                _logger.Warn($"Localization key not found: {localizationKey}");

            // A placeholder wins over the untranslated value. For message and _LOCALIZE_ keys,
            // localizationKey now holds only the inner key, so a missed "_MESSAGE_|Saved|File"
            // gives "@Saved@".
            if (returnPlaceholder)
                return "@" + localizationKey + "@";

            if (returnUntranslatedValue)
                return localizationKey;

            return null;
        }

        public string GetLocalizedMetaResource(string metamodelLocalizationKey)
        {
            // Every metamodel prefix is removed, and the rest is split on "%%" before "%" so the
            // stereotype separator is not read as two property separators. A stereotype is used
            // only when exactly one "%%" is present.
            string[] wrappedResource = metamodelLocalizationKey.Replace(MetamodelLocalizationKeyWithPrefix_Prefix, string.Empty).Split(new[] {MetamodelLocalizationKeyWithPrefix_StereoTypeJoinString}, StringSplitOptions.None);
            string stereotype = wrappedResource.Length == 2 ? wrappedResource[1] : null;

            string nameTypePartOfKey = wrappedResource[0];
            
            string name = null;
            string type = null;

            string[] nameTypePartOfKeyList = nameTypePartOfKey.Split(new[] { MetamodelLocalizationKeyWithPrefix_PropertyJoinString }, StringSplitOptions.None);

            // One part is a bare name, and two parts are a name and a type. Three or more leave
            // name null and give an empty string.
            switch (nameTypePartOfKeyList.Length)
            {
                case 1:
                    name = nameTypePartOfKeyList[0];
                    break;

                case 2:
                    name = nameTypePartOfKeyList[0];
                    type = nameTypePartOfKeyList[1];
                    break;
            }

            if (name == null)
            {
                return string.Empty;
            }

            string propertyKey = string.IsNullOrWhiteSpace(type) ? name : name + MetamodelLocalizationKey_JoinString + type;
            // LocalizationProvider must be set here. For example,
            // "_METALOCALIZATIONKEY_Order%Date%%Required" looks up "Order|Date". If that is
            // missing or not a string, the text is "Order.Date", and the result is "Required
            // (Order.Date)".
            string localized = (LocalizationProvider.TryFindResource(propertyKey) as string) ?? propertyKey.Replace("|", ".");

            return string.IsNullOrWhiteSpace(stereotype) ? localized : stereotype + " (" + localized + ")";
        }

        private IEnumerable<object> LocalizedSubMessages(string localizationKey, bool returnPlaceholder, bool returnUntranslatedValue)
        {
            // Regex.Split drops the prefixes, so each non-empty piece gets the prefix back before
            // Localize, and the leading empty piece is skipped. removeUnderscoreFromResource and
            // logNotFound are not passed on.
            return Regex.Split(localizationKey, MessageWithPrefix_Prefix)
                        .Where(subMessage => !string.IsNullOrEmpty(subMessage))
                        .Select(subMessage => this.Localize(MessageWithPrefix_Prefix + subMessage, returnPlaceholder, returnUntranslatedValue))
                        .ToList();
        }

        private void FirePropertyChanged(string propertyName)
        {
            // make a copy to use in a thread-safe manner, cloning can avoid a potential race condition in cases like unloading a subscribed view 
            PropertyChangedEventHandler threadSafeHandler = PropertyChanged;

            if (threadSafeHandler != null)
                // subscribers of the event don't mutate the sender!           
                ((PropertyChangedEventHandler)threadSafeHandler.Clone())(this, new PropertyChangedEventArgs(propertyName));
        }

        public string[] GetMonthNames()
        {

            string[] monthNames = new string[12];

            // Only months 1 to 12 are read, so a thirteenth month that some calendars define is
            // left out.
            for (int i = 0; i < 12; i++)
            {
                monthNames[i] = this.CurrentCulture.DateTimeFormat.GetMonthName(i + 1);
            }

            return monthNames;
        }

        /// <summary>
        /// Method resolves translation of an enum value by passing the the enum itself including its value.
        /// </summary>
        /// <param name="enumValue">The enum Value itself </param>
        /// <returns>The translated string</returns>
        public string LocalizeEnumValue(object enumValue)
        {
            // A null value throws at GetType. Enum.GetName gives null for a value with no name of
            // its own, such as a combination of flags, and the key then ends in "_".
            Type type = enumValue.GetType();
            string name = Enum.GetName(type, enumValue);
            return this.LocalizeEnumValue(type.Name, name);
        }

        /// <summary>
        /// Method resolves translation of an enum value with passing enumTypeName and enumValueName.
        /// </summary>
        /// <param name="enumTypeName"> Name of the enum(for example: EnergySourceType) </param>
        /// <param name="enumValueName">name of the value in enum (for example: Diesesl) </param>
        /// <returns></returns>
        public string LocalizeEnumValue(string enumTypeName, string enumValueName)
        {
            // The key uses the unqualified type name. Through LocalizeString's defaults, a miss
            // returns e.g. "@EnergySourceType_Diesel@".
            return this.LocalizeString(enumTypeName + "_" + enumValueName);
        }

        /// <summary>
        /// Returns the time, passed to this method, formatted according to the culture.
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public virtual string LocalizeTime(DateTime dateTime)
        {
            // Uses the culture's short time pattern, e.g. "h:mm tt" for en-US, which gives "3:05
            // PM" for 15:05.
            return dateTime.ToString(this.CurrentCulture.DateTimeFormat.ShortTimePattern, CurrentCulture.DateTimeFormat);
        }
    }
}
