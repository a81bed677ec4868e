/*
 * Imports Jira issues as requirements in a target package. Configurations and their projects drive
 * the run, and each project's entries come from a configuration's AdditionalConfiguration. For
 * each configuration, PerformJiraImport decrypts the password, connects, checks the login, and
 * then, for each project, loads the project's statuses and fetches all of its issues. It first
 * creates any missing "JIRA_<issuetype>" requirement stereotypes in a separate committed
 * transaction. It then imports the issues in a second snapshot transaction, where
 * ImportIssuesFromJira matches each issue to an existing requirement by stored IssueId or by name,
 * creates or updates it, links dependencies, and optionally deletes leftovers. The static helpers
 * read thread-static flags that are copied from the instance at the start of each import.
 * Duplicate and external requirements met along the way come back as warning messages.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using log4net;
    using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
    using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
    using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaViewData;
    using ProcessStateMachineInterpreterServer = Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;

    /// <summary>
    /// An instance only carries the two import options. The working state lives in thread-static
    /// fields so that the static helpers can read it, so two imports running on one thread would
    /// overwrite each other's settings and status list.
    /// </summary>
    public class JiraImporter
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(JiraImporter));
        /// <summary>
        /// Holds the distinct statuses of the project now being imported. Its only reader builds
        /// the list of valid statuses in the invalid-state message. Being thread-static, it starts
        /// out null on any thread that has not assigned it, and GetStatusAsString turns null into
        /// an empty string.
        /// </summary>
        [ThreadStatic]
        private static List<JiraStatus> _jiraStatusList;
        
        /// <summary>
        /// These flags are kept per thread and are set from the instance at the start of each
        /// import.
        /// </summary>
        [ThreadStatic]
        private static bool _onlyUpdateExistingRequirements;
        /// <summary>
        /// When true, elements matched to an incoming issue are taken out of the candidate list and
        /// the remaining Jira-born elements are deleted after the import.
        /// </summary>
        [ThreadStatic]
        private static bool _removeDeletedIssues;

        /// <summary>
        /// These options have no effect until PerformJiraImport copies them into the thread-static
        /// flags that the helpers read.
        /// </summary>
        private readonly bool _instanceOnlyUpdateExistingRequirements;
        private readonly bool _instanceRemoveDeletedIssues;

        /// <summary>
        /// The status list reset here only affects the constructing thread's copy. Before each
        /// project, InitJiraStatusList replaces the list on the importing thread.
        /// </summary>
        public JiraImporter(bool onlyUpdateExistingRequirements, bool removeDeletedIssues)
        {
            _jiraStatusList = new List<JiraStatus>();
            _instanceOnlyUpdateExistingRequirements = onlyUpdateExistingRequirements;
            _instanceRemoveDeletedIssues = removeDeletedIssues;
        }

        /// <summary>
        /// Gathers the statuses of every issue type of the project and removes duplicates by Id,
        /// because one status usually appears under several issue types. For example, Bug and Task
        /// both listing status Id "1" yield one entry. The previous project's list is replaced, so
        /// error messages show only the current project's statuses.
        /// </summary>
        private static void InitJiraStatusList(JiraRestApi jra, string projectKey)
        {
            _jiraStatusList = new List<JiraStatus>();
            foreach (var issueType in jra.Project.GetAllStatuses(projectKey))
            {
                _jiraStatusList.AddRange(issueType.Statuses.ToList());
            }

            _jiraStatusList = _jiraStatusList.DistinctBy(x => x.Id).ToList();
        }

        /// <summary>
        /// The selected configurations drive the import. The full list is used only to build
        /// project names and target packages, and for duplicate detection in the helper. Each
        /// project is committed in its own inner transaction, so when a later project fails,
        /// earlier projects stay committed and the exception still leaves this method.
        /// </summary>
        public ViewDataCollection<OutputMessageViewData> PerformJiraImport(
            RiaSession session,
            IEnumerable<RestApiConfiguration> restApiConfigurationsSelectedForSync,
            List<RestApiConfiguration> restApiConfigurationsForeachJiraProject)
        {
            // Connects to every configuration in the full list before any import starts. Failures
            // here happen outside the try block below, so they escape without being wrapped into a
            // dialog message.
            var projectnames = GetProjectnamesFromJira(restApiConfigurationsForeachJiraProject);
            var targetPackages = GetTargetPackages(restApiConfigurationsForeachJiraProject);

            var issueImportResult = new IssueImportResult();

            // The static helpers read these thread-static copies and not the instance fields, so
            // the copies must be set before the first project is processed.
            _onlyUpdateExistingRequirements = _instanceOnlyUpdateExistingRequirements;
            _removeDeletedIssues = _instanceRemoveDeletedIssues;

            try
            {
                foreach (var restApiConfiguration in restApiConfigurationsSelectedForSync)
                {
                    string configurationPassword;

                    // This message does not carry the "RestApiSynchronizationDialog_" prefix, so
                    // the outer catch replaces it with the generic Synchronize_Failed message.
                    try
                    {
                        configurationPassword =
                            RestApiConfigurationDialogDataService.DecryptData(restApiConfiguration.Password);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("_MESSAGE_|JIRA_Export_Error_ConfigurationInit_PasswordDecrypt_Failed", ex);
                    }

                    var jiraRestApi = JiraExportImportHelper.InitializeJiraConnectionWithLogging(
                        restApiConfiguration.Url, restApiConfiguration.Login, configurationPassword,
                        restApiConfiguration.AuthorizationKind.GetRestApiAuthorizationKind());


                    jiraRestApi.Project.GetAllProjects().ToList().Select((project => string.Format("{0} - {1}", project.Key, project.Name))).ToList();

                    _logger.Info("Load Projects from Jira");
                    _logger.Info("Attempting to authenticate login information in selected configurations");
                    // A failed login throws a message with the dialog prefix, so the outer catch
                    // rethrows it unchanged and the configuration name reaches the user.
                    if (!jiraRestApi.User.CheckLogin())
                    {
                        _logger.Info("Authentication failed.");
                        throw new Exception(
                            string.Format("_MESSAGE_|RestApiSynchronizationDialog_Synchronize_InvalidLogin|{0}",
                                restApiConfiguration.Name));
                    }

                    _logger.Info("Authentication succeeded.");

                    // An empty setting only logs a warning. The loop below then finds no projects
                    // and skips the configuration.
                    if (string.IsNullOrEmpty(restApiConfiguration.AdditionalConfiguration))
                    {
                        _logger.Warn($"The configuration '{restApiConfiguration.Name}' does not contain any projects.");
                    }
                    // Entries are separated by ';' and empty pieces are dropped, so "A;;B;" yields
                    // the two projects A and B. GetProjectKey reduces each entry to the key that
                    // is used for the query and for matching the project package.
                    foreach (var project in (restApiConfiguration.AdditionalConfiguration ?? string.Empty).Split(';').Where(p => !string.IsNullOrEmpty(p)))
                    {
                        var projectKey = JiraExportImportHelper.GetProjectKey(project);

                        // The list has to be reloaded for every project before its issues are
                        // imported, because a status that matches no state reports the valid
                        // statuses from this list.
                        InitJiraStatusList(jiraRestApi, projectKey);

                        _logger.Info(
                            $"Trying to obtain all issues from the Jira-connection in the JiraRestApi that are contained in the project with the projectKey '{projectKey}'");
                        // The "*all" field list asks Jira for every field. DeserializeFields then
                        // turns them into the dictionary that the lookups by "summary",
                        // "issuetype", "status" and "issuelinks" rely on.
                        var issues = jiraRestApi.Search.GetAllIssues($"Project = {projectKey}", new List<string> { "*all" }).ToList();
                        foreach (var issue in issues)
                        {
                            issue.Fields = JiraExportImportHelper.DeserializeFields(issue);
                        }

                        // The stereotypes are committed in their own transaction before the
                        // snapshot transaction below opens, so that transaction can see them.
                        // Without this, the issueStereoTypes[issuetype] lookup would find no key
                        // for a new issue type.
                        EnsureAllIssueStereoTypesExists(session, issues);

                        using (var innerSession = new RiaSession(session.SessionInfo, session.Identity))
                        {
                            innerSession.BeginTransaction(IsolationLevel.Snapshot);

                            try
                            {
                                // Keys drop the "JIRA_" prefix to match the issue's issuetype
                                // field. For example, stereotype "JIRA_Bug" is stored under "Bug".
                                var issueStereoTypes = innerSession.GetGlobalStereoTypeByType(typeof(Requirement)).GetAllSubStereoTypesForContext(innerSession, innerSession.GetContextOrDefault()).Where(s => s.Name.StartsWith("JIRA_")).ToDictionary(s => s.Name.Replace("JIRA_", ""), s => s);

                                _logger.Info(string.Format("Successfully obtained all issues from project '{0}'",
                                    projectKey));
                                // The target package is loaded through the inner session so that
                                // the new subpackage and requirements belong to this transaction.
                                var package =
                                    innerSession.QueryEntity<IPackage>(
                                        innerSession.GetEntityId(restApiConfiguration.TargetPackage));
                                // Each Jira project gets its own subpackage under the
                                // configuration's target package, and issues are imported there.
                                var projectPackageToImportTo = GetOrCreateProjectPackage(innerSession, package, project);
                                var importresult = ImportIssuesFromJira(innerSession, issues, projectPackageToImportTo,
                                    issueStereoTypes, projectnames, targetPackages, restApiConfiguration, restApiConfigurationsForeachJiraProject);
                                // Results are merged project by project, so the warnings cover
                                // every configuration and project handled before the method
                                // returns.
                                issueImportResult.AddMultipleAvailableRequirements(importresult.MultipleAvailableRequirements);

                                issueImportResult.AddExternalRequirements(importresult.ExternalRequirements);

                                // After the commit, the modified entity ids are passed to the
                                // outer session so the caller sees the changes. On any failure,
                                // only this project's transaction is rolled back.
                                innerSession.Flush();
                                innerSession.Commit();
                                session.AddModifiedEntities(innerSession.GetModifiedEntityIds().ToArray());
                            }
                            catch
                            {
                                innerSession.Rollback();
                                throw;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                // Messages that already target the dialog pass through unchanged. Every other
                // error becomes the generic failure key, which drops the inner exception, although
                // the line above has already logged it.
                if (!ex.Message.StartsWith("_MESSAGE_|RestApiSynchronizationDialog_"))
                {
                    throw new Exception("_MESSAGE_|RestApiSynchronizationDialog_Synchronize_Failed");
                }
                else
                {
                    throw;
                }
            }

            return GetWarningMessages(issueImportResult);
        }

        /// <summary>
        /// Produces one warning per requirement flagged as a duplicate, naming it, followed by one
        /// warning per external requirement, which carries its name.
        /// </summary>
        private static ViewDataCollection<OutputMessageViewData> GetWarningMessages(IssueImportResult issueImportResult)
        {
            var warningMessages = new ViewDataCollection<OutputMessageViewData>();

            foreach (var availableRequirement in issueImportResult.MultipleAvailableRequirements)
            {
                warningMessages.Add(new OutputMessageViewData()
                {
                    Message = $"_MESSAGE_|RestApiSynchronizationDialog_Import_Warning| '{availableRequirement.Name}'",
                    MessageType = OutputMessageType.Warning
                });
            }

            foreach (var msg in issueImportResult.ExternalRequirements)
            {
                warningMessages.Add(new OutputMessageViewData()
                {
                    Message = $"_MESSAGE_|JIRA_Import_Error_ExternalRequirementWarning|{msg.Value}",
                    MessageType = OutputMessageType.Warning
                });
            }

            return warningMessages;
        }

        /// <summary>
        /// Bundles the data for importing one project. Context is the project that owns the target
        /// package, and that project decides whether a matched element counts as external.
        /// </summary>
        private class IssueImportContext
        {
            public IssueImportContext(RiaSession session, Project contextProject, IPackage targetPackage,
                bool removeDeletedIssues)
            {
                TargetPackage = targetPackage;
                Context = contextProject;
                RemoveDeletedIssues = removeDeletedIssues;
                MultipleAvailableRequirements = new List<Requirement>();
                ExternalRequirements = new Dictionary<long, string>();
            }

            public Project Context { get; private set; }

            public bool RemoveDeletedIssues { get; private set; }

            public IPackage TargetPackage { get; private set; }

            /// <summary>
            /// Requirements flagged by the helper as available more than once. The update branch
            /// leaves them untouched and the removal step never deletes them.
            /// </summary>
            public List<Requirement> MultipleAvailableRequirements { get; set; }

            /// <summary>
            /// Maps Id to Name for matched elements that lie outside the target package's project.
            /// They are neither updated nor deleted.
            /// </summary>
            public IDictionary<long, string> ExternalRequirements { get; set; }
        }

        /// <summary>
        /// The existing elements are the requirements held in the target package and the packages
        /// WithChildren yields from it, plus the requirements reached through requirement
        /// references there. The method indexes these by their stored IssueId, processes each
        /// issue, links dependencies among the imported ones and, if enabled, deletes leftovers.
        /// The returned context carries the duplicate and external findings.
        /// </summary>
        private static IssueImportContext ImportIssuesFromJira(RiaSession session,
            IEnumerable<JiraIssue> issues,
            IPackage targetPackage,
            Dictionary<string, IStereoType> issueStereoTypes, List<string> projectnames,
            List<IPackage> targetpackages, RestApiConfiguration restApiConfiguration,
            IEnumerable<RestApiConfiguration> restApiConfigurationsForeachJiraConfiguration)
        {
            var project = session.GetProject();
            var existingRequirements = targetPackage.WithChildren(p => p.Packages)
                .SelectMany(p => p.GetRequirements(session)).ToList();
            var existingReqRefs = targetPackage.WithChildren(p => p.Packages)
                .SelectMany(p => p.GetRequirementReferences(session)).ToList();
            var targetedRequirementReferences = existingReqRefs.Select(reference => reference.Requirement).ToList();
            // Union followed by DistinctBy on Id makes a requirement that is both owned and
            // referenced appear only once.
            var existingIssueElements = existingRequirements
                .Union(targetedRequirementReferences)
                .DistinctBy(x => x.Id).ToList();
            var targetPackageContextProject = targetPackage.GetProject();

            // An element counts as external when its HierarchicalOwnerId does not start with the
            // HierarchicalOwnerId of the target package's project. This is a plain prefix test on
            // the id strings.
            var issueImportContext = new IssueImportContext(session, targetPackageContextProject, targetPackage,
                _removeDeletedIssues)
            {
                MultipleAvailableRequirements = JiraExportImportHelper.GetMultipleAvailableRequirements(session,
                    restApiConfiguration, restApiConfigurationsForeachJiraConfiguration, existingIssueElements),
                ExternalRequirements = existingIssueElements
                    .Where(r =>
                        !r.Instance.HierarchicalOwnerId.StartsWith(targetPackageContextProject.HierarchicalOwnerId))
                    .ToDictionary(r => r.Id, r => r.Name)
            };
            // Add throws when two existing elements carry the same IssueId. That aborts and rolls
            // back the whole project's transaction.
            var requirementsByIssueId = new Dictionary<string, Requirement>();
            // Maps issue Id to the requirement created or updated for it. Dependencies are only
            // created between entries of this map, so links to issues not imported in this run are
            // skipped.
            var importedRequirements = new Dictionary<string, Requirement>();

            // Elements without an IssueId property value, such as requirements created by hand,
            // cannot be matched by id. They can only be adopted by name.
            foreach (var existingIssueElement in existingIssueElements)
            {
                string issueId = existingIssueElement.Instance.GetPropertyValueAsString("IssueId", project);
                if (!string.IsNullOrEmpty(issueId))
                {
                    requirementsByIssueId.Add(issueId, existingIssueElement);
                }
            }

            foreach (var issue in issues)
            {
                CreateOrUpdateRequirement(session, issueImportContext, issue, requirementsByIssueId,
                    existingIssueElements, importedRequirements, issueStereoTypes);
            }

            // Dependencies are set only after every issue is processed, so that a link can point
            // at an issue that appears later in the list.
            SetRequirementDependencies(session, importedRequirements);

            // CreateOrUpdateRequirement removes every element it matched by IssueId or adopted by
            // name from existingIssueElements when removal is enabled. Whatever is left had no incoming
            // issue. It is deleted only when it has an IssueId, is not external and is not flagged
            // as a duplicate.
            if (_removeDeletedIssues)
            {
                // The list is copied before iterating. An owned requirement is deleted outright.
                // For one that is only referenced, just the references to it are deleted, and the
                // requirement stays in its own package.
                foreach (var requirementToRemove in existingIssueElements.ToList())
                {
                    if (!issueImportContext.ExternalRequirements.ContainsKey(requirementToRemove.Id))
                    {
                        var issueId = requirementToRemove.Instance.GetPropertyValueAsString("IssueId", project);
                        if (!string.IsNullOrEmpty(issueId))
                        {
                            var importError = issueImportContext.MultipleAvailableRequirements.FirstOrDefault(req => req.Id == requirementToRemove.Id);
                            if (importError == null)
                            {
                                if (existingRequirements.Contains(requirementToRemove))
                                {
                                    session.Delete(requirementToRemove);
                                }
                                else
                                {
                                    foreach (var reqRef in existingReqRefs.Where(reqRef => reqRef.Requirement != null && reqRef.Requirement.Id == requirementToRemove.Id))
                                    {
                                        session.Delete(reqRef);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return issueImportContext;
        }

        /// <summary>
        /// Connects to each configuration and formats its projects as "{Key} - {Name}". For
        /// example, key "ABC" with name "Alpha" gives "ABC - Alpha". Union drops names repeated
        /// across configurations.
        /// </summary>
        public List<string> GetProjectnamesFromJira(IEnumerable<RestApiConfiguration> restApiConfigurations)
        {
            var projectnames = new List<string>();
            foreach (var restApiConfiguration in restApiConfigurations)
            {
                string configurationPassword;

                try
                {
                    configurationPassword =
                        RestApiConfigurationDialogDataService.DecryptData(restApiConfiguration.Password);
                }
                catch (Exception)
                {
                    throw new Exception(
                        "Failed to decrypt password. Please re-enter the password in the configuration.");
                }

                var jira = JiraExportImportHelper.InitializeJiraConnectionWithLogging(restApiConfiguration.Url,
                    restApiConfiguration.Login, configurationPassword, restApiConfiguration.AuthorizationKind.GetRestApiAuthorizationKind());

                var projectsfromJira = jira.Project.GetAllProjects().ToList();

                projectnames = projectnames.Union(projectsfromJira.Select((project) =>
                        string.Format("{0} - {1}", project.Key, project.Name)))
                    .ToList();
            }

            return projectnames.Distinct().ToList();
        }

        /// <summary>
        /// Returns one entry per configuration in input order, keeping duplicates.
        /// </summary>
        public List<IPackage> GetTargetPackages(IEnumerable<RestApiConfiguration> restApiConfigurations)
        {
            var targetpackages = new List<IPackage>();
            foreach (var restApiConfiguration in restApiConfigurations)
            {
                targetpackages.Add(restApiConfiguration.TargetPackage);
            }

            return targetpackages;
        }

        /// <summary>
        /// Matches by Name and Identifier values and not by object identity, so a different
        /// instance with equal values also counts. An empty list gives false.
        /// </summary>
        public static bool AreThereMultipleAvailableRequirements(Requirement issueAsRequirement,
            List<Requirement> multipleAvailableRequirements)
        {
            foreach (Requirement availableRequirement in multipleAvailableRequirements)
            {
                if (availableRequirement.Name == issueAsRequirement.Name &&
                    issueAsRequirement.Identifier == availableRequirement.Identifier)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Missing or null fields become empty strings. An IssueId match leads to the update
        /// branch. With no match and creation allowed, the first element whose name equals the
        /// summary is adopted, or else a new requirement is created. With no match in only-update
        /// mode, the else branch runs and returns at once because the issue Id is not in the map.
        /// </summary>
        private static void CreateOrUpdateRequirement(RiaSession session, IssueImportContext issueImportContex,
            JiraIssue issue,
            Dictionary<string, Requirement> existingIssueElementsrequirementById,
            List<Requirement> existingIssueElements, Dictionary<string, Requirement> importedRequirements,
            Dictionary<string, IStereoType> issueStereoTypes)
        {
            object objDescription;
            var description = issue.Fields.TryGetValue("description", out objDescription) && objDescription != null
                ? objDescription.ToString()
                : string.Empty;

            object objSummary;
            var summary = issue.Fields.TryGetValue("summary", out objSummary) && objSummary != null
                ? objSummary.ToString()
                : string.Empty;

            object objIssueType;
            var issuetype = issue.Fields.TryGetValue("issuetype", out objIssueType) && objIssueType != null
                ? objIssueType.ToString()
                : string.Empty;

            Requirement requirement;

            // A match by IssueId, or a requirement adopted by name below, is taken out of the
            // removal candidates only when removal is enabled. In every other case the list stays intact.
            if (existingIssueElementsrequirementById.TryGetValue(issue.Id, out requirement) &&
                issueImportContex.RemoveDeletedIssues)
            {
                existingIssueElements.Remove(requirement);
            }

            // The indexer throws when no "JIRA_" stereotype exists for the issue type.
            // EnsureAllIssueStereoTypesExists runs first to create them.
            IStereoType requirementStereotype = issueStereoTypes[issuetype];

            if ((requirement == null) && !_onlyUpdateExistingRequirements)
            {
                // Adoption uses ordinal, case-sensitive equality of Name and summary. It updates
                // only the stereotype and the properties, so Name and Content keep their values.
                // The adopted element is not added to the imported map, so it gets no dependencies
                // in this run. The property update also overwrites the element's IssueId with this
                // issue's Id.
                foreach (var existingIssueElement in existingIssueElements.ToList())
                {
                    if (string.Equals(summary, existingIssueElement.Name))
                    {
                        requirement = existingIssueElement;
                        if (issueImportContex.RemoveDeletedIssues)
                        {
                            existingIssueElements.Remove(existingIssueElement);
                        }
                        existingIssueElement.StereoType = requirementStereotype;
                        AddAdditionalInformationAsProperties(session, requirement, issue, requirementStereotype);
                        return;
                    }
                }

                // The new requirement goes into the project package, with the summary as Name and
                // the description as Content.
                requirement = new Requirement(session)
                {
                    Package = issueImportContex.TargetPackage,
                    Name = summary,
                    StereoType = requirementStereotype,

                    Content = description
                };

                // The identifier is generated from the stereotype, which is why the initializer
                // sets StereoType before this call.
                requirement.Identifier = IdentifierGeneration.GenerateIdentifier(session, requirement.StereoType,
                    requirement.Instance, tryUseInnerSessionForIdentifierGeneration: true);

                AddAdditionalInformationAsProperties(session, requirement, issue, requirementStereotype);

                // Add throws if the same issue Id is processed twice within one project.
                importedRequirements.Add(issue.Id, requirement);

                session.SaveOrUpdate(requirement);

                // Sets the revision description and registers an automatic revision on commit for
                // each created requirement. The update branch below does the same.
                CreateRevisionService.SetRevisionPointDesciption(session, "Jira Import");
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
            }
            else
            {
                // These three guards leave unmatched, external and flagged-duplicate elements
                // untouched and keep them out of the imported map. The first guard is also what
                // ends the only-update mode for new issues.
                if (!existingIssueElementsrequirementById.ContainsKey(issue.Id))
                    return;

                if (issueImportContex.ExternalRequirements.ContainsKey(requirement.Id))
                    return;

                if (AreThereMultipleAvailableRequirements(requirement, issueImportContex.MultipleAvailableRequirements))
                    return;

                var innerSessionElementContext = session.GetContextOrDefault();
                requirement.Name = summary;
                requirement.StereoType = requirementStereotype;

                requirement.Content = description;

                // The stored issuelinks property is the value written by the previous import. It
                // must be read before the property update below overwrites it with the incoming
                // links.
                var issueLinkString = requirement.Instance.GetPropertyValueAsString("issuelinks",
                    innerSessionElementContext);
                var issueLinks = issueLinkString != null
                    ? issueLinkString.Split(';')
                    : new string[0];

                // A dependency is removed only when its server requirement's IssueId was among the
                // stored links and is missing from the incoming ones. For example, stored
                // "10|blocks;11|relates" and incoming "10|blocks" remove the dependency to issue
                // 11. Dependencies whose target was never a stored link are kept.
                foreach (var dependsReq in requirement.DependsReqRships.ToList())
                {
                    if (issueLinks.Any())
                    {
                        var serverRequirementIssueId = dependsReq.ServerRequirement.Instance.GetPropertyValueAsString("IssueId", innerSessionElementContext);
                        // Entries have the form "id|type", so the "id|" prefix test matches the
                        // link target exactly and does not catch an id that only starts with the
                        // same digits.
                        if (!string.IsNullOrEmpty(serverRequirementIssueId) && issueLinks.Any(link => link.StartsWith($"{serverRequirementIssueId}|")))
                        {
                            object jiraLinks;
                            var issueslinkstring = issue.Fields.TryGetValue("issuelinks", out jiraLinks) &&
                                                   jiraLinks != null
                                ? jiraLinks.ToString()
                                : string.Empty;
                            var jiraIssueLinks = !string.IsNullOrEmpty(issueslinkstring)
                                ? issueslinkstring.Split(';')
                                : new string[0];
                            if (!jiraIssueLinks
                                .Any(link => link.StartsWith($"{serverRequirementIssueId}|")))
                            {
                                requirement.DependsReqRships.Remove(dependsReq);
                                session.Delete(dependsReq);
                            }
                        }
                    }
                }

                AddAdditionalInformationAsProperties(session, requirement, issue, requirementStereotype);

                importedRequirements.Add(issue.Id, requirement);

                session.SaveOrUpdate(requirement);
                CreateRevisionService.SetRevisionPointDesciption(session, "Jira Import");
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
            }
        }

        /// <summary>
        /// Creates one project-scoped requirement stereotype named "JIRA_&lt;issuetype&gt;" for
        /// each issue type that has none yet, and commits them in their own transaction. For
        /// example, issues of types Bug, Bug and Story, where only JIRA_Bug exists, create
        /// JIRA_Story once.
        /// </summary>
        private static void EnsureAllIssueStereoTypesExists(RiaSession outerSession, IEnumerable<JiraIssue> issues)
        {
            var issueStereoTypesToCreate = new Dictionary<string, IStereoType>();

            using (var innerSession = new RiaSession(outerSession.SessionInfo, outerSession.Identity))
            {
                innerSession.BeginTransaction(IsolationLevel.Snapshot);

                try
                {
                    var reqStereoType = innerSession.GetGlobalStereoTypeByType(typeof(Requirement));
                    var allReqStereoTypes = reqStereoType
                        .GetAllSubStereoTypesForContext(innerSession, innerSession.GetContextOrDefault())
                        .Select(stereo => stereo.Name)
                        .ToList();

                    foreach (var issue in issues)
                    {
                        var issuetypeField =
                            issue.Fields.FirstOrDefault((field) => field.Key == "issuetype");
                        // The issuetype field is expected on every issue. Its text is the part
                        // that follows the "JIRA_" prefix.
                        var issuetype = issuetypeField.Value.ToString();

                        if (!issueStereoTypesToCreate.ContainsKey(issuetype))
                        {
                            if (string.IsNullOrEmpty(allReqStereoTypes.FirstOrDefault((sst) =>
                                    sst == string.Format("JIRA_{0}", issuetype))))
                            {
                                var issueStereoTypeToCreate = new IStereoType()
                                {
                                    Name = string.Format("JIRA_{0}", issuetype),
                                    SuperStereotype = reqStereoType,
                                    ObjectiFType = string.Empty,
                                    InStepType = string.Empty,
                                    ContextKind = StereoTypeContextKind.Project,
                                    ParentAsProject = innerSession.GetProject(),
                                    Selectable = true,
                                    Visible = true,
                                };

                                innerSession.SaveOrUpdate(issueStereoTypeToCreate);
                                // The new name is added to the known names so that later issues of
                                // the same type do not create a second stereotype before this
                                // transaction commits.
                                allReqStereoTypes.Add(issueStereoTypeToCreate.Name);
                                issueStereoTypesToCreate.Add(issuetype, issueStereoTypeToCreate);
                            }
                        }
                    }

                    innerSession.Flush();
                    innerSession.Commit();
                    // Modified ids are passed to the outer session so it picks up the new
                    // stereotypes, just as is done for the import transaction.
                    outerSession.AddModifiedEntities(innerSession.GetModifiedEntityIds().ToArray());
                }
                catch
                {
                    innerSession.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Stores every field except summary, description and status as a string property under its
        /// key, with null stored as an empty string. These include issuetype and issuelinks, which
        /// the dependency code reads later. The status is then mapped to a state of the
        /// requirement's state machine. IssueId and IssueKey are written last, and IssueId is what
        /// the next import matches on.
        /// </summary>
        public static void AddAdditionalInformationAsProperties(RiaSession session, Requirement req, JiraIssue issue, IStereoType issueStereoType)
        {
            var elementsToIgnore = new[] { "summary", "description", "status" };
            foreach (var fieldKeyValuePair in issue.Fields.Where((field) => !elementsToIgnore.Contains(field.Key)))
            {
                var value = fieldKeyValuePair.Value != null ? fieldKeyValuePair.Value.ToString() : string.Empty;
                JiraExportImportHelper.UpdateOrCreateStringProperty(session, req, issueStereoType,
                    fieldKeyValuePair.Key, value);
            }

            // Because the value is read with "as string", a missing status or one that is not a
            // string gives null, and the state is left unchanged.
            var statusField =
                issue.Fields.FirstOrDefault((field) => field.Key == "status")
                    .Value as string;
            if (!string.IsNullOrEmpty(statusField))
            {
                // The state machine of the current state is preferred. A requirement without a
                // state falls back to the state machine of its element context.
                var stateMachine = req.Instance.CurrentState == null
                    ? null
                    : req.Instance.CurrentState.StateMachine;
                if (stateMachine == null)
                {
                    stateMachine =
                        req.Instance.GetContextStateMachine(session, req.Instance.GetElementContext(session, session.GetContext()));
                }

                try
                {
                    // Both sides are compared in lower case after each whitespace character is
                    // turned into a single space. For example, "In\tProgress" becomes "in
                    // progress".
                    var statusfieldWithCorrectWhitespaces = StringWithCorrectWhitespaces(statusField.ToLower());
                    var matchingState = stateMachine.States.OfType<IState>().FirstOrDefault(
                        state => state.Name.ToLower().Equals(statusfieldWithCorrectWhitespaces, StringComparison.InvariantCultureIgnoreCase));

                    if (matchingState != null)
                    {
                        // When the state changes, the old state's exit actions run immediately.
                        // The new state's entry and state actions are deferred until the session
                        // completes the operation. A requirement without a current state runs no
                        // exit actions.
                        if (req.Instance.CurrentState != matchingState)
                        {
                            if (req.Instance.CurrentState != null)
                            {
                                ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session, req.Instance, null, InvokeType.ExitStateAction);
                            }
                            req.Instance.CurrentState = matchingState;
                            InitActionsForInitialState(session, req.Instance);
                        }
                    }
                    else
                    {
                        // The message carries the project name, the Jira status and the quoted
                        // list of valid statuses. It has the dialog prefix, so it reaches the user
                        // unchanged and rolls back the project's transaction.
                        var projectname = session.GetProjectOrDefault().Name;
                        var validStatus = GetStatusAsString(_jiraStatusList);
                        throw new Exception($"_MESSAGE_|RestApiSynchronizationDialog_InvalidState|{projectname}|{statusField}|{validStatus}");
                    }
                }
                catch (InvalidOperationException)
                {
                    // This catch handles only InvalidOperationException. The plain Exception
                    // thrown above is not caught by it.
                    throw new Exception($"_MESSAGE_|RestApiSynchronizationDialog_InvalidState|{""}|{statusField}");
                }
            }

            // IssueId is written on every import, whether the requirement was created, updated or
            // adopted, so the next run can match by id.
            JiraExportImportHelper.UpdateOrCreateStringProperty(session, req, issueStereoType,
                "IssueId", issue.Id);
            JiraExportImportHelper.UpdateOrCreateStringProperty(session, req, issueStereoType,
                "IssueKey", issue.Key);
        }

        /// <summary>
        /// Replaces each whitespace character with one space and keeps the length, so runs of
        /// whitespace are not collapsed. For example, "a\t\tb" becomes "a  b".
        /// </summary>
        private static string StringWithCorrectWhitespaces(string statusfield)
        {

            var returnString = "";
            foreach (char character in statusfield)
            {
                if (char.IsWhiteSpace(character))
                {
                    returnString += " ";
                }
                else
                {
                    returnString += character.ToString();
                }

            }
            return returnString;
        }

        /// <summary>
        /// Quotes each name and joins them with ", ", then removes the trailing separator. For
        /// example, Open and Done give "\"Open\", \"Done\"". A null or empty list gives an empty
        /// string.
        /// </summary>
        private static string GetStatusAsString(List<JiraStatus> statuses)
        {
            if (statuses == null || statuses.Count == 0)
            {
                return "";
            }
            var statusString = "";
            foreach (JiraStatus status in statuses)
            {
                statusString += $"\"{status.Name}\", ";
            }

            return statusString.Remove(statusString.Length - 2);
        }

        /// <summary>
        /// Adds a handler to the session that runs the element's entry actions and then its state
        /// actions when the operation completes. Each call adds one more handler.
        /// </summary>
        private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
        {
            session.BeforeOperationCompletedEvent += (a, c) =>
            {
                ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session, contextElement, null,
                    InvokeType.EntryStateAction);
                ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session, contextElement, null,
                    InvokeType.StateAction);
            };
        }

        /// <summary>
        /// Builds a name lookup of dependency stereotypes in which the first stereotype seen for a
        /// name wins. The base stereotype is added under "DependsReqRship" and serves as the parent
        /// for any new link-type stereotypes.
        /// </summary>
        private static void SetRequirementDependencies(RiaSession session,
            Dictionary<string, Requirement> importedRequirements)
        {
            var reqDependentStereo = session.GetGlobalStereoTypeByType(typeof(DependsReqRship));
            var dependencySubStereoTypes =
                reqDependentStereo.GetAllSubStereoTypesForContext(session, session.GetContextOrDefault());

            var dependencySubStereoTypesAsDictionary = new Dictionary<string, IStereoType>();

            foreach (var stereoType in dependencySubStereoTypes)
            {
                if (!dependencySubStereoTypesAsDictionary.ContainsKey(stereoType.Name))
                {
                    dependencySubStereoTypesAsDictionary.Add(stereoType.Name, stereoType);
                }
            }
            dependencySubStereoTypesAsDictionary.Add("DependsReqRship", reqDependentStereo);

            foreach (var issueAsRequirement in importedRequirements.Values)
            {
                SetRequirementDependency(session, issueAsRequirement, importedRequirements,
                    dependencySubStereoTypesAsDictionary);
            }
        }
        /// <summary>
        /// Matches child packages by project key and not by full name. A renamed Jira project such
        /// as "ABC - Old" becoming "ABC - New" therefore reuses the existing package and renames
        /// it. Otherwise a new package is created with the entry as its name and technical name.
        /// </summary>
        public IPackage GetOrCreateProjectPackage(RiaSession session, IPackage targetPackage, string projectKeyAndName)
        {
            var existingPackage = targetPackage.Packages.FirstOrDefault(
                  oe => JiraExportImportHelper.GetProjectKey(oe.Name) == JiraExportImportHelper.GetProjectKey(projectKeyAndName));

            if (existingPackage != null)
            {
                existingPackage.Name = projectKeyAndName;
                return existingPackage;
            }

            var projectpackage = new IPackage();
            projectpackage.Owner = targetPackage;
            projectpackage.Name = projectKeyAndName;
            projectpackage.TechnicalName = projectKeyAndName;
            projectpackage.StereoType = session.GetGlobalStereoTypeByType(typeof(IPackage));

            session.SaveOrUpdate(projectpackage);
            return projectpackage;
        }
        /// <summary>
        /// Reads the issuelinks property that AddAdditionalInformationAsProperties stored, splits
        /// it on ';' and skips empty entries. A requirement without the property gets no links.
        /// </summary>
        private static void SetRequirementDependency(RiaSession session, Requirement issueAsRequirement,
            Dictionary<string, Requirement> importedRequirements, Dictionary<string, IStereoType> dependencySubStereoTypesAsDictionary)
        {
            var issueLinkIdField =
                issueAsRequirement.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name == "issuelinks");
            var issueLinks = issueLinkIdField != null ? issueLinkIdField.ValueAsString.Split(';') : null;

            if (issueLinks == null || !issueLinks.Any())
                return;

            foreach (string issueLink in issueLinks.Where(liaa => !string.IsNullOrEmpty(liaa)))
            {
                CreateRequirementDependency(session, importedRequirements, issueAsRequirement, issueLink, dependencySubStereoTypesAsDictionary);
            }
        }

        /// <summary>
        /// Ignores an entry unless it splits into exactly an id and a type and the id belongs to an
        /// imported requirement. For example, "10042|Blocks" with issue 10042 imported creates a
        /// JIRA_Blocks dependency from this requirement to that one.
        /// </summary>
        private static void CreateRequirementDependency(RiaSession session,
            Dictionary<string, Requirement> importedRequirements,
            Requirement issueAsRequirement, string issueLink, Dictionary<string, IStereoType> dependencySubStereoTypesAsDictionary)
        {
            if (string.IsNullOrEmpty(issueLink))
                return;

            var linkIdAndLinkType = issueLink.Split('|');
            if (linkIdAndLinkType.Length != 2)
                return;

            Requirement requirementToLink;
            if (!importedRequirements.TryGetValue(linkIdAndLinkType[0], out requirementToLink))
                return;

            var stereoType = GetOrCreateStereoTypeForDependencies(session, linkIdAndLinkType[1], dependencySubStereoTypesAsDictionary);

            // An existing dependency with the same target and stereotype is kept as it is, so
            // importing again does not create duplicates.
            if (issueAsRequirement.DependsReqRships.Any(dep =>
                dep.ServerRequirement.Id == requirementToLink.Id && dep.StereoType == stereoType))
                return;

            // The importing requirement is both parent and client, and the linked issue's
            // requirement is the server.
            var dependendsRequirement = new DependsReqRship(session)
            {
                Name = string.Empty,
                ParentRequirement = issueAsRequirement,
                ClientRequirement = issueAsRequirement,
                ServerRequirement = requirementToLink,
                StereoType = stereoType
            };

            session.SaveOrUpdate(dependendsRequirement);
        }

        /// <summary>
        /// Looks up "JIRA_&lt;type&gt;" in the cache. When it is missing, a project-scoped
        /// stereotype is created under the DependsReqRship stereotype and cached, so later links of
        /// that type in the same run reuse it.
        /// </summary>
        private static IStereoType GetOrCreateStereoTypeForDependencies(RiaSession session, string issueLinkTypeName, Dictionary<string, IStereoType> dependencySubStereoTypesAsDictionary)
        {
            IStereoType stereoType;
            var issueLinkTypeStereoTypeName = $"JIRA_{issueLinkTypeName}";
            if (dependencySubStereoTypesAsDictionary.TryGetValue(issueLinkTypeStereoTypeName, out stereoType))
                return stereoType;

            if (!dependencySubStereoTypesAsDictionary.TryGetValue("DependsReqRship", out var dependsReqRshipStereoType))
                dependsReqRshipStereoType = session.GetGlobalStereoTypeByType(typeof(DependsReqRship));

            stereoType = new IStereoType()
            {
                Name = issueLinkTypeStereoTypeName,
                SuperStereotype = dependsReqRshipStereoType,
                ObjectiFType = string.Empty,
                InStepType = string.Empty,
                ContextKind = StereoTypeContextKind.Project,
                ParentAsProject = session.GetProject(),
                Selectable = true,
                Visible = true,
            };

            session.SaveOrUpdate(stereoType);
            dependencySubStereoTypesAsDictionary.Add(issueLinkTypeStereoTypeName, stereoType);
            return stereoType;
        }

        /// <summary>
        /// Accumulates findings across projects and configurations for the final warning list.
        /// </summary>
        private class IssueImportResult
        {
            public IssueImportResult()
            {
                MultipleAvailableRequirements = new List<Requirement>();
                ExternalRequirements = new Dictionary<long, string>();
            }

            public List<Requirement> MultipleAvailableRequirements { get; set; }

            public IDictionary<long, string> ExternalRequirements { get; set; }

            /// <summary>
            /// Union removes requirements that are equal by Requirement's equality, so a
            /// requirement flagged in several projects appears once.
            /// </summary>
            public void AddMultipleAvailableRequirements(IList<Requirement> multipleAvailableRequirements)
            {
                MultipleAvailableRequirements = MultipleAvailableRequirements.Union(multipleAvailableRequirements).ToList();
            }

            /// <summary>
            /// The first name recorded for an Id is kept, and later entries with the same Id are
            /// skipped.
            /// </summary>
            public void AddExternalRequirements(IDictionary<long, string> externalRequirements)
            {
                foreach (var kvp in externalRequirements)
                {
                    if (ExternalRequirements.ContainsKey(kvp.Key))
                    {
                        continue;
                    }
                    ExternalRequirements.Add(kvp.Key, kvp.Value);
                }
            }
        }
    }
}
