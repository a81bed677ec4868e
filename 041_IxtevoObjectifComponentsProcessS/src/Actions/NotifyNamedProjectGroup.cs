namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Represents a NotifyNamedProjectGroup action.
    /// </summary>
    public class NotifyNamedProjectGroup : BaseAction
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(NotifyNamedProjectGroup));

        /// <summary>
        /// Input parameter for the expected ProjectGroup.
        /// </summary>
        private const string PARAMETER_PROJECT_GROUP = "ProjectGroup";

        /// <summary>
        /// Input parameter for the content of the email.
        /// </summary>
        private const string PARAMETER_EMAIL_CONTENT = "EmailContent";

        /// <summary>
        /// Input parameter for the subject of the email.
        /// </summary>
        private const string PARAMETER_EMAIL_SUBJECT = "EmailSubject";

        /// <summary>
        /// Input parameter for the available email placeholders.
        /// </summary>
        private const string PARAMETER_EMAIL_PLACEHOLDER = "EmailPlaceholder";

        /// <summary>
        /// Input parameter for the available email property placeholders.
        /// </summary>
        private const string PARAMETER_EMAIL_PROPERTYPLACEHOLDER = "EmailPropertyPlaceholder";

        /// <summary>
        /// Input parameter for the system notification content.
        /// </summary>
        private const string PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT = "SystemNotificationContent";

        /// <summary>
        /// Gets the name of the action. The name must be unique in all SystemActions.
        /// </summary>
        public override string Name => "NotifyNamedProjectGroupAction";

        /// <summary>
        /// Returns whether the action can be executed in the current context.
        /// </summary>
        /// <param name="stateMachine">Specifies the current state machine that is currently handled.</param>
        /// <param name="contextStereoTypes">Specifies the current context stereotypes that are currently handled.</param>
        /// <returns>True, if the action can be executed; otherwise False.</returns>
        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // The action is offered only where a project can be resolved, since the group list
            // comes from that project.
            return stateMachine.TryGetProject(out _);
        }

        /// <summary>
        /// Returns the action.
        /// </summary>
        /// <param name="session">Specifies the current session.</param>
        /// <param name="stateMachine">Specifies the current state machine that is currently handled.</param>
        /// <returns>The action.</returns>
        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            var action = new ProcessConfigurationTypeData
            {
                Id = this.Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>(),
                SupportedInvokeTypes = SupportedInvokeTypes.ToList()
            };
            var projectGroupStaticParameterList = new StaticParameterListData { Id = PARAMETER_PROJECT_GROUP, StaticParameterListValues = new ViewDataCollection<ParameterListValueData>() };

            // Subject, body and system text start as the default-text placeholder, so an unedited
            // action uses the default content.
            var emailSubjectInputParameter = new InputParameterData { Type = InputParameterType.CDataText, Id = PARAMETER_EMAIL_SUBJECT, Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext };
            var emailContentInputParameter = new InputParameterData { Type = InputParameterType.CDataText, Id = PARAMETER_EMAIL_CONTENT, Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext };
            var systemNotificationInputParameter = new InputParameterData { Type = InputParameterType.CDataText, Id = PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT, Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext };

            var emailPlaceholderParameterList = new StaticParameterListData { Id = PARAMETER_EMAIL_PLACEHOLDER, StaticParameterListValues = new ViewDataCollection<ParameterListValueData>() };
            foreach (var placeholder in MailNotificationContentCreator.KnownPlaceholders)
            {
                emailPlaceholderParameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = placeholder, Value = placeholder });
            }

            var emailPropertyPlaceholderParameterList = new StaticParameterListData { Id = PARAMETER_EMAIL_PROPERTYPLACEHOLDER, StaticParameterListValues = new ViewDataCollection<ParameterListValueData>() };
            // compatibleStereoTypes is a lazy query, so each loop below evaluates it again.
            var compatibleStereoTypes = stateMachine.StereoTypeBehaviours.Select(sb => sb.StereoType.GetObjectifType()).Distinct();
            foreach (var stereoType in compatibleStereoTypes)
            {
                // Offers the identifier placeholder once if any compatible stereotype's type has
                // an Identifier property; the break stops duplicates.
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType, out var type) && type.GetProperty("Identifier") != null)
                {
                    emailPropertyPlaceholderParameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = MailNotificationContentCreator.KnownPlaceholderForIdentifier, Value = MailNotificationContentCreator.KnownPlaceholderForIdentifier });
                    break;
                }
            }

            foreach (var placeholder in MailNotificationContentCreator.KnownPlaceholderForProperties)
            {
                emailPropertyPlaceholderParameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = placeholder, Value = placeholder });
            }

            foreach (var stereoType in compatibleStereoTypes)
            {
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType, out var type))
                {
                    var reviewerProperty = type.GetProperty("Reviewer");
                    var commentsProperty = type.GetProperty("ReviewComments");
                    // Reviewer placeholders are offered if either review property exists on any
                    // compatible type, and are added only once.
                    if (reviewerProperty != null || commentsProperty != null)
                    {
                        foreach (var placeholder in MailNotificationContentCreator.KnownPlaceholdersForReviewer)
                        {
                            emailPropertyPlaceholderParameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = placeholder, Value = placeholder });
                        }
                        break;
                    }
                }
            }

            // Without a project there are no groups to offer, so no action is returned. The
            // placeholder lists built above are discarded.
            if (!stateMachine.TryGetProject(out var project))
            {
                return null;
            }

            foreach (var projectGroup in project.ProjectGroups)
            {
                var parameterListValue = new ParameterListValueData { DisplayName = projectGroup.Name, Value = projectGroup.Name };
                projectGroupStaticParameterList.StaticParameterListValues.Add(parameterListValue);
            }

            // Order matters for the configuration UI, which pairs these lists with the input
            // parameters by their Id.
            action.StaticParameterList.Add(projectGroupStaticParameterList);
            action.StaticParameterList.Add(emailPlaceholderParameterList);
            action.StaticParameterList.Add(emailPropertyPlaceholderParameterList);

            action.InputParameter.Add(emailSubjectInputParameter);
            action.InputParameter.Add(emailContentInputParameter);
            action.InputParameter.Add(systemNotificationInputParameter);

            return action;
        }

        /// <summary>
        /// Will be called when the action is triggered.
        /// </summary>
        /// <param name="session">The current RIA Session.</param>
        /// <param name="contextElement">The element on which the state machine recently triggered the transition</param>
        /// <param name="transition">The transition that triggered this action</param>
        /// <param name="actionEntity">The action entity of this action</param>
        /// <param name="actionConfiguration">The action configuration of this action</param>
        /// <param name="invokeType">The invoke type of this action</param>
        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            // Any failure is logged and swallowed, so a broken notification never aborts the
            // transition that fired it. Receivers already handled before the failure keep their
            // notices.
            try
            {
                string subject = null;
                string messageBody = null;
                string systemNotificationMessage = null;

                var projectGroup = this.TryGetProjectGroup(session, contextElement, actionConfiguration);
                // No context element, no matching group, or no project means nothing is sent and
                // no error is logged.
                if (projectGroup == null)
                {
                    return;
                }

                // Every receiver uses the project language as its default.
                var defaultLanguage = MailNotificationContentCreator.GetProjectLanguage(session, contextElement);

                var senderDatabaseUser = session.GetDatabaseUser();

                var receivers = new List<Receiver>();
                // A group with its own address gets a single receiver for the whole group; only
                // when the address is null or empty is the notice fanned out to the members.
                if (!string.IsNullOrEmpty(projectGroup.EMail))
                {
                    receivers.Add(new Receiver(projectGroup, defaultLanguage));
                }
                else
                {
                    var databaseUsers = GetDatabaseUsers(session, projectGroup);
                    receivers.AddRange(databaseUsers.Select(dbu => new Receiver(dbu, defaultLanguage)));
                }

                foreach (var receiver in receivers)
                {
                    // Parameters are read by position: index 1 is the subject and index 2 the
                    // body, taken only when at least three exist. With fewer, subject and body
                    // stay null and the mail creator gets nulls.
                    if (actionConfiguration.Parameter.Count >= 3)
                    {
                        subject = actionConfiguration.Parameter[1].RemoveCData();
                        messageBody = actionConfiguration.Parameter[2].RemoveCData();
                    }

                    // Index 3 holds the system notification text; with only three parameters it
                    // stays null.
                    if (actionConfiguration.Parameter.Count >= 4)
                    {
                        systemNotificationMessage = actionConfiguration.Parameter[3].RemoveCData();
                    }

                    var systemNotification = new SystemNotification(session, receiver, contextElement, transition, systemNotificationMessage, ReasonForSendingNotification.StateAction);
                    SessionOutbox.SendSystemNotification(session, systemNotification);

                    // Mail goes out only when a mail server is configured and this receiver wants
                    // immediate mail; the in-app notice above is sent either way.
                    if (!string.IsNullOrEmpty(CurrentEndpoint.MailServer) && SystemNotificationService.GetSendNotificationsImmediatelyByMail(session, receiver))
                    {
                        // Each call gets a one-element receiver array, so every receiver gets its
                        // own mail request.
                        var mailRequests = MailNotificationContentCreator.CreateMailRequests(session, contextElement, ReasonForSendingNotification.StateAction, transition, subject, messageBody, new[] { receiver }, senderDatabaseUser.FullName, senderDatabaseUser.EMail);

                        SessionOutbox.SendMails(session, mailRequests);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        private ProjectGroup TryGetProjectGroup(RiaSession session, IElement contextElement, ConfigurationType actionConfiguration)
        {
            if (contextElement == null)
            {
                return null;
            }

            var projectGroupParameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_PROJECT_GROUP);
            // A missing or non-string value is treated as not configured.
            if (projectGroupParameter == null || !(projectGroupParameter.Value is string))
            {
                return null;
            }

            var projectGroupAsString = projectGroupParameter.Value.ToString();
            if (!contextElement.CurrentState.StateMachine.TryGetProject(out var project))
            {
                return null;
            }

            // Matches the configured name without regard to case, so a group renamed only in case
            // still resolves. With several case-variant names, the first one wins.
            return project.ProjectGroups.FirstOrDefault(pg => pg.Name.Equals(projectGroupAsString, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Get all child users of this projectGroup.
        /// </summary>
        /// <param name="session">Specifies the RIA session for the given element.</param>
        /// <param name="projectGroup">Specifies the project group.</param>
        /// <returns>All users.</returns>
        public static IEnumerable<DatabaseUser> GetDatabaseUsers(RiaSession session, ProjectGroup projectGroup)
        {
            var result = new List<DatabaseUser>();
            if (projectGroup == null)
            {
                return result;
            }

            // Walks the group and every nested member group, with Distinct so a group reached
            // twice adds its members only once, then keeps only direct user members. The current
            // session user is dropped, so the sender never notifies themselves. A user in two
            // nested groups is returned only once, grouped by user id.
            return projectGroup.WithChildren(pg => pg.ChildProjectGroupMembers.Select(member => member.MemberProjectGroup).Where(cpg => cpg != null)).Distinct().SelectMany(pg => pg.ChildProjectGroupMembers).Where(member => member.MemberProjectUser != null).Select(member => member.MemberProjectUser.User.DatabaseUser).Where(dbu => dbu.Id != session.GetDatabaseUser().Id).GroupBy(dbu => dbu.Id).Select(g => g.First());
        }
    }
}
