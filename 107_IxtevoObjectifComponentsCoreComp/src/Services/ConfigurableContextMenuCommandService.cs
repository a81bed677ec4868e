using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    /// <summary>
    /// Defines the known context menu command groups and their localization keys, and validates and
    /// sets up configurable context menu commands.
    /// </summary>
    public static class ConfigurableContextMenuCommandService
    {
        private const string ValidationContextMenuGroupIsNullLocalizationKey = "GenericDialog_Validation_ContextMenuGroupIsNull";

        private const string ValidationNameIsEmptyLocalizationKey = "GenericDialog_Validation_NameIsEmpty";

        private const string ValidationStereotypeIsNullLocalizationKey = "GenericDialog_Validation_StereoTypeIsNull";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "destructive commands" - delete ...
        /// </summary>
        public const string GroupDestructiveCommands = "DestructiveCommands";

        /// <summary>
        /// Localization key for the category name "destructive commands"
        /// </summary>
        public const string GroupDestructiveLocalizationKey = "ContextMenuGroup_Definition_DestructiveCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "element rights"
        /// </summary>
        public const string GroupElementRightsCommands = "ElementRightCommands";

        /// <summary>
        /// Localization key for the category name "element rights"
        /// </summary>
        public const string GroupElementRightsLocalizationKey = "ContextMenuGroup_Definition_ElementRightCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Goto" - jump to ...
        /// </summary>
        public const string GroupGotoNavigationCommands = "GotoNavigationCommands";

        /// <summary>
        /// Localization key for the category name "Goto"
        /// </summary>
        public const string GroupGotoNavigationLocalizationKey = "ContextMenuGroup_Definition_GotoNavigationCommands_Subgroup";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Imaging"
        /// </summary>

        public const string GroupImagingCommands = "ImagingCommands";

        /// <summary>
        /// Localization key for the category
        /// </summary>
        public const string GroupImagingCommandsLocalizationKey = "ContextMenuGroup_Definition_ImagingCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "linking commands" - link to...
        /// </summary>
        public const string GroupLinkCommands = "LinkCommands";

        /// <summary>
        /// Localization key for the category name "linking commands"
        /// </summary>
        public const string GroupLinkCommandsLocalizationKey = "ContextMenuGroup_Definition_LinkCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "manipulative commands" - rename, exchange ...
        /// </summary>
        public const string GroupManipulativeCommands = "ManipulativeCommands";

        /// <summary>
        /// Localization key for the category name "manipulative commands"
        /// </summary>
        public const string GroupManipulativeCommandsLocalizationKey = "ContextMenuGroup_Definition_ManipulativeCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "user defined"
        /// </summary>
        public const string GroupUserDefinedCommands = "UserDefinedContextMenuGroupKey";

        /// <summary>
        /// Localization key for the category name "user defined"
        /// </summary>
        public const string GroupUserDefinedCommandsLocalizationKey = "ContextMenuGroup_Definition_UserDefined";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Product-line extension dynamic commands" - filters...
        /// </summary>
        public const string GroupProductlineExtensionDynamicCommands = "ProductlineExtensionDynamicCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Constructive dynamic commands" - create element ...
        /// </summary>
        public const string GroupConstructiveDynamicCommands = "ConstructiveDynamicCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Constructive tile content menu commands" - create subnode ...
        /// </summary>
        public const string GroupConstructiveTileContentCommands = "ConstructiveTileContentCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Navigation commands" - open details ...
        /// </summary>
        public const string GroupNavigationCommands = "NavigationCommands";

        /// <summary>
        /// Localization key for the category name "Navigation"
        /// </summary>
        public const string GroupNavigationCommandsLocalizationKey = "ContextMenuGroup_Definition_NavigationCommands";

        /// <summary>
        /// Constant string identifying the commands inside the
        /// context menu group "Revision commands" - branch, merge ...
        /// </summary>
        public const string GroupRevisionCommands = "RevisionCommands";

        /// <summary>
        /// Localization key for the category name "revision commands"
        /// </summary>
        public const string GroupRevisionCommandsLocalizationKey = "ContextMenuGroup_Definition_RevisionCommands";

        /// <summary>
        /// A null or empty name leaves both properties unchanged. A name that is not a known group
        /// key shows the user-defined group as selected, but the exact name is still kept in
        /// ContextMenuGroupName.
        /// </summary>
        private static void SetSelectedContextMenuGroup(this IConfigurableContextMenuCommandView contextView,
                                                        string contextMenuGroupName)
        {
            if (string.IsNullOrEmpty(contextMenuGroupName))
            {
                return;
            }

            contextView.SelectedKnownContextMenuGroupName =
                contextView.KnownContextMenuGroupsWithLocalization.Any(g => g.Key.Equals(contextMenuGroupName))
                    ? contextMenuGroupName
                    : GroupUserDefinedCommands;

            contextView.ContextMenuGroupName = contextMenuGroupName;
        }

        /// <summary>
        /// Returns null when the string is valid, or the localized error text when it is null or
        /// empty. Callers treat a non-null result as a validation error.
        /// </summary>
        public static string ValidateIsNullOrEmpty(this string stringToCheck, string errorLocalizationKey)
        {
            if (!string.IsNullOrEmpty(stringToCheck))
            {
                return null;
            }

            return LocalizationService.Localize(errorLocalizationKey);
        }

        private static void ApplyCommandLocalizations(this IConfigurableContextMenuCommandView contextView)
        {
            // Invalid or empty stored XML gives empty localizations instead of an exception.
            var localizations = contextView.Localizations.SafeDeserializeUserDefinedCommandLocalizations();

            contextView.GermanLocalization = localizations.GermanLocalization;

            contextView.EnglishLocalization = localizations.EnglishLocalization;
        }
        
        /// <summary>
        /// A new instance is built on each call, so callers can change the result without affecting
        /// anyone else.
        /// </summary>
        private static UserDefinedCommandLocalizations GetDefaultUserDefinedCommandLocalizations()
        {
            return new UserDefinedCommandLocalizations
            {
                GermanLocalization = string.Empty,
                EnglishLocalization = string.Empty
            };
        }

        /// <summary>
        /// Adds the addDestructiveCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddDestructiveCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            // The indexer assignment overwrites an existing entry, so calling this twice doesn't
            // throw. Returning the same dictionary lets the Add calls be chained.
            localizationKeyByCommandGroupName[GroupDestructiveCommands] =
                GroupDestructiveLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the elementRightCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddElementRightsCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupElementRightsCommands] =
                GroupElementRightsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the navigationCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddGotoNavigationCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupGotoNavigationCommands] =
                GroupGotoNavigationLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the imagingCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddImagingCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupImagingCommands] =
                GroupImagingCommandsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the linkCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddLinkCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupLinkCommands] =
                GroupLinkCommandsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the manipulativeCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddManipulativeCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupManipulativeCommands] =
                GroupManipulativeCommandsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the navigationCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddNavigationCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupNavigationCommands] =
                GroupNavigationCommandsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the revisionCommands group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddRevisionCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupRevisionCommands] =
                GroupRevisionCommandsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Adds the userDefined group localization to the dictionary.
        /// </summary>
        /// <param name="localizationKeyByCommandGroupName">Name of the localization key by command group.</param>
        /// <returns></returns>
        public static Dictionary<string, string> AddUserDefinedCommands(
            this Dictionary<string, string> localizationKeyByCommandGroupName)
        {
            localizationKeyByCommandGroupName[GroupUserDefinedCommands] =
                GroupUserDefinedCommandsLocalizationKey;

            return localizationKeyByCommandGroupName;
        }

        /// <summary>
        /// Comparison is ordinal and case sensitive against "UserDefinedContextMenuGroupKey".
        /// </summary>
        public static bool IsUserDefinedGroupCommands(this string commandGroupName)
        {
            return commandGroupName != null && GroupUserDefinedCommands.Equals(commandGroupName);
        }

        /// <summary>
        /// Sets up the configurable context menu command based on definition after copying.
        /// </summary>
        /// <param name="contextView">The context menu command.</param>
        /// <param name="contextMenuGroupName">The context menu group name.</param>
        public static void SetupOnCopyFromViewData(this IConfigurableContextMenuCommandView contextView, string contextMenuGroupName)
        {
            // Localizations are applied first, then the group. If no group name results, the
            // selected known group fills it in.
            contextView.ApplyCommandLocalizations();

            contextView.SetSelectedContextMenuGroup(contextMenuGroupName);

            // Covers a null or empty contextMenuGroupName, which leaves the view's group name
            // untouched, as well as one that was already empty.
            if (string.IsNullOrEmpty(contextView.ContextMenuGroupName))
            {
                contextView.ContextMenuGroupName = contextView.SelectedKnownContextMenuGroupName;
            }
        }
        
        /// <summary>
        /// Serializes the localizations.
        /// </summary>
        /// <param name="contextView">The context view to be used.</param>
        /// <returns>The serialized localizations.</returns>
        public static string SerializeLocalizations(this IConfigurableContextMenuCommandView contextView)
        {
            return BuildAndSerializeLocalizations(contextView.EnglishLocalization, contextView.GermanLocalization);
        }

        /// <summary>
        /// Parameter order is English first, but the object sets both fields by name, so the order
        /// can't swap them.
        /// </summary>
        public static string BuildAndSerializeLocalizations(string englishLocalization, string germanLocalization)
        {
            var userDefinedCommandLocalizations = new UserDefinedCommandLocalizations
                {
                    GermanLocalization = germanLocalization,
                    EnglishLocalization = englishLocalization
                };

            return userDefinedCommandLocalizations.ToXml();
        }

        /// <summary>
        /// Deserializes the user defined command localizations.
        /// Gets the default localizations, if the given value is invalid.
        /// </summary>
        /// <param name="serializedLocalization">The serialized user defined commands.</param>
        /// <returns>The user defined command localizations.</returns>
        public static UserDefinedCommandLocalizations SafeDeserializeUserDefinedCommandLocalizations(
            this string serializedLocalization)
        {
            if (string.IsNullOrEmpty(serializedLocalization))
            {
                return GetDefaultUserDefinedCommandLocalizations();
            }

            try
            {
                return UserDefinedCommandLocalizations.FromXml(serializedLocalization);
            }
            catch (Exception)
            {
                return GetDefaultUserDefinedCommandLocalizations();
            }
        }

        /// <summary>
        /// Only top-level commands need a group name. Nested commands always pass this check.
        /// </summary>
        public static string VerifyContextMenuGroupName(this IConfigurableContextMenuCommandView contextView)
        {
            if (!contextView.IsTopLevelCommandInContextMenu)
            {
                return null;
            }
            
            return contextView.ContextMenuGroupName.ValidateIsNullOrEmpty(ValidationContextMenuGroupIsNullLocalizationKey);
        }

        public static string VerifyName(this IConfigurableContextMenuCommandView contextView)
        {
            return contextView.Name.ValidateIsNullOrEmpty(ValidationNameIsEmptyLocalizationKey);
        }

        /// <summary>
        /// Only null fails here. An empty StereoTypeId passes, unlike the name checks. A null view
        /// also reports the stereotype error rather than throwing.
        /// </summary>
        public static string VerifyStereoType(this IConfigurableContextMenuCommandView contextView)
        {
            var stringToCheck = contextView?.StereoTypeId;

            if (stringToCheck != null)
            {
                return null;
            }

            return LocalizationService.Localize(ValidationStereotypeIsNullLocalizationKey);
        }
    }
}
