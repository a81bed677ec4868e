/*
 * Holds the separately built pieces of one SELECT statement and joins them into SQL text. It can
 * produce either the full selection or a variant that selects only ids over the same FROM and
 * WHERE parts.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    /// <summary>
    /// mini container
    /// </summary>
    internal class SqlStatement
    {
        internal string FromFragment { get; set; }
        internal string SelectFragment { get; set; }
        internal string SelectIdsOnlyFragment { get; set; }
        internal string GroupByFragment { get; set; }
        internal string WhereConditionFragment { get; set; }
        internal string WhereContextFragment { get; set; }
        internal string WhereIdFragment { get; set; }

        public override string ToString()
        {
            // Conditions are added in a fixed order: id, then context, then condition. Each is
            // inserted as given, without added parentheses, and joined with AND; null or empty
            // pieces are skipped, and no WHERE is written if all three are. Example: select "a",
            // from "T", id "T.Id IN (1,2)" and condition "a > 3" give "SELECT a FROM T WHERE T.Id
            // IN (1,2) AND a > 3".
            var sql = string.Format("SELECT {0} FROM {1}", SelectFragment, FromFragment);
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(WhereIdFragment))
            {
                conditions.Add(WhereIdFragment);
            }
            if (!string.IsNullOrEmpty(WhereContextFragment))
            {
                conditions.Add(WhereContextFragment);
            }
            if (!string.IsNullOrEmpty(WhereConditionFragment))
            {
                conditions.Add(WhereConditionFragment);
            }
            if (conditions.Count > 0)
            {
                sql += string.Format(" WHERE {0}", string.Join(" AND ", conditions));
            }

            return sql;
        }

        public string GetSqlStatementForSelectingIdsOnly()
        {
            // Uses the same WHERE assembly as ToString but puts SelectIdsOnlyFragment in the
            // select list, so both statements filter the same rows.
            var sql = string.Format("SELECT {0} FROM {1}", SelectIdsOnlyFragment, FromFragment);
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(WhereIdFragment))
            {
                conditions.Add(WhereIdFragment);
            }
            if (!string.IsNullOrEmpty(WhereContextFragment))
            {
                conditions.Add(WhereContextFragment);
            }
            if (!string.IsNullOrEmpty(WhereConditionFragment))
            {
                conditions.Add(WhereConditionFragment);
            }
            if (conditions.Count > 0)
            {
                sql += string.Format(" WHERE {0}", string.Join(" AND ", conditions));
            }

            return sql;
        }
    }
}
