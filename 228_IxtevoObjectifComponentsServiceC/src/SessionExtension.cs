using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
	/// <summary>
	/// Session helpers for context, users and global stereotypes. Methods named OrDefault return
	/// null when nothing is found, and their plain counterparts throw instead.
	/// </summary>
	public static class SessionExtension
	{
		#region Context

		public static ViewType GetViewType<ViewDataType>(this RiaSession session)
		{
			return session.GetViewType(typeof (ViewDataType));
		}

		/// <summary>
		/// Matches ViewType rows on the CLR full name, so renaming or moving a view data class
		/// breaks this lookup. UniqueResult throws if more than one row matches and returns null if
		/// none do.
		/// </summary>
		public static ViewType GetViewType(this RiaSession session, Type viewDataType)
		{
			return session
				.GetNHibernateSession()
				.CreateCriteria(typeof (ViewType))
				.Add(Restrictions.Eq("FullyQualifiedName", viewDataType.FullName))
				.UniqueResult<ViewType>();
		}

        /// <summary>
        /// Shows only the current context dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current context.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'element' parameter to get context of element.")]
        public static IElement GetContext(this RiaSession session)
		{
		    return session.GetContext(null);
		}

        /// <summary>
        /// Shows current context for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static IElement GetContext(this RiaSession session, IElement element)
		{
			// The null check on SessionInfo comes first so that a session with no info yields
			// ArgumentException, while a missing context yields a plain Exception.
			if(session.SessionInfo != null)
			{
				var result = session.GetContextOrDefault(element);
				if(result != null)
				{
					return result;
				}

				throw new Exception("Current context could not be found.");
			}
			throw new ArgumentException("No session info available");
		}

        /// <summary>
        /// Shows only the current Project dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current Project.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'element' parameter to get context of element.")]
        public static Project GetProject(this RiaSession session)
		{
		    return session.GetProject(null);
		}


        /// <summary>
        /// Shows current Project for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static Project GetProject(this RiaSession session, IElement element)
		{
		    // If the context exists but is an Organization, the cast gives null and this throws
		    // just as if no context had been found.
		    var result = session.GetContextOrDefault(element) as Project;
			if(result != null)
			{
				return result;
			}

			throw new Exception("Current project could not be found.");
		}

        /// <summary>
        /// Shows only the current Project dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current Project.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'element' parameter to get context of element.")]
        public static Project GetProjectOrDefault(this RiaSession session)
		{
		    return session.GetProjectOrDefault(null);
		}

        /// <summary>
        /// Shows current Project for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static Project GetProjectOrDefault(this RiaSession session, IElement element)
		{
            return session.GetContextOrDefault(element) as Project;
		}

        /// <summary>
        /// Shows only the current Organization dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current Organization.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'element' parameter to get context of element.")]
        public static Organization GetOrganization(this RiaSession session)
		{
            return session.GetOrganization(null);
		}

        /// <summary>
        /// Shows current Organization for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static Organization GetOrganization(this RiaSession session, IElement element)
		{
		    var result = session.GetContextOrDefault(element) as Organization;
            if (result != null)
		    {
		        return result;
		    }

            throw new Exception("Current organization could not be found.");
		}

        /// <summary>
        /// Shows only the current Organization dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current Organization.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'element' parameter to get context of element.")]
        public static Organization GetOrganizationOrDefault(this RiaSession session)
		{
		    return session.GetOrganizationOrDefault(null);
		}

        /// <summary>
        /// Shows current Organization for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static Organization GetOrganizationOrDefault(this RiaSession session, IElement element)
		{
		    return session.GetContextOrDefault(element) as Organization;
		}

        /// <summary>
        /// Shows only the current context dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current context.
        /// </summary>
        [Obsolete("This method should not be used. Please use overload which has 'element' parameter to get context of element.")]
        public static IElement GetContextOrDefault(this RiaSession session)
        {
            return session.GetContextOrDefault(null);
        }

        /// <summary>
        /// Shows current context for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static IElement GetContextOrDefault(this RiaSession session, IElement element)
        {
            return session.GetContextOrDefault(element, ContextSearchOption.Default);
        }

        /// <summary>
        /// The current context for a particular element, as <typeparamref name="T"/>; null when it is not one.
        /// </summary>
        public static T GetContextOrDefault<T>(this RiaSession session, IElement element) where T : class
        {
            return session.GetContextOrDefault(element) as T;
        }

        /// <summary>
        /// Gets the Active Project/Organisation from the session with out considering element context or extended session data.
        /// </summary>
        public static IElement GetActiveProjectOrOrganisationFromSession(this RiaSession session)
        {
            return session.GetContextOrDefault(null, ContextSearchOption.SearchWithoutExtendedSessionData);
        }

        /// <summary>
        /// Shows only the current context dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// Use an overload of this method with <param name="element"></param> param instead to get element dependent current context.
        /// </summary>
        public static IElement GetContextOrDefault(this RiaSession session, ContextSearchOption contextSearchOption)
        {
            return session.GetContextOrDefault(null, contextSearchOption);
        }

        /// <summary>
        /// Shows current context for a particular element dependent on the session's state.
        /// If state of the session is not dependent on the particular element the method will return the default context.
        /// </summary>
        public static IElement GetContextOrDefault(this RiaSession session, IElement element, ContextSearchOption contextSearchOption)
		{
		    // Lookup order is: the per-session cached value (Default option only), then the
		    // element's own context, then the entity named by ContextEntityId.
		    IElement context = null;
            const string SESSION_CONTEXT_OR_DEFAULT_PROPERTY_NAME = "SessionContextOrDefault";
            if (contextSearchOption == ContextSearchOption.Default)
            {
                // A cached null still counts as a hit when the key is present, so once a null
                // context is stored, later Default lookups return null until the session is
                // cleared.
                if (session.TryGetExtendedSessionData(SESSION_CONTEXT_OR_DEFAULT_PROPERTY_NAME, out context))
                {
                    if (element == null)
                    {
                        return context;
                    }
                    else
                    {
                        // With an element, the cached session context is passed through
                        // GetElementContext instead of being returned as is, so each element can
                        // still resolve its own context.
                        return element.GetElementContext(null,context);
                    }
                }
            }
		    // The as cast means a SessionInfo of another type falls through to a null context
		    // rather than throwing.
		    var sessionInfo = session.SessionInfo as ObjectifSessionInfo;

		    if (element != null)
		    {
		        // The return value is ignored. If the element has no context of its own, context
		        // stays null here and the session's default is used.
		        element.TryGetElementContext(session, out context);
		    }
		    
            // The default context is queried only when the element supplied none, so
            // ContextEntityId never overrides an element's own context.
            if (context == null)
            {
                context = sessionInfo == null
                              ? null
                              : session.QueryEntity(sessionInfo.ContextEntityId) as IElement;

                // SearchWithoutExtendedSessionData neither reads nor writes the cache, so its result
                // never replaces the session-wide default. An element's own context is not cached.
                if (contextSearchOption != ContextSearchOption.SearchWithoutExtendedSessionData)
                    session.SetExtendedSessionData(SESSION_CONTEXT_OR_DEFAULT_PROPERTY_NAME, context);
            }
            // The handler is added on every call. It removes one subscription each time it runs,
            // so repeated calls stack subscriptions that are released one per clear.
            session.AfterSessionClearEvent += SessionOnAfterSessionClearEvent;
            return context;
		}

        /// <summary>
        /// Drops the cached context after a session clear so that the next lookup queries the
        /// database again.
        /// </summary>
        private static void SessionOnAfterSessionClearEvent(RiaSession sender, EventArgs eventArgs)
        {
            const string SESSION_CONTEXT_OR_DEFAULT_PROPERTY_NAME = "SessionContextOrDefault";
            sender.RemoveExtendedSessionData(SESSION_CONTEXT_OR_DEFAULT_PROPERTY_NAME);
            sender.AfterSessionClearEvent -= SessionOnAfterSessionClearEvent;
        }
        #endregion

        #region User
        /// <summary>
        /// Shows the matching user to the login name the session's user used at login time.
        /// In case the login name was enriched with information e.g. because of the session's function the data might not be existent.
        /// </summary>
		public static User GetSessionUser(this RiaSession session)
		{
			if(session.SessionInfo != null)
			{
				var result = session.GetSessionUserOrDefault();
				if(result != null)
				{
					return result;
				}

				throw new Exception("Current user could not be found.");
			}
			throw new ArgumentException("No session info available");
		}

        /// <summary>
        /// Shows the matching user to the login name the session's user used at login time.
        /// In case the login name was enriched with information e.g. because of the session's function the data might not be existent.
        /// </summary>
        public static User GetSessionUserOrDefault(this RiaSession session)
        {
            // A direct cast, unlike the OrDefault siblings below: a missing or foreign SessionInfo
            // throws here instead of returning null.
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            return session.QueryEntity<User>(sessionInfo.UserEntityId);
        }

        /// <summary>
        /// Gets the session's ProjectUser regardless in which context it is used.
        /// </summary>
        public static ProjectUser GetSessionProjectUserOrDefault(this RiaSession session)
        {
            var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            return session.QueryEntity<ProjectUser>(sessionInfo.ProjectUserEntityId);
        }

        /// <summary>
        /// Shows the matching database user to the login name of the session's database user used at login time.
        /// In case the login name was enriched with information e.g. because of the session's function the data might not be existent.
        /// </summary>
        public static DatabaseUser GetDatabaseUser(this RiaSession session)
		{
			if(session.SessionInfo != null)
			{
				var result = session.GetDatabaseUserOrDefault();
				if(result != null)
				{
					return result;
				}

				throw new Exception("Current user could not be found.");
			}
			throw new ArgumentException("No session info available");
		}

        /// <summary>
        /// Shows the matching database user to the login name of the session's database user used at login time.
        /// In case the login name was enriched with information e.g. because of the session's function the data might not be existent.
        /// </summary>
        public static DatabaseUser GetDatabaseUserOrDefault(this RiaSession session)
        {
            // Returns null when there is no session info or no database user id, so callers need
            // no guard before calling.
            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;

            if (sessionInfo == null || sessionInfo.DatabaseUserEntityId == null)
            {
                return null;
            }

            return session.QueryEntity<DatabaseUser>(sessionInfo.DatabaseUserEntityId);
        }

        public static User GetUserOrDefault(this RiaSession session)
		{
            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;
            
			if (sessionInfo == null || sessionInfo.UserEntityId == null)
			{
                return null;
			}
            return session.QueryEntity<User>(sessionInfo.UserEntityId);
		}

        public static ProjectUser GetProjectUserOrDefault(this RiaSession session)
		{
            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;
			if (sessionInfo == null || sessionInfo.ProjectUserEntityId == null)
			{
                return null;
			}
			return session.QueryEntity<ProjectUser>(sessionInfo.ProjectUserEntityId);
		}
		#endregion

        #region StereoType

        public static IStereoType GetGlobalStereoTypeByName(this RiaSession session, string name)
        {
            return IStereoTypeExtension.GetGlobalStereoTypeByName(session, name);
        }

        public static IStereoType GetGlobalStereoTypeByType(this RiaSession session, Type entityType)
        {
            return IStereoTypeExtension.GetGlobalStereoTypeByType(session, entityType);
        }

        public static IStereoType TryGetGlobalStereoTypeByType(this RiaSession session, Type entityType)
        {
            IStereoType result;
            // A failed lookup is turned into null so callers can test the result without catching
            // exceptions.
            return (IStereoTypeExtension.TryGetGlobalStereoTypeByType(session, entityType, out result)) ? result : null;
        }

        public static IStereoType TryGetGlobalStereoTypeByFullTypeName(this RiaSession session, string fullTypeName)
        {
            return session.GetNHibernateSession().TryGetGlobalStereoTypeByFullTypeName(fullTypeName);
        }

        public static IStereoType TryGetGlobalStereoTypeByFullTypeName(this ISession session, string fullTypeName)
        {
            // Starts as an empty list so that a query that throws falls through to the count check
            // and returns null.
            IEnumerable<IStereoType> stereoTypes = new List<IStereoType>();

            try
            {
                stereoTypes = session.CreateCriteria(typeof(IStereoType))
                   .Add(Restrictions.Eq("ObjectiFType", fullTypeName))
                   .List<IStereoType>();
            }
            catch (Exception)
            {

            }

            // No match and an ambiguous match are treated the same: only exactly one stereotype
            // for the type name is returned.
            if (stereoTypes.Count() != 1)
            {
                return null;
            }

            return stereoTypes.First();
        }

        #endregion

	}
}
