/*
 * Defers follow-up work for a changed model element until the session's transaction commits: mail
 * notifications to observing users, recalculation of formula properties, and automatic revisions.
 * Formula-affected elements are gathered in a HashSet kept in the session's extended data and are
 * computed by one before-commit handler. Elements needing a revision are appended to the session's
 * revision list, and a second handler flushes the session and creates all queued revisions. Both
 * handlers detach themselves when they run. A revision point description is kept under a session
 * key, where the first value stored wins unless SetRevisionPointDesciption overwrites it.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
    using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;

    public class CreateRevisionService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(CreateRevisionService));

        /// <summary>
        /// Accepts either an IElement or an IDomainEntityWrapper whose instance is an IElement; any
        /// other object, or null, returns without doing anything.
        /// </summary>
        public static void CreateAutoRevisionOnTransactionCommit(RiaSession session, object entityOrWrapper)
        {
            IElement contextElement = entityOrWrapper as IElement;

            if (contextElement == null)
            {
                IDomainEntityWrapper wrapper = entityOrWrapper as IDomainEntityWrapper;
                if (wrapper != null)
                    contextElement = wrapper.GetInstance() as IElement;
            }

            if (contextElement == null)
            {
                return;
            }

            CreateAutoRevisionOnTransactionCommit(session, contextElement);
        }


        /// <param name="createInterimAutoRevision">true: the element's committed state gets a revision at once,
        /// in an inner session, before the revision queued for the commit.</param>
        /// <param name="isNeededAutoRevisionOnExportXmiModel">false: the change needs no revision for the
        /// XMI model export (read from the revisions), so none is queued; watchers and formulas are
        /// still updated.</param>
        public static void CreateAutoRevisionOnTransactionCommit(RiaSession session, IElement contextElement,
            bool alwaysCreateAutoRevision = false, bool notifyObservingUsers = true,
            bool createInterimAutoRevision = false, bool isNeededAutoRevisionOnExportXmiModel = true)
        {
            // Transient elements are skipped completely, including notifications and formula
            // registration.
            if (contextElement.IsEntityTransient)
            {
                return;
            }

            // Notification and formula registration run before the revision checks below, so
            // deleted elements and elements without a revision need still get them.
            NotifyObservingUsers(session, contextElement, ReasonForSendingNotification.ElementChanged);
            HandleElementUpdated(session, contextElement);

            // Deleted elements and changes not needed for the XMI export stop here, so no revision
            // is queued for them.
            if (contextElement.IsEntityDeleted || !isNeededAutoRevisionOnExportXmiModel)
            {
                return;
            }

            // When alwaysCreateAutoRevision is false, the element needs a current state whose
            // state machine has CreateAutoRevisionForChanges set; when it is true, both checks are
            // skipped and even a stateless element is queued.
            if (!alwaysCreateAutoRevision &&
                contextElement.CurrentState == null)
            {
                return;
            }

            if (!alwaysCreateAutoRevision &&
                !contextElement.CurrentState.StateMachine.CreateAutoRevisionForChanges)
            {
                return;
            }

            if (contextElement.CurrentState != null)
            {
                // Passing string.Empty stores an empty description instead of the formatted state
                // text, but only if no description is stored in the session yet.
                SetStateChangedRevisionPointDesciptionFallBack(session, contextElement, string.Empty);
            }

            if (createInterimAutoRevision)
            {
                // The interim revision is created at once, before the element is queued for the
                // revision created at commit.
                RevisionService.CreateRevision(session, contextElement, true);
            }

            AppendEntityToCreateRevision(session, contextElement);
        }

        private static void AppendEntityToCreateRevision(RiaSession session, IElement contextElement)
        {
            // The element is appended under its Id.
            session.AppendEntityToCreateRevision(contextElement.Id, contextElement, true);
            // Removing before adding keeps at most one subscription of this static handler,
            // however many elements are queued.
            session.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitEvent;
            session.BeforeTransactionCommitEvent += RiaSession_BeforeTransactionCommitEvent;
        }

        /// <summary>
        /// Exceptions raised while mailing deleted elements or attaching the deferred handler are
        /// logged as warnings and swallowed; the deferred delegate runs later, at commit, outside
        /// this try block.
        /// </summary>
        public static void NotifyObservingUsers(RiaSession session, IElement contextElement,
            ReasonForSendingNotification reasonForSendingNotification,
            params IElement[] observedOwnersToBeIncluded)
        {
            try
            {
                // Deleted elements are mailed at once; other reasons are deferred to the commit.
                // Each call adds a new anonymous handler that cannot be removed, so repeated calls
                // send repeated notifications.
                if (reasonForSendingNotification == ReasonForSendingNotification.ElementDeleted)
                {
                    MailNotificationCreator.NotifyObservingUsers(session, contextElement, reasonForSendingNotification,
                        observedOwnersToBeIncluded);
                    return;
                }

                session.BeforeTransactionCommitEvent += delegate
                {
                    MailNotificationCreator.NotifyObservingUsers(session, contextElement,
                        reasonForSendingNotification,
                        observedOwnersToBeIncluded);
                };
            }
            catch (Exception ex)
            {
                _logger.Warn("Failed to notify observing users.", ex);
            }
        }


        /// <summary>
        /// A null element or previous owner sends nothing.
        /// </summary>
        private static void NotifyObservingUsersOfPreviousOwners(RiaSession session, IElement element,
            IElement previousOwner, ReasonForSendingNotification reasonForSendingNotification)
        {
            if (element == null || previousOwner == null)
            {
                return;
            }

            // For a package, DirectoryProduct or Activity owner, the notification includes every
            // element of the WithParents chain along Owner that is one of these kinds; any other
            // owner is passed alone.
            if (previousOwner is IPackage || previousOwner is DirectoryProduct ||
                previousOwner is Activity)
            {
                IEnumerable<IElement> observedOwnersToBeIncludedList = new List<IElement>();
                observedOwnersToBeIncludedList = previousOwner.WithParents(elem => elem.Owner)
                    .Where(elem => elem is IPackage || elem is DirectoryProduct || elem is Activity);
                // ToArray evaluates the lazy owner query now, before the notification is deferred
                // to commit.
                NotifyObservingUsers(session, element, reasonForSendingNotification,
                    observedOwnersToBeIncludedList.ToArray());
            }
            else
            {
                NotifyObservingUsers(session, element, reasonForSendingNotification, previousOwner);
            }
        }

        /// <summary>
        /// contextElement is moved
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        /// <param name="previousOwner"></param>
        public static void HandleElementMoved(RiaSession session, IElement contextElement, IElement previousOwner)
        {
            // Affected formulas are registered before the notifications, and the two revision
            // calls come last.
            RegisterElementsToRecalculateFormulaProperties(session,
                FormulaPropertyService.GetAffectedElementsOnElementMoved(session, contextElement, previousOwner));
            NotifyObservingUsersOfPreviousOwners(session, contextElement, previousOwner,
                ReasonForSendingNotification.ElementMoved);
            // The moved element is queued even without a revision-enabled state; the previous
            // owner is queued only if its own state machine enables auto revisions.
            CreateAutoRevisionOnTransactionCommit(session, contextElement, true, false);
            CreateAutoRevisionOnTransactionCommit(session, previousOwner, false, false);
        }

        /// <summary>
        /// contextElement is deleted
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        public static void HandleElementDeleted(RiaSession session, IElement contextElement)
        {
            RegisterElementsToRecalculateFormulaProperties(session,
                FormulaPropertyService.GetAffectedElementsOnElementDeleted(session, contextElement));
        }

        /// <summary>
        /// contextElement or parts of contextElement ware updated
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextElement"></param>
        public static void HandleElementUpdated(RiaSession session, IElement contextElement)
        {
            RegisterElementsToRecalculateFormulaProperties(session,
                FormulaPropertyService.GetAffectedElementsOnElementUpdated(session, contextElement));
        }

        public static void HandleElementSaved(RiaSession session, IElement contextElement)
        {
            // The stereotype switch enables calculated properties on the element before its
            // affected elements are collected.
            if (contextElement.StereoType != null &&
                contextElement.StereoType.AreCalculatedPropertiesForAllInstancesActivated())
            {
                contextElement.CalculatedPropertiesEnabled = true;
            }

            RegisterElementsToRecalculateFormulaProperties(session,
                FormulaPropertyService.GetAffectedElementsOnElementSaved(session, contextElement));
        }

        /// <summary>
        /// All calls in one session add to the same set, so an element registered several times is
        /// recalculated once per commit.
        /// </summary>
        private static void RegisterElementsToRecalculateFormulaProperties(RiaSession session,
            IEnumerable<IElement> contextElements)
        {
            try
            {
                // This key must match the one read in the commit handler.
                if (!session.TryGetExtendedSessionData("ElementsToRecalculateFormulaProperties",
                        out HashSet<IElement> elementsToRecalculateFormulaProperties))
                {
                    elementsToRecalculateFormulaProperties = new HashSet<IElement>();
                    session.SetExtendedSessionData("ElementsToRecalculateFormulaProperties",
                        elementsToRecalculateFormulaProperties);
                }

                foreach (IElement formulaAffectedElement in contextElements)
                {
                    elementsToRecalculateFormulaProperties.Add(formulaAffectedElement);
                }

                // Remove-then-add keeps the calculation handler subscribed once per session.
                session.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitHandlerFormulaCalculation;
                session.BeforeTransactionCommitEvent += RiaSession_BeforeTransactionCommitHandlerFormulaCalculation;
            }
            catch (Exception ex)
            {
                _logger.Warn("Failed to register elements to recalculate formula properties.", ex);
            }
        }

        private static void RiaSession_BeforeTransactionCommitHandlerFormulaCalculation(RiaSession session,
            EventArgs e)
        {
            // Unsubscribing first means a later registration in the same session has to attach the
            // handler again; the set itself stays in the session data and is not cleared here.
            session.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitHandlerFormulaCalculation;
            try
            {
                if (session.TryGetExtendedSessionData("ElementsToRecalculateFormulaProperties",
                        out HashSet<IElement> elementsToRecalculateFormulaProperties))
                {
                    FormulaPropertyService.CalculateFormulaPropertiesForElementsAndParents(session,
                        elementsToRecalculateFormulaProperties);
                }
            }
            catch (Exception ex)
            {
                _logger.Warn("Failed to calculate formula properties.", ex);
            }
        }

        /// <summary>
        /// When the session or its list of entities to version is null, the handler returns without
        /// unsubscribing.
        /// </summary>
        private static void RiaSession_BeforeTransactionCommitEvent(RiaSession sender, EventArgs e)
        {
            if (sender == null || sender.EntitiesToVersionOnBeforeCommit == null)
            {
                return;
            }

            try
            {
                // The session is flushed before the queued revisions are created.
                sender.Flush();
                RevisionService.CreateRevisions(sender, true);
            }
            finally
            {
                // The handler detaches even when flushing or revision creation throws; the
                // exception still reaches the commit.
                sender.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitEvent;
            }
        }

        /// <summary>
        /// Overwrites any stored description, including a fallback, so later fallback calls in this
        /// session leave it unchanged.
        /// </summary>
        public static void SetRevisionPointDesciption(RiaSession session, string revisionPointDescription)
        {
            session.SetExtendedSessionData("StateChangedRevisionPointDescriptionFallBack",
                revisionPointDescription);
        }

        /// <summary>
        /// The first description stored in a session wins. An element with no current state or an
        /// unnamed state stores nothing. A null description is built from the stereotype, state and
        /// element names, so stereotype "Requirement", state "Approved" and name "Login" give
        /// "Requirement Approved:", a line break, then "Login"; this path needs a non-null
        /// StereoType.
        /// </summary>
        public static void SetStateChangedRevisionPointDesciptionFallBack(RiaSession session, IElement element,
            string revisionPointDescription = null)
        {
            if (element == null ||
                element.CurrentState == null ||
                string.IsNullOrEmpty(element.CurrentState.Name))
            {
                return;
            }

            if (session.TryGetExtendedSessionData("StateChangedRevisionPointDescriptionFallBack",
                    out string stateChangedRevisionPointDescriptionFallBack))
            {
                return;
            }

            if (revisionPointDescription != null)
            {
                session.SetExtendedSessionData("StateChangedRevisionPointDescriptionFallBack",
                    revisionPointDescription);
            }
            else
            {
                session.SetExtendedSessionData("StateChangedRevisionPointDescriptionFallBack",
                    string.Format("{0} {1}:{2}{3}", element.StereoType.Name, element.CurrentState.Name,
                        Environment.NewLine, element.Name));
            }
        }
    }
}
