/*
 * Prepares collaboration data for the model service layer: it starts chats with an element's
 * creator or with a review's participants, picks which end of a relationship element a request
 * refers to, and loads notification settings. ExecuteCommand routes an operation name to one of
 * four public operations, which all take the same session, context entity, input view datas and
 * filters. Both chat operations build a list of user view datas, add the caller's ResultViewData
 * as the last entry, and pass it by type name to CreateChatForElement on a messenger service. The
 * notification path reads settings for one user or one project group, or builds defaults, and may
 * then overwrite them from a global setting group. No state is kept between calls; all data comes
 * through the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Holds no fields, so calls do not affect each other; none of the operations reads its filter
    /// argument.
    /// </summary>
    public class CollaborationService : IModelService
    {
        /// <summary>
        /// Opens a chat between the caller and the user who created the first revision of the
        /// context element, by forwarding the creator's view data plus the caller's ResultViewData
        /// to the messenger service.
        /// </summary>
        public ViewData CreateChatWithCreator(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context must convert to an IElement, because the revision lookup below works on
            // elements only.
            IElement contextElement = contextEntity.CastToIElement();

            if (contextElement == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_ContextEntity_Not_Set");
            }

            // Only the first input view data is examined; it must be a ResultViewData, and it is
            // passed on unchanged as the last entry of the forwarded list.
            var resultViewData = inputViewDatas.FirstOrDefault() as ResultViewData;

            if (resultViewData == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_ConnectionId_Not_Set");
            }

            // Search for creator
            DatabaseUserRevision creatorRevision = EntityComponent.EntityRevisionExtensions.IElementRevisionExtension.GetCreatingUserOfFirstRevision(contextElement, session);

            // A missing first revision and a missing user row each throw with their own message
            // key.
            if (creatorRevision == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_Revision_not_found");
            }

            // The revision holds only the user's id, so the user entity is loaded separately by
            // DatabaseUserId.
            DatabaseUser creator = EntityService.QueryEntity<DatabaseUser>(session, creatorRevision.DatabaseUserId);

            if (creator == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_Creator_Not_Found");
            }

            // The creator goes into a one-item list because the collection query takes an
            // enumerable of entities.
            var entities = new List<DatabaseUser>();
            entities.Add(creator);

            // The SimpleElementViewData results are cast to ViewData so that the ResultViewData
            // can be added to the same list; the list order is the creator first and the
            // ResultViewData last.
            List<ViewData> viewDataList = ViewDataServiceFactory.QueryViewDataCollectionAsList<SimpleElementViewData>(session, entities, 0, new List<Filter>()).Cast<ViewData>().ToList();
            viewDataList.Add(resultViewData);

            // The target service and operation are named by strings, and the original
            // contextEntity is passed on, not the converted IElement.
            return ModelServiceFactory.ExecuteCommand(
                session,
                "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                "CreateChatForElement",
                contextEntity,
                viewDataList,
                new List<Filter>());
        }

        /// <summary>
        /// Routes operationId to the matching public method and returns its view data; session,
        /// context, inputs and filters are passed through unchanged.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;

            // Operation names are matched exactly and case-sensitively against the four literals
            // below.
            switch (operationId)
            {
                case "CreateChatWithCreator":
                    resultViewData = CreateChatWithCreator(session, contextEntity, inputViewDatas, filter);
                    break;

                case "CreateChatForReview":
                    resultViewData = CreateChatForReview(session, contextEntity, inputViewDatas, filter);
                    break;

                case "GetContextElementEntityId":
                    resultViewData = GetContextElementEntityId(session, contextEntity, inputViewDatas, filter);
                    break;

                case "GetNotificationSettingsService":
                        resultViewData = GetNotificationSettingsService(session, contextEntity, inputViewDatas, filter);
                        break;

                default:
                    // Any other id, including null, throws a plain Exception whose message
                    // contains the id.
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Opens a chat for a review with every reviewer that can be resolved and the review's
        /// creator, plus the caller's ResultViewData, through the same messenger operation as
        /// CreateChatWithCreator.
        /// </summary>
        public ViewData CreateChatForReview(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Review review = contextEntity as Review;
            // Only a Review is accepted; a null context also fails this check.
            if (contextEntity as Review == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_Contextentity_Is_No_Review");
            }

            // As in CreateChatWithCreator, only the first input is used, and it must be a
            // ResultViewData.
            var resultViewData = inputViewDatas.FirstOrDefault() as ResultViewData;

            if (resultViewData == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_ConnectionId_Not_Set");
            }

            // Search for reviewer
            var reviewers = review.Dependencies.Select(x => (x as ReviewCommentRship).Reviewer?.User?.DatabaseUser).Where(x => x != null);
            // Each dependency is treated as a ReviewCommentRship, and the path Reviewer, User,
            // DatabaseUser is followed; a null at any step drops that entry through the Where
            // filter, so a review without reviewers still reaches the creator step.
            List<SimpleElementViewData> simpleElementViewDatas = ViewDataServiceFactory.QueryViewDataCollectionAsList<SimpleElementViewData>(session, reviewers, 0, new List<Filter>());

            // Query view data for added review creator 
            DatabaseUserRevision creatorRevision = EntityComponent.EntityRevisionExtensions.IElementRevisionExtension.GetCreatingUserOfFirstRevision(review.CastToIElement(), session);
            // Unlike CreateChatWithCreator, a creator who cannot be found is skipped rather than
            // throwing. No duplicate check is made, so a creator who is also a reviewer is added
            // twice.
            DatabaseUser creator = EntityService.QueryEntity<DatabaseUser>(session, creatorRevision.DatabaseUserId);
            if (creator != null)
            {
                simpleElementViewDatas.Add(ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, creator, 0));
            }

            // The forwarded order is the reviewers, then the creator, then the ResultViewData
            // last.
            List<ViewData> viewDataList = simpleElementViewDatas.Cast<ViewData>().ToList();
            viewDataList.Add(resultViewData);

            return ModelServiceFactory.ExecuteCommand(
                session,
                "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService",
                "CreateChatForElement",
                contextEntity,
                viewDataList,
                new List<Filter>());
        }

        /// <summary>
        /// Resolves the context to an element and, when that element is one of the listed
        /// relationship kinds, chooses one of its two ends with the help of the ids in the inputs;
        /// it returns that end's SimpleElementViewData, or null.
        /// </summary>
        public ViewData GetContextElementEntityId(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Each input is cast to ResultViewData and null entries are removed; the query is
            // lazy, so Count, First and every Any below enumerate the inputs again.
            var relevantInputViewDatas = inputViewDatas.Cast<ResultViewData>().Where(r => r != null);
            object entityToProcess = null;

            // At most one step of unwrapping happens: a group item gives its target, an access
            // gives its element, and a null context with exactly one input loads the entity with
            // that input's EntityId. With a null context and two inputs, nothing is loaded and the
            // check below throws.
            ElementGroupItem relevantGroupItem = contextEntity as ElementGroupItem;
            if (relevantGroupItem != null)
            {
                contextEntity = relevantGroupItem.GroupItemTarget;
            }
            else
            {
                ElementAccess relevantAccess = contextEntity as ElementAccess;
                if (relevantAccess != null)
                {
                    contextEntity = relevantAccess.Element;
                }
                else if (contextEntity == null && relevantInputViewDatas.Count() == 1)
                {
                    contextEntity = EntityService.QueryEntity(session, relevantInputViewDatas.First().EntityId);
                }
            }

            IElement contextElement;
            // Throws when the conversion fails or yields null, so a context that is still null at
            // this point ends here.
            if (
                !(contextEntity.TryCastToIElement(out contextElement)) ||
                contextElement == null)
            {
                throw new ArgumentException("_MESSAGE_|Create_Chat_ContextEntity_Not_Set");
            }

            // A diagram element is replaced by its semantic element when it has one, so the
            // relationship checks look at the model element; without one, the diagram element
            // itself is checked.
            IDiagramElement contextElementAsIDiagramElement = contextElement as IDiagramElement;
            if (contextElementAsIDiagramElement != null &&
                contextElementAsIDiagramElement.SemanticElement != null)
            {
                contextElement = contextElementAsIDiagramElement.SemanticElement;
            }

            // Every relationship block follows one rule: if any input's StringResult equals the
            // first end's Id string, that end is chosen; otherwise the second end if it matches;
            // otherwise the first end is the default. For example, if the server Id is 7 and one
            // input's StringResult is "7", ServerElement is chosen. A null ClientElement gives a
            // null string here, which matches only a null StringResult.
            IDependsRelationship contextElementasIDependsRelationship = contextElement as IDependsRelationship;
            if (contextElementasIDependsRelationship != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementasIDependsRelationship.ClientElement?.Id.ToString()))
                {
                    entityToProcess = contextElementasIDependsRelationship.ClientElement;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementasIDependsRelationship.ServerElement?.Id.ToString()))
                {
                    entityToProcess = contextElementasIDependsRelationship.ServerElement;
                }
                else
                {
                    entityToProcess = contextElementasIDependsRelationship.ClientElement;
                }
            }

            // The blocks are not exclusive: an element that implements several of these types runs
            // each matching block, and the last one sets entityToProcess.
            IAssociation contextElementAsIAssociation = contextElement as IAssociation;
            if (contextElementAsIAssociation != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIAssociation.FirstClass.Id.ToString()))
                {
                    entityToProcess = contextElementAsIAssociation.FirstClass;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIAssociation.SecondClass.Id.ToString()))
                {
                    entityToProcess = contextElementAsIAssociation.SecondClass;
                }
                else
                {
                    entityToProcess = contextElementAsIAssociation.FirstClass;
                }
            }

            // Default end: SpecializedActor.
            IActorGeneralization contextElementAsIActorGeneralization = contextElement as IActorGeneralization;
            if (contextElementAsIActorGeneralization != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIActorGeneralization.SpecializedActor.Id.ToString()))
                {
                    entityToProcess = contextElementAsIActorGeneralization.SpecializedActor;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIActorGeneralization.GeneralizedActor.Id.ToString()))
                {
                    entityToProcess = contextElementAsIActorGeneralization.GeneralizedActor;
                }
                else
                {
                    entityToProcess = contextElementAsIActorGeneralization.SpecializedActor;
                }
            }

            // ControlFlow is checked as a concrete type; it prefers TargetActivity, checks
            // SourceActivity second, and defaults to TargetActivity.
            ControlFlow contextElementAsControlFlow = contextElement as ControlFlow;
            if (contextElementAsControlFlow != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsControlFlow.TargetActivity.Id.ToString()))
                {
                    entityToProcess = contextElementAsControlFlow.TargetActivity;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsControlFlow.SourceActivity.Id.ToString()))
                {
                    entityToProcess = contextElementAsControlFlow.SourceActivity;
                }
                else
                {
                    entityToProcess = contextElementAsControlFlow.TargetActivity;
                }
            }

            // Default end: SubClass.
            IGeneralisation contextElementAsIGeneralisation = contextElement as IGeneralisation;
            if (contextElementAsIGeneralisation != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIGeneralisation.SubClass.Id.ToString()))
                {
                    entityToProcess = contextElementAsIGeneralisation.SubClass;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIGeneralisation.SuperClass.Id.ToString()))
                {
                    entityToProcess = contextElementAsIGeneralisation.SuperClass;
                }
                else
                {
                    entityToProcess = contextElementAsIGeneralisation.SubClass;
                }
            }

            // Default end: ExtendingUseCase.
            IExtendsRelationship contextElementAsIExtendsRelationship = contextElement as IExtendsRelationship;
            if (contextElementAsIExtendsRelationship != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIExtendsRelationship.ExtendingUseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsIExtendsRelationship.ExtendingUseCase;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIExtendsRelationship.ExtendedUseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsIExtendsRelationship.ExtendedUseCase;
                }
                else
                {
                    entityToProcess = contextElementAsIExtendsRelationship.ExtendingUseCase;
                }
            }

            // Default end: Container.
            IAggregation contextElementAsIAggregation = contextElement as IAggregation;
            if (contextElementAsIAggregation != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIAggregation.Container.Id.ToString()))
                {
                    entityToProcess = contextElementAsIAggregation.Container;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIAggregation.Part.Id.ToString()))
                {
                    entityToProcess = contextElementAsIAggregation.Part;
                }
                else
                {
                    entityToProcess = contextElementAsIAggregation.Container;
                }
            }

            // Default end: Actor.
            ICommunicatesRelationship contextElementAsICommunicatesRelationship = contextElement as ICommunicatesRelationship;
            if (contextElementAsICommunicatesRelationship != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsICommunicatesRelationship.Actor.Id.ToString()))
                {
                    entityToProcess = contextElementAsICommunicatesRelationship.Actor;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsICommunicatesRelationship.UseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsICommunicatesRelationship.UseCase;
                }
                else
                {
                    entityToProcess = contextElementAsICommunicatesRelationship.Actor;
                }
            }

            // Default end: IncludingUseCase.
            IUsesRelationship contextElementAsIUsesRelationship = contextElement as IUsesRelationship;
            if (contextElementAsIUsesRelationship != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIUsesRelationship.IncludingUseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsIUsesRelationship.IncludingUseCase;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIUsesRelationship.IncludedUseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsIUsesRelationship.IncludedUseCase;
                }
                else
                {
                    entityToProcess = contextElementAsIUsesRelationship.IncludingUseCase;
                }
            }

            // Default end: SpecializedUseCase.
            IUseCaseGeneralization contextElementAsIUseCaseGeneralization = contextElement as IUseCaseGeneralization;
            if (contextElementAsIUseCaseGeneralization != null)
            {
                if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIUseCaseGeneralization.SpecializedUseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsIUseCaseGeneralization.SpecializedUseCase;
                }
                else if (relevantInputViewDatas.Any(r => r.StringResult == contextElementAsIUseCaseGeneralization.GeneralizedUseCase.Id.ToString()))
                {
                    entityToProcess = contextElementAsIUseCaseGeneralization.GeneralizedUseCase;
                }
                else
                {
                    entityToProcess = contextElementAsIUseCaseGeneralization.SpecializedUseCase;
                }
            }

            // Only a relationship end is returned; a context element of none of these kinds leaves
            // entityToProcess null, and the method returns null rather than the element's own view
            // data.
            if (entityToProcess != null)
            {
                return ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, entityToProcess, 0);
            }

            return null;
        }

        /// <summary>
        /// Returns the notification settings dialog data for a DatabaseUser or ProjectGroup. Stored
        /// settings are used if they exist, otherwise defaults are built; the result may then be
        /// partly replaced by the global settings, depending on their scope kind.
        /// </summary>
        public ViewData GetNotificationSettingsService(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            
            SystemNotificationSettings settingsEntity;
            NotificationSettingsDialogData resultViewData = null;

            // The type pattern decides which settings lookup runs; a null context or any other
            // type reaches the default branch and throws.
            switch (contextEntity)
            {
                case DatabaseUser databaseUser:
                    // A user without stored settings gets fresh defaults from
                    // InitNotificationSettings instead of an error.
                    settingsEntity = SystemNotificationSettingsExtension.GetSystemNotificationSettingsOfDatabaseUser(databaseUser, session);
                    if (settingsEntity == null)
                    {
                        // Initialize a settings view data instance
                        resultViewData = InitNotificationSettings(session, databaseUser);
                    }
                    else
                    {
                        resultViewData = ViewDataServiceFactory.QueryViewData<NotificationSettingsDialogData>(session, settingsEntity, 0);
                    }
                    break;

                case ProjectGroup projectGroup:
                    // Same fallback as for a user, but the lookup is done for the project group.
                    settingsEntity = SystemNotificationSettingsExtension.GetSystemNotificationSettingsOfProjectGroup(projectGroup, session);
                    if (settingsEntity == null)
                    {
                        // Initialize a settings view data instance
                        resultViewData = InitNotificationSettings(session, projectGroup);
                    }
                    else
                    {
                        resultViewData = ViewDataServiceFactory.QueryViewData<NotificationSettingsDialogData>(session, settingsEntity, 0);
                    }
                    break;

                default:
                    throw new ArgumentException("databaseuser or ProjectGroup must not be null");
            }

            // Guards both branches, so the code below can use resultViewData without null checks.
            if (resultViewData == null)
            {
                throw new Exception("Could not initialize NotificationSettingsDialogData");
            } 

            // check if generalSystemNotificationSettings exist
            GlobalSettingGroup settingGroup = session.GetNHibernateSession().CreateCriteria<GlobalSettingGroup>().List<GlobalSettingGroup>().FirstOrDefault(g => g.Name == "GeneralSystemNotificationSettingsGroup");
            if (settingGroup == null)
            {
                return resultViewData;
            }

            // Scope OFF returns the user or group settings unchanged, again without setting the
            // mandatory flag.
            GeneralSystemNotificationSettings generalSystemNotificationSettings = GeneralSystemNotificationSettingsHelper.GetExistingGlobalSystemNotificationSettings(settingGroup);
            if (generalSystemNotificationSettings.ScopeKind == (long)GlobalSettingsOptions.ScopeKinds.SCOPEKIND_OFF)
            {
                return resultViewData;
            }
            // MANDATORY sets the flag and always overwrites. DEFAULT overwrites only when the view
            // data has no EntityId, so settings that carry an EntityId keep their own values.
            // Example: DEFAULT with EntityId null gives mandatory false, adjust true, so the
            // values are overwritten. Any other scope kind changes nothing.
            resultViewData.HasMandatoryGlobalNotificationSettings = generalSystemNotificationSettings.ScopeKind == (long)GlobalSettingsOptions.ScopeKinds.SCOPEKIND_MANDATORY;
            bool adjustProjectGroupDefaultSettings = generalSystemNotificationSettings.ScopeKind == (long)GlobalSettingsOptions.ScopeKinds.SCOPEKIND_DEFAULT && resultViewData.EntityId == null;
            if (resultViewData.HasMandatoryGlobalNotificationSettings || adjustProjectGroupDefaultSettings)
            {
                OverwriteWithGlobalNotificationSettings(resultViewData, generalSystemNotificationSettings);
            }

            return resultViewData;
        }

        /// <summary>
        /// Builds unsaved defaults for the given parent: summaries are sent only when system
        /// notifications exist, and every weekday is on. All other fields keep whatever
        /// InitViewData provides.
        /// </summary>
        private NotificationSettingsDialogData InitNotificationSettings(RiaSession session, IElement parentEntity)
        {
            // Passes the user or project group as parent, and the same 0 argument the queries
            // above use.
            NotificationSettingsDialogData resultViewData = ViewDataServiceFactory.InitViewData<NotificationSettingsDialogData>(session, parentEntity, 0, null);
            resultViewData.SendSummaryOnlyWithExistingSystemNotification = true;
            resultViewData.SendOnMondays = true;
            resultViewData.SendOnTuesdays = true;
            resultViewData.SendOnWednesdays = true;
            resultViewData.SendOnThursdays = true;
            resultViewData.SendOnFridays = true;
            resultViewData.SendOnSaturdays = true;
            resultViewData.SendOnSundays = true;
            return resultViewData;
        }

        /// <summary>
        /// Copies the global summary interval, link and hyperlink options, reply links, immediate
        /// mail sending, unread-only summaries, the summary-only flag and all seven weekday flags
        /// onto the view data. HasMandatoryGlobalNotificationSettings and EntityId are left as they
        /// are.
        /// </summary>
        private void OverwriteWithGlobalNotificationSettings(NotificationSettingsDialogData resultViewData, GeneralSystemNotificationSettings generalSystemNotificationSettings)
        {
            resultViewData.GenerateSummaryInterval = generalSystemNotificationSettings.GenerateSummaryInterval;
            resultViewData.GenerateLinkAttachmentsForSharedElements = generalSystemNotificationSettings.GenerateLinkAttachmentsForSharedElements;
            resultViewData.GenerateHyperlinksForSharedElements = generalSystemNotificationSettings.GenerateHyperlinksForSharedElements;
            resultViewData.GenerateReplyLinksToEditors = generalSystemNotificationSettings.GenerateReplyLinksToEditors;
            resultViewData.SendNotificationsImmediatelyByMail = generalSystemNotificationSettings.SendNotificationsImmediatelyByMail;
            resultViewData.GenerateOnlyUnreadNotificationsIntoSummary = generalSystemNotificationSettings.GenerateOnlyUnreadNotificationsIntoSummary;
            resultViewData.SendSummaryOnlyWithExistingSystemNotification = generalSystemNotificationSettings.SendSummaryOnlyWithExistingSystemNotification;
            resultViewData.SendOnMondays = generalSystemNotificationSettings.SendOnMondays;
            resultViewData.SendOnTuesdays = generalSystemNotificationSettings.SendOnTuesdays;
            resultViewData.SendOnWednesdays = generalSystemNotificationSettings.SendOnWednesdays;
            resultViewData.SendOnThursdays = generalSystemNotificationSettings.SendOnThursdays;
            resultViewData.SendOnFridays = generalSystemNotificationSettings.SendOnFridays;
            resultViewData.SendOnSaturdays = generalSystemNotificationSettings.SendOnSaturdays;
            resultViewData.SendOnSundays = generalSystemNotificationSettings.SendOnSundays;

        }

    }
}
