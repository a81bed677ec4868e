/*
 * Notifies the project users and groups reached from a state machine's context element along a
 * configured navigation path. GetAction describes the action's settings for configuration: a list
 * of navigation paths, placeholder lists for mail text, and three CDATA text inputs. ExecuteAction
 * resolves receivers through GetReceivers and expands e-mail-less project groups into their
 * database users. For every receiver with an e-mail it sends a system notification, and a mail
 * when a mail server is set and the receiver wants immediate mail. GetReceivers keeps resolved
 * navigation paths in session data, one list per state machine.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;
  using log4net;
  using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
  using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
  using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
  using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
  using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaServices;

  public class NotifyProjectUserAction : BaseAction
  {
    private const string PARAMETER_NAVIGATION_PATH = "NavigationPath";
    private const string PARAMETER_EMAIL_CONTENT = "EmailContent";
    private const string PARAMETER_EMAIL_SUBJECT = "EmailSubject";
    private const string PARAMETER_EMAIL_PLACEHOLDER = "EmailPlaceholder";
    private const string PARAMETER_EMAIL_PROPERTYPLACEHOLDER = "EmailPropertyPlaceholder";
    private const string PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT = "SystemNotificationContent";

    /// <summary>
    /// Log entries from this action are written under BaseAction's logger name, not this class's.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(BaseAction));

    private readonly NavigationPathToProjectUserService _navigationPathToProjectUserService = new();

    public override string Name => "NotifyProjectUserAction";

    public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
    {
      // Only the state machine is checked; the context stereotypes are ignored, so the action is
      // offered wherever a project can be found.
      return stateMachine.TryGetProject(out Project project);
    }

    public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
    {
      var actionData = new ProcessConfigurationTypeData
      {
        Id = Name,
        FullTypeName = GetType().FullName,
        AllowMultiple = true,
        StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
        InputParameter = new ViewDataCollection<InputParameterData>(),
        SupportedInvokeTypes = SupportedInvokeTypes.ToList(),
      };

      var navigationPathData = new StaticParameterListData
      {
        Id = PARAMETER_NAVIGATION_PATH,
        StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
      };

      var emailSubject = new InputParameterData { Type = InputParameterType.CDataText, Id = PARAMETER_EMAIL_SUBJECT, Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext };

      var emailContent = new InputParameterData { Type = InputParameterType.CDataText, Id = PARAMETER_EMAIL_CONTENT, Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext };

      var systemNotificationContent = new InputParameterData { Type = InputParameterType.CDataText, Id = PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT, Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext };

      var placeholderData = new StaticParameterListData
      {
        Id = PARAMETER_EMAIL_PLACEHOLDER,
        StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
      };

      foreach (string placeholder in MailNotificationContentCreator.KnownPlaceholders)
      {
        placeholderData.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = placeholder, Value = placeholder });
      }

      var placeholderProperties = new StaticParameterListData
      {
        Id = PARAMETER_EMAIL_PROPERTYPLACEHOLDER,
        StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
      };

      // This query is deferred and is enumerated by both loops below, so Select and Distinct run
      // again for each loop.
      IEnumerable<string> assemblyQualifiedObjectifTypes = stateMachine.StereoTypeBehaviours.Select(sb => sb.StereoType.GetObjectifType()).Distinct();
      foreach (string objectifType in assemblyQualifiedObjectifTypes)
      {
        // At most one Identifier placeholder is added: the break stops at the first known entity
        // type that has an Identifier property.
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out Type entityType) && entityType.GetProperty("Identifier") != null)
        {
          placeholderProperties.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = MailNotificationContentCreator.KnownPlaceholderForIdentifier, Value = MailNotificationContentCreator.KnownPlaceholderForIdentifier });
          break;
        }
      }

      foreach (string placeholder in MailNotificationContentCreator.KnownPlaceholderForProperties)
      {
        placeholderProperties.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = placeholder, Value = placeholder });
      }

      // The reviewer placeholders are added once, for the first known type with a Reviewer or
      // ReviewComments property; later matching types are skipped by the break.
      foreach (string objectifType in assemblyQualifiedObjectifTypes)
      {
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out Type entityType))
        {
          PropertyInfo reviewerProperty = entityType.GetProperty("Reviewer");
          PropertyInfo reviewCommentsProperty = entityType.GetProperty("ReviewComments");
          if (reviewerProperty != null || reviewCommentsProperty != null)
          {
            foreach (string placeholder in MailNotificationContentCreator.KnownPlaceholdersForReviewer)
            {
              placeholderProperties.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = placeholder, Value = placeholder });
            }

            break;
          }
        }
      }

      IEnumerable<IStereoType> stereoTypes = stateMachine.StereoTypeBehaviours.Select(sb => sb.StereoType);
      // Each path's Value is its ToString form, the same text GetReceivers later compares against
      // the stored parameter to find the path again.
      IEnumerable<NavigationPath> navigationPaths = _navigationPathToProjectUserService.GetNavigationPaths(session, stateMachine, stereoTypes);
      foreach (NavigationPath navigationPath in navigationPaths)
      {
        var valueData = new ParameterListValueData { DisplayName = navigationPath.GetDisplayName(), Value = navigationPath.ToString(), LocalizationKeyInfos = navigationPath.GetLocalizationKeyInfos() };
        navigationPathData.StaticParameterListValues.Add(valueData);
      }

      // Static lists and inputs are added in a fixed order; ExecuteAction reads subject, content
      // and system notification content by position (indexes 1, 2, 3), while the navigation path
      // is looked up by Id.
      actionData.StaticParameterList.Add(navigationPathData);
      actionData.StaticParameterList.Add(placeholderData);
      actionData.StaticParameterList.Add(placeholderProperties);
      actionData.InputParameter.Add(emailSubject);
      actionData.InputParameter.Add(emailContent);
      actionData.InputParameter.Add(systemNotificationContent);

      return actionData;
    }

    public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
    {
      try
      {
        // Materialized as a List so that group members can be appended below.
        var receivers = GetReceivers(session, contextElement, actionConfiguration).ToList();
        MailNotificationContentCreator.Language defaultLanguage = MailNotificationContentCreator.GetProjectLanguage(session, contextElement);
        DatabaseUser sender = session.GetDatabaseUser();

        // ToList snapshots the group ids before the loop appends to receivers; enumerating the
        // live list while adding would throw. Groups that have their own e-mail are not expanded
        // and are notified as a single receiver.
        foreach (long projectGroupId in receivers.Where(r => r.ProjectGroupId.HasValue && string.IsNullOrEmpty(r.EMail)).Select(r => r.ProjectGroupId.Value).ToList())
        {
          ProjectGroup projectGroup = session.QueryEntity<ProjectGroup>(projectGroupId);
          receivers.AddRange(NotifyNamedProjectGroup.GetDatabaseUsers(session, projectGroup).Select(dbu => new Receiver(dbu, defaultLanguage)));
        }

        // Group receivers without an e-mail are skipped here; their members were added above. The
        // ToList snapshot keeps the filter stable.
        foreach (Receiver receiver in receivers.Where(dbu => !string.IsNullOrEmpty(dbu.EMail)).ToList())
        {
          string subject = null;
          string content = null;
          string systemNotificationContent = null;

          // Text comes from fixed positions. With three parameters, subject and content come from
          // indexes 1 and 2 and systemNotificationContent stays null. With four, index 3 also
          // supplies it. With fewer than three, all three stay null.
          if (actionConfiguration.Parameter.Count >= 3)
          {
            subject = actionConfiguration.Parameter[1].RemoveCData();
            content = actionConfiguration.Parameter[2].RemoveCData();
          }

          if (actionConfiguration.Parameter.Count >= 4)
          {
            systemNotificationContent = actionConfiguration.Parameter[3].RemoveCData();
          }

          // Overwrites the language for every receiver, including the EN set in GetReceivers, with
          // the project's language.
          receiver.DefaultLanguage = defaultLanguage;
          var systemNotification = new SystemNotification(session, receiver, contextElement, transition, systemNotificationContent, ReasonForSendingNotification.StateAction);

          SessionOutbox.SendSystemNotification(session, systemNotification);

          // The system notification is always sent. Mail follows only when a mail server is set
          // and the receiver's setting asks for immediate mail.
          if (!string.IsNullOrEmpty(CurrentEndpoint.MailServer) && SystemNotificationService.GetSendNotificationsImmediatelyByMail(session, receiver))
          {
            // A separate mail request is built for each receiver, with the acting user as sender
            // name and address.
            var mailRequest = MailNotificationContentCreator.CreateMailRequests(session, contextElement, ReasonForSendingNotification.StateAction, transition, subject, content, new[] { receiver }, sender.FullName, sender.EMail);
            SessionOutbox.SendMails(session, mailRequest);
          }
        }
      }
      catch (Exception e)
      {
        // Any failure ends the loop for the remaining receivers and is only logged. Notifications
        // already sent for earlier receivers stay sent.
        _logger.Error(e);
      }
    }

    private IEnumerable<Receiver> GetReceivers(RiaSession session, IElement contextElement, ConfigurationType actionConfiguration)
    {
      // No context element means nothing to navigate from, so no one is notified.
      if (contextElement == null)
      {
        return Enumerable.Empty<Receiver>();
      }

      var navigationPathParameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_NAVIGATION_PATH);
      // A missing parameter, or one whose Value is not a string, yields no receivers rather than
      // an error.
      if (navigationPathParameter == null || navigationPathParameter.Value is not string)
      {
        return Enumerable.Empty<Receiver>();
      }

      string navigationPathAsString = navigationPathParameter.Value.ToString();

      var contextDbObject = session.QueryEntity(session.GetEntityId(contextElement));

      var stateMachine = contextElement.CurrentState.StateMachine;
      stateMachine.GetElementContext(session);

      // The cache is scoped to the session and to the state machine id. The empty list is stored
      // before it is filled, so paths added later land in the stored list.
      string cacheKey = $"NavigationPathToProjectUserService_SM-{stateMachine.Id}";
      if (!session.TryGetExtendedSessionData(cacheKey, out List<NavigationPath> cachedNavigationPaths))
      {
        cachedNavigationPaths = new List<NavigationPath>();
        session.SetExtendedSessionData(cacheKey, cachedNavigationPaths);
      }

      // Paths are matched by their string form, so a configured value found in the cache skips the
      // lookup through the service.
      var navigationPath = cachedNavigationPaths.FirstOrDefault(path => path.ToString().Equals(navigationPathAsString));
      if (navigationPath == null)
      {
        // The path is resolved from the runtime type of the queried entity. A result of null is
        // not cached, so an unresolvable path is looked up again on every execution.
        navigationPath = _navigationPathToProjectUserService.GetNavigationPath(session, contextDbObject.GetType(), stateMachine, contextElement.StereoType, navigationPathAsString);
        if (navigationPath != null)
        {
          cachedNavigationPaths.Add(navigationPath);
        }
      }

      if (navigationPath == null)
      {
        return Enumerable.Empty<Receiver>();
      }

      _navigationPathToProjectUserService.GetProjectUsersAndGroups(session, contextDbObject, null, navigationPath.Path, out IEnumerable<ProjectUser> projectUsers, out IEnumerable<ProjectGroup> projectGroups);
      var currentUser = session.GetDatabaseUser();

      // The current user is excluded from the project users, but project groups are not filtered.
      // EN is a placeholder language that ExecuteAction replaces before sending.
      var receivers = projectUsers.Select(pu => pu.User.DatabaseUser).Where(dbu => dbu.Id != currentUser.Id).Select(dbu => new Receiver(dbu, MailNotificationContentCreator.Language.EN)).ToList();
      receivers.AddRange(projectGroups.Select(pg => new Receiver(pg, MailNotificationContentCreator.Language.EN)));

      return receivers;
    }
  }
}
