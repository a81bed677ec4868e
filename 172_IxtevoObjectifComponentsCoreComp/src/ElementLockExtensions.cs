/*
 * Extension methods that manage per-element edit locks, stored as ElementLock rows holding an
 * element id and a user id. Lock creates or refreshes the caller's own lock and refuses when
 * another user holds one, and TryLock turns any failure of Lock into false. Unlock removes a lock
 * for its owner or for an admin of the element's project or organization. The query helpers load
 * all locks for an element id and pick one in memory, so when an element has several locks the
 * result is the first one returned.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreExtensions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.ContextServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate.Criterion;

    public static class ElementLockExtensions
    {
        public static bool TryLock(this IElement elementToLock, RiaSession session)
        {
            ElementLock temp;

            return TryLock(elementToLock, session, out temp);
        }

        /// <summary>
        /// Every exception is caught here, including the MultiUserException for a lock held by
        /// someone else, so callers only see false and cannot tell the causes apart.
        /// </summary>
        public static bool TryLock(this IElement elementToLock, RiaSession session, out ElementLock elementLock)
        {
            elementLock = null;

            try
            {
                Lock(elementToLock, session, out elementLock);
            }
            catch
            {
                elementLock = null;
            }

            // Any exception from Lock leaves the out value null.
            return elementLock != null;
        }

        public static void Lock(this IElement elementToLock, RiaSession session)
        {
            ElementLock temp;

            Lock(elementToLock, session, out temp);
        }

        /// <summary>
        /// The null, transient and deleted checks all run before any database work. Only after them
        /// is the current database user read and the existing lock looked up.
        /// </summary>
        public static void Lock(this IElement elementToLock, RiaSession session, out ElementLock elementLock)
        {
            if (elementToLock == null)
            {
                throw new ArgumentNullException("elementToLock");
            }

            if (elementToLock.IsEntityTransient)
            {
                throw new Exception("Unable to lock transient elements.");
            }

            if (elementToLock.IsEntityDeleted)
            {
                throw new Exception("Unable to lock deleted elements.");
            }

            var dbUser = session.GetDatabaseUser();

            // IsElementLocked returns the first lock on the element whoever owns it, so the owner
            // comparison below decides between refusing and refreshing.
            if (elementToLock.IsElementLocked(session, out elementLock))
            {
                if (elementLock.UserId != dbUser.Id)
                {
                    throw new MultiUserException(
                        MultiUserExceptionKind.ElementLockByAnotherUser,
                        string.Format(
                            "_MESSAGE_|CoreComponent_Exceptions_ElementLockByAnotherUser|{0}|{1}",
                            elementToLock.Name,
                            elementLock.UserName));
                }
                else
                {
                    // When the same owner locks again, only the timestamp moves forward, and the
                    // same ElementLock instance is saved again below.
                    elementLock.TimeStamp = DateTime.UtcNow;
                }
            }
            else
            {
                // UserName is stored preformatted for messages. FullName "A B" gives 'A B' in
                // single quotes, while a null FullName with Login "ab" gives <ab>.
                elementLock = new ElementLock
                {
                    ElementId = elementToLock.Id,
                    UserId = dbUser.Id,
                    UserName = dbUser.FullName != null ? string.Format("'{0}'", dbUser.FullName) : string.Format("<{0}>", dbUser.Login),
                    TimeStamp = DateTime.UtcNow
                };
            }

            session.SaveOrUpdate(elementLock);
        }

        /// <summary>
        /// Does nothing when the element has no lock. Otherwise the caller may remove the lock if
        /// they own it or are admin in the element's context. The context is resolved without
        /// extended session data, and a context that is neither a Project nor an Organization
        /// leaves the admin flag false.
        /// </summary>
        public static void Unlock(this IElement elementToUnlock, RiaSession session)
        {
            ElementLock elementLock;
            if (elementToUnlock.IsElementLocked(session, out elementLock))
            {
                var user = session.GetDatabaseUser();

                bool isUserAdmin = false;
                var context = session.GetContextOrDefault(elementToUnlock, ContextSearchOption.SearchWithoutExtendedSessionData);

                if(context is Project)
                {
                    isUserAdmin = user.IsAdminInContext((Project)context);
                }
                else if (context is Organization)
                {
                    isUserAdmin = user.IsAdminInContext((Organization)context);
                }

                if (elementLock.UserId != user.Id && !isUserAdmin)
                {
                    throw new MultiUserException(
                        MultiUserExceptionKind.ElementLockByAnotherUser,
                        string.Format(
                            "_MESSAGE_|CoreComponent_Exceptions_ElementLockByAnotherUser|{0}|{1}",
                            elementToUnlock.Name,
                            elementLock.UserName));
                }

                elementLock.Remove();
            }
        }

        /// <summary>
        /// With no database user on the session, this returns false without querying. Otherwise it
        /// looks among the element's locks for one owned by that user.
        /// </summary>
        public static bool IsElementLockedByUser(this IElement element, RiaSession session, out ElementLock elementLock)
        {
            elementLock = null;

            var user = session.GetDatabaseUserOrDefault();
            if (user != null)
            {
                IList<ElementLock> locks = session.GetNHibernateSession()
                    .CreateCriteria(typeof(ElementLock))
                    .Add(Restrictions.Eq("ElementId", element.Id))
                    .List<ElementLock>();

                elementLock = locks.FirstOrDefault(el => el.UserId == user.Id);
            }

            return elementLock != null;
        }
        
        /// <summary>
        /// When the session has no database user, any lock on the element counts as held by another
        /// user. Otherwise the first lock whose UserId differs from the current user's is returned,
        /// so an element locked only by the current user yields false.
        /// </summary>
        public static bool IsElementLockedByAnotherUser(this IElement element, RiaSession session, out ElementLock elementLock)
        {
            var user = session.GetDatabaseUserOrDefault();

            IList<ElementLock> locks = session.GetNHibernateSession()
                .CreateCriteria(typeof(ElementLock))
                .Add(Restrictions.Eq("ElementId", element.Id))
                .List<ElementLock>();

            if (user == null)
            {
                elementLock = locks.FirstOrDefault();
            }
            else
            {
                elementLock = locks.FirstOrDefault(el => el.UserId != user.Id);
            }

            return elementLock != null;
        }
        
        public static bool IsElementLocked(this IElement element, RiaSession session, out ElementLock elementLock)
        {
            IList<ElementLock> locks = session.GetNHibernateSession()
                .CreateCriteria(typeof(ElementLock))
                .Add(Restrictions.Eq("ElementId", element.Id))
                .List<ElementLock>();

            elementLock = locks.FirstOrDefault();

            return elementLock != null;
        }

        /// <summary>
        /// Does the same lookup as the three-argument overload, plus a second query for the
        /// DatabaseUser whose Id matches the lock's UserId. databaseUser is null when there is no
        /// lock or no matching user row, but the return value reflects only the lock.
        /// </summary>
        public static bool IsElementLocked(this IElement element, RiaSession session, out ElementLock elementLock, out DatabaseUser databaseUser)
        {
            IList<ElementLock> locks = session.GetNHibernateSession()
                .CreateCriteria(typeof(ElementLock))
                .Add(Restrictions.Eq("ElementId", element.Id))
                .List<ElementLock>();

            elementLock = locks.FirstOrDefault();

            if (elementLock == null)
            {
                databaseUser = null;
            }
            else
            {
                IList<DatabaseUser> dbUsers = session.GetNHibernateSession()
                .CreateCriteria(typeof(DatabaseUser))
                .Add(Restrictions.Eq("Id", elementLock.UserId))
                .List<DatabaseUser>();
                databaseUser = dbUsers.FirstOrDefault();
            }

            return elementLock != null;
        }

        /// <summary>
        /// The boolean result is discarded. The returned user is null both when the element is
        /// unlocked and when the lock's user cannot be found.
        /// </summary>
        public static DatabaseUser GetElementLockUser(this IElement element, RiaSession session)
        {
            ElementLock userLock;
            DatabaseUser ownerUser;

            element.IsElementLocked(session, out userLock, out ownerUser);

            return ownerUser;
        }
    }
}
