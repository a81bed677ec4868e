/*
 * Builds SQL text that depends on the database: join keywords, join clauses and date literals.
 * GetDialect looks at the NHibernate session's configured dialect and returns either the SQL
 * Server 2008 subclass or this generic base. Callers use the returned instance's virtual members,
 * so a subclass overrides only what differs.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Dialect;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlDialects
{
    internal class SqlDialectBase
    {
        internal enum JoinType
        {
            InnerJoin,
            OutJoin,
            LeftOuterJoin,
            RightOuterJoin,
            CrossJoin
        }

        /// <summary>
        /// Maps each JoinType to its SQL keyword; OutJoin becomes FULL OUTER JOIN. Any value
        /// outside the five members reaches the default branch and throws.
        /// </summary>
        internal static string JoinTypeToString(JoinType joinType)
        {
            switch (joinType)
            {
                case JoinType.CrossJoin:
                    return "CROSS JOIN";
                case JoinType.InnerJoin:
                    return "INNER JOIN";
                case JoinType.LeftOuterJoin:
                    return "LEFT OUTER JOIN";
                case JoinType.OutJoin:
                    return "FULL OUTER JOIN";
                case JoinType.RightOuterJoin:
                    return "RIGHT OUTER JOIN";
                default:
                    throw new Exception("Unknown JoinType");
            }
        }

        internal virtual string DateTimeToSql(DateTime dateTime)
        {
            // Gives a two-digit day, a two-digit month and a four-digit year separated by dots,
            // and drops the time of day.
            return dateTime.ToString("dd.MM.yyyy");
        }

        internal virtual void CreateJoinFragment(string leftFromFragment, string rightFromFragment, string[] joinConditions, JoinType joinType, out string joinFragment, out string whereFragment)
        {
            // Example: left "A", right "B", conditions ["A.x = B.x", "A.y = B.y"] and InnerJoin
            // give "A INNER JOIN B ON A.x = B.x AND A.y = B.y". A cross join gets no ON part, and
            // this version always leaves the where fragment empty.
            joinFragment = string.Format("{0} {1} {2}", leftFromFragment, JoinTypeToString(joinType), rightFromFragment);
            if (joinType != JoinType.CrossJoin)
            {
                joinFragment += string.Format(" ON {0}", string.Join(" AND ", joinConditions));
            }

            whereFragment = string.Empty;
        }

        internal static SqlDialectBase GetDialect(ISession iSession)
        {
            // Compares the dialect's string form with the full name of NHibernate's
            // MsSql2008Dialect; any other dialect gets the base class.
            if (iSession.GetSessionImplementation().Factory.Dialect.ToString() == "NHibernate.Dialect.MsSql2008Dialect")
            {
                return new MsSql2008Dialect();
            }

            return new SqlDialectBase();
        }
    }
}
