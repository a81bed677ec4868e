/*
 * Sends observer notifications through CreateRevisionService when elements are deleted, saved or
 * moved. On delete, it also removes stored ElementNotification records that point at the element.
 * Each handler returns early on a null session or element. OnUpdate also ignores deleted or
 * transient elements and acts only when Owner changed. The three handlers share NotifyOwners,
 * which chooses which owning elements are passed as the context of the notification.
 */
using Ixtevo.Objectif.Components.CoreComponent.MailNotificationService;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.FormulaPropertyServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions
{
	public class IElementLifecycleExtension : EntityExtensionBase<IElement>
	{
		public override EntityExtensionType GetExtensionType() => EntityExtensionType.IElementLifeCycleExtension;

		public override void OnDelete(ISession session, IElement element)
		{
			if (session == null || element == null)
			{
				return;
			}

			var riaSession = session.GetRiaSession();
			// On delete, observers of the element itself are notified first, before revision
			// handling, owner notification and removal of its notification records below.
			CreateRevisionService.NotifyObservingUsers(riaSession, element, ReasonForSendingNotification.ElementDeleted);
			CreateRevisionService.HandleElementDeleted(riaSession, element);
			NotifyOwners(session, element, ReasonForSendingNotification.ElementDeleted);

			// Matches notifications that observe the element either directly or as a state;
			// DISTINCT stops a record that meets both conditions from being returned twice.
			var elementNotifications = session
				.CreateQuery(
					$"SELECT DISTINCT en FROM ElementNotification AS en WHERE (en.ObservedElement.Id = {element.Id} OR en.ObservedState.Id = {element.Id})")
				.List<ElementNotification>();
			foreach (var elementNotification in elementNotifications)
			{
				if (elementNotification.IsEntityPersistent)
				{
					elementNotification.Remove();
				}
			}
		}

		public override void OnSave(ISession session, IElement element)
		{
			if (session == null || element == null)
			{
				return;
			}

			var riaSession = session.GetRiaSession();
			CreateRevisionService.HandleElementSaved(riaSession, element);
			NotifyOwners(session, element, ReasonForSendingNotification.ElementAdded);
		}

		private void NotifyOwners(ISession session, IElement element, ReasonForSendingNotification reasonForSendingNotification)
		{
			var riaSession = session.GetRiaSession();
			var owner = element.Owner;
			if (owner == null)
			{
				return;
			}

			// A non-activity element inside an activity sends no owner notification for add,
			// delete or move; for example, a file added to an activity returns here.
			if (owner is Activity &&
			    !(element is Activity) &&
			    reasonForSendingNotification is ReasonForSendingNotification.ElementDeleted or ReasonForSendingNotification.ElementMoved or ReasonForSendingNotification.ElementAdded)
			{
				return;
			}
			if (owner is IPackage or DirectoryProduct ||
				(owner is Activity && element is Activity)) // if the activity of which a file was deleted or moved is updated, the users must be informed about this change
			{
				// For packages, directory products, or an activity inside an activity, the owner
				// and each of its ancestors of those three kinds become the notification context,
				// so observers higher up the chain are informed too.
				var ownerWithParents = new System.Collections.Generic.List<IElement>();
				ownerWithParents = owner.WithParents(elem => elem.Owner)
					.Where(elem => elem is IPackage || elem is DirectoryProduct || elem is Activity).ToList();
				CreateRevisionService.NotifyObservingUsers(riaSession, element, reasonForSendingNotification, ownerWithParents.ToArray());
			}
			else
			{
				CreateRevisionService.NotifyObservingUsers(riaSession, element, reasonForSendingNotification, owner);
			}
		}

		public override void OnUpdate(ISession session, IElement element, string propertyName)
		{
			if (session == null || element == null || element.IsEntityDeleted || element.IsEntityTransient)
			{
				return;
			}

			// Only a change of Owner counts as a move; updates to any other property do nothing
			// here.
			if (propertyName == nameof(IElement.Owner))
			{
				CreateRevisionService.NotifyObservingUsers(session.GetRiaSession(), element, ReasonForSendingNotification.ElementMoved);
				NotifyOwners(session, element, ReasonForSendingNotification.ElementMoved);
			}
		}
	}
}
