/*
 * Extension and helper methods that read revisioned model data. Some walk an element revision's
 * owner chain to find its language, its qualified name or its project or organization context.
 * Others resolve property values, falling back to stereotype defaults, and others run HQL through
 * the session's NHibernate session to find what references an element as of its
 * ContextRevisionPointId. Each reference query picks, per referencing entity, the newest revision
 * at or before that point and keeps it only if it still references the element. The results are
 * then filtered in memory to drop Delete revisions and stamped with the caller's
 * ContextRevisionPointId. Creator and time lookups go through the RevisionPoint entity loaded by
 * its id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// Holds no fields, so every method works only from its arguments and the methods can be called
    /// in any order.
    /// </summary>
    public static class IElementRevisionExtension
    {
        /// <summary>
        /// Returns the AssignedLanguage of the language root of the nearest enclosing package. It
        /// returns LANGUAGE.UNDEFINED when the owner chain holds no package or when the root lookup
        /// yields null.
        /// </summary>
        public static string GetAssignedLanguage(this IElementRevision elementRevision)
        {
            IElementRevision elem = elementRevision;
            // The element itself counts, so if it is already an IPackageRevision the loop does not
            // run. Otherwise the loop stops at the first package or when Owner becomes null at the
            // top of the chain.
            while (elem != null && (elem as IPackageRevision) == null)
            {
                elem = elem.Owner;
            }

            // Here elem is either null or a package, so the cast yields null only when the whole
            // chain held no package.
            IPackageRevision package = (elem as IPackageRevision);
            if (package == null)
            {
                return LANGUAGE.UNDEFINED;
            }
            else
            {
                package = package.LanguageRootPackageRevision();
                // LanguageRootPackageRevision can hand back null, and that case falls through to
                // UNDEFINED below.
                if (package != null)
                {
                    return package.AssignedLanguage;
                }
            }
            return LANGUAGE.UNDEFINED;
        }

        /// <summary>
        /// Returns the current revisions of elements whose ReferencedElement is this element, as of
        /// this revision's ContextRevisionPointId. Example: element X has revisions at points 5
        /// (referencing) and 8 (not referencing), and the context is 10. The MAX subquery yields 5
        /// for X, but X has one revision in (5, 10], so X is excluded. With context 7 that count is
        /// 0 and revision 5 is returned.
        /// </summary>
        public static List<IElementRevision> GetReferencingElements(this IElementRevision elementRevision, RiaSession session)
        {
            // The MAX subquery is correlated on IElementId and grouped by it, so it yields at most
            // one candidate point per element. The count subquery rejects a candidate whenever any
            // later revision of the same element exists up to the context point, because that
            // later revision no longer references this element.
            string hql =
               "from IElementRevision as rev " + System.Environment.NewLine +
               "where rev.IElementRevisionPointId in" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select MAX(sub.IElementRevisionPointId)" + System.Environment.NewLine +
               "       from IElementRevision as sub" + System.Environment.NewLine +
               "       where sub.ReferencedElement = :keyAttribute and" + System.Environment.NewLine +
               "             sub.IElementRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             sub.IElementId = rev.IElementId" + System.Environment.NewLine +
               "       group by sub.IElementId" + System.Environment.NewLine +
               "    ) and" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select count(*)" + System.Environment.NewLine +
               "       from IElementRevision as futureRev" + System.Environment.NewLine +
               "       where futureRev.IElementRevisionPointId > rev.IElementRevisionPointId and" + System.Environment.NewLine +
               "             futureRev.IElementRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             futureRev.IElementId = rev.IElementId" + System.Environment.NewLine +
               "    ) = 0";

            // Both parameters come from this revision: IElementId is compared with the referencing
            // column, and ContextRevisionPointId bounds the revision points considered.
            IQuery query = session.GetNHibernateSession().CreateQuery(hql)
                                  .SetParameter("keyAttribute", elementRevision.IElementId)
                                  .SetParameter("revisionAttribute", elementRevision.ContextRevisionPointId);

            List<IElementRevision> returnElements = new List<IElementRevision>();
            // Delete revisions are dropped in memory after the query. An element whose latest
            // referencing revision is a deletion is therefore left out, not replaced by an older
            // revision.
            List<IElementRevision> elements = query.List<IElementRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
            foreach (IElementRevision element in elements)
            {
                // Writing the context point onto each loaded entity makes every result carry the
                // same point in time as the caller's revision.
                element.ContextRevisionPointId = elementRevision.ContextRevisionPointId;
                returnElements.Add(element);
            }

            return returnElements;
        }

        /// <summary>
        /// Same scheme as GetReferencingElements, applied to property revisions whose
        /// ValueAsReference equals this element's IElementId. Candidates are grouped per
        /// IPropertyId instead of per element.
        /// </summary>
        public static List<IPropertyRevision> GetReferencingProperties(this IElementRevision elementRevision, RiaSession session)
        {
            string hql =
               "from IPropertyRevision as rev " + System.Environment.NewLine +
               "where rev.IPropertyRevisionPointId in" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select MAX(sub.IPropertyRevisionPointId)" + System.Environment.NewLine +
               "       from IPropertyRevision as sub" + System.Environment.NewLine +
               "       where sub.ValueAsReference = :keyAttribute and" + System.Environment.NewLine +
               "             sub.IPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             sub.IPropertyId = rev.IPropertyId" + System.Environment.NewLine +
               "       group by sub.IPropertyId" + System.Environment.NewLine +
               "    ) and" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select count(*)" + System.Environment.NewLine +
               "       from IPropertyRevision as futureRev" + System.Environment.NewLine +
               "       where futureRev.IPropertyRevisionPointId > rev.IPropertyRevisionPointId and" + System.Environment.NewLine +
               "             futureRev.IPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             futureRev.IPropertyId = rev.IPropertyId" + System.Environment.NewLine +
               "    ) = 0";

            IQuery query = session.GetNHibernateSession().CreateQuery(hql)
                                  .SetParameter("keyAttribute", elementRevision.IElementId)
                                  .SetParameter("revisionAttribute", elementRevision.ContextRevisionPointId);

            List<IPropertyRevision> returnProperties = new List<IPropertyRevision>();
            // As in GetReferencingElements, Delete revisions drop out here and each kept property
            // takes the caller's ContextRevisionPointId.
            List<IPropertyRevision> properties = query.List<IPropertyRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
            foreach (IPropertyRevision property in properties)
            {
                property.ContextRevisionPointId = elementRevision.ContextRevisionPointId;
                returnProperties.Add(property);
            }

            return returnProperties;
        }

        /// <summary>
        /// Narrows GetReferencingProperties to one property type. Both the MAX subquery and the
        /// later-revision count compare PropertyType with the IPropertyTypeId of
        /// inversePropertyType.PropertyType.
        /// </summary>
        public static List<IPropertyRevision> GetReferencingPropertiesForInverseReference(this IElementRevision elementRevision, IPropertyTypeRevision inversePropertyType, RiaSession session)
        {
            // The later-revision count is also limited to the given property type. A later
            // revision of the same property stored with another PropertyType therefore does not
            // exclude the candidate.
            string hql =
               "from IPropertyRevision as rev " + System.Environment.NewLine +
               "where rev.IPropertyRevisionPointId in" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select MAX(sub.IPropertyRevisionPointId)" + System.Environment.NewLine +
               "       from IPropertyRevision as sub" + System.Environment.NewLine +
               "       where sub.ValueAsReference = :keyAttribute and" + System.Environment.NewLine +
               "             sub.IPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             sub.PropertyType = :keyPropertyType and" + System.Environment.NewLine +
               "             sub.IPropertyId = rev.IPropertyId" + System.Environment.NewLine +
               "       group by sub.IPropertyId" + System.Environment.NewLine +
               "    ) and" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select count(*)" + System.Environment.NewLine +
               "       from IPropertyRevision as futureRev" + System.Environment.NewLine +
               "       where futureRev.IPropertyRevisionPointId > rev.IPropertyRevisionPointId and" + System.Environment.NewLine +
               "             futureRev.IPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             futureRev.PropertyType = :keyPropertyType and" + System.Environment.NewLine +
               "             futureRev.IPropertyId = rev.IPropertyId" + System.Environment.NewLine +
               "    ) = 0";

            // inversePropertyType and its PropertyType are dereferenced before the query runs, so
            // either being null throws NullReferenceException.
            IQuery query = session.GetNHibernateSession().CreateQuery(hql)
                                  .SetParameter("keyAttribute", elementRevision.IElementId)
                                  .SetParameter("keyPropertyType", inversePropertyType.PropertyType.IPropertyTypeId)
                                  .SetParameter("revisionAttribute", elementRevision.ContextRevisionPointId);

            List<IPropertyRevision> returnProperties = new List<IPropertyRevision>();
            List<IPropertyRevision> properties = query.List<IPropertyRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
            foreach (IPropertyRevision property in properties)
            {
                // Each result is stamped with the caller's context point, as in the other
                // reference queries.
                property.ContextRevisionPointId = elementRevision.ContextRevisionPointId;
                returnProperties.Add(property);
            }

            return returnProperties;
        }


        /// <summary>
        /// Returns the FullName of the user behind the first non-deleted revision of
        /// contextElement, or an empty string when no revision or user is found. Null arguments
        /// throw through GetCreatingUserOfFirstRevision.
        /// </summary>
        public static string GetNameOfCreatingUserOfFirstRevision(IElement contextElement, RiaSession session)
        {
            DatabaseUserRevision userRevision = GetCreatingUserOfFirstRevision(contextElement, session);
            return userRevision != null ? userRevision.FullName : String.Empty;
        }

        /// <summary>
        /// Same as GetNameOfCreatingUserOfFirstRevision but for a given revision, with null
        /// handling from GetCreatingUserOfRevision.
        /// </summary>
        public static string GetNameOfCreatingUserOfRevision(IElementRevision contextElementRevision, RiaSession session)
        {
            DatabaseUserRevision userRevision = GetCreatingUserOfRevision(contextElementRevision, session);
            return userRevision != null ? userRevision.FullName : String.Empty;
        }

        /// <summary>
        /// Finds the earliest non-deleted revision of contextElement, or null when there is none.
        /// Revisions are matched by Uuid, not by an id column.
        /// </summary>
        public static IElementRevision GetFirstRevision(IElement contextElement, RiaSession session)
        {
            if (contextElement == null)
            {
                throw new ArgumentException("Entity cannot be null.", "contextElement");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // These two constants bound RevisionPoint.Time in the subquery, so only revisions
            // whose revision point Time falls inside this window are considered.
            DateTime startTime = new DateTime(1800, 1, 1);
            DateTime endTime = new DateTime(2100, 1, 1);

            // Ordering ascending by IElementRevisionPointId puts the oldest revision first, which
            // FirstOrDefault below relies on.
            string hql =
                           "from IElementRevision as rev " + System.Environment.NewLine +
              "where rev.Uuid = :entityUuid and " + System.Environment.NewLine +
                           "      rev.IElementRevisionPointId in (" + System.Environment.NewLine +
                           "          select rp.Id" + System.Environment.NewLine +
                           "          from RevisionPoint as rp" + System.Environment.NewLine +
                           "          where (rp.Time >= :startTime and" + System.Environment.NewLine +
                           "                 rp.Time <= :endTime))" + System.Environment.NewLine +
                           "order by rev.IElementRevisionPointId";

            IQuery query = session.GetNHibernateSession()
                                  .CreateQuery(hql)
                                  .SetParameter("entityUuid", contextElement.Uuid)
                                  .SetParameter("startTime", startTime)
                                  .SetParameter("endTime", endTime);

            // Every matching revision is loaded and the Delete filter runs in memory. A leading
            // Delete revision is skipped, so the first later non-deleted revision is returned.
            return query.List<IElementRevision>()
                        .Where(rev => (rev.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                        .FirstOrDefault();
        }

        /// <summary>
        /// Extension on IElement that chains GetFirstRevision and GetCreatingUserOfRevision,
        /// returning null when the element has no non-deleted revision.
        /// </summary>
        public static DatabaseUserRevision GetCreatingUserOfFirstRevision(this IElement contextElement, RiaSession session)
        {
            // Null arguments raise ArgumentException, the same type GetFirstRevision raises for
            // the same checks.
            if (contextElement == null)
            {
                throw new ArgumentException("Entity cannot be null.", "contextElement");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            IElementRevision firstRevision = GetFirstRevision(contextElement, session);

            // With no first revision there is no revision point to load, so null is returned
            // before any further query.
            if (firstRevision == null)
            {
                return null;
            }

            return GetCreatingUserOfRevision(firstRevision, session);
        }

        /// <summary>
        /// Loads the RevisionPoint whose id is this revision's IElementRevisionPointId and asks it
        /// for its creating user. Returns null when no such revision point is found.
        /// </summary>
        public static DatabaseUserRevision GetCreatingUserOfRevision(IElementRevision contextElementRevision,  RiaSession session)
        {
            if (contextElementRevision == null)
            {
                throw new ArgumentException("Entity cannot be null.", "contextElementRevision");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // The id is passed to EntityId as its string form, together with the RevisionPoint
            // type.
            RevisionPoint revPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), contextElementRevision.IElementRevisionPointId.ToString()));
            if (revPoint == null)
            {
                return null;
            }
            return revPoint.GetCreatingUser(session);
        }

        /// <summary>
        /// Looks up the IElement with the same Uuid as this revision. Returns null for null
        /// arguments, a missing NHibernate session, zero or several matches, or any exception
        /// thrown while querying.
        /// </summary>
        public static IElement GetElement(this IElementRevision contextElementRevision, RiaSession session)
        {
            if (contextElementRevision == null || session == null)
            {
                return null;
            }

            ISession nhSession = session.GetNHibernateSession();

            if (nhSession == null)
            {
                return null;
            }

            // The empty catch turns every query exception into the null result below, so callers
            // see a failure the same way as a missing element.
            try
            {
                IList<IElement> elements = nhSession.CreateCriteria<IElement>()
                                                  .Add(Restrictions.Eq("Uuid", contextElementRevision.Uuid))
                                                  .List<IElement>();

                // Exactly one match is required, so two elements sharing the Uuid also yield null.
                if (elements.Count == 1)
                {
                    return elements.First();
                }
            }
            catch { }

            return null;
        }
   

        /**
         *  @param <typeparamref name="TTopMostType"/> The outer most type which will stop the recursion.
         *  @param <paramref name="element"/> The <see cref="IElementRevision"/> that is to be examined.
         *  @param <paramref name="separator"/> A string that will separate the elements of the chain of owners.
         *  
         *  @return The qualified technical name of <paramref name="element"/> that indicates its full name for project references
         */    
        public static string GetQualifiedTechnicalName<TTopMostType>(this IElementRevision element, string separator) where TTopMostType : IElementRevision
        {
            // A null element ends the recursion when the chain reaches its top without meeting
            // TTopMostType, and it adds no name segment.
            if (element == null)
                return string.Empty;

            // The stop type itself adds no name, so the result starts at the element just below
            // it. Called directly on a TTopMostType, the method returns an empty string.
            if (element is TTopMostType)
                return string.Empty;

            // Recursion climbs to the stop point first and appends names on the way back, so the
            // outermost name comes first. Example with separator ".": for a project holding
            // package "P" holding class "C", with the project type as TTopMostType, the package
            // gives "P" and the class gives "P.C".
            string ownerMoniker = GetQualifiedTechnicalName<TTopMostType>(element.Owner, separator);
            // The separator is added only when the owner part is non-empty, so a direct child of
            // the stop type gets no leading separator.
            if (!string.IsNullOrEmpty(ownerMoniker))
                ownerMoniker += separator;

            ownerMoniker += element.Name;

            return ownerMoniker;
        }

        /// <summary>
        /// computes the context <see cref="IElementRevision"/> that owns the element
        /// </summary>
        /// <param name="element">The <see cref="IElementRevision"/> that we want to get the its element context</param>
        /// <exception cref="ArgumentNullException">if <paramref name="element"/> is null</exception>
        public static IElementRevision GetElementContext(this IElementRevision element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            IElementRevision elementContext = null;
            IElementRevision owner = element;
            // The walk starts at the element itself, and the first ProjectRevision or
            // OrganizationRevision met wins. A project found below an organization in the chain is
            // returned instead of that organization.
            while (owner != null)
            {
                if (owner is ProjectRevision)
                {
                    elementContext = owner as ProjectRevision;
                    break;
                }
                if (owner is OrganizationRevision)
                {
                    elementContext = owner as OrganizationRevision;
                    break;
                }
                owner = owner.Owner;
            }
            // Reaching the top without either type throws a plain Exception, not an argument
            // exception.
            if (elementContext == null)
            {
                throw new Exception("Element context not be found");
            }
            return elementContext;
        }

        /// <summary>
        /// Keeps only domain elements whose SubtypeName equals subtypeName exactly, using
        /// case-sensitive ordinal string equality.
        /// </summary>
        public static List<IDomainElementRevision> GetReferencingDomainElementsForInverseReference(this IElementRevision elementRevision, string propertyName, string subtypeName, RiaSession session)
        {
            return elementRevision.GetReferencingDomainElementsForInverseReverence(propertyName, session)
                .Where(elem => elem.SubtypeName == subtypeName)
                .ToList();
        }

        /// <summary>
        /// Maps each matching domain element property revision to its DomainElement, unproxied
        /// through EntityService. No de-duplication is done, so an element reached through several
        /// matching properties appears several times.
        /// </summary>
        public static List<IDomainElementRevision> GetReferencingDomainElementsForInverseReverence(this IElementRevision elementRevision, string propertyName, RiaSession session)
        {
            return elementRevision.GetReferencingDomainElementPropertiesForInverseReference(propertyName, session)
                .Select(prop => EntityService.UnproxyEntity<IDomainElementRevision>(session, prop.DomainElement))
                .ToList();
        }

        /// <summary>
        /// Domain element property form of the reference query. It matches ValueAsReference against
        /// this element's IElementId and PropertyName against propertyName, taking the newest
        /// revision per IDomainElementPropertyId.
        /// </summary>
        public static List<IDomainElementPropertyRevision> GetReferencingDomainElementPropertiesForInverseReference(this IElementRevision elementRevision, string propertyName, RiaSession session)
        {
            // The parameter named keyPropertyType carries the property name string here. Both
            // subqueries filter on it, so later revisions under another PropertyName do not
            // exclude a candidate.
            string hql =
               "from IDomainElementPropertyRevision as rev " + System.Environment.NewLine +
               "where rev.IDomainElementPropertyRevisionPointId in" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select MAX(sub.IDomainElementPropertyRevisionPointId)" + System.Environment.NewLine +
               "       from IDomainElementPropertyRevision as sub" + System.Environment.NewLine +
               "       where sub.ValueAsReference = :keyAttribute and" + System.Environment.NewLine +
               "             sub.IDomainElementPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             sub.PropertyName = :keyPropertyType and" + System.Environment.NewLine +
               "             sub.IDomainElementPropertyId = rev.IDomainElementPropertyId" + System.Environment.NewLine +
               "       group by sub.IDomainElementPropertyId" + System.Environment.NewLine +
               "    ) and" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select count(*)" + System.Environment.NewLine +
               "       from IDomainElementPropertyRevision as futureRev" + System.Environment.NewLine +
               "       where futureRev.IDomainElementPropertyRevisionPointId > rev.IDomainElementPropertyRevisionPointId and" + System.Environment.NewLine +
               "             futureRev.IDomainElementPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             futureRev.PropertyName = :keyPropertyType and" + System.Environment.NewLine +
               "             futureRev.IDomainElementPropertyId = rev.IDomainElementPropertyId" + System.Environment.NewLine +
               "    ) = 0";

            // ContextRevisionPointId bounds both subqueries, as in the other reference queries.
            IQuery query = session.GetNHibernateSession().CreateQuery(hql)
                                  .SetParameter("keyAttribute", elementRevision.IElementId)
                                  .SetParameter("keyPropertyType", propertyName)
                                  .SetParameter("revisionAttribute", elementRevision.ContextRevisionPointId);

            List<IDomainElementPropertyRevision> returnProperties = new List<IDomainElementPropertyRevision>();
            // Delete revisions are dropped in memory, and the survivors are stamped with the
            // caller's context point below.
            List<IDomainElementPropertyRevision> properties = query.List<IDomainElementPropertyRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
            foreach (IDomainElementPropertyRevision property in properties)
            {
                property.ContextRevisionPointId = elementRevision.ContextRevisionPointId;
                returnProperties.Add(property);
            }

            return returnProperties;
        }

        /// <summary>
        /// Same as the propertyName overload but reads through the unfiltered property query, so
        /// any referencing property counts.
        /// </summary>
        public static List<IDomainElementRevision> GetReferencingDomainElementsForInverseReverence(this IElementRevision elementRevision, RiaSession session)
        {
            return elementRevision.GetReferencingDomainElementPropertiesForInverseReference(session)
                .Select(prop => EntityService.UnproxyEntity<IDomainElementRevision>(session, prop.DomainElement))
                .ToList();
        }

        /// <summary>
        /// Same query as the propertyName overload minus both PropertyName conditions, so every
        /// domain element property referencing this element is a candidate.
        /// </summary>
        public static List<IDomainElementPropertyRevision> GetReferencingDomainElementPropertiesForInverseReference(this IElementRevision elementRevision, RiaSession session)
        {
            string hql =
               "from IDomainElementPropertyRevision as rev " + System.Environment.NewLine +
               "where rev.IDomainElementPropertyRevisionPointId in" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select MAX(sub.IDomainElementPropertyRevisionPointId)" + System.Environment.NewLine +
               "       from IDomainElementPropertyRevision as sub" + System.Environment.NewLine +
               "       where sub.ValueAsReference = :keyAttribute and" + System.Environment.NewLine +
               "             sub.IDomainElementPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             sub.IDomainElementPropertyId = rev.IDomainElementPropertyId" + System.Environment.NewLine +
               "       group by sub.IDomainElementPropertyId" + System.Environment.NewLine +
               "    ) and" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select count(*)" + System.Environment.NewLine +
               "       from IDomainElementPropertyRevision as futureRev" + System.Environment.NewLine +
               "       where futureRev.IDomainElementPropertyRevisionPointId > rev.IDomainElementPropertyRevisionPointId and" + System.Environment.NewLine +
               "             futureRev.IDomainElementPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             futureRev.IDomainElementPropertyId = rev.IDomainElementPropertyId" + System.Environment.NewLine +
               "    ) = 0";

            IQuery query = session.GetNHibernateSession().CreateQuery(hql)
                                  .SetParameter("keyAttribute", elementRevision.IElementId)
                                  .SetParameter("revisionAttribute", elementRevision.ContextRevisionPointId);

            List<IDomainElementPropertyRevision> returnProperties = new List<IDomainElementPropertyRevision>();
            List<IDomainElementPropertyRevision> properties = query.List<IDomainElementPropertyRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
            foreach (IDomainElementPropertyRevision property in properties)
            {
                property.ContextRevisionPointId = elementRevision.ContextRevisionPointId;
                returnProperties.Add(property);
            }

            return returnProperties;
        }

        /// <summary>
        /// Dependency counterpart of GetReferencingDomainElementsForInverseReference, keeping only
        /// dependencies whose SubtypeName equals subtypeName exactly.
        /// </summary>
        public static List<IDomainDependencyRevision> GetReferencingDomainDependenciesForInverseReference(this IElementRevision elementRevision, string propertyName, string subtypeName, RiaSession session)
        {
            return elementRevision.GetReferencingDomainDependenciesForInverseReference(propertyName, session)
                .Where(elem => elem.SubtypeName == subtypeName)
                .ToList();
        }

        /// <summary>
        /// Maps each matching dependency property to its DomainDependency, unproxied through
        /// EntityService. A dependency reached through several properties appears once per
        /// property.
        /// </summary>
        public static List<IDomainDependencyRevision> GetReferencingDomainDependenciesForInverseReference(this IElementRevision elementRevision, string propertyName, RiaSession session)
        {
            return elementRevision.GetReferencingDomainDependencyPropertiesForInverseReference(propertyName, session)
                .Select(prop => EntityService.UnproxyEntity<IDomainDependencyRevision>(session, prop.DomainDependency))
                .ToList();
        }

        /// <summary>
        /// Dependency property form of the reference query, taking the newest revision per
        /// IDomainDependencyPropertyId where ValueAsReference is this element and PropertyName
        /// equals propertyName.
        /// </summary>
        public static List<IDomainDependencyPropertyRevision> GetReferencingDomainDependencyPropertiesForInverseReference(this IElementRevision elementRevision, string propertyName, RiaSession session)
        {
            string hql =
               "from IDomainDependencyPropertyRevision as rev " + System.Environment.NewLine +
               "where rev.IDomainDependencyPropertyRevisionPointId in" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select MAX(sub.IDomainDependencyPropertyRevisionPointId)" + System.Environment.NewLine +
               "       from IDomainDependencyPropertyRevision as sub" + System.Environment.NewLine +
               "       where sub.ValueAsReference = :keyAttribute and" + System.Environment.NewLine +
               "             sub.IDomainDependencyPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             sub.PropertyName = :keyPropertyType and" + System.Environment.NewLine +
               "             sub.IDomainDependencyPropertyId = rev.IDomainDependencyPropertyId" + System.Environment.NewLine +
               "       group by sub.IDomainDependencyPropertyId" + System.Environment.NewLine +
               "    ) and" + System.Environment.NewLine +
               "    (" + System.Environment.NewLine +
               "       select count(*)" + System.Environment.NewLine +
               "       from IDomainDependencyPropertyRevision as futureRev" + System.Environment.NewLine +
               "       where futureRev.IDomainDependencyPropertyRevisionPointId > rev.IDomainDependencyPropertyRevisionPointId and" + System.Environment.NewLine +
               "             futureRev.IDomainDependencyPropertyRevisionPointId <= :revisionAttribute and" + System.Environment.NewLine +
               "             futureRev.PropertyName = :keyPropertyType and" + System.Environment.NewLine +
               "             futureRev.IDomainDependencyPropertyId = rev.IDomainDependencyPropertyId" + System.Environment.NewLine +
               "    ) = 0";

            IQuery query = session.GetNHibernateSession().CreateQuery(hql)
                                  .SetParameter("keyAttribute", elementRevision.IElementId)
                                  .SetParameter("keyPropertyType", propertyName)
                                  .SetParameter("revisionAttribute", elementRevision.ContextRevisionPointId);

            List<IDomainDependencyPropertyRevision> returnProperties = new List<IDomainDependencyPropertyRevision>();
            List<IDomainDependencyPropertyRevision> properties = query.List<IDomainDependencyPropertyRevision>().Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete).ToList();
            foreach (IDomainDependencyPropertyRevision property in properties)
            {
                // Each kept property is given the caller's ContextRevisionPointId, like the
                // results of the other reference queries.
                property.ContextRevisionPointId = elementRevision.ContextRevisionPointId;
                returnProperties.Add(property);
            }

            return returnProperties;
        }

        /// <summary>
        /// Formats a property, either the element's own or a stereotype default found by
        /// GetProperty, as text. The accessor is chosen by PropertyType.Type, and a missing
        /// property, an unlisted type or a null value in the chosen accessor all yield an empty
        /// string.
        /// </summary>
        public static string GetPropertyValueAsString(this IElementRevision elementRevision, string propertyName, IElementRevision projectOrOrgRevision)
        {
            IPropertyRevision property = elementRevision.GetProperty(propertyName, projectOrOrgRevision);
            if (property == null)
            {
                return string.Empty;
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY ||
                    property.PropertyType.Type == PropertyTypeType.IntList ||
                    property.PropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY ||
                    property.PropertyType.Type == PropertyTypeType.DBVersionList) 
            {
                // All four of these types are read from ValueAsString unchanged.
                if (property.ValueAsString != null)
                {
                    return property.ValueAsString; 
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                if (property.ValueAsReference != null)
                {
                    // The reference value is rendered with its own ToString.
                    return property.ValueAsReference.ToString();
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
            {
                if (property.ValueAsEnumValue != null)
                {
                    // Enum values are rendered by their Name.
                    return property.ValueAsEnumValue.Name;
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_INTPROPERTY)
            {
                if (property.ValueAsLong != null)
                {
                    // Integer properties are read from ValueAsLong.
                    return property.ValueAsLong.ToString();
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY)
            {
                if (property.ValueAsDouble != null)
                {
                    // Double formatting uses the current culture, so the decimal separator can
                    // change, for example 1.5 printing as "1,5".
                    return property.ValueAsDouble.ToString();
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY)
            {
                if (property.ValueAsBool != null)
                {
                    // A nullable bool formats as "True" or "False".
                    return property.ValueAsBool.ToString();
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY)
            {
                // Numeric properties are read through ValueAsLong, the same accessor as integer
                // properties.
                if (property.ValueAsLong != null)
                {
                    return property.ValueAsLong.ToString();
                }
            }
            else if (property.PropertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY || property.PropertyType.Type == PropertyTypeType.PTT_DATEPROPERTY)
            {
                if (property.ValueAsDateTime != null)
                {
                    // Date and date-time properties both use DateTime.ToString() with the current
                    // culture's general format, so a date-only value still prints a time part.
                    return property.ValueAsDateTime.Value.ToString();
                }
            }
            
            return string.Empty;
        }

        /// <summary>
        /// Looks up a property by exact PropertyType.Name, first among the element's AllProperties
        /// and then along the stereotype chain. From the chain it returns the DefaultValue of the
        /// first matching property type. Returns null when nothing matches, and the returned
        /// default can itself be null.
        /// </summary>
        public static IPropertyRevision GetProperty(this IElementRevision elementRevision, string propertyName, IElementRevision projectOrOrgRevision)
        {
            IPropertyRevision property = elementRevision.AllProperties.FirstOrDefault(p => p.PropertyType.Name == propertyName);

            if (property != null)
	        {
		        return property;
	        }
            else
            {
                // Stereotypes are searched from the element's own stereotype up through
                // SuperStereotype. A nearer stereotype's property type therefore shadows one with
                // the same name further up.
                IStereoTypeRevision stereotype = elementRevision.StereoType;
                while (stereotype != null)
                {
                    // Property types are taken in the context of projectOrOrgRevision. The first
                    // name match ends the search even when its DefaultValue is null.
                    IPropertyTypeRevision propertyType = stereotype.GetContextPropertyTypes(projectOrOrgRevision).FirstOrDefault(t => t.Name == propertyName);
                    if (propertyType != null)
                    {
                        property = propertyType.DefaultValue;
                        break;
                    }
                    stereotype = stereotype.SuperStereotype;
                }
            }
            return property;
        }

        /// <summary>
        /// Returns false when the property is missing or its ValueAsBool is null. When the property
        /// exists, GetProperty runs twice, once for the null test and once for the value.
        /// </summary>
        public static bool GetPropertyValueAsBool(this IElementRevision elementRevision, string propertyName, IElementRevision projectOrOrgRevision)
        {
            return elementRevision.GetProperty(propertyName, projectOrOrgRevision) == null ? false : elementRevision.GetProperty(propertyName, projectOrOrgRevision).ValueAsBool ?? default(bool);
        }

        /// <summary>
        /// The result is never null: a missing property and a null ValueAsLong both give 0, so
        /// callers cannot tell an unset value from zero.
        /// </summary>
        public static long? GetPropertyValueAsLong(this IElementRevision elementRevision, string propertyName, IElementRevision projectOrOrgRevision)
        {
            if (elementRevision == null)
            {
                throw new ArgumentNullException("elementRevision");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            // When the property exists, GetProperty runs twice, once for the null test and once
            // for the value.
            return elementRevision.GetProperty(propertyName, projectOrOrgRevision) == null ? default(long) : elementRevision.GetProperty(propertyName, projectOrOrgRevision).ValueAsLong ?? default(long);
        }

        /// <summary>
        /// As with GetPropertyValueAsLong, a missing property or a null ValueAsDouble gives 0.0
        /// rather than null.
        /// </summary>
        public static double? GetPropertyValueAsDouble(this IElementRevision elementRevision, string propertyName, IElementRevision projectOrOrgRevision)
        {
            if (elementRevision == null)
            {
                throw new ArgumentNullException("elementRevision");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }
            return elementRevision.GetProperty(propertyName, projectOrOrgRevision) == null ? default(double) : elementRevision.GetProperty(propertyName, projectOrOrgRevision).ValueAsDouble ?? default(double);
        }

        /// <summary>
        /// Unlike the long and double variants, this returns null when the property or its
        /// ValueAsDateTime is missing. It does no argument checks of its own.
        /// </summary>
        public static DateTime? GetPropertyValueAsDateTime(this IElementRevision elementRevision, string propertyName, IElementRevision projectOrOrgRevision)
        {
            return elementRevision.GetProperty(propertyName, projectOrOrgRevision) == null ? null : elementRevision.GetProperty(propertyName, projectOrOrgRevision).ValueAsDateTime;
        }

        /// <summary>
        /// Loads the RevisionPoint named by RevisionPointId. A null session throws, while a null
        /// revision returns null. This uses RevisionPointId, whereas GetCreatingUserOfRevision uses
        /// IElementRevisionPointId.
        /// </summary>
        public static RevisionPoint GetRevisionPoint(this IElementRevision elementRevision, RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (elementRevision == null)
            {
                return null;
            }
            EntityId revisionPointId = new EntityId(typeof(RevisionPoint), elementRevision.RevisionPointId.ToString());
            return EntityService.QueryEntity<RevisionPoint>(session, revisionPointId);
        }

        /// <summary>
        /// Returns the RevisionPoint's Time, or default(DateTime), which is DateTime.MinValue, when
        /// the revision or its revision point is missing.
        /// </summary>
        public static DateTime GetRevisionTimeOrDefault(this IElementRevision elementRevision, RiaSession session)
        {
            // The session is checked first, so a null session throws even when the revision is
            // also null.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (elementRevision == null)
            {
                return default(DateTime);
            }
            RevisionPoint revPoint = elementRevision.GetRevisionPoint(session);
            return revPoint == null ? default(DateTime) : revPoint.Time;
        }
    }
}
