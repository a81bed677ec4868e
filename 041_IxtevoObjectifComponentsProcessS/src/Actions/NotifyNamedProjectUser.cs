/*
 * Defines a state-machine action that sends a notification to one project user, picked by login
 * when the action is configured. GetAction builds the configuration form, offering the current
 * project's users, the placeholder lists and three editable text fields. At run time ExecuteAction
 * resolves the configured login to a database user through GetDatabaseUser and posts a system
 * notification to that user. It also sends a mail when a mail server is set and the recipient
 * wants immediate mails. The action is offered only when the state machine resolves to a project,
 * and it does nothing when the recipient is the user running the transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class NotifyNamedProjectUser : BaseAction
    {
        #region internal members

        /// <summary>
        /// Parameter ids used in the configuration form. Only the project-user id is looked up by
        /// Id at run time; the text fields are read by position in ExecuteAction.
        /// </summary>
        private const string PARAMETER_PROJECT_USER = "ProjectUser";
        private const string PARAMETER_EMAIL_CONTENT = "EmailContent";
        private const string PARAMETER_EMAIL_SUBJECT = "EmailSubject";
        private const string PARAMETER_EMAIL_PLACEHOLDER = "EmailPlaceholder";
        private const string PARAMETER_EMAIL_PROPERTYPLACEHOLDER = "EmailPropertyPlaceholder";
        private const string PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT = "SystemNotificationContent";

        #endregion internal members

        #region BaseAction overrides

        /// <summary>
        /// This value is also used as the Id of the configuration descriptor built in GetAction.
        /// </summary>
        public override string Name
        {
            get
            {
                return "NotifyNamedProjectUserAction";
            }
        }

        /// <summary>
        /// The action is available only when the state machine can be tied to a project, because
        /// both the user list and the recipient lookup depend on that project's users.
        /// </summary>
        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            Project project;
            bool successful = stateMachine.TryGetProject(out project);
            return successful;
        }

        /// <summary>
        /// Builds the configuration descriptor. AllowMultiple lets the action be added more than
        /// once, for example to notify several named users. Returns null when no project can be
        /// found, even though the placeholder lists are already built by then.
        /// </summary>
        public override RiaFramework.RiaViewData.ViewData GetAction(RiaFramework.RiaServices.RiaSession session, IStateMachine stateMachine)
        {
            var actionData = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new RiaFramework.RiaViewData.ViewDataCollection<StaticParameterListData>(),
                InputParameter = new RiaFramework.RiaViewData.ViewDataCollection<InputParameterData>(),
                SupportedInvokeTypes = SupportedInvokeTypes.ToList()

            };

            var projectUserParameter = new StaticParameterListData()
            {
                Id = PARAMETER_PROJECT_USER,
                StaticParameterListValues = new RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
            };

            // Each of the three text inputs starts with the default-text placeholder, so an
            // unedited field keeps that known marker rather than being empty.
            var emailSubjectParameter = new InputParameterData()
            {
                Type = InputParameterType.CDataText,
                Id = PARAMETER_EMAIL_SUBJECT,
                Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext
            };

            var emailContentParameter = new InputParameterData()
            {
                Type = InputParameterType.CDataText,
                Id = PARAMETER_EMAIL_CONTENT,
                Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext
            };

            var systemNotificationParameter = new InputParameterData()
            {
                Type = InputParameterType.CDataText,
                Id = PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT,
                Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext
            };

            var emailPlaceholderParameter = new StaticParameterListData()
            {
                Id = PARAMETER_EMAIL_PLACEHOLDER,
                StaticParameterListValues = new RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
            };

            // Every known general placeholder is offered as a pick-list entry whose display name
            // and value are the same string.
            foreach (var placerholder in MailNotificationContentCreator.KnownPlaceholders)
            {
                emailPlaceholderParameter.StaticParameterListValues.Add(new ParameterListValueData()
                {
                    DisplayName = placerholder,
                    Value = placerholder
                });
            }

            var emailPropertyPlaceholderParameter = new StaticParameterListData()
            {
                Id = PARAMETER_EMAIL_PROPERTYPLACEHOLDER,
                StaticParameterListValues = new RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
            };

            // This is a deferred LINQ query, so each of the two loops below re-runs the projection
            // and Distinct over the stereotype behaviours.
            var objectiveTypes = stateMachine.StereoTypeBehaviours
                .Select(sb => sb.StereoType.GetObjectifType())
                .Distinct();

            // The identifier placeholder is added at most once: the loop stops at the first type
            // that resolves to a known entity or wrapper with an Identifier property. Types that
            // cannot be resolved are skipped.
            foreach(var objectiveType in objectiveTypes)
            {
                Type knownEntityOrEntityWrapper;
                if(EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectiveType, out knownEntityOrEntityWrapper)
                   && knownEntityOrEntityWrapper.GetProperty("Identifier") != null)
                {
                    emailPropertyPlaceholderParameter.StaticParameterListValues.Add(new ParameterListValueData()
                    {
                        DisplayName = MailNotificationContentCreator.KnownPlaceholderForIdentifier,
                        Value = MailNotificationContentCreator.KnownPlaceholderForIdentifier
                    });
                    break;
                }
            }

            // Property placeholders always follow the optional identifier entry, so the
            // identifier, when present, is listed first.
            foreach (var placerholder in MailNotificationContentCreator.KnownPlaceholderForProperties)
            {
                emailPropertyPlaceholderParameter.StaticParameterListValues.Add(new ParameterListValueData()
                {
                    DisplayName = placerholder,
                    Value = placerholder
                });
            }

            // Reviewer placeholders are added once, and only if some resolved type has a Reviewer
            // or ReviewComments property. Having either one of them is enough, and the break
            // prevents duplicate entries when several types qualify.
            foreach(var objectiveType in objectiveTypes)
            {
                Type knownEntityOrEntityWrapper;
                if(EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectiveType, out knownEntityOrEntityWrapper))
                {
                    PropertyInfo reviewerProperty = knownEntityOrEntityWrapper.GetProperty("Reviewer");
                    PropertyInfo reviewCommentsProperty = knownEntityOrEntityWrapper.GetProperty("ReviewComments");
                    if(reviewerProperty != null || reviewCommentsProperty != null)
                    {
                        foreach(var placerholder in MailNotificationContentCreator.KnownPlaceholdersForReviewer)
                        {
                            emailPropertyPlaceholderParameter.StaticParameterListValues.Add(new ParameterListValueData()
                            {
                                DisplayName = placerholder,
                                Value = placerholder
                            });
                        }
                        break;
                    }
                }
            }

            Project project;
            if(!stateMachine.TryGetProject(out project))
            {
                return null;
            }

            // Each project user becomes an option that shows the full name but stores the login.
            // GetDatabaseUser later matches that stored login against the project's users.
            foreach(ProjectUser projectUser in project.ProjectUsers)
            {
                var parameterListValue = new ParameterListValueData
                {
                    DisplayName = projectUser.User.DatabaseUser.FullName,
                    Value = projectUser.User.DatabaseUser.Login
                };

                projectUserParameter.StaticParameterListValues.Add(parameterListValue);
            }

            // The order of these Add calls sets the order of the parameter lists in the
            // descriptor.
            actionData.StaticParameterList.Add(projectUserParameter);
            actionData.StaticParameterList.Add(emailPlaceholderParameter);
            actionData.StaticParameterList.Add(emailPropertyPlaceholderParameter);
            actionData.InputParameter.Add(emailSubjectParameter);
            actionData.InputParameter.Add(emailContentParameter);
            actionData.InputParameter.Add(systemNotificationParameter);

            return actionData;
        }

        /// <summary>
        /// Sends the notification for one transition. Any exception is logged and not rethrown, so
        /// a failure to notify never reaches the caller.
        /// </summary>
        public override void ExecuteAction(
            RiaSession session,
            IElement contextElement,
            ITransitionType transition,
            IStateMachineAction actionEntity,
            ConfigurationType actionConfiguration,
            InvokeType invokeType)
        {
            try
            {
                // A null result covers a missing context element, a missing or non-string user
                // parameter, a missing project and an unknown login. Each of these ends the action
                // without logging.
                DatabaseUser recipientDatabaseUser = GetDatabaseUser(session, contextElement, actionConfiguration);
                if (recipientDatabaseUser == null)
                {
                    return;
                }

                DatabaseUser senderDatabaseUser = session.GetDatabaseUser();

                if(recipientDatabaseUser == senderDatabaseUser)
                {
                    // Do not send an email to the user that has executed the transition
                    return;
                }

                // The language comes from the project of the context element, not from any setting
                // of the recipient.
                MailNotificationContentCreator.Language recipientLanguage = MailNotificationContentCreator.GetProjectLanguage(session, contextElement);
                string emailSubject = null;
                string emailContent = null;
                string systemNotificationContent = null;
                // The texts are read by index, not by Id. With three parameters, index 1 is the
                // subject and index 2 is the content, and the system notification text stays null.
                // A fourth parameter at index 3 supplies that text. With fewer than three
                // parameters, all three stay null.
                if (actionConfiguration.Parameter.Count >= 3)
                {
                    emailSubject = actionConfiguration.Parameter[1].RemoveCData();
                    emailContent = actionConfiguration.Parameter[2].RemoveCData();
                }

                if(actionConfiguration.Parameter.Count >= 4)
                {
                    systemNotificationContent = actionConfiguration.Parameter[3].RemoveCData();
                }

                var messageReceiver = new Receiver(recipientDatabaseUser, recipientLanguage);

                // The system notification is always posted once the recipient is known, whether or
                // not a mail follows.
                var systemNotification = new SystemNotification(session, messageReceiver, contextElement, transition, systemNotificationContent,
                    ReasonForSendingNotification.StateAction);

                SessionOutbox.SendSystemNotification(session, systemNotification);

                // Send mails directly if configured
                if (!String.IsNullOrEmpty(CurrentEndpoint.MailServer)
                    && SystemNotificationService.GetSendNotificationsImmediatelyByMail(session, messageReceiver))
                {
                    // The sender's full name and e-mail come from the session user, and the
                    // recipient is the single receiver built above.
                    var mailRequests = MailNotificationContentCreator.CreateMailRequests(session, contextElement, ReasonForSendingNotification.StateAction,
                        transition, emailSubject, emailContent, new Receiver[] { messageReceiver }, senderDatabaseUser.FullName, senderDatabaseUser.EMail);

                    SessionOutbox.SendMails(session, mailRequests);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        /// <summary>
        /// Resolves the configured login to a database user. The project is taken from the context
        /// element's current state machine, not from a state machine passed in by the caller.
        /// </summary>
        private DatabaseUser GetDatabaseUser(RiaSession session, IElement contextElement, ConfigurationType actionConfiguration)
        {
            if (contextElement == null)
            {
                return null;
            }

            Parameter projectUserParameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_PROJECT_USER);
            // The value must be a string; a value of any other type is treated as having no
            // recipient.
            if(projectUserParameter == null || !(projectUserParameter.Value is string))
            {
                return null;
            }

            string projectUserLoginAsString = projectUserParameter.Value.ToString();
            Project project;
            if(!contextElement.CurrentState.StateMachine.TryGetProject(out project))
            {
                return null;
            }

            // Logins are compared ignoring case with the invariant culture. If two users' logins
            // differ only in case, the first one in ProjectUsers wins.
            ProjectUser projectUser = project.ProjectUsers.FirstOrDefault(pu => pu.User.DatabaseUser.Login.Equals(projectUserLoginAsString, StringComparison.InvariantCultureIgnoreCase));
            if (projectUser == null)
            {
                return null;
            }

            return projectUser.User.DatabaseUser;
        }

        /// <summary>
        /// The logger is created for the BaseAction type, so entries from this action are logged
        /// under the base class's name.
        /// </summary>
        static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(BaseAction));
        #endregion BaseAction overrides
    }
}
