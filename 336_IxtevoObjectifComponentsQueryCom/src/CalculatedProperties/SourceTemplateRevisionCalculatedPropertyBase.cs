/*
 * Base for project columns read from the source template revision point. A subclass builds its
 * SELECT list and calls AppendRootSourceTemplateRevisionQueryPart to add the shared joins and a
 * WHERE clause with a {0} slot. GetPropertyValuesByKey fills that slot with batched id filters,
 * runs each query as raw SQL and passes every row to the subclass's ProcessResults. Values start
 * from the subclass's InitPropertyValueByKey, so the subclass decides what unmatched projects
 * hold.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using NHibernate;
using System.Text;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    public abstract class SourceTemplateRevisionCalculatedPropertyBase : CalculatedQueryProperty<Project>
    {
        /// <summary>
        /// Runs after the static field initializers, so ProjectTableAlias is already "p" and the
        /// clause becomes p.[ID] IN ({0}).
        /// </summary>
        static SourceTemplateRevisionCalculatedPropertyBase()
        {
            entityWhereClause = ProjectTableAlias + ".[ID] IN ({0})";
        }

        protected static readonly string ProjectTableAlias = "p";
        protected static readonly string RevisionPointTableAlias = "rp";
        protected static readonly string IdColumnAlias = "Id";
        protected static readonly string ValueColumnAlias = "Value";
        private static readonly string entityWhereClause;
        /// <summary>
        /// Read each time the query part is appended. Subclasses append in their static
        /// constructors, so changing it later does not alter their stored queries.
        /// </summary>
        public static int TemplateProjectValue = 0;

        /// <summary>
        /// Joins each project to its source template revision point, then to the project revision
        /// at that point. It then joins the element revision whose id equals that project
        /// revision's id and whose Uuid matches the project's SOURCETEMPLATEUUID.
        /// </summary>
        public static void AppendRootSourceTemplateRevisionQueryPart(StringBuilder queryBuilder)
        {
            queryBuilder.AppendLine("FROM [Project] " + ProjectTableAlias);
            queryBuilder.AppendLine("JOIN [RevisionPoint] " + RevisionPointTableAlias + " ON " + RevisionPointTableAlias + ".[RevisionPointID] = " + ProjectTableAlias + ".[SOURCETEMPLATEREVISIONPOINTID]");
            queryBuilder.AppendLine("JOIN [ProjectRevision] p_rev ON p_rev.[ProjectRevisionPointID] = " + RevisionPointTableAlias + ".[RevisionPointID]");
            queryBuilder.AppendLine("JOIN [IElementRevision] pe_rev ON pe_rev.[IElementRevisionID] = p_rev.[ProjectRevisionID] AND pe_rev.[Uuid] = " + ProjectTableAlias + ".[SOURCETEMPLATEUUID]");
            // The doubled braces come out of this Format call as a literal {0}, which
            // GetPropertyValuesByKey later replaces with the id filter.
            queryBuilder.AppendLine(string.Format("WHERE p_rev.[{0}] = {1} AND ({{0}})", "ProjectKind", TemplateProjectValue));
        }

        #region Public methods

        /// <summary>
        /// Uses up the ids list: each batch is removed from it once queried, so the list is empty
        /// when the method returns. Each statement ORs up to three IN lists of up to 1000 ids; for
        /// example, 2500 ids give one query with lists of 1000, 1000 and 500.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            if (ids.Count == 0)
            {
                propertyIdsByKey = new Hashtable();
                propertyValuesByKey = new Hashtable();
                additionalObservedEntityIds = new Hashtable();
                return;
            }

            additionalObservedEntityIds = new Hashtable();

            propertyValuesByKey = InitPropertyValueByKey(ids);
            propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => id));

            while (ids.Count > 0)
            {
                var idQueryStrings = new List<string>();
                for (var i = 0; i < 3; i++)
                {
                    if (ids.Count > 0)
                    {
                        var idCountInQuery = Math.Min(1000, ids.Count);
                        idQueryStrings.Add(string.Format(entityWhereClause, string.Join(", ", ids.GetRange(0, idCountInQuery).Select(ToIdLiteral))));
                        ids.RemoveRange(0, idCountInQuery);
                    }
                }
                var whereClause = "(" + string.Join(" OR ", idQueryStrings) + ")";
                // For ids 5 and 9 the filter is (p.[ID] IN (5, 9)), placed into the {0} slot of
                // the subclass query.
                var hierarchyPropertyIdByProjectIdQuery = string.Format(GetEntityQuery(), whereClause);
                var hierarchyPropertyQuery = nhSession.CreateSQLQuery(hierarchyPropertyIdByProjectIdQuery);
                var hierarchyPropertyIdByProjectIdResult = hierarchyPropertyQuery.
                    SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();

                foreach (var row in hierarchyPropertyIdByProjectIdResult)
                {
                    ProcessResults(row, propertyValuesByKey);
                }
            }
        }

        /// <summary>
        /// With a revision point given, nothing is queried and all three tables come back empty.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, Int64 revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }

        #endregion // Public methods

        #region Private and protected methods

        protected abstract string GetEntityQuery();
        protected abstract Hashtable InitPropertyValueByKey(List<string> ids);
        protected abstract void ProcessResults(Hashtable row, Hashtable propertyValuesByKey);

        private static string ToIdLiteral(string id)
        {
            long value;
            return long.TryParse(id, out value) ? value.ToString() : "NULL";
        }

        #endregion // Private and protected methods
    }
}
