/*
 * Builds and runs HQL queries that load the forms used for editing element properties, owned by a
 * project or organization and optionally narrowed by a stereotype. The four public methods differ
 * only in the FormStereoTypeQueryKind they pass to GetFormsQuery. GetFormsQuery appends the query
 * text line by line, then binds the owner hierarchy prefix and, for sub-hierarchy queries, the
 * super stereotype prefix. For an organization it first runs a raw SQL lookup of nested projects
 * and organizations and excludes forms owned under them. With no stereotype given, no stereotype
 * condition is added whatever kind is passed.
 */
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Text;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IElementFormExtensions
    {
        /// <summary>
        /// Selects the ContextStereoType restriction: exact stereotype, the stereotype plus its
        /// super stereotypes, or stereotypes whose super hierarchy starts with the given one's;
        /// None adds nothing.
        /// </summary>
        private enum FormStereoTypeQueryKind
        {
            None = 0,
            Context,
            ContextAndParentHierarchy,
            ContextAndSubHierarchy
        }

        /// <summary>
        /// Raw SQL returning the hierarchical owner ids of elements whose OwnerID is the context id
        /// ({0}) and whose type is Project or Organization.
        /// </summary>
        private static readonly string SubOrganizationsAndProjectsQuery = "SELECT [HierarchicalOwnerId] FROM [IElement] WHERE [OwnerID] = {0} AND EntityTypeName IN ('Project', 'Organization')";

        /// <summary>
        /// Appended once per nested context; {0} takes that context's hierarchy id, and the
        /// trailing % excludes forms owned by it or anything beneath it.
        /// </summary>
        public const string SelectFormQuerySubHierarchyFilter = "  AND f.HierarchicalOwnerId NOT LIKE '{0}%'";

        /// <summary>
        /// No stereotype condition: every edit-property form owned under the context hierarchy.
        /// </summary>
        public static IList<Form> GetContextForms(
            this IElement contextProjectOrOrganization,
            RiaSession session)
        {
            return GetFormsQuery(session, contextProjectOrOrganization, null, FormStereoTypeQueryKind.None).List<Form>();
        }

        /// <summary>
        /// Forms whose stereotype is the given one or one of its ancestors, as listed by
        /// GetContextOrParentStereoTypesForFormFilter.
        /// </summary>
        public static IList<Form> GetAvailableFormsForStereoType(
            this IElement contextProjectOrOrganization,
            RiaSession session,
            IStereoType contextStereoType)
        {
            return
                GetFormsQuery(session, contextProjectOrOrganization, contextStereoType, FormStereoTypeQueryKind.ContextAndParentHierarchy)
                    .List<Form>();
        }

        /// <summary>
        /// Forms whose stereotype sits in the given stereotype's sub hierarchy and is global or
        /// belongs to this context.
        /// </summary>
        public static IList<Form> GetAvailableFormsForStereoTypeHierarchy(this IElement contextProjectOrOrganization, RiaSession session, IStereoType contextStereoType)
        {
            return
                GetFormsQuery(session, contextProjectOrOrganization, contextStereoType, FormStereoTypeQueryKind.ContextAndSubHierarchy)
                    .List<Form>();
        }

        /// <summary>
        /// Forms whose stereotype Id equals the given stereotype's Id.
        /// </summary>
        public static IList<Form> GetAvailableFormsForContextStereoType(
            this IElement contextProjectOrOrganization,
            RiaSession session,
            IStereoType contextStereoType)
        {
            return
                GetFormsQuery(session, contextProjectOrOrganization, contextStereoType, FormStereoTypeQueryKind.Context)
                    .List<Form>();
        }

        private static IQuery GetFormsQuery(
            RiaSession session,
            IElement contextProjectOrOrganization,
            IStereoType contextStereoType,
            FormStereoTypeQueryKind stereoTypeFilter)
        {
            // Any context other than an Organization or Project throws before the session is used.
            bool isOrganization = contextProjectOrOrganization is Organization;

            if (!isOrganization && !(contextProjectOrOrganization is Project))
            {
                throw new Exception("Context must be project or organization");
            }

            var nhibernateSession = session.GetNHibernateSession();
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT f FROM Form AS f");

            // The alias s is only needed by the sub-hierarchy conditions, so the join is added
            // only when they will be appended.
            var isSubHierarchyQuery = contextStereoType != null && stereoTypeFilter == FormStereoTypeQueryKind.ContextAndSubHierarchy;
            if (isSubHierarchyQuery)
            {
                // We have to join the ContextStereoType in this special case
                queryBuilder.AppendLine("JOIN f.ContextStereoType AS s");
            }

            // Prefix match: an owner hierarchy id X is bound as "X%", matching forms owned by the
            // context itself and by anything beneath it.
            queryBuilder.AppendLine("WHERE f.HierarchicalOwnerId LIKE :ownerHierarchy");
            // Only forms for editing element properties, inserted as the enum's integer value.
            queryBuilder.AppendLine($" AND f.UsageKind = {(int)FormUsageKind.EditElementProperties}");

            if (contextStereoType != null)
            {
                // None, and any other kind, falls through without a stereotype condition.
                switch (stereoTypeFilter)
                {
                    case FormStereoTypeQueryKind.Context:
                        queryBuilder.AppendLine("  AND f.ContextStereoType.Id = " + contextStereoType.Id);
                        break;
                    case FormStereoTypeQueryKind.ContextAndParentHierarchy:
                        var stereotypeForFilter = GetContextOrParentStereoTypesForFormFilter(contextStereoType);
                        queryBuilder.AppendLine("  AND f.ContextStereoType.Id IN (" + stereotypeForFilter + ")");
                        break;
                    case FormStereoTypeQueryKind.ContextAndSubHierarchy:
                        queryBuilder.AppendLine("  AND s.HierarchicalSuperStereotypeId LIKE :superStereotypeHierarchy");
                        // Also check if the context of the query is the same as the given context
                        var projectOrOrganizationParentPropertyName = isOrganization ? "ParentAsOrganization" : "ParentAsProject";
                        // The stereotype must be global (neither parent set) or have this context
                        // as its parent, using the parent property matching the context's type.
                        queryBuilder.AppendLine(
                            $"  AND ((s.ParentAsOrganization IS NULL AND s.ParentAsProject IS NULL) OR (s.{projectOrOrganizationParentPropertyName} IS NOT NULL AND s.{projectOrOrganizationParentPropertyName}.Id = {contextProjectOrOrganization.Id}))");
                        break;
                }
            }

            // For projects no nested-context exclusion is added.
            if (isOrganization)
            {
                AppendSubContextsFilter(nhibernateSession, queryBuilder, contextProjectOrOrganization);
            }

            var query = queryBuilder.ToString();
            var formsQuery = nhibernateSession.CreateQuery(query);
            // Parameters are bound after the text is complete; the super stereotype prefix is
            // bound only when its LIKE clause was appended.
            formsQuery.SetString("ownerHierarchy", contextProjectOrOrganization.HierarchicalOwnerId + "%");
            if (isSubHierarchyQuery)
            {
                formsQuery.SetString("superStereotypeHierarchy", contextStereoType.HierarchicalSuperStereotypeId + "%");
            }

            return formsQuery;
        }

        private static void AppendSubContextsFilter(ISession nhibernateSession, StringBuilder queryBuilder, IElement context)
        {
            // One extra SQL round trip before the main query; N returned hierarchy ids add N NOT
            // LIKE lines, with single quotes doubled in each id.
            var subContextsQuery = string.Format(SubOrganizationsAndProjectsQuery, context.Id);
            var subhierarchies = nhibernateSession
                .CreateSQLQuery(subContextsQuery)
                .List<string>();
            foreach (var subElementeHierarchies in subhierarchies)
            {
                queryBuilder.AppendLine(string.Format(SelectFormQuerySubHierarchyFilter, subElementeHierarchies?.Replace("'", "''")));
            }
        }

        /// <summary>
        /// Walks from the given stereotype up through SuperStereotype, adding each Id and stopping
        /// after the first one with a non-blank ObjectiFType, which is itself included: for C under
        /// B under A where B has one, the result is "C,B", used in the IN list.
        /// </summary>
        private static string GetContextOrParentStereoTypesForFormFilter(IStereoType contextStereoType)
        {
            if (contextStereoType == null)
            {
                throw new ArgumentNullException(nameof(contextStereoType));
            }

            IList<string> result = new List<string>();

            for (var st = contextStereoType; st != null; st = st.SuperStereotype)
            {
                result.Add(st.Id.ToString());

                if (!string.IsNullOrWhiteSpace(st.ObjectiFType))
                    break;
            }

            return string.Join(",", result);
        }
    }
}
