using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates.Forms
{
    /// <summary>
    /// Tjekker om der for parent-elementet findes Forms med UsageKind= UsageKind.EditElementProperties med samt
    /// den eller de angivne stereotyper hvortil der kan knyttes en form
    /// </summary>
    [PredicateConfiguration(isGlobal: true)]
    public class AnyElementInHierarchyHasEditElementPropertiesForm : PredicateBase<IElement>
    {
        /// <summary>
        /// Global predicate that counts EditElementProperties forms below the element in the
        /// hierarchy. Subclasses can narrow the count through AppendFormConditions.
        /// </summary>
        private const string RootQuery = @"SELECT COUNT(1) FROM [Form] f";
        private const string ElementJoinClause = @"JOIN [IElement] e ON e.[IElementID] = f.[FormID]";
        private const string ContextStereoTypeJoinClause = @"JOIN [IStereoType] s ON s.[IStereoTypeID] = f.[ContextStereoTypeID]";
        private const string RootWhereClause = @"WHERE e.[HierarchicalOwnerId] LIKE '{0}%'";

        public override bool Invoke(RiaSession session, IElement element, string propertyName, string? param)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine(RootQuery);
            queryBuilder.AppendLine(ElementJoinClause);
            // This is an inner join, so forms without a context stereotype are never counted.
            queryBuilder.AppendLine(ContextStereoTypeJoinClause);

            // A prefix match on HierarchicalOwnerId covers the element's whole subtree.
            queryBuilder.AppendFormat(RootWhereClause, element.HierarchicalOwnerId).AppendLine();
            queryBuilder.AppendLine(string.Format("AND f.[{0}] = {1}", nameof(Form.UsageKind), (int)FormUsageKind.EditElementProperties));
            AppenderContextStereoTypeHasNameCondition(session, queryBuilder, param);

            // Subclass conditions are appended last, after the stereotype filter. Each must start
            // with AND.
            AppendFormConditions(queryBuilder);

            var query = session.GetNHibernateSession().CreateSQLQuery(queryBuilder.ToString());

            var queryResult = query.List<object>();

            // COUNT returns one row, and any count above zero means a matching form exists.
            return queryResult.Count == 1 && (int)queryResult[0] > 0;
        }

        /// <summary>
        /// Appends conditions from derived <see cref="Form"/>s to the given query.
        /// </summary>
        /// <param name="queryBuilder"></param>
        protected virtual void AppendFormConditions(StringBuilder queryBuilder)
        {
        }

        /// <summary>
        /// Appends the condition that the form's <see cref="FormExecutionKind"/> is one of the given ones.
        /// </summary>
        /// <param name="queryBuilder"></param>
        /// <param name="acceptedFormExecutionKinds"></param>
        protected void AppendNotEqualFormExecutionKindCondition(StringBuilder queryBuilder, params FormExecutionKind[]? acceptedFormExecutionKinds)
        {
            if (acceptedFormExecutionKinds == null || acceptedFormExecutionKinds.Length == 0)
            {
                return;
            }

            // Despite the method name, the kinds listed here are the accepted ones, for example
            // "AND f.[FormExecutionKind] IN (0,1)".
            var formExecutionKindExclusionString = string.Join(",", acceptedFormExecutionKinds.Select(f => (int)f));

            queryBuilder.AppendLine("AND f.[FormExecutionKind] IN (" + formExecutionKindExclusionString + ")");
        }

        /// <summary>
        /// Not optimized, so should NOT be used in new code. Better performance overall in QueryToGetFirstFormForContext with new code.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="queryBuilder"></param>
        /// <param name="param"></param>
        private void AppenderContextStereoTypeHasNameCondition(RiaSession session, StringBuilder queryBuilder, string param)
        {
            var acceptedStereoTypeNames = param.SplitValueWithPipe(StringSplitOptions.RemoveEmptyEntries);

            // An empty or pipe-only parameter adds no name filter, so forms with any stereotype
            // are counted.
            if (acceptedStereoTypeNames.Length == 0)
            {
                return;
            }

            var sqlCompatibleStereoTypeNames = acceptedStereoTypeNames.Select(s => $"'{s.Replace("'", "''")}'");

            string acceptedStereoTypeNamesString = string.Join(",", sqlCompatibleStereoTypeNames);

            queryBuilder.AppendLine("AND s.[Name] IN (" + acceptedStereoTypeNamesString + ")");
        }
    }
}
