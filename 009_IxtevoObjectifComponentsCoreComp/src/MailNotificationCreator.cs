/*
 * Sends change notifications to users who observe an element. NotifyObservingUsers first looks up
 * the stored observation records for the context element and for any extra owners through
 * GetElementNotifications, then drops duplicates and skips the user making the change. Each
 * remaining observer gets an in-app system notification in its own language, or the project's if
 * it has none. When mail is configured and the observer wants it, the observer also gets an
 * immediate mail. NotifyDatabaseUser is separate: it sends one English mail with a one-time code
 * to a single user, with no observer lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;


namespace Ixtevo.Objectif.Components.CoreComponent.MailNotificationService
{
	public static class MailNotificationCreator
	{
		public static void NotifyObservingUsers(RiaSession session, IElement contextElement,
			ReasonForSendingNotification reasonForSendingNotification, params IElement[] observedOwnersToBeIncluded)
		{
			ISession nhSession = session.GetNHibernateSession();
			if(nhSession == null) return;

			// Records for the extra owners are appended to those of the context element, so a user
			// who observes both appears twice until Distinct removes duplicates as judged by
			// ElementNotification's equality.
			List<ElementNotification> es = GetElementNotifications(nhSession, contextElement, reasonForSendingNotification).ToList();
			foreach(IElement execution in observedOwnersToBeIncluded)
				es.AddRange(GetElementNotifications(nhSession, execution, reasonForSendingNotification));

			if(es.Count == 0) return;

			// The changing user is read once and serves two purposes: it is skipped as a receiver,
			// and its name and address become the mail's sender details, which are null when there
			// is no such user.
			var sender = session.GetDatabaseUserOrDefault();
			// The project language is fetched once, outside the loop, and is the fallback for
			// every observer that has no language of its own.
			MailNotificationContentCreator.Language projectLanguage =
				MailNotificationContentCreator.GetProjectLanguageWithCaching(session, contextElement);

			foreach(var elementNotificationToNotify in es.Distinct())
			{
				if(elementNotificationToNotify.DatabaseUserToNotify == sender)
				{
					continue;	// do not send notifications to modifying user
				}

				MailNotificationContentCreator.Language? possibleUserLanguage = MailNotificationContentCreator.GetUserLanguage(session,
					elementNotificationToNotify.DatabaseUserToNotify, contextElement);
				MailNotificationContentCreator.Language desiredLanguage = possibleUserLanguage ?? projectLanguage;

				var notification = new SystemNotification(session,
						new Receiver(elementNotificationToNotify.DatabaseUserToNotify, desiredLanguage),
						contextElement, null, null, reasonForSendingNotification);
				// Every observer other than the sender gets this in-app notification; the mail
				// below is extra and needs a mail server, a user with an e-mail address and that
				// user's immediate-mail setting.
				SessionOutbox.SendSystemNotification(session, notification);

				if(!string.IsNullOrEmpty(CurrentEndpoint.MailServer) &&
					elementNotificationToNotify.DatabaseUserToNotify != null &&
					elementNotificationToNotify.DatabaseUserToNotify.EMail != null &&
					SystemNotificationService.GetSendNotificationsImmediatelyByMail(session,
						elementNotificationToNotify.DatabaseUserToNotify))
				{
					var receiverMailRequests = MailNotificationContentCreator.CreateMailRequests(session, contextElement,
						reasonForSendingNotification, null, null, null,
						new List<Receiver>()
						{
							new Receiver(elementNotificationToNotify.DatabaseUserToNotify, desiredLanguage)
						},
						sender != null ? sender.FullName : null, sender != null ? sender.EMail : null);
					SessionOutbox.SendMails(session, receiverMailRequests);
				}
			}
		}

		/// <summary>
		/// For StateChanged, returns only records that observe the element's current state, and
		/// nothing when the element has no state; for any other reason, returns only records with
		/// no observed state, so state-specific observers are not told of plain changes.
		/// </summary>
		private static IEnumerable<ElementNotification> GetElementNotifications(ISession nhSession, IElement element,
			ReasonForSendingNotification reasonForSendingNotification)
		{
		    var criteria = nhSession.CreateCriteria<ElementNotification>()
		        .Add(Restrictions.Eq("ObservedElement", element));

		    if (reasonForSendingNotification == ReasonForSendingNotification.StateChanged)
		    {
		        // Do nothing if the current element was not associated with any state
		        if (element.CurrentState == null)
		        {
		            return Enumerable.Empty<ElementNotification>();
		        }

                criteria = criteria.Add(Restrictions.Eq("ObservedState", element.CurrentState));
		    }
		    else
			{
				criteria = criteria.Add(Restrictions.IsNull("ObservedState"));
			}

	        return criteria.List<ElementNotification>();
        }

		/// <summary>
		/// English is fixed because no user preference is consulted here; the call does nothing
		/// when no mail server is set, or the user or its e-mail is missing.
		/// </summary>
		public static void NotifyDatabaseUser(RiaSession session, DatabaseUser dbUser, string totp, string passwordKind)
		{
			var desiredLanguage = MailNotificationContentCreator.Language.EN; //def language before login

			if(string.IsNullOrEmpty(CurrentEndpoint.MailServer) || dbUser == null || dbUser.EMail == null)
			{
				return;
			}

			var mailRequests = MailNotificationContentCreatorForLostSecret.CreateMailRequests(totp, new Receiver(dbUser, desiredLanguage), passwordKind); 
			SessionOutbox.SendMails(session, mailRequests);
		}
	}
}
