/*
 * Holds the outcome of synchronizing one REST API item with one requirement and turns it into a
 * pipe-separated message that the client localizes. The caller fills the properties;
 * ToStringForClientLocalization builds a readable item description from the id, type name and
 * name, orders the requirement and item parameters by ContextIsRequirement, and then picks the
 * message key by ResultKind. The key and its parameters travel as one string, with "_MESSAGE_"
 * first and the parts split by "|".
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps
{
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// One log line per synchronized item; only the properties read by
    /// ToStringForClientLocalization shape the message text.
    /// </summary>
    public class RestApiSynchronizationLogEntry
    {
        /// <summary>
        /// The requirement id
        /// </summary>
        public  EntityId RequirementId { get; set; }
        /// <summary>
        /// Plain text parameter; for CannotCreateDependsDependency it is the only parameter in the
        /// message.
        /// </summary>
        public  string RequirementName { get; set; }

        /// <summary>
        /// Shown in parentheses at the front of the item description, e.g. "(42)".
        /// </summary>
        public  string RestApiItemId { get; set; }

        public  string RestApiItemTypeName { get; set; }

        public  string RestApiItemName { get; set; }

        /// <summary>
        /// Chooses the message key; a kind not handled in the switch below yields an empty string.
        /// </summary>
        public  RestApiSynchronisationResultKind ResultKind { get; set; }

        public  List<string> DetailMessages { get; set; }

        /// <summary>
        /// represents whether the sync context is Requirement
        /// </summary>
        public bool ContextIsRequirement { get; set; }

        /// <summary>
        /// Converts the instance of RestApiSynchronizationLogEntry class into localization package format, client side can localize this string later in their language.
        /// </summary>
        /// <param name="restApiItemTypeLocalizationKey"></param>
        /// <returns></returns>
        public string ToStringForClientLocalization(string restApiItemTypeLocalizationKey)
        {
            // The prefixed string stands for a localization key, not literal text, so the client
            // can translate the item type name.
            string restApiItemTypeLocalizationString = string.Concat("_METALOCALIZATIONKEY_", restApiItemTypeLocalizationKey);
            // The requirement type is named by the full type name of Requirement, so it is
            // localized like any other type key.
            string requirementLocalizationString = string.Concat("_METALOCALIZATIONKEY_", typeof(Requirement).FullName);

            string localizationParameter1;
            string localizationParameter2;
            string localizationParameter3;
            string localizationParameter4;

            // localizationParameter 1: Information about REST Api item (Name and/or ID) 1. parameter
            string restApiItemNameAndId = string.Empty;
            // Id, type name and name are appended in that order, each only if not blank; e.g.
            // "42", "Bug", "Login fails" gives "(42) Bug Login fails".
            if (!string.IsNullOrWhiteSpace(RestApiItemId))
            {
                restApiItemNameAndId = string.Format("({0})", RestApiItemId);
            }
            if (!string.IsNullOrWhiteSpace(RestApiItemTypeName))
            {
                // Trim removes the leading space left when the id was blank, so type "Bug" alone
                // gives "Bug", not " Bug".
                restApiItemNameAndId = string.Format("{0} {1}", restApiItemNameAndId, RestApiItemTypeName).Trim();
            }
            if (!string.IsNullOrWhiteSpace(RestApiItemName))
            {
                // With all three parts blank the description stays empty.
                restApiItemNameAndId = string.Format("{0} {1}", restApiItemNameAndId, RestApiItemName).Trim();
            }

            // The synchronized side comes first in the message: requirement type and name, then
            // item type and description; otherwise the item leads and the requirement follows.
            if (ContextIsRequirement)
            {
                localizationParameter1 = requirementLocalizationString;
                localizationParameter2 = RequirementName;
                localizationParameter3 = restApiItemTypeLocalizationString;
                localizationParameter4 = restApiItemNameAndId;
            }
            else
            {
                localizationParameter1 = restApiItemTypeLocalizationString;
                localizationParameter2 = restApiItemNameAndId;
                localizationParameter3 = requirementLocalizationString;
                localizationParameter4 = RequirementName;
            }

            string localizationString = string.Empty;
            // Every message begins with "_MESSAGE_", then the key, then the parameters, all
            // separated by "|".
            switch (ResultKind)
            {
                // Synchornization information: REST Api (Item) added to Objectif Plc Requirement
                case RestApiSynchronisationResultKind.Inserted:
                    // Uses all four parameters, e.g.
                    // "_MESSAGE_|SynchronizationLog_Synchronization_Inserted|key|name|key|item".
                    localizationString = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}|{4}", "SynchronizationLog_Synchronization_Inserted", localizationParameter1, localizationParameter2, localizationParameter3, localizationParameter4);
                    break;
                // Synchornization information: REST Api item synchornized to Objectif Plc Requirement
                case RestApiSynchronisationResultKind.Updated:
                    localizationString = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}|{4}", "SynchronizationLog_Synchronization_Updated", localizationParameter1, localizationParameter2, localizationParameter3, localizationParameter4);
                    break;
                // Synchornization information: REST Api item unchanged
                case RestApiSynchronisationResultKind.Unchanged:
                    localizationString = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}|{4}", "SynchronizationLog_Synchronization_Unchanged", localizationParameter1, localizationParameter2, localizationParameter3, localizationParameter4);
                    break;
                // Synchornization information: REST Api item skipped due to an error
                case RestApiSynchronisationResultKind.SkippedDueToAnError:
                    localizationString = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}|{4}", "SynchronizationLog_Synchronization_SkippedDueToAnError", localizationParameter1, localizationParameter2, localizationParameter3, localizationParameter4);
                    break;
                // Synchornization information: REST Api item skipped due to the import settings
                case RestApiSynchronisationResultKind.SkippedDueToTheImportSettings:
                    localizationString = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}|{4}", "SynchronizationLog_Synchronization_SkippedDueToTheImportSettings", localizationParameter1, localizationParameter2, localizationParameter3, localizationParameter4);
                    break;
                // Synchornization information: REST Api item deleted
                case RestApiSynchronisationResultKind.Deleted:
                    // Only the first two parameters are emitted, that is, the type and name of
                    // whichever side leads.
                    localizationString = string.Format("_MESSAGE_|{0}|{1}|{2}", "SynchronizationLog_Synchronization_Deleted", localizationParameter1, localizationParameter2);
                    break;
                // Synchornization information: REST Api query returned no element
                case RestApiSynchronisationResultKind.NoElements:
                    // The format holds only {0}, so string.Format ignores the two extra arguments
                    // and the message is the key alone.
                    localizationString = string.Format("_MESSAGE_|{0}", "SynchronizationLog_Synchronization_NoElements", localizationParameter1, localizationParameter2);
                    break;
                // Synchornization information: Can't create depends on dependency.
                case RestApiSynchronisationResultKind.CannotCreateDependsDependency:
                    // Uses RequirementName directly, whatever ContextIsRequirement is.
                    localizationString = string.Format("_MESSAGE_|{0}|{1}", "SynchronizationLog_Synchronization_CannotCreateDependsDependency", RequirementName);
                    break;
            }
            // Empty when ResultKind matched no case.
            return localizationString;
        }
    }
}
