/*
 * Pushes requirements to Jira for each configured connection, creating or updating one issue per
 * requirement and then linking issues. PerformJiraExport opens one transaction per configuration,
 * connects and logs in through TryInitJiraConfigurationForExport, and runs
 * PerformExportToJiraProject for each project entry in the configuration. Each project pass
 * gathers requirements from the matching package, checks their states against the Jira workflow,
 * then goes through PerformRequirementsExport, which calls CreateOrUpdateIssue for each
 * requirement and LinkIssues afterwards. Most failures are recorded rather than thrown: they pile
 * up in ExportExceptions, while state warnings pile up in the returned message collection, and
 * both lists keep growing across configurations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Resources;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
   public class JiraExporter
   {
	  /// <summary>
	  /// Session used only for its SessionInfo and Identity; each configuration and the stereotype
	  /// lookup open their own sessions from it.
	  /// </summary>
	  private readonly RiaSession _outerSession;

	  /// <summary>
	  /// Gets warnings from CheckStatusCompatibility and is returned by PerformJiraExport; nothing
	  /// clears it between calls.
	  /// </summary>
	  private ViewDataCollection<OutputMessageViewData> _outputMessages;

	  /// <summary>
	  /// Gets every recorded failure, whether wrapped through AddExportException or added as
	  /// caught, and is exposed through ExportExceptions.
	  /// </summary>
	  private readonly IList<System.Exception> _exportExceptions;

	  private readonly List<AvailableRestApiConfigurationViewData> _jiraConfigurations;

	  public JiraExporter(RiaSession outerSession, List<AvailableRestApiConfigurationViewData> jiraConfigurations)
	  {
		 _outerSession = outerSession;
		 _jiraConfigurations = jiraConfigurations;
		 _exportExceptions = new List<System.Exception>();
		 _outputMessages = new ViewDataCollection<OutputMessageViewData>();
	  }

	  public IList<System.Exception> ExportExceptions => _exportExceptions;

	  public ViewDataCollection<OutputMessageViewData> PerformJiraExport()
	  {
		 foreach (AvailableRestApiConfigurationViewData configViewData in _jiraConfigurations)
		 {
			// Each configuration gets its own session and snapshot transaction, so a failure in
			// one configuration rolls back only its own property writes.
			using (var session = new RiaSession(_outerSession.SessionInfo, _outerSession.Identity))
			{
			   session.BeginTransaction(IsolationLevel.Snapshot);

			   try
			   {
				  var jiraConfig = session.QueryEntity<RestApiConfiguration>(configViewData.EntityId);
				  _logger.InfoFormat("Processing {0} configuration.", configViewData.Name);
				  JiraRestApi jiraApi;
				  // A missing configuration entity or any failed init step ends up in the else
				  // branch, so a failed init records two entries: the specific one from
				  // TryInitJiraConfigurationForExport and this generic one.
				  if (jiraConfig != null && TryInitJiraConfigurationForExport(jiraConfig, out jiraApi))
				  {
					 // AdditionalConfiguration holds project entries separated by ';' with empty
					 // ones skipped, so "A;;B;" gives "A" and "B"; each entry must also be the
					 // name of a child package of TargetPackage.
					 foreach (string projectKeyAndName in jiraConfig.AdditionalConfiguration.Split(';').Where(p => !string.IsNullOrEmpty(p)))
					 {
						_logger.InfoFormat("Processing {0} project of {1} configuration.", projectKeyAndName, configViewData.Name);
						PerformExportToJiraProject(session, jiraConfig, jiraApi, projectKeyAndName);
					 }
				  }
				  else
				  {
					 _logger.ErrorFormat("Could not initialize {0} configuration for export.", configViewData.Name);
					 AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_ConfigurationInit_Failed")}|{configViewData.Name}");
					 _logger.InfoFormat("Processing {0} configuration failed.", configViewData.Name);
					 session.Rollback();
					 continue;
				  }

				  _logger.InfoFormat("Processing {0} configuration finished.", configViewData.Name);
				  // Commit runs even when project passes recorded errors, because those methods
				  // catch and record their own failures instead of throwing.
				  session.Flush();
				  session.Commit();
			   }
			   catch (System.Exception e)
			   {
				  // Exceptions reaching here are added to ExportExceptions; the transaction is
				  // rolled back and the next configuration is processed.
				  AddExportException(e);
				  session.Rollback();
				  continue;
			   }
			}
		 }

		 return _outputMessages;
	  }

	  private bool TryInitJiraConfigurationForExport(RestApiConfiguration configuration, out JiraRestApi jra)
	  {
		 jra = null;
		 string decodedPassword;
		 try
		 {
			// Each of the three steps below records its own message key and returns false on
			// failure, so the caller can tell decryption, connection and login failures apart.
			decodedPassword = RestApiConfigurationDialogDataService.DecryptData(configuration.Password);
		 }
		 catch (System.Exception)
		 {
			_logger.ErrorFormat("Failed to decrypt password for {0} configuration. Please re-enter the password in the configuration.", configuration.Name);
			AddExportException(GetMessageExceptionString("JIRA_Export_Error_ConfigurationInit_PasswordDecrypt_Failed"));
			return false;
		 }

		 try
		 {
			jra = JiraExportImportHelper.InitializeJiraConnectionWithLogging(configuration.Url,
			   configuration.Login,
			   decodedPassword,
			   configuration.AuthorizationKind.GetRestApiAuthorizationKind());
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not connect to jira for {configuration.Name} configuration.", e);
			AddExportException(GetMessageExceptionString("JIRA_Export_Error_ConfigurationInit_JiraApiConnection_Failed"), e);
			return false;
		 }
		 
		 try
		 {
			JiraExportImportHelper.CheckLogin(jra, configuration);
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not connect to jira for {configuration.Name} configuration. The login failed", e);
			AddExportException(GetMessageExceptionString("JIRA_Export_Error_ConfigurationInit_LoginFailed_Failed"), e);
			return false;
		 }
		 
		 return true;
	  }

	  private void PerformExportToJiraProject(RiaSession session, RestApiConfiguration configuration, JiraRestApi jraApi, string projectKeyAndName)
	  {
		 string jiraProjectKey;
		 List<Requirement> existingRequirements = new List<Requirement>();
		 List<JiraIssue> existingIssues = new List<JiraIssue>();

		 List<Requirement> requirements;
		 try
		 {
			// Only the direct child packages of TargetPackage are searched, by exact name match
			// against the full project entry.
			IPackage importTargetPackage = configuration.TargetPackage.Packages.FirstOrDefault(package => package.Name == projectKeyAndName);
			if (importTargetPackage == null)
			{
			   _logger.ErrorFormat("Package '{0}' has no child with '{1}' name. Please create package with '{1}' name.", configuration.TargetPackage.Name, projectKeyAndName);
			   throw new System.Exception($"{GetMessageExceptionString("JIRA_Export_Error_ProjectExport_InvalidPackage")}|{configuration.TargetPackage.Name}|{projectKeyAndName}");
			}

			IEnumerable<Requirement> requirementsFromRequirementSection;
			Project project = configuration.Project;
			jiraProjectKey = JiraExportImportHelper.GetProjectKey(projectKeyAndName);
			// Requirements owned anywhere in the package subtree, plus requirements only
			// referenced from it, are merged; DistinctBy on Id keeps one entry per requirement
			// even when two objects stand for the same one.
			existingRequirements = importTargetPackage.WithChildren(p => p.Packages)
			   .SelectMany(p => p.GetRequirements(session)).ToList();
			requirementsFromRequirementSection = importTargetPackage.WithChildren(p => p.Packages)
			   .SelectMany(p => p.GetRequirementReferences(session)).ToList()
			   .Select(reference => reference.Requirement);
			requirements = existingRequirements.Union(requirementsFromRequirementSection).DistinctBy(x => x.Id).ToList();
			existingIssues = jraApi.Search.GetAllIssues($"Project = {jiraProjectKey}", new List<string> { "*all" }).ToList();
			// The requirements list is passed by reference and CheckStatusCompatibility removes
			// entries from it, so requirements from outside the configured project never reach the
			// export below.
			CheckStatusCompatibility(session, project, requirements, jraApi, projectKeyAndName);
		 }
		 catch (System.Exception e)
		 {
			AddExportException(e);
			return;
		 }

		 try
		 {
			_logger.Info("Querying issues.");
			existingIssues = jraApi.Search.GetAllIssues($"Project = {jiraProjectKey}", new List<string> { "*all" }).ToList();
		 }
		 catch (System.Exception e)
		 {
			_logger.Error("Could not query issues.", e);
			AddExportException(GetMessageExceptionString("JIRA_Export_Error_ProjectExport_IssueQuery_Failed"), e);
			return;
		 }

		 // Reached only when both try blocks above succeeded, so jiraProjectKey and requirements
		 // are assigned here.
		 PerformRequirementsExport(session, jraApi, jiraProjectKey, requirements, existingIssues);
	  }

	  /// <summary>
	  /// Groups the requirements by their "issuetype" property (empty or whitespace counts as
	  /// "Story") and checks each group against the statuses Jira reports for that issue type in
	  /// the project. A requirement whose owner path does not start with the project's path is
	  /// removed from the list and reported instead.
	  /// </summary>
	  private void CheckStatusCompatibility(RiaSession session, Project configurationProject, IList<Requirement> existingRequirements, JiraRestApi jra, string projectKeyAndName)
	  {
		 IDictionary<string, IList<Requirement>> issueTypeToRequirementsDictionary = new Dictionary<string, IList<Requirement>>();
		 // Iterating over a copy lets the loop remove items from the caller's list without
		 // breaking enumeration.
		 foreach (Requirement requirement in existingRequirements.ToList())
		 {
			if (!requirement.CastToIElement().HierarchicalOwnerId.StartsWith(configurationProject.HierarchicalOwnerId))
			{
			   existingRequirements.Remove(requirement);
			   AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_ExternalRequirementError")}|{requirement.Name}");
			   continue;
			};
			var issueType = requirement.Instance.GetPropertyValueAsString("issuetype", configurationProject);

			if (string.IsNullOrWhiteSpace(issueType))
			{
			   issueType = "Story";
			}

			if (!issueTypeToRequirementsDictionary.TryGetValue(issueType, out IList<Requirement> requirementItems))
			{
			   requirementItems = new List<Requirement>();
			   issueTypeToRequirementsDictionary.Add(issueType, requirementItems);
			}

			requirementItems.Add(requirement);
		 }

		 var issueTypeWithStatuses = jra.Project.GetAllStatuses(JiraExportImportHelper.GetProjectKey(projectKeyAndName)).ToList();
		 foreach (var issueTypeToRequirementsItem in issueTypeToRequirementsDictionary)
		 {
			// The group key must equal the Jira issue type name exactly; with no match the whole
			// project is rejected through the throw below.
			var currentIssueTypeWithStatus = issueTypeWithStatuses.FirstOrDefault(cur => cur.Name == issueTypeToRequirementsItem.Key);
			if (currentIssueTypeWithStatus != null)
			{
			   var allStatusesInIssueType = currentIssueTypeWithStatus.Statuses;

			   // Only the first requirement per issue type whose state matches none of the type's
			   // statuses is reported, so one group yields at most one warning; status names have
			   // their whitespace normalized and both sides are compared without case.
			   var possibleRequirementWithError = issueTypeToRequirementsItem.Value.FirstOrDefault(
				  req => allStatusesInIssueType.All(
					 status => !StringWithCorrectWhitespaces(status.Name.ToLower())
						.Equals(req.Instance.CurrentState.Name.ToLower(), StringComparison.OrdinalIgnoreCase)));
			   if (possibleRequirementWithError != null)
			   {
				  var statusAsString = GetStatusAsString(allStatusesInIssueType);
				  _outputMessages.Add(new OutputMessageViewData
				  {
					 MessageType = OutputMessageType.Warning,
					 Message = $"_MESSAGE_|JiraExport_WarningMessage_WrongPriority|{possibleRequirementWithError.Instance.CurrentState.Name}|{possibleRequirementWithError.Name}|{statusAsString}"
				  });
			   }
			}
			else
			{
			   _logger.ErrorFormat("Issue type {0} knowns no state {1}", issueTypeToRequirementsItem.Key, projectKeyAndName);
			   throw new System.Exception($"{GetMessageExceptionString("JIRA_Export_Error_ProjectExport_InvalidState")}|{issueTypeToRequirementsItem.Key}|{projectKeyAndName}");
			}
		 }
	  }

	  /// <summary>
	  /// Turns every whitespace character into a plain space, so a status named "In\tProgress"
	  /// compares equal to a state named "In Progress"; other characters stay as they are.
	  /// </summary>
	  private static string StringWithCorrectWhitespaces(string statusName)
	  {
		 var correctedStatusName = string.Empty;
		 var array = statusName.ToCharArray();
		 foreach (var character in array)
		 {
			if (char.IsWhiteSpace(character))
			{
			   correctedStatusName += " ";
			}
			else
			{
			   correctedStatusName += character;
			}
		 }

		 return correctedStatusName;
	  }

	  /// <summary>
	  /// Builds a quoted, comma-separated list for the warning text: statuses "Open" and "Done"
	  /// give "\"Open\", \"Done\"" after the trailing ", " is cut off.
	  /// </summary>
	  private string GetStatusAsString(List<JiraStatus> statuses)
	  {
		 var statusAsString = "";
		 foreach (JiraStatus status in statuses)
		 {
			statusAsString += "\"" + status.Name + "\", ";
		 }

		 return statusAsString.Remove(statusAsString.Length - 2);
	  }

	  /// <summary>
	  /// Issues are created or updated first, so keys stored on newly created requirements are
	  /// there by the time LinkIssues reads them.
	  /// </summary>
	  public void PerformRequirementsExport(RiaSession session,
	  JiraRestApi jraApi,
	  string projectKey,
	  List<Requirement> existingRequirements,
	  List<JiraIssue> existingIssues)
	  {
		 _logger.InfoFormat("Exporting requirements.", Array.Empty<object>());
		 foreach (Requirement requirement in existingRequirements)
		 {
			CreateOrUpdateIssue(session, requirement, jraApi, existingIssues, projectKey);
		 }

		 _logger.InfoFormat("Linking issues.", Array.Empty<object>());
		 LinkIssues(session, jraApi, existingRequirements);
	  }

	  /// <summary>
	  /// Picks the issue for a requirement in three steps: the issue whose key equals the
	  /// requirement's stored IssueKey, otherwise the first issue whose summary exactly equals the
	  /// requirement name (case-sensitive), otherwise a new issue.
	  /// </summary>
	  private void CreateOrUpdateIssue(RiaSession session, Requirement requirement, JiraRestApi jraApi, IEnumerable<JiraIssue> existingIssues, string projectKey)
	  {
		 string currentIssueKey = requirement.Instance.GetPropertyValueAsString("IssueKey", session.GetProject());
		 JiraIssue jiraIssue = null;

		 if (!string.IsNullOrEmpty(currentIssueKey))
		 {
			jiraIssue = existingIssues.FirstOrDefault(issue => issue.Key == currentIssueKey);
		 }

		 if (jiraIssue != null)
		 {
			EditIssue(requirement, jiraIssue, jraApi, currentIssueKey, projectKey);
		 }
		 else
		 {
			foreach (JiraIssue existingIssue in existingIssues)
			{
			   // A name match adopts an issue that was not created from this requirement, so its
			   // type and Jira fields are copied onto the requirement before the edit.
			   if (string.Equals(existingIssue.Fields.TryGetValue("summary", out var summaryValue) && summaryValue != null ? summaryValue.ToString() : string.Empty, requirement.Name))
			   {
				  TransformRequirementsInJiraStory(session, jraApi, requirement, existingIssue, projectKey);
				  EditIssue(requirement, existingIssue, jraApi, existingIssue.Key.ToString(), projectKey);
				  return;
			   }
			}
			CreateIssue(session, requirement, jraApi, projectKey);
		 }
	  }

	  /// <summary>
	  /// Sends summary, description, labels and priority for an existing issue, then moves it to
	  /// the requirement's state; when the update fails, the state change is skipped.
	  /// </summary>
	  private void EditIssue(Requirement requirement, JiraIssue existingIssue, JiraRestApi jra, string currentIssueKey, string projectKey)
	  {
		 try
		 {
			var jiraIssueUpdate = new JiraIssueUpdate
			{
			   Fields = new Dictionary<string, object>()
			};
			AddFieldsToIssueUpdate(requirement, jra, ref jiraIssueUpdate);

			jra.Issue.EditIssue(currentIssueKey, jiraIssueUpdate);
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not update issue {currentIssueKey} for requirement {requirement.Name}.", e);
			// A Jira rejection mentioning the priority field gets its own message, recorded
			// without the inner exception; any other failure keeps it.
			if (e.Message.Contains("'BadRequest'") && e.Message.Contains("'priority'"))
			{
			   AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_IssueUpdate_Failed_ToSetPriority")}|{requirement.Name}");
			}
			else
			{
			   AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_IssueUpdate_Failed")}|{requirement.Name}|{currentIssueKey}", e);
			}
			return;
		 }

		 ChangeIssueState(jra, existingIssue, requirement, projectKey);
	  }

	  /// <summary>
	  /// Creates a "Story" issue in the project, writes its new id and key back to the requirement
	  /// as string properties, then sets its state. A failure at any step records a message and
	  /// skips the later steps.
	  /// </summary>
	  private void CreateIssue(RiaSession session, Requirement requirement, JiraRestApi jra, string projectKey)
	  {
		 JiraIssue contextIssue;
		 try
		 {
			var jiraIssueUpdate = new JiraIssueUpdate();
			AddRequiredFieldsToIssueUpdate(requirement, ref jiraIssueUpdate, projectKey);
			AddFieldsToIssueUpdate(requirement, jra, ref jiraIssueUpdate);

			contextIssue = jra.Issue.CreateIssue(jiraIssueUpdate);
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not create issue for {requirement.Name} requirement.", e);
			if (e.Message.Contains("'BadRequest'") && e.Message.Contains("'priority'"))
			{
			   AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_IssueCreate_Failed_SetPriority")}|{requirement.Name}");
			}
			else
			{
			   AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_IssueCreate_Failed")}|{requirement.Name}", e);
			}
			return;
		 }

		 try
		 {
			// The requirement is loaded again through the session so the IssueId and IssueKey
			// properties are written in the configuration's transaction and committed with it; on
			// later runs the stored key lets CreateOrUpdateIssue find this issue directly.
			Requirement requirementToReturn = session.QueryEntity<Requirement>(requirement.Id);
			JiraExportImportHelper.UpdateOrCreateStringProperty(session, requirementToReturn, requirementToReturn.StereoType, "IssueId", contextIssue.Id);
			JiraExportImportHelper.UpdateOrCreateStringProperty(session, requirementToReturn, requirementToReturn.StereoType, "IssueKey", contextIssue.Key);
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not link {requirement.Name} requirement with created issue {contextIssue.Id}.", e);
			AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_IssueCreate_Link_Failed")}|{requirement.Name}|{contextIssue.Id}", e);
			return;
		 }
		 
		 ChangeIssueState(jra, contextIssue, requirement, projectKey);
	  }

	  /// <summary>
	  /// Gathers every status across all issue types of the project, keeping one per name, and
	  /// moves the issue to each status whose name matches the requirement state without case; for
	  /// example state "done" matches status "Done". Failures, including missing transitions, are
	  /// recorded here and not rethrown.
	  /// </summary>
	  private void ChangeIssueState(JiraRestApi jra, JiraIssue contextIssue, Requirement requirement, string projectKey)
	  {
		 var requirementState = requirement.Instance.CurrentState.Name.ToLower();
		 try
		 {
			var currentIssueStatus = JiraExportImportHelper.DeserializeIssueField<JiraStatus>(contextIssue, "status");
			var allStatuses = new List<JiraStatus>();
			foreach (var jiraIssueType in jra.Project.GetAllStatuses(projectKey).ToList())
			{
			   allStatuses.AddRange(jiraIssueType.Statuses);
			   allStatuses = allStatuses.DistinctBy(y => y.Name).ToList();
			}
		 
			foreach (JiraStatus status in allStatuses)
			{
			   if (status.Name.ToLower().Equals(requirementState, StringComparison.OrdinalIgnoreCase))
			   {
				  DoTransitionWithCurrentStateName(jra, contextIssue.Key, currentIssueStatus, status.Name);
			   }
			}
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not change state for issue {contextIssue.Key}.", e);
			AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_StatusChange_Failed")}|{contextIssue.Key}", e);
		 }
	  }

	  private void LinkIssues(RiaSession session, JiraRestApi jraApi, List<Requirement> existingRequirements)
	  {
		 // The project is needed to read the IssueKey property of each requirement and of its
		 // dependency targets.
		 Project currentProject = session.GetProjectOrDefault();
		 if (currentProject == null)
		 {
			_logger.Error("Could not access current project instance.");
			AddExportException(GetMessageExceptionString("JIRA_Export_Error_LinkIssues_Project_NotExist"));
			return;
		 }

		 JiraIssueLinkTypes types;
		 try
		 {
			types = jraApi.LinkIssueType.GetIssueLinkTypes();
		 }
		 catch (System.Exception e)
		 {
			_logger.Error("Could not query issue link types from Jira.", e);
			AddExportException(GetMessageExceptionString("JIRA_Export_Error_LinkIssues_LinkTypeQuery_Failed"), e);
			return;
		 }

		 // Without any link types in Jira no links can be made, so linking ends quietly without a
		 // recorded error.
		 if (types == null || types.IssueLinkTypes == null || !types.IssueLinkTypes.Any())
		 {
			return;
		 }

		 foreach (Requirement requirement in existingRequirements)
		 {
			// Requirements without a stored issue key, such as those whose creation failed, get no
			// links.
			if (TryGetIssueKey(currentProject, requirement, out string currentIssueKey))
			{
			   foreach (DependsReqRship dependsReqRship in requirement.DependsReqRships)
			   {
				  LinkIssues(currentProject, jraApi, dependsReqRship, types, currentIssueKey);
			   }
			}
		 }
	  }

	  private void LinkIssues(Project currentProject, JiraRestApi jra, DependsReqRship dependsReqRship, JiraIssueLinkTypes issueLinkTypes, string currentIssueKey)
	  {
		 // The link type is the relationship stereotype's name with every "JIRA_" removed, so
		 // "JIRA_Blocks" needs a Jira link type named exactly "Blocks"; a missing type or a target
		 // without an issue key is skipped quietly.
		 string issueLinkTypeName = dependsReqRship.StereoType.Name.Replace("JIRA_", "");
		 if (string.IsNullOrEmpty(issueLinkTypeName))
		 {
			return;
		 }
		 JiraIssueLinkType jiraIssueLinkType = issueLinkTypes.IssueLinkTypes.FirstOrDefault(type => type.Name == issueLinkTypeName);
		 
		 if (jiraIssueLinkType == null)
		 {
			return;
		 }
		 
		 if (!TryGetIssueKey(currentProject, dependsReqRship.ServerRequirement, out string otherIssueKey))
		 {
			return;
		 }

		 try
		 {
			var jiraLinkIssueRequest = CreateLinkIssueRequest(jiraIssueLinkType, currentIssueKey, otherIssueKey);
			jra.LinkIssue.LinkIssues(jiraLinkIssueRequest);
		 }
		 catch (System.Exception e)
		 {
			_logger.Error($"Could not link {currentIssueKey} and {otherIssueKey} issues.", e);
			AddExportException($"{GetMessageExceptionString("JIRA_Export_Error_LinkIssues_Create_Failed")}|{currentIssueKey}|{otherIssueKey}", e);
		 }
	  }

	  private void AddExportException(System.Exception exception)
	  {
		 _exportExceptions.Add(exception);
	  }

	  /// <summary>
	  /// Wraps a message string, usually built by GetMessageExceptionString with '|'-separated
	  /// arguments, into a new exception that keeps the cause as inner exception.
	  /// </summary>
	  private void AddExportException(string exceptionMessage, System.Exception innerException = null)
	  {
		 _exportExceptions.Add(new System.Exception(exceptionMessage, innerException));
	  }

	  private static JiraLinkIssueRequest CreateLinkIssueRequest(JiraIssueLinkType issueType, string currentIssueKey, string otherIssueKey)
	  {
		 var jiraLinkIssueRequest = new JiraLinkIssueRequest();
		 var currenIssue = new JiraIssueRef();
		 var otherIssue = new JiraIssueRef();
		 currenIssue.Key = currentIssueKey;
		 otherIssue.Key = otherIssueKey;
		 // The requirement that owns the dependency becomes the inward issue and the dependency's
		 // target the outward issue.
		 jiraLinkIssueRequest.InwardIssue = currenIssue;
		 jiraLinkIssueRequest.OutwardIssue = otherIssue;
		 jiraLinkIssueRequest.Type = issueType;

		 return jiraLinkIssueRequest;
	  }

	  /// <summary>
	  /// Does nothing when the issue already has the target status, compared exactly by name.
	  /// Otherwise it needs a transition from the issue's current transitions whose destination has
	  /// exactly that name, and throws when there is none, with a message that includes the current
	  /// status when it is known.
	  /// </summary>
	  private static void DoTransitionWithCurrentStateName(JiraRestApi jra, string contextIssueKey, JiraStatus contextIssueStatus, string requirementStateName)
	  {
		 if (contextIssueStatus != null && contextIssueStatus.Name == requirementStateName)
		 {
			return;
		 }

		 var issueTransitions = jra.Issue.GetTransitions(contextIssueKey);
		 var issueTransition = issueTransitions.Transitions.FirstOrDefault(state => state.To.Name == requirementStateName);

		 if (issueTransition == null)
		 {
			if (contextIssueStatus == null)
			{
			   _logger.ErrorFormat("Could not change status of issue {0}. No transition to {1} status exist.", contextIssueKey, requirementStateName);
			   throw new System.Exception($"{GetMessageExceptionString("JIRA_Export_Error_StatusChange_NoTransition_To")}|{contextIssueKey}|{requirementStateName}");
			}
			_logger.ErrorFormat("Could not change status of issue {0}. No transition from {1} to {2} status exist.", contextIssueKey, contextIssueStatus.Name, requirementStateName);
			throw new System.Exception($"{GetMessageExceptionString("JIRA_Export_Error_StatusChange_NoTransition_FromTo")}|{contextIssueKey}|{contextIssueStatus.Name}|{requirementStateName}");
		 }

		 JiraIssueUpdate jiraIssueUpdate = new JiraIssueUpdate
		 {
			Transition = issueTransition
		 };
		 jra.Issue.DoTransition(contextIssueKey, jiraIssueUpdate);
	  }

	  private static void AddRequiredFieldsToIssueUpdate(Requirement requirement, ref JiraIssueUpdate jiraIssueUpdate, string projectKey)
	  {
		 // New issues are always created with type "Story", whatever the requirement's "issuetype"
		 // property says.
		 var jiraIssueType = new JiraIssueType { Name = "Story" };
		 jiraIssueUpdate.AddItemToFields("issuetype", jiraIssueType);
		 var jiraProject = new JiraProject { Key = projectKey };
		 jiraIssueUpdate.AddItemToFields("project", jiraProject);
		 jiraIssueUpdate.AddItemToFields("summary", requirement.Name);
	  }

	  /// <summary>
	  /// Sets summary and plain-text description through the indexer, which overwrites any earlier
	  /// value, then maps two property types: "labels" values split on '|' ("ui|backend" gives
	  /// ["ui", "backend"]), and "priority" values matched without case against Jira priority
	  /// names. A priority with no match is left out, and other properties are ignored.
	  /// </summary>
	  private void AddFieldsToIssueUpdate(Requirement requirement, JiraRestApi jra, ref JiraIssueUpdate jiraIssueUpdate)
	  {
		 jiraIssueUpdate.Fields["summary"] = requirement.Name;
		 jiraIssueUpdate.Fields["description"] = RtfConverter.GetRtfAsPlainText(requirement.Content, false);
		 var allJiraPriorities = jra.JiraPriorities.GetJiraPriorities();

		 foreach (IProperty property in requirement.AllProperties)
		 {
			switch (property.PropertyType.Name)
			{
			   case "labels":
				  var attributes = property.ValueAsString.Split('|').ToList();
				  jiraIssueUpdate.AddItemToFields(property.PropertyType.Name, attributes);
				  break;
			   case "priority":
				  var selectedPriority = allJiraPriorities.Where(y => y.Name.ToLower() == property.ValueAsString.ToLower()).FirstOrDefault();
				  if (selectedPriority != null)
				  {
					 jiraIssueUpdate.AddItemToFields(property.PropertyType.Name,
						new JiraPriority
						{
						   Name = selectedPriority.Name,
						});
				  }
				  break;
			}
		 }
	  }

	  /// <summary>
	  /// Any exception while reading the property, or an empty value, counts as having no key.
	  /// </summary>
	  private static bool TryGetIssueKey(Project currentProject, Requirement requirement, out string issueKey)
	  {
		 issueKey = null;
		 try
		 {
			issueKey = requirement.Instance.GetPropertyValueAsString("IssueKey", currentProject);
			return !String.IsNullOrEmpty(issueKey);
		 }
		 catch
		 {
			return false;
		 }
	  }

	  /// <summary>
	  /// Builds "_MESSAGE_|key"; callers append arguments after further '|' separators, for example
	  /// "_MESSAGE_|JIRA_Export_Error_IssueCreate_Failed|ReqName".
	  /// </summary>
	  private static string GetMessageExceptionString(string exceptionKey)
	  {
		 return $@"_MESSAGE_|{exceptionKey}";
	  }

	  /// <summary>
	  /// Adopts an existing Jira issue for a requirement: it sets the requirement's stereotype to
	  /// the "JIRA_" stereotype whose name without the prefix equals the issue's type text, then
	  /// copies the IssueKey, IssueId and issuetype fields into string properties. An exception
	  /// here is not caught by the callers in this class up to PerformJiraExport, which rolls back
	  /// the whole configuration.
	  /// </summary>
	  private void TransformRequirementsInJiraStory(RiaSession session, JiraRestApi jra, Requirement requirement, JiraIssue jiraIssue, string projectKey)
	  {
		 Dictionary<string, IStereoType> jiraStereoTypesDictionary = new Dictionary<string, IStereoType>();
		 using (RiaSession jiraSession = new RiaSession(session.SessionInfo, session.Identity))
		 {
			jiraSession.BeginTransaction(IsolationLevel.Snapshot);
			try
			{
			   // Two stereotypes whose names are the same after removing "JIRA_" make ToDictionary
			   // throw; the catch rolls back the lookup session and rethrows.
			   jiraStereoTypesDictionary = jiraSession.GetGlobalStereoTypeByType(typeof(Requirement)).GetAllSubStereoTypesForContext(jiraSession, jiraSession.GetContextOrDefault())
				  .Where(s => s.Name.StartsWith("JIRA_")).ToDictionary(s => s.Name.Replace("JIRA_", ""), s => s);

			   _logger.Info($"Successfully obtained all issues from project '{projectKey}'");
			}
			catch
			{
			   jiraSession.Rollback();
			   throw;
			}
		 }

		 jiraIssue.Fields = JiraExportImportHelper.DeserializeFields(jiraIssue);

		 // When there is no issuetype field, the empty string matches no stereotype key and the
		 // requirement keeps its stereotype.
		 string issueType = jiraIssue.Fields.TryGetValue("issuetype", out var obj) && obj != null ? obj.ToString() : String.Empty;
		 foreach (var stereoType in jiraStereoTypesDictionary)
		 {
			if (stereoType.Key == issueType)
			{
			   requirement.StereoType = stereoType.Value;
			}
		 }

		 foreach (KeyValuePair<string, object> field in jiraIssue.Fields.Where(field => field.Key != "summary" && field.Key != "description" && field.Key != "status"))
		 {
			if (field.Key == "IssueKey")
			{
			   CreateOrUpdateProperties(session, requirement, jiraIssue, "IssueKey", field.Value.ToString());
			}

			if (field.Key == "IssueId")
			{
			   CreateOrUpdateProperties(session, requirement, jiraIssue, "IssueId", field.Value.ToString());
			}

			if (field.Key == "issuetype")
			{
			   CreateOrUpdateProperties(session, requirement, jiraIssue, "issuetype", field.Value.ToString());
			}
		 }
	  }

	  /// <summary>
	  /// Adds a new string property with the given value only when the requirement has no property
	  /// of that name; when one exists, nothing changes.
	  /// </summary>
	  private void CreateOrUpdateProperties(RiaSession session, Requirement requirement, JiraIssue jiraIssue, string propertyName, string value)
	  {
		 IProperty iproperty = new IProperty();
		 IPropertyType ipropertyType = new IPropertyType();
		 if (!requirement.AllProperties.Select(prop => prop.PropertyType.Name).Contains(propertyName))
		 {
			ipropertyType = new IPropertyType
			{
			   Name = propertyName,
			   Type = PropertyTypeType.PTT_STRINGPROPERTY
			};
			iproperty = new IProperty
			{
			   Parent = requirement.Instance,
			   PropertyType = ipropertyType,
			   ValueAsString = value,
			};
		 }
		 // This is true only when the branch above ran, because only there is the fresh property
		 // type assigned to the property.
		 if (ReferenceEquals(iproperty.PropertyType, ipropertyType))
		 {
			requirement.AddItemToAllProperties(iproperty);
			session.SaveOrUpdate(ipropertyType);
		 }
	  }

	  private static readonly ILog _logger = LogManager.GetLogger(typeof(JiraExporter));
   }
}
