/*
 * Merges every context menu configuration resource into one cached XML document and, in the same
 * locked build, fills two static lookup tables from the same sources. One table holds availability
 * keyed by command, context, topmost view model, stereotype, view model and entity kind. The other
 * holds per-command organization and project availability. All state is static and built lazily,
 * so instances share it. IsCommandAvailableInContext checks user rights and then probes the first
 * table from specific to general keys. Both availability queries see empty tables until
 * GetConfiguration has run once. Command list and group list are filled on first use from their
 * own resource reads.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaResources;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    /// <summary>
    /// Holds no instance state, so every instance reads and fills the same static document, tables
    /// and lists.
    /// </summary>
    public class ContextMenuConfigurationProvider : IXmlConfigurationProvider
    {
        /// <summary>
        /// Used only to warn about a context-specific ContextAvailability element that has no Value
        /// attribute.
        /// </summary>
        static readonly ILog _logger = LogManager.GetLogger(typeof(ContextMenuConfigurationProvider));

        /// <summary>
        /// Serializes the one-time build of the merged document together with the two availability
        /// tables assigned alongside it.
        /// </summary>
        static readonly object DefaulConfigurationLockObject = new object();

        /// <summary>
        /// Serializes the one-time build of the command list in GetCommands.
        /// </summary>
        static readonly object CommandsLockObject = new object();

        /// <summary>
        /// Null until the first GetDefaultConfiguration; once set, nothing in this class replaces
        /// it, so later calls get the same instance.
        /// </summary>
        static XmlDocument _defaulConfiguration;

        /// <summary>
        /// Keys have the form "command|context|topmost view model|stereotype|view model|entity
        /// kind", where "*" in a part matches anything. True means enabled and false means
        /// disabled. Starts empty and is swapped for a new dictionary on the first configuration
        /// build.
        /// </summary>
        static Dictionary<string, bool?> _contextAvailabilityConfiguration = new Dictionary<string, bool?>();

        /// <summary>
        /// Keyed by command name. A name missing here is treated as available in every execution
        /// context by IsCommandAvailableForExecutionContext.
        /// </summary>
        static Dictionary<string, CommandExecutionContextAvailability> _commandToExecutionContextAvailability = new Dictionary<string, CommandExecutionContextAvailability>();

        /// <summary>
        /// Group name to parent group name, with an empty string for a top-level group. Filled only
        /// by GetContextMenuGroups, and the first occurrence of a name wins.
        /// </summary>
        static Dictionary<string, string> _contextMenuGroupsWithParentGroup = new Dictionary<string, string>();

        /// <summary>
        /// Null until EnsureInitilizationOfCommands publishes the complete list.
        /// </summary>
        static ConcurrentBag<ContextMenuCommand> _commands;

        public XmlDocument GetConfiguration()
        {
            return this.GetConfiguration(false);
        }

        /// <summary>
        /// The flag only matters on the first build. After that the cached document is returned, so
        /// a later call with a different flag gets the document built with the first caller's
        /// choice.
        /// </summary>
        public XmlDocument GetConfiguration(bool withCommandAvailibility)
        {
            return GetDefaultConfiguration(withCommandAvailibility);
        }

        /// <summary>
        /// Double-checked lazy initialization: the unlocked read avoids taking the lock once the
        /// bag exists.
        /// </summary>
        public IEnumerable<ContextMenuCommand> GetCommands()
        {
            // ReSharper disable once InconsistentlySynchronizedField
            if (_commands != null)
            {
                // ReSharper disable once InconsistentlySynchronizedField
                return _commands;
            }

            lock (CommandsLockObject)
            {
                // Checked again under the lock because another thread may have built the bag
                // between the first check and acquiring the lock.
                if (_commands != null)
                {
                    return _commands;
                }

                // Must run while CommandsLockObject is held, so two threads cannot both build and
                // assign the bag.
                EnsureInitilizationOfCommands();

                return _commands;
            }
        }

        /// <summary>
        /// A null or empty name gives false. A name absent from the table gives true, which
        /// includes every name before the first configuration build. A command with an entry gets
        /// its flag for Project or Organization, and any other ContextKind gives false.
        /// </summary>
        public bool IsCommandAvailableForExecutionContext(string commandFullName, ContextKind executionContext)
        {
            if (string.IsNullOrEmpty(commandFullName))
            {
                return false;
            }

            CommandExecutionContextAvailability contextAvailability;

            if (!_commandToExecutionContextAvailability.TryGetValue(commandFullName, out contextAvailability))
            {
                return true;
            }

            // A null entry counts as unavailable rather than as unrestricted.
            if (contextAvailability == null)
            {
                return false;
            }

            switch (executionContext)
            {
                case ContextKind.Project:
                    return contextAvailability.IsAvailableInProjectContext;
                case ContextKind.Organization:
                    return contextAvailability.IsAvailableInOrganizationContext;
            }

            return false;
        }

        /// <summary>
        /// On first use, collects each named Group element with its optional Group (parent)
        /// attribute from all context menu configuration resources. With the filter on, only groups
        /// that no other group names as parent are returned. For example, A with no parent and B
        /// with parent A give parent values {"", "A"}, so the filter returns only B. If no groups
        /// are found the map stays empty and the scan repeats on the next call.
        /// </summary>
        public static IEnumerable<string> GetContextMenuGroups(bool filterContextMenuGroupsWithSubGroups)
        {
            if (!_contextMenuGroupsWithParentGroup.Any())
            {
                //ensure initialisation
                foreach (XmlDocument document in ResourceService.ResourceLoader.GetContextMenuConfigurations().Values)
                {
                    // The "//Group" path matches Group elements at any depth of the document.
                    XmlNodeList nodeList = document.SelectNodes("//Group");
                    if (nodeList != null)
                    {
                        foreach (XmlNode node in nodeList.Cast<XmlNode>())
                        {
                            if (node == null || node.Attributes == null)
                            {
                                continue;
                            }

                            XmlAttribute groupNameAttribute = node.Attributes["Name"];
                            if (groupNameAttribute == null || string.IsNullOrEmpty(groupNameAttribute.Value))
                            {
                                continue;
                            }

                            string groupName = groupNameAttribute.Value;
                            // A group name seen again in a later element or document keeps the
                            // parent recorded first.
                            if (!_contextMenuGroupsWithParentGroup.ContainsKey(groupName))
                            {
                                XmlAttribute parentGroupAttribute = node.Attributes["Group"];
                                string parentGroup = parentGroupAttribute != null ? parentGroupAttribute.Value : string.Empty;
                                _contextMenuGroupsWithParentGroup.Add(groupName, parentGroup);
                            }
                        }
                    }
                }
            }

            // The empty string from top-level groups never excludes a key, because empty group
            // names are skipped above.
            IEnumerable<string> parentGroups = _contextMenuGroupsWithParentGroup.Values.Distinct();

            // Both branches return live views over the dictionary. The Where filter is deferred
            // and is evaluated only when the caller enumerates it.
            return filterContextMenuGroupsWithSubGroups
                ? _contextMenuGroupsWithParentGroup.Keys.Where(group => !parentGroups.Contains(group))
                : _contextMenuGroupsWithParentGroup.Keys;
        }

        /// <summary>
        /// Gets the default configuration and builds the command availabilities from it.
        /// </summary>
        /// <param name="deepCommandNodeImport">Indicates whether the command nodes are imported with their children.</param>
        /// <returns></returns>
        static XmlDocument GetDefaultConfiguration(bool deepCommandNodeImport)
        {
            // Same double-checked pattern as GetCommands. The merged document and both
            // availability tables are built once under the lock.
            if (_defaulConfiguration != null)
            {
                return _defaulConfiguration;
            }

            lock (DefaulConfigurationLockObject)
            {
                if (_defaulConfiguration != null)
                {
                    return _defaulConfiguration;
                }

                Dictionary<string, XmlDocument> configurations = ResourceService.ResourceLoader.GetContextMenuConfigurations();
                XmlNode documentElementInNewDocument;
                // Creates the result document with a ContextMenuConfiguration root and a
                // ContextMenuGroups section, and returns the root element through the out
                // parameter.
                XmlDocument resultDocument = XmlConfigurationHelpers.PrepareResultConfigGroups(out documentElementInNewDocument, "ContextMenuConfiguration", "ContextMenuGroups");
                // Merges and sorts the ContextMenuCommand nodes of all sources into the new root;
                // the flag decides whether nodes are imported with their child elements.
                XmlConfigurationHelpers.JoinAndSortXmlConfigurations(configurations.Values, resultDocument, documentElementInNewDocument, "ContextMenuCommand", deepCommandNodeImport);

                _defaulConfiguration = resultDocument;
                // Both tables are built from the raw source documents, not from the merged result,
                // and each replaces the previous dictionary instead of modifying it.
                _contextAvailabilityConfiguration = GetContextMenuContextAvailabilities(configurations.Values);
                _commandToExecutionContextAvailability = GetCommandToExecutionContextAvailabilities(configurations.Values);
                // Raises the shared manager's changed flag so dependants of the XML configuration
                // can pick up the new document.
                XmlConfigurationManager.Instance.CofigurationHasChanged = true;
                return resultDocument;
            }
        }

        /// <summary>
        /// Returns null when the view model or command is null, or when no key matches. Returns
        /// false when the rights check fails. Otherwise returns the first configured value found.
        /// Before the first configuration build the table is empty, so this yields null unless
        /// rights fail.
        /// </summary>
        public static bool? IsCommandAvailableInContext(ViewModel contextViewModel, string contextStereoTypeName, IViewModelCommand command)
        {
            if (contextViewModel == null || command == null)
            {
                return null;
            }

            bool userIsAdminInCurrentContext = WorkspaceService.CurrentUserIsAdminInContext();

            bool isProjectContext = WorkspaceService.GetActiveProject() != null;
            bool isOrgContext = WorkspaceService.GetActiveOrganization() != null;

            string topMostViewModelType = contextViewModel.TopMostViewModel.GetType().Name;
            string contextViewModelType = contextViewModel.GetType().Name;
            // "*" when the workspace is hidden or neither a project nor an organization is active.
            // A project wins when both are active.
            string contextType = !ApplicationService.WorkspaceIsVisible ? "*" : (isProjectContext ? "Project" : (isOrgContext ? "Org" : "*"));

            EntityId entityId;
            var genericCommand = command as GenericViewModelCommand;
            if (genericCommand != null)
            {
                // A generic command's DevianceContextEntityId takes precedence over the entity of
                // the context view model.
                entityId = genericCommand.DevianceContextEntityId ?? contextViewModel.EntityId;
            }
            else
            {
                entityId = contextViewModel.EntityId;
            }

            if (!HasUserRightsToExecuteCommand(entityId, command, userIsAdminInCurrentContext))
            {
                return false;
            }

            // A missing entity id is treated as kind "Entity", matching the default entries
            // written for commands without explicit availability.
            string entityType = entityId == null ? EntityIdKind.Entity.ToString() : entityId.EntityIdKind.ToString();

            // Starts the probe with all five parts set and then tries all 32 combinations of fixed
            // and "*" parts. Stereotype is given up first, then entity kind, then topmost view
            // model, then view model, and context last. A stored false also stops the probe, so a
            // more specific Disabled entry beats a broader Enabled one.
            string combinedKey = string.Format("{0}|{1}|{2}|{3}|{4}|{5}", command.Name, contextType, topMostViewModelType, contextStereoTypeName, contextViewModelType, entityType);

            bool? value;
            _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|*|{3}|{4}", command.Name, contextType, topMostViewModelType, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|{3}|{4}|*", command.Name, contextType, topMostViewModelType, contextStereoTypeName, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|*|{3}|*", command.Name, contextType, topMostViewModelType, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|{2}|{3}|{4}", command.Name, contextType, contextStereoTypeName, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|*|{2}|{3}", command.Name, contextType, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|{2}|{3}|*", command.Name, contextType, contextStereoTypeName, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|*|{2}|*", command.Name, contextType, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|{3}|*|{4}", command.Name, contextType, topMostViewModelType, contextStereoTypeName, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|*|*|{3}", command.Name, contextType, topMostViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|{3}|*|*", command.Name, contextType, topMostViewModelType, contextStereoTypeName);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|{2}|*|*|*", command.Name, contextType, topMostViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|{2}|*|{3}", command.Name, contextType, contextStereoTypeName, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|*|*|{2}", command.Name, contextType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|{2}|*|*", command.Name, contextType, contextStereoTypeName);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|{1}|*|*|*|*", command.Name, contextType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                // From here the context part is "*". When contextType is already "*", these probes
                // repeat the keys of the first sixteen.
                combinedKey = string.Format("{0}|*|{1}|{2}|{3}|{4}", command.Name, topMostViewModelType, contextStereoTypeName, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|*|{2}|{3}", command.Name, topMostViewModelType, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|{2}|{3}|*", command.Name, topMostViewModelType, contextStereoTypeName, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|*|{2}|*", command.Name, topMostViewModelType, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|{1}|{2}|{3}", command.Name, contextStereoTypeName, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|*|{1}|{2}", command.Name, contextViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|{1}|{2}|*", command.Name, contextStereoTypeName, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|*|{1}|*", command.Name, contextViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|{2}|*|{3}", command.Name, topMostViewModelType, contextStereoTypeName, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|*|*|{2}", command.Name, topMostViewModelType, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|{2}|*|*", command.Name, topMostViewModelType, contextStereoTypeName);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|{1}|*|*|*", command.Name, topMostViewModelType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|{1}|*|{2}", command.Name, contextStereoTypeName, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|*|*|{1}", command.Name, entityType);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|{1}|*|*", command.Name, contextStereoTypeName);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            if (!value.HasValue)
            {
                combinedKey = string.Format("{0}|*|*|*|*|*", command.Name);
                _contextAvailabilityConfiguration.TryGetValue(combinedKey, out value);
            }

            // Example: only "Copy|*|*|*|*|Entity" is configured and the entity kind is
            // EntityRevision. Every probe keeps "EntityRevision" or "*" in the last part, so none
            // matches and null is returned.
            return value;
        }

        /// <summary>
        /// Returns false for a deleted revision stub. Returns true for a null entity id, or for
        /// access kind None, which imposes no restriction. For NotDefined, only an administrative
        /// command run by an administrator passes. For any other kind, an administrative command
        /// passes only for administrators. Other commands need a required kind that is None or
        /// NotDefined, or that shares at least one flag bit with the element's access kind.
        /// </summary>
        static bool HasUserRightsToExecuteCommand(EntityId commandContextEntityId, IViewModelCommand commandToCheck, bool isUserAdministrator)
        {
            var revisionEntityId = commandContextEntityId as RevisionEntityId;

            if (revisionEntityId != null && revisionEntityId.IsDeletedRevisionStub)
            {
                return false;
            }

            if (commandContextEntityId != null)
            {
                AccessKind elementAccessKind = commandContextEntityId.ElementAccessKind;
                switch (elementAccessKind)
                {
                    case AccessKind.None:
                        break;
                    case AccessKind.NotDefined:
                        if (!commandToCheck.IsAdministrativeCommand || !isUserAdministrator)
                        {
                            return false;
                        }

                        break;
                    default:
                        if (commandToCheck.IsAdministrativeCommand)
                        {
                            return isUserAdministrator;
                        }

                        // The required kind comes from an attribute on the command; None or
                        // NotDefined there means the command states no requirement.
                        AccessKind requiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(commandToCheck);

                        if (requiredAccessKind != AccessKind.None
                            && requiredAccessKind != AccessKind.NotDefined
                            && (commandContextEntityId.ElementAccessKind & requiredAccessKind) == 0)
                        {
                            return false;
                        }

                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Every ContextAvailability with a non-empty Value adds one key. A missing attribute
        /// becomes "*". A missing ContextEntityKind becomes "Entity" for Enabled and "*" otherwise.
        /// Any Value other than "Enabled", compared case-insensitively, stores false, and a later
        /// identical key overwrites an earlier one across documents. If none of a command's entries
        /// is enabled, a default enabled "Entity" key is added unless that key or the all-wildcard
        /// key already exists.
        /// </summary>
        static Dictionary<string, bool?> GetContextMenuContextAvailabilities(IEnumerable<XmlDocument> sourceDocuments)
        {
            var result = new Dictionary<string, bool?>();

            foreach (var document in sourceDocuments)
            {
                XmlNodeList nodeList = document.SelectNodes("//ContextMenuCommand");

                if (nodeList == null)
                {
                    continue;
                }

                foreach (XmlNode node in nodeList)
                {
                    if (node.Attributes == null)
                    {
                        continue;
                    }

                    XmlAttribute commandNameAttribute = node.Attributes["Name"];
                    if (commandNameAttribute == null)
                    {
                        continue;
                    }

                    String commandName = commandNameAttribute.Value;
                    if (string.IsNullOrEmpty(commandName))
                    {
                        continue;
                    }

                    XmlNodeList nodeList2 = node.SelectNodes("./ContextAvailability");

                    if (nodeList2 == null)
                    {
                        continue;
                    }

                    // Example: one entry with Value "Disabled" and ContextViewModelType "X" stores
                    // "Cmd|*|*|*|X|*" as false, then adds "Cmd|*|*|*|*|Entity" as true. For view
                    // model X the disabled key is probed before the enabled one, so the command is
                    // disabled there and enabled for other view models showing an Entity.
                    if (nodeList2.Count > 0)
                    {
                        bool bAvailable = false;
                        foreach (XmlNode node2 in nodeList2)
                        {
                            if (node2.Attributes == null)
                            {
                                continue;
                            }

                            XmlAttribute valueAttribute = node2.Attributes["Value"];
                            if (valueAttribute == null || string.IsNullOrEmpty(valueAttribute.Value))
                            {
                                continue;
                            }

                            bool bEnabledAvailability = valueAttribute.Value.Equals("Enabled", StringComparison.InvariantCultureIgnoreCase);

                            XmlAttribute contextStereoTypeAttribute = node2.Attributes["ContextStereoType"];
                            XmlAttribute contextViewModelTypeAttribute = node2.Attributes["ContextViewModelType"];
                            XmlAttribute topmostViewModelTypeAttribute = node2.Attributes["TopmostViewModelType"];
                            XmlAttribute contextEntityKindAttribute = node2.Attributes["ContextEntityKind"];
                            XmlAttribute contextAttribute = node2.Attributes["Context"];

                            String contextStereoType = contextStereoTypeAttribute == null ? "*" : contextStereoTypeAttribute.Value;
                            String contextViewModelType = contextViewModelTypeAttribute == null ? "*" : contextViewModelTypeAttribute.Value;
                            String topmostViewModelType = topmostViewModelTypeAttribute == null ? "*" : topmostViewModelTypeAttribute.Value;
                            // An Enabled entry without an entity kind therefore covers only plain
                            // entities, not revisions.
                            String contextEntityKind = contextEntityKindAttribute == null ? bEnabledAvailability ? "Entity" : "*" : contextEntityKindAttribute.Value;
                            String context = contextAttribute == null ? "*" : contextAttribute.Value;

                            // "Entity|EntityRevision" and "EntityRevision|Entity" are equivalent and should only be configured once
                            if (contextEntityKind == "Entity|EntityRevision" || contextEntityKind == "EntityRevision|Entity")
                            {
                                // Either spelling of both kinds collapses to "*", so both
                                // spellings map to the same key.
                                contextEntityKind = "*";
                            }

                            bAvailable |= bEnabledAvailability;
                            string key = string.Format("{0}|{1}|{2}|{3}|{4}|{5}", commandName, context, topmostViewModelType, contextStereoType, contextViewModelType, contextEntityKind);
                            result[key] = bEnabledAvailability;
                        }

                        if (!bAvailable)
                        {
                            string combinedKey = string.Format("{0}|*|*|*|*|Entity", commandName);
                            if (!result.ContainsKey(combinedKey) && !result.ContainsKey(string.Format("{0}|*|*|*|*|*", commandName)))
                            {
                                result[combinedKey] = true;
                            }
                        }
                    }
                    else
                    {
                        // A command without any ContextAvailability child is enabled for entities
                        // everywhere. This unconditionally overwrites an earlier disabled "Entity"
                        // default written for the same name by another element.
                        string combinedKey = string.Format("{0}|*|*|*|*|Entity", commandName);
                        result[combinedKey] = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Every named ContextMenuCommand gets an entry that defaults to available in both
        /// contexts. Elements with the same name share one entry, so a later element can overwrite
        /// what an earlier one set. Only ContextAvailability children with a Context attribute
        /// count, and of those only the first one is used.
        /// </summary>
        static Dictionary<string, CommandExecutionContextAvailability> GetCommandToExecutionContextAvailabilities(IEnumerable<XmlDocument> sourceDocuments)
        {
            var result = new Dictionary<string, CommandExecutionContextAvailability>();

            foreach (XmlDocument document in sourceDocuments)
            {
                XmlNodeList nodeList = document.SelectNodes("//ContextMenuCommand");

                if (nodeList == null)
                {
                    continue;
                }

                foreach (XmlNode node in nodeList)
                {
                    if (node.Attributes == null)
                    {
                        continue;
                    }

                    string commandName = node.Attributes["Name"]?.Value;

                    if (string.IsNullOrEmpty(commandName))
                    {
                        continue;
                    }

                    XmlNodeList availabilityNodes = node.SelectNodes("./ContextAvailability");
                    IList<XmlNode> contextSpecificAvailabilityElements = new List<XmlNode>();

                    if (availabilityNodes != null && availabilityNodes.Count > 0)
                    {
                        foreach (XmlNode availabilityNode in availabilityNodes)
                        {
                            XmlAttributeCollection attributeCollection = availabilityNode.Attributes;
                            if (attributeCollection == null)
                            {
                                continue;
                            }

                            XmlAttribute contextAttribute = attributeCollection["Context"];

                            if (contextAttribute == null)
                            {
                                continue;
                            }

                            contextSpecificAvailabilityElements.Add(availabilityNode);
                        }
                    }

                    CommandExecutionContextAvailability contextAvailability;
                    if (!result.TryGetValue(commandName, out contextAvailability))
                    {
                        contextAvailability = new CommandExecutionContextAvailability();
                        result.Add(commandName, contextAvailability);
                    }

                    if (contextSpecificAvailabilityElements.Count == 0)
                    {
                        // No fine-granular context configured for this command.
                        continue;
                    }

                    // Only the first context-specific element is read. If its Context or Value is
                    // empty, the command keeps its defaults and later elements are not tried.
                    XmlNode contextAvailabilityWithExplicitContext = contextSpecificAvailabilityElements.First();
                    XmlAttribute contextAttributeValue = contextAvailabilityWithExplicitContext.Attributes["Context"];
                    if (contextAttributeValue == null)
                    {
                        continue;
                    }

                    string contextValue = contextAttributeValue.Value;
                    if (string.IsNullOrEmpty(contextValue))
                    {
                        continue;
                    }

                    XmlAttribute availabilityAttribute = contextAvailabilityWithExplicitContext.Attributes["Value"];
                    string availabilityValue = availabilityAttribute?.Value;

                    if (string.IsNullOrEmpty(availabilityValue))
                    {
                        _logger.Warn($"ContextAvailability element for Command {commandName} is not valid (Value-Attribute must be set).");
                        continue;
                    }

                    bool isCommandExecutionAlowed = availabilityValue.Equals("Enabled", StringComparison.InvariantCultureIgnoreCase);

                    // "Org" with Enabled gives organization true and project false, while "Org"
                    // with Disabled gives the reverse. "Project" works the same way mirrored. "*"
                    // sets both flags to the same value.
                    switch (contextValue)
                    {
                        case "Org":
                            contextAvailability.IsAvailableInOrganizationContext = isCommandExecutionAlowed;
                            contextAvailability.IsAvailableInProjectContext = !isCommandExecutionAlowed;
                            break;
                        case "Project":
                            contextAvailability.IsAvailableInOrganizationContext = !isCommandExecutionAlowed;
                            contextAvailability.IsAvailableInProjectContext = isCommandExecutionAlowed;
                            break;
                        case "*": // means for both...
                            contextAvailability.IsAvailableInOrganizationContext = isCommandExecutionAlowed;
                            contextAvailability.IsAvailableInProjectContext = isCommandExecutionAlowed;
                            break;
                        // Any other Context value leaves the defaults. This continue goes to the
                        // next command node, which has the same effect as a break here.
                        default:
                            // nothing to do
                            continue;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Ensures the initilization of commands if not initilized already.
        /// </summary>
        static void EnsureInitilizationOfCommands()
        {
            // Reads the separate command resources, not the menu configurations. Every
            // ContextMenuCommand node yields one entry, even with no attributes, in which case its
            // properties stay null. A missing attribute becomes an empty string.
            // TopmostViewModelType, StereoType and EntityIdKind are never set here.
            if (_commands != null)
            {
                return;
            }

            Dictionary<string, XmlDocument> documents = ResourceService.ResourceLoader.GetContextMenuCommands();
            List<ContextMenuCommand> allCommands = new List<ContextMenuCommand>();

            foreach (XmlDocument document in documents.Values)
            {
                foreach (XmlNode node in document.SelectNodes("//ContextMenuCommand"))
                {
                    ContextMenuCommand command = new ContextMenuCommand();

                    if (node.Attributes != null)
                    {
                        // Get view model type
                        XmlAttribute viewModelTypeAttribute = node.Attributes["ViewModelType"];
                        command.ViewModelType = viewModelTypeAttribute != null ? viewModelTypeAttribute.Value : string.Empty;

                        // Get entity type
                        XmlAttribute entityTypeAttribute = node.Attributes["EntityType"];
                        command.EntityType = entityTypeAttribute != null ? entityTypeAttribute.Value : string.Empty;

                        // Get controller
                        XmlAttribute controllerAttribute = node.Attributes["Controller"];
                        command.Controller = controllerAttribute != null ? controllerAttribute.Value : "";

                        // Get action
                        XmlAttribute actionAttribute = node.Attributes["Action"];
                        command.Action = actionAttribute != null ? actionAttribute.Value : "";

                        // Get command
                        XmlAttribute commandAttribute = node.Attributes["Command"];
                        command.Command = commandAttribute != null ? commandAttribute.Value : string.Empty;
                    }

                    allCommands.Add(command);
                }
            }

            // The bag is assigned only after the whole list is built, so the unlocked read in
            // GetCommands never sees a partly filled collection.
            _commands = new ConcurrentBag<ContextMenuCommand>(allCommands);
        }

        /// <summary>
        /// Default construction means available in both contexts, the state a command keeps without
        /// a usable context-specific entry.
        /// </summary>
        internal class CommandExecutionContextAvailability
        {
            public CommandExecutionContextAvailability()
                : this(true, true)
            {
            }

            public CommandExecutionContextAvailability(bool isAvailableInProjectContext, bool isAvailableInOrganizationContext)
            {
                this.IsAvailableInProjectContext = isAvailableInProjectContext;
                this.IsAvailableInOrganizationContext = isAvailableInOrganizationContext;
            }

            public bool IsAvailableInProjectContext { get; set; }

            public bool IsAvailableInOrganizationContext { get; set; }
        }
    }
}
