/*
 * Collects everything needed to resolve text placeholders when a pattern is applied in a project
 * or organization context, and exposes it as lookup tables. Each constructor records the context
 * and then runs three steps in order. InitPlaceholders turns the supplied TextPlaceholderInfo list
 * into plain, RTF and name-only dictionaries keyed by the braced placeholder text.
 * InitPlaceholderReplacements derives the project, organization, user and date strings.
 * InitDynamicPlaceholders maps regex-form keys of the predefined placeholders to delegates that
 * read those strings. For $targetName, callers load the owner-id-to-name table through
 * InitTargetNamesByHierarchicalOwnerId, then call SetCurrentTargetEntityNamePlaceholderValue per
 * entity, which rewrites that one entry in all three dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects
{
    public class ApplyPatternInfo
    {
        #region Pattern Placeholder Constants

        /// <summary>
        /// Each constant is a regex fragment: an escaped dollar sign and the name inside a capture
        /// group. GeneratePlaceholder or GenerateRtfPlaceholder wraps it in braces to form the keys
        /// of the predefined dynamic dictionaries.
        /// </summary>
        private const string PatternContextNamePlaceholder = @"(\$contextElement.Name)";
        private const string ProjectNamePlaceholder = @"(\$projectName)";
        private const string ProjectIdPlaceholder = @"(\$projectID)";
        private const string OrganizationNamePlaceholder = @"(\$organizationName)";
        private const string OrganizationIdPlaceholder = @"(\$organizationID)";
        private const string UserNamePlaceholder = @"(\$userName)";
        private const string ShortDatePlaceholder = @"(\$shortDate)";
        private const string TimeStampPlaceholder = @"(\$timeStamp)";
        private const string IdentifierPlaceholder = @"(\$identifier)";
        private const string NamePlaceholder = @"(\$name)";

        #endregion

        #region Locale Specific Constants

        // The country code en-GB cannot be used because of the TimeStamp formatting issue.
        private const string GeographicalRegionEnglish = "EN";

        /// <summary>
        /// General date short time format specifier.
        /// </summary>
        public const string GeneralDateShortTimeFormatSpecifier = "g";

        #endregion

        // The regular expression pattern used for extracting placeholder names.       
        public static readonly Regex PlaceholderNameExpression = new Regex(@"{((\$)(projectName|projectId|organizationName|organizationId|userName|shortDate|timeStamp|name|identifier|contextName|contextParentName|targetName))}|{((?!\$)[^}]+)}", RegexOptions.Compiled);

        // The regular expression pattern used for extracting Rtf placeholder names.       
        public static readonly Regex RtfPlaceholderNameExpression = new Regex(@"\\{((\$)(projectName|projectId|organizationName|organizationId|userName|shortDate|timeStamp|name|identifier|contextName|contextParentName|targetName))\\}|\\{((?!\$)[^}]+)\\}", RegexOptions.Compiled);

        /// <summary>
        /// Regex-form keys built once from the fragments above, e.g. "{(\$identifier)}" for plain
        /// text and "\\{(\$identifier)\\}" for RTF, where the doubled backslash matches one literal
        /// backslash.
        /// </summary>
        public static readonly string RegexIdentifierPlaceholder = GeneratePlaceholder(IdentifierPlaceholder);
        public static readonly string RegexRtfIdentifierPlaceholder = GenerateRtfPlaceholder(IdentifierPlaceholder);
        public static readonly string RegexNamePlaceholder = GeneratePlaceholder(NamePlaceholder);
        public static readonly string RegexRtfNamePlaceholder = GenerateRtfPlaceholder(NamePlaceholder);

        // Timestamp format may vary based on the region. Following culture descriptions need to be added to retain the locale specific timestamp format.
        public static readonly CultureInfo TimestampEnglishCultureInfo = CultureInfo.CreateSpecificCulture("en-us");

        /// <summary>
        /// GetTimeStamp uses this culture for every region whose Culture is not exactly "EN",
        /// including a missing region.
        /// </summary>
        public static readonly CultureInfo TimestampGermanCultureInfo = CultureInfo.CreateSpecificCulture("de-de");

        /// <summary>
        /// Keys of the $targetName entry in the plain and RTF dictionaries, recorded by
        /// InitPlaceholders; they stay null when no $targetName placeholder was supplied.
        /// </summary>
        private string _targetNamePlaceholderKey;
        private string _targetNameRtfPlaceholderKey;
        /// <summary>
        /// Key of TargetNamesByHierarchicalOwnerId whose name is currently written into the
        /// dictionaries; null means the default "targetName" value is in place.
        /// </summary>
        private string _currentTargetNameHierarchicalOwnerId;
        private IList<TextPlaceholderInfo> _placeholders;

        public Organization ProjectParentOrganization { get; private set; }

        public IElement ApplyPatternContextEntity { get; private set; }

        public Project Project { get; private set; }

        private GeographicalRegion GeographicalRegion { get; set; }

        public Organization Organization { get; private set; }

        public string ContextName { get; private set; }

        public ExportContextKind ExportContextKind { get; private set; }

        public long ContextId { get; private set; }

        public DatabaseUser DbUser { get; private set; }

        public ProjectUser ProjectUser { get; private set; }

        public User OrganizationUser { get; private set; }

        public DateTime CurrentDate { get; private set; }

        /// <summary>
        /// Holds only infos flagged IsNamePlaceholder, under the same "{name}" keys and values as
        /// AllPlaceholders.
        /// </summary>
        public IDictionary<string, string> NamePlaceholders { get; private set; }

        /// <summary>
        /// Dictionary with relative hierarchical entity id (e.g. project.component2.req3) as key
        /// and the corresponding target entity name as value. This is used for name child placeholder
        /// which may contain different target entity names based on source entity id.
        /// </summary>
        public IDictionary<string, string> TargetNamesByHierarchicalOwnerId { get; private set; }

        public IDictionary<string, IList<PropertyPlaceholderInfo>> EntityPropertyPlaceholders { get; set; }

        /// <summary>
        /// Keys come from GeneratePlaceholder, e.g. "{$contextName}"; when two infos share a name,
        /// the first value added is kept.
        /// </summary>
        public IDictionary<string, string> AllPlaceholders { get; private set; }

        /// <summary>
        /// Keys and values are RTF-escaped, e.g. "{$contextName}" becomes the key
        /// "\{$contextName\}", so they can be matched as literal text inside RTF content.
        /// </summary>
        public IDictionary<string, string> AllRtfPlaceholders { get; private set; }

        /// <summary>
        /// The delegates read the backing properties each time they are invoked rather than
        /// capturing values at construction.
        /// </summary>
        public IDictionary<string, Func<string>> AllPredefinedDynamicPlaceholders { get; private set; }

        public IDictionary<string, Func<string>> AllPredefinedDynamicRtfPlaceholders { get; private set; }

        public string ProjectName { get; private set; }

        public string ProjectShortName { get; private set; }

        public string OrganizationName { get; private set; }

        public string OrganizationShortName { get; private set; }

        public string UserName { get; private set; }

        public string ShortDate { get; private set; }

        public string TimeStamp { get; private set; }

        /// <summary>
        /// Set when any supplied placeholder is named $targetName;
        /// SetCurrentTargetEntityNamePlaceholderValue does nothing while it is false.
        /// </summary>
        public bool HasParentEntityNamePlaceholder { get; private set; }

        public ApplyPatternInfo(
            IElement applyPatternContextEntity,
            Project project,
            DatabaseUser databaseUser,
            ProjectUser projectUser,
            IList<TextPlaceholderInfo> placeholderNames,
            IDictionary<string, IList<PropertyPlaceholderInfo>> entityPropertyPlaceholders)
        {
            ApplyPatternContextEntity = applyPatternContextEntity ?? throw new ArgumentNullException(nameof(applyPatternContextEntity));
            Project = project ?? throw new ArgumentNullException(nameof(project));
            // nameof on a member access yields only the member name, so the exception reports
            // "ParentOrganization".
            Organization = project.ParentOrganization ?? throw new ArgumentNullException(nameof(project.ParentOrganization));
            ContextName = project.Name;
            ContextId = project.Id;
            DbUser = databaseUser ?? throw new ArgumentNullException(nameof(databaseUser));
            ProjectUser = projectUser;
            // Captured once, so ShortDate and TimeStamp are both derived from the same local time.
            CurrentDate = DateTime.Now;
            GeographicalRegion = project.GeographicalRegion;
            ExportContextKind = ExportContextKind.Project;
            TargetNamesByHierarchicalOwnerId = new Dictionary<string, string>();
            EntityPropertyPlaceholders = entityPropertyPlaceholders;

            // The order matters: InitPlaceholders reads ApplyPatternContextEntity, and
            // InitPlaceholderReplacements reads DbUser, CurrentDate and GeographicalRegion, all of
            // which are assigned above.
            InitPlaceholders(placeholderNames);
            InitPlaceholderReplacements();
            InitDynamicPlaceholders();
        }

        public ApplyPatternInfo(
            IElement applyPatternContextEntity,
            Organization organization,
            DatabaseUser databaseUser,
            User organizationUser,
            IList<TextPlaceholderInfo> placeholderNames,
            IDictionary<string, IList<PropertyPlaceholderInfo>> entityPropertyPlaceholders)
        {
            ApplyPatternContextEntity = applyPatternContextEntity ?? throw new ArgumentNullException(nameof(applyPatternContextEntity));
            Organization = organization ?? throw new ArgumentNullException(nameof(organization));
            ContextName = organization.Name;
            ContextId = organization.Id;
            // No null check here, unlike databaseUser, so OrganizationUser may be null.
            OrganizationUser = organizationUser;
            DbUser = databaseUser ?? throw new ArgumentNullException(nameof(databaseUser));
            CurrentDate = DateTime.Now;
            GeographicalRegion = organization.GeographicalRegion;
            ExportContextKind = ExportContextKind.Organization;
            TargetNamesByHierarchicalOwnerId = new Dictionary<string, string>();
            EntityPropertyPlaceholders = entityPropertyPlaceholders;

            InitPlaceholders(placeholderNames);
            InitPlaceholderReplacements();
            InitDynamicPlaceholders();
        }

        public Organization GetTopMostOrganization()
        {
            // In the organization context Project is null and the organization's chain is used; in
            // the project context a null result from the project also falls back to Organization.
            return Project?.GetTopmostOrganization() ?? Organization.GetTopmostOrganization();
        }

        private void InitPlaceholderReplacements()
        {
            // In the organization context ProjectName and ProjectShortName stay null.
            if (Project != null)
            {
                ProjectName = Project.Name;
                // Normalises a null short name to an empty string, so the ID delegates return ""
                // instead of null.
                ProjectShortName = string.IsNullOrEmpty(Project.ShortName) ? string.Empty : Project.ShortName;
            }

            var organization = ProjectParentOrganization ?? Organization;
            OrganizationName = organization.Name;
            OrganizationShortName = string.IsNullOrEmpty(organization.ShortName) ? string.Empty : organization.ShortName;

            UserName = DbUser.FullName;
            // Uses the current thread culture, whereas TimeStamp uses one of the two fixed
            // cultures.
            ShortDate = CurrentDate.ToShortDateString();
            TimeStamp = GetTimeStamp();
        }

        private string GetTimeStamp()
        {
            // An exact, case-sensitive comparison of the region's Culture with "EN" selects en-US
            // general date with short time; any other value, or no region, selects de-DE.
            var timeStamp = GeographicalRegion?.Culture == GeographicalRegionEnglish ?
                            $"{CurrentDate.ToString(GeneralDateShortTimeFormatSpecifier, TimestampEnglishCultureInfo)}" :
                            $"{CurrentDate.ToString(GeneralDateShortTimeFormatSpecifier, TimestampGermanCultureInfo)}";
            return timeStamp;
        }

        private void InitPlaceholders(IList<TextPlaceholderInfo> placeholderNames)
        {
            _placeholders = placeholderNames;

            NamePlaceholders = new Dictionary<string, string>();
            AllPlaceholders = new Dictionary<string, string>();
            AllRtfPlaceholders = new Dictionary<string, string>();

            // A null placeholderNames list throws here when the loop starts.
            foreach (TextPlaceholderInfo placeholderInfo in _placeholders)
            {
                bool isTargetEntityNamePlaceholder = false;
                string placeholderValue = placeholderInfo.PlaceholderValue;
                // Only these three names get special values; every other placeholder keeps the
                // value supplied in its info, which may be null.
                switch (placeholderInfo.PlaceholderName)
                {
                    case "$contextName":
                        // For example, a supplied value of " $contextName " trims to the key
                        // itself, so the context entity's name is used instead.
                        placeholderValue = EnsureValueIsSet(placeholderValue, "$contextName", ApplyPatternContextEntity.Name);
                        break;
                    case "$contextParentName":
                        // If the context entity has no owner, the value becomes null.
                        placeholderValue = EnsureValueIsSet(placeholderValue, "$contextParentName", ApplyPatternContextEntity?.Owner?.Name);
                        break;
                    case "$targetName":
                        HasParentEntityNamePlaceholder = true;
                        isTargetEntityNamePlaceholder = true;
                        // The supplied value is discarded; "targetName" is the default until
                        // SetCurrentTargetEntityNamePlaceholderValue finds a matching owner id.
                        placeholderValue = "targetName";
                        break;
                }

                // The plain key wraps the raw name, e.g. "{$targetName}"; the RTF key RTF-escapes
                // the name and wraps it in escaped braces, e.g. "\{$targetName\}".
                var generatedPlaceholderKey = GeneratePlaceholder(placeholderInfo.PlaceholderName);
                var generatedRtfPlaceholderKey = GenerateRtfPlaceholderForStringReplace(placeholderInfo.PlaceholderName);

                if (isTargetEntityNamePlaceholder)
                {
                    _targetNamePlaceholderKey = generatedPlaceholderKey;
                    _targetNameRtfPlaceholderKey = generatedRtfPlaceholderKey;
                }

                // The RTF dictionary receives the escaped form of the same value, so both
                // dictionaries stay in step for every key.
                AddPlaceholderKeyWithValue(AllPlaceholders, generatedPlaceholderKey, placeholderValue);
                AddPlaceholderKeyWithValue(AllRtfPlaceholders, generatedRtfPlaceholderKey, GetRtfCompatibleString(placeholderValue));

                if (placeholderInfo.IsNamePlaceholder)
                {
                    AddPlaceholderKeyWithValue(NamePlaceholders, generatedPlaceholderKey, placeholderValue);
                }
            }
        }

        /// <summary>
        /// Finds the first stored owner id that is a prefix of hierarchicalOwnerId and writes its
        /// target name into the $targetName entries. Because the table is filled longest key first,
        /// "project.c1.req1.content" wins over "project.c1.req1" for "project.c1.req1.content.p1".
        /// A null argument throws once the table holds any entry.
        /// </summary>
        internal void SetCurrentTargetEntityNamePlaceholderValue(string hierarchicalOwnerId)
        {
            if (!HasParentEntityNamePlaceholder)
            {
                return;
            }

            string newTargetEntityNameKey = null;
            // Used when no stored owner id is a prefix, which restores the default value set in
            // InitPlaceholders.
            string newTargetNameValue = "targetName";
            foreach (KeyValuePair<string, string> keyValuePair in TargetNamesByHierarchicalOwnerId)
            {
                if (hierarchicalOwnerId.StartsWith(keyValuePair.Key))
                {
                    newTargetEntityNameKey = keyValuePair.Key;
                    newTargetNameValue = keyValuePair.Value;
                    break;
                }
            }

            // Skips rewriting when the same owner-id entry already applies. On a first call with
            // no match, both are null, and the dictionaries already hold "targetName".
            if (_currentTargetNameHierarchicalOwnerId == newTargetEntityNameKey)
            {
                return;
            }

            // Updating _currentTargetNameHierarchicalOwnerId, so that value replacement for target entity placeholder
            // can be skipped if there are multiple property placeholders in same entity.
            _currentTargetNameHierarchicalOwnerId = newTargetEntityNameKey;
            ReplaceValueOfPlaceholder(AllPlaceholders, _targetNamePlaceholderKey, newTargetNameValue);
            ReplaceValueOfPlaceholder(AllRtfPlaceholders, _targetNameRtfPlaceholderKey, GetRtfCompatibleString(newTargetNameValue));
            // NamePlaceholders is only changed if $targetName was flagged as a name placeholder,
            // because the replace helper ignores absent keys.
            ReplaceValueOfPlaceholder(NamePlaceholders, _targetNamePlaceholderKey, newTargetNameValue);
        }

        /// <summary>
        /// Returns the entity name when the trimmed value is null, empty or equal to the
        /// placeholder key; otherwise it returns the trimmed value.
        /// </summary>
        private string EnsureValueIsSet(string placeholderValue, string placeholderKey, string name)
        {
            var updatedPlaceholderValue = placeholderValue?.Trim();

            if (string.IsNullOrEmpty(updatedPlaceholderValue))
            {
                return name;
            }

            if (updatedPlaceholderValue == placeholderKey)
            {
                return name;
            }

            return updatedPlaceholderValue;
        }

        /// <summary>
        /// Both dictionaries use the regex-form keys, so the values are found by matching patterns
        /// rather than by literal lookup. The ID placeholders return short names, not numeric ids.
        /// </summary>
        private void InitDynamicPlaceholders()
        {
            AllPredefinedDynamicPlaceholders = new Dictionary<string, Func<string>>
            {
                {GeneratePlaceholder(PatternContextNamePlaceholder), () => ApplyPatternContextEntity.Name},
                {GeneratePlaceholder(ProjectNamePlaceholder), () => ProjectName},
                {GeneratePlaceholder(ProjectIdPlaceholder), () => ProjectShortName},
                {GeneratePlaceholder(OrganizationNamePlaceholder), () => OrganizationName},
                {GeneratePlaceholder(OrganizationIdPlaceholder), () => OrganizationShortName},
                {GeneratePlaceholder(UserNamePlaceholder), () => UserName},
                {GeneratePlaceholder(ShortDatePlaceholder), () => ShortDate},
                {GeneratePlaceholder(TimeStampPlaceholder), () => TimeStamp},
            };

            AllPredefinedDynamicRtfPlaceholders = new Dictionary<string, Func<string>>
            {
                {GenerateRtfPlaceholder(PatternContextNamePlaceholder), () => GetRtfCompatibleString(ApplyPatternContextEntity.Name)},
                {GenerateRtfPlaceholder(ProjectNamePlaceholder), () => GetRtfCompatibleString(ProjectName)},
                {GenerateRtfPlaceholder(ProjectIdPlaceholder), () => GetRtfCompatibleString(ProjectShortName)},
                {GenerateRtfPlaceholder(OrganizationNamePlaceholder), () => GetRtfCompatibleString(OrganizationName)},
                {GenerateRtfPlaceholder(OrganizationIdPlaceholder), () => GetRtfCompatibleString(OrganizationShortName)},
                {GenerateRtfPlaceholder(UserNamePlaceholder), () => GetRtfCompatibleString(UserName)},
                {GenerateRtfPlaceholder(ShortDatePlaceholder), () => GetRtfCompatibleString(ShortDate)},
                {GenerateRtfPlaceholder(TimeStampPlaceholder), () => GetRtfCompatibleString(TimeStamp)},
            };
        }

        /// <summary>
        /// For example, "$name" gives "{$name}"; the doubled braces in the interpolated string
        /// produce single literal braces.
        /// </summary>
        public static string GeneratePlaceholder(string placeholderName)
        {
            return $@"{{{placeholderName}}}";
        }

        /// <summary>
        /// For example, "$name" gives "\\{$name\\}", a regex that matches the literal RTF text
        /// "\{$name\}".
        /// </summary>
        public static string GenerateRtfPlaceholder(string placeholderName)
        {
            return $@"\\{{{placeholderName}\\}}";
        }

        /// <summary>
        /// Unlike GenerateRtfPlaceholder, this produces the literal text "\{...\}" with the name
        /// itself RTF-escaped, for use in plain string replacement.
        /// </summary>
        public static string GenerateRtfPlaceholderForStringReplace(string placeholderName)
        {
            return $@"\{{{GetRtfCompatibleString(placeholderName)}\}}";
        }

        /// <summary>
        /// Applies escaping rules for the "div" RTF tags to get a valid RTF string
        /// </summary>
        /// <param name="sourceString"></param>
        /// <returns>An RTF valid string</returns>
        public static string GetRtfCompatibleString(string sourceString)
        {
            // Null and empty input are returned unchanged, so callers may receive null back.
            if (string.IsNullOrEmpty(sourceString))
            {
                return sourceString;
            }

            var sb = new StringBuilder();

            foreach (char c in sourceString)
            {
                // Printable ASCII is copied as is, except backslash and braces, which get a
                // backslash prefix, e.g. "a{b" becomes "a\{b".
                if (c >= 0x20 /* space */ && c < 128 /*ASCII*/)
                {
                    switch (c)
                    {
                        case '\\':
                        case '{':
                        case '}':
                            sb.Append('\\');
                            break;
                        default:
                            break;
                    }
                    sb.Append(c);
                }
                else if (c < (char)0x20 || (c >= (char)128 && c <= (char)0xFF))
                {
                    // Control characters and Latin-1 characters become a hex escape without
                    // padding, e.g. 'é' (0xE9) gives "\'e9" and a line feed gives "\'a".
                    sb.Append(string.Format("\\'{0:x}", (byte)c));
                }
                else
                {
                    sb.Append(string.Format("\\u{0}?", (short)c));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// When the key is already present, the existing entry is kept and the new value is
        /// ignored.
        /// </summary>
        private void AddPlaceholderKeyWithValue(IDictionary<string, string> contextDictionary, string placeholderKey, string placeholderValue)
        {
            if (contextDictionary.ContainsKey(placeholderKey))
            {
                return;
            }

            contextDictionary.Add(placeholderKey, placeholderValue);
        }

        /// <summary>
        /// When the key is absent, including a null-safe miss for a never-registered $targetName
        /// key, the dictionary is left unchanged.
        /// </summary>
        private void ReplaceValueOfPlaceholder(IDictionary<string, string> contextDictionary, string placeholderKey, string placeholderValue)
        {
            if (!contextDictionary.ContainsKey(placeholderKey))
            {
                return;
            }

            contextDictionary[placeholderKey] = placeholderValue;
        }

        /// <summary>
        /// Each call appends to the existing table, so the longest-first order holds only within
        /// one call. A key that is already present makes Add throw.
        /// </summary>
        internal void InitTargetNamesByHierarchicalOwnerId(IDictionary<string, string> targetNamesByHierarchicalOwnerId)
        {
            if (targetNamesByHierarchicalOwnerId == null)
            {
                throw new ArgumentNullException(nameof(targetNamesByHierarchicalOwnerId));
            }

            // Longer entries at first place because otherwise relative path handling
            // might get problems e.g project.component1.requirement1.content refers also to
            // project.component1.requirement1.content.paragraph1 element and correct target
            // entity name cannot be found for content.paragraph1.
            foreach (var targetEntityNameInfo in targetNamesByHierarchicalOwnerId.OrderByDescending(i => i.Key))
            {
                TargetNamesByHierarchicalOwnerId.Add(targetEntityNameInfo.Key, targetEntityNameInfo.Value);
            }
        }
    }
}
