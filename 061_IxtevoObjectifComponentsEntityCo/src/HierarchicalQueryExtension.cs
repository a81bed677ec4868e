/*
 * Finds the stereotype availability records that refer to a hierarchical query, and resolves the
 * plain-text display flag from the top of a query's parent chain. The RiaSession overload unwraps
 * the NHibernate session and delegates to the ISession overload, which runs the criteria query.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class HierarchicalQueryExtension
    {
        public static IList<AvailableHierarchicalQueryForStereotype> GetAvailableHierarchicalQueriesForStereotype(
            this HierarchicalQuery context,
            RiaSession session)
        {
            return context.GetAvailableHierarchicalQueriesForStereotype(session.GetNHibernateSession());
        }

        public static IList<AvailableHierarchicalQueryForStereotype> GetAvailableHierarchicalQueriesForStereotype(
            this HierarchicalQuery context,
            ISession session)
        {
            // A null query gives an empty list, but a null session throws.
            if (context == null)
            {
                return new List<AvailableHierarchicalQueryForStereotype>();
            }

            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            // Criteria query keeping records whose HierarchicalQuery property equals the given
            // query entity.
            return session.CreateCriteria<AvailableHierarchicalQueryForStereotype>()
                .Add(Restrictions.Eq("HierarchicalQuery", context))
                .List<AvailableHierarchicalQueryForStereotype>();
        }

        /// <summary>
        /// Recurses up ParentQuery and returns the root's ShowRTFAsPlainText, so a child's own flag
        /// is ignored: a child set to true under a root set to false returns false.
        /// </summary>
        public static bool IsShowRtfAsPlainTextSet(this HierarchicalQuery context)
        {
            if (context.ParentQuery == null)
            {
                return context.ShowRTFAsPlainText;
            }

            return context.ParentQuery.IsShowRtfAsPlainTextSet();
        }
    }
}
