/*
 * Notifies either the editors or the creator of the context element when a state transition runs.
 * Each recipient gets a system notification and, if their setting asks for it, an email. GetAction
 * builds the configuration schema: a choice of editor kind, lists of available text placeholders,
 * and three text inputs whose default is the known default-text placeholder. ExecuteAction reads
 * the configured texts by position and the editor kind by id. It resolves recipients through
 * GetDatabaseUsers and sends to each recipient separately. Any exception during sending is logged
 * and not rethrown.
 */
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using System.Linq;
using static Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common.StateMachineParameterDataHelper;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using log4net;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class NotifyEditorAction : BaseAction
    {
        #region Constants

        // StaticParameters
        private const string EDITOR_KIND = "EditorKind";
        /// <summary>
        /// The two values offered for EditorKind. Only EDITOR_KIND_CREATOR is tested later; any
        /// other value, or a missing one, selects editors.
        /// </summary>
        private const string EDITOR_KIND_EDITOR = "NotifyEditorAction_EditorKind_Edited";
        private const string EDITOR_KIND_CREATOR = "NotifyEditorAction_EditorKind_Created";

        // InputParameters
        private const string PARAMETER_EMAIL_CONTENT = "EmailContent";
        /// <summary>
        /// ExecuteAction does not look these ids up. It reads subject, content and
        /// system-notification text at parameter positions 1, 2 and 3.
        /// </summary>
        private const string PARAMETER_EMAIL_SUBJECT = "EmailSubject";
        private const string PARAMETER_EMAIL_PLACEHOLDER = "EmailPlaceholder";
        private const string PARAMETER_EMAIL_PROPERTYPLACEHOLDER = "EmailPropertyPlaceholder";
        private const string PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT = "SystemNotificationContent";

        #endregion

        private static readonly ILog _logger = LogManager.GetLogger(typeof(BaseAction));

        public override string Name => "NotifyEditorAction";

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // The context stereotypes are ignored: the action is valid whenever a project can be
            // found for the state machine.
            return stateMachine.TryGetProject(out _);

        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // AllowMultiple is true, so several notify actions, for example one for editors and
            // one for the creator, can sit on the same place.
            ProcessConfigurationTypeData configurationAction = new ProcessConfigurationTypeData()
            {
                Id = this.Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>()
            };

            // StaticParameters

            StaticParameterListData parameterListEditorKindStaticParameter = new StaticParameterListData()
            {
                Id = EDITOR_KIND,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            // DisplayName and Value are both the constant key, so the stored value is compared
            // directly in GetDatabaseUsers.
            parameterListEditorKindStaticParameter.StaticParameterListValues.Add(new ParameterListValueData()
            {
                DisplayName = EDITOR_KIND_EDITOR,
                Value = EDITOR_KIND_EDITOR
            });
            parameterListEditorKindStaticParameter.StaticParameterListValues.Add(new ParameterListValueData()
            {
                DisplayName = EDITOR_KIND_CREATOR,
                Value = EDITOR_KIND_CREATOR
            });

            // InputParameters

            InputParameterData emailSubjectInputParameter = new InputParameterData()
            {
                Type = InputParameterType.Text,
                Id = PARAMETER_EMAIL_SUBJECT,
                Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext,
            };

            // Like the subject and the system-notification input, this defaults to the known
            // default-text placeholder.
            InputParameterData emailAmIlContentInputParameter = new InputParameterData()
            {
                Type = InputParameterType.Text,
                Id = PARAMETER_EMAIL_CONTENT,
                Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext,
            };

            InputParameterData emailSystemNotificationContentInputParameter = new InputParameterData()
            {
                Type = InputParameterType.Text,
                Id = PARAMETER_EMAIL_SYSTEMNOTIFICATIONCONTENT,
                Value = MailNotificationContentCreator.KnownPlaceholderForDefaultext
            };

            StaticParameterListData parameterListPlaceholderStaticParameter = new StaticParameterListData()
            {
                Id = PARAMETER_EMAIL_PLACEHOLDER,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };
            // Offers every general placeholder, with no filtering by element type.
            foreach (string placeholder in MailNotificationContentCreator.KnownPlaceholders)
            {
                parameterListPlaceholderStaticParameter.StaticParameterListValues.Add(new ParameterListValueData()
                {
                    DisplayName = placeholder,
                    Value = placeholder
                });
            }

            StaticParameterListData parameterListPlaceholderPropertiesStaticParameter = new StaticParameterListData()
            {
                Id = PARAMETER_EMAIL_PROPERTYPLACEHOLDER,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            // A deferred query over the distinct type names of the state machine's stereotype
            // behaviours. It is enumerated twice below and re-evaluated each time.
            var objectifTypes = stateMachine.StereoTypeBehaviours.Select(sb => sb.StereoType.GetObjectifType()).Distinct();
            foreach (string objectifType in objectifTypes)
            {
                // The Identifier placeholder is added once, for the first resolvable type that has
                // an Identifier property. The break prevents duplicate entries when several types
                // qualify.
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out Type type) && type.GetProperty("Identifier") != null)
                {
                    parameterListPlaceholderPropertiesStaticParameter.StaticParameterListValues.Add(new ParameterListValueData()
                    {
                        DisplayName = MailNotificationContentCreator.KnownPlaceholderForIdentifier,
                        Value = MailNotificationContentCreator.KnownPlaceholderForIdentifier
                    });
                    break;
                }
            }
            // The generic property placeholders are always added, after the optional Identifier
            // entry.
            foreach (string knownPlaceholderForProperty in MailNotificationContentCreator.KnownPlaceholderForProperties)
            {
                parameterListPlaceholderPropertiesStaticParameter.StaticParameterListValues.Add(new ParameterListValueData()
                {
                    DisplayName = knownPlaceholderForProperty,
                    Value = knownPlaceholderForProperty
                });
            }

            foreach (string objectifType in objectifTypes)
            {
                if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(objectifType, out Type type))
                {
                    PropertyInfo reviewerProperty = type.GetProperty("Reviewer");
                    PropertyInfo reviewCommentsProperty = type.GetProperty("ReviewComments");
                    // A type that has either a Reviewer or a ReviewComments property enables the
                    // reviewer placeholders. The break below adds them only once.
                    if (reviewerProperty != null || reviewCommentsProperty != null)
                    {
                        foreach (var placeholder in MailNotificationContentCreator.KnownPlaceholdersForReviewer)
                        {
                            parameterListPlaceholderPropertiesStaticParameter.StaticParameterListValues.Add(new ParameterListValueData()
                            {
                                DisplayName = placeholder,
                                Value = placeholder
                            });
                        }
                        break;
                    }
                }
            }



            // The input parameters are added as subject, content, then system-notification text.
            // ExecuteAction reads these at positions 1, 2 and 3.
            configurationAction.StaticParameterList.Add(parameterListEditorKindStaticParameter);
            configurationAction.StaticParameterList.Add(parameterListPlaceholderStaticParameter);
            configurationAction.StaticParameterList.Add(parameterListPlaceholderPropertiesStaticParameter);
            configurationAction.InputParameter.Add(emailSubjectInputParameter);
            configurationAction.InputParameter.Add(emailAmIlContentInputParameter);
            configurationAction.InputParameter.Add(emailSystemNotificationContentInputParameter);

            return configurationAction;
        }

        public override void ExecuteAction(RiaSession session,
                                            IElement contextElement,
                                            ITransitionType transition,
                                            IStateMachineAction actionEntity,
                                            ConfigurationType actionConfiguration,
                                            InvokeType invokeType)
        {
            // An exception ends the whole loop. Recipients not yet handled get nothing, and the
            // error only goes to the log.
            try
            {
                // Without a mail server, neither emails nor system notifications are sent.
                if (string.IsNullOrEmpty(CurrentEndpoint.MailServer))
                {
                    return;
                }
                DatabaseUser currentUser = session.GetDatabaseUser();
                var projectLanguage = MailNotificationContentCreator.GetProjectLanguage(session, contextElement);
                // Users with no email address are skipped. ToList takes the full recipient list
                // before any sending starts.
                foreach (DatabaseUser user in GetDatabaseUsers(session, contextElement, actionConfiguration).Where(dbu => !string.IsNullOrEmpty(dbu.EMail)).ToList())
                {
                    string mailSubject = null;
                    string mailContent = null;
                    string systemNotificationContent = null;

                    // With fewer than three parameters, subject and content stay null and are
                    // passed on as null. They are read again for each user, but the values are the
                    // same every time.
                    if (actionConfiguration.Parameter.Count >= 3)
                    {
                        mailSubject = actionConfiguration.Parameter[1].RemoveCData();
                        mailContent = actionConfiguration.Parameter[2].RemoveCData();
                    }
                    // A fourth parameter is needed for a system-notification text; otherwise it
                    // stays null.
                    if (actionConfiguration.Parameter.Count >= 4)
                    {
                        systemNotificationContent = actionConfiguration.Parameter[3].RemoveCData();
                    }



                    // All receivers use the same project language, resolved once before the loop.
                    var receiver = new Receiver(user, projectLanguage);

                    SystemNotification systemNotification = new SystemNotification(session, receiver, contextElement, transition, systemNotificationContent, ReasonForSendingNotification.StateChanged);
                    SessionOutbox.SendSystemNotification(session, systemNotification);
                    // Mail goes out only if the receiver's notification setting asks for immediate
                    // mails.
                    if (!string.IsNullOrEmpty(CurrentEndpoint.MailServer) && SystemNotificationService.GetSendNotificationsImmediatelyByMail(session, receiver))
                    {
                        // Each call gets a single-receiver array, so each user gets their own mail
                        // requests. The current user's name and email are passed along with them.
                        var mailRequests = MailNotificationContentCreator.CreateMailRequests(session, contextElement, ReasonForSendingNotification.StateChanged, transition, mailSubject, mailContent, new Receiver[] { receiver }, currentUser.FullName, currentUser.EMail);
                        SessionOutbox.SendMails(session, mailRequests);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }
        }

        private static IEnumerable<DatabaseUser> GetDatabaseUsers(RiaSession session, IElement contextElement, ConfigurationType actionConfiguration)
        {
            // Unlike the texts, the editor kind is found by id, so its position does not matter.
            var parameter = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == EDITOR_KIND);
            bool isCreator = false;
            if (parameter != null && parameter.Value != null && parameter.Value.ToString() == EDITOR_KIND_CREATOR)
            {
                isCreator = true;
            }

            // isCreator is true only for the exact EDITOR_KIND_CREATOR string. The current user's
            // id is passed as the only entry of the id list.
            return contextElement.GetEditorsOrCreator(session, isCreator, new List<long>() { session.GetDatabaseUser().Id });
        }
    }
}
