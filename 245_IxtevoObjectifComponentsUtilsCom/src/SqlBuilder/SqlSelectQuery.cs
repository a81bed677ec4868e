/*
 * Assembles one SELECT statement with NHibernate's SqlSelectBuilder, using the session and
 * SqlDialect of the SqlBuilderFactory that created the query. Callers add select columns, the from
 * table, joins, a where clause and order-by parts. Each of these calls only stores its piece, and
 * ToSqlString assembles the pieces into the statement. Table, column and alias names pass through
 * SqlDialect's quoting and qualifying methods before they reach the NHibernate fragments. At least
 * one select column must be added before ToSqlString, because only AddSelectColumn creates the
 * select fragment.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlCommand;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.SqlBuilder
{
    public class SqlSelectQuery
    {
        private readonly SqlBuilderFactory _sqlBuilderFactory;
        private readonly ISession _session;
        private readonly SqlDialect _sqlDialect;
        private readonly SqlSelectBuilder _sqlSelectBuilder;
        /// <summary>
        /// Counts every column added, aliased or not, and supplies the number for generated col_N
        /// aliases.
        /// </summary>
        private int _columns;
        /// <summary>
        /// Created on the first AddJoin from the NHibernate dialect. It stays null when no join is
        /// added, and ToSqlString then skips joins.
        /// </summary>
        private JoinFragment _joinFragment;
        /// <summary>
        /// Null means no ORDER BY; ClearOrderBy resets it to null, and the private AddOrderBy
        /// creates it again.
        /// </summary>
        private List<string> _orderByParts;
        private SelectFragment _selectFragment;

        internal SqlSelectQuery(SqlBuilderFactory sqlBuilderFactory)
        {
            _sqlBuilderFactory = sqlBuilderFactory;
            _session = _sqlBuilderFactory.Session;
            // The session factory is cast to ISessionFactoryImplementor because SqlSelectBuilder
            // needs that type; a factory that does not implement it throws InvalidCastException
            // here.
            _sqlSelectBuilder = new SqlSelectBuilder((ISessionFactoryImplementor)_session.SessionFactory);
            _sqlDialect = _sqlBuilderFactory.SqlDialect;
            _columns = 0;
            Distinct = false;
        }

        public bool Distinct { get; set; }

        public SqlBuilderFactory SqlBuilderFactory()
        {
            return _sqlBuilderFactory;
        }

        public void AddSelectColumn(string tableName, string columnName)
        {
            AddSelectColumn(tableName, columnName, null);
        }

        public void AddSelectColumn(string tableName, string columnName, string aliasName)
        {
            if (_selectFragment == null)
            {
                // Built with the select builder's NHibernate dialect, while the names placed in it
                // go through SqlDialect's quote methods.
                _selectFragment = new SelectFragment(_sqlSelectBuilder.Dialect);
            }
            _columns++;
            // A column without an alias gets col_ plus the running count. For example, adding x
            // with alias a and then y without one gives y the alias col_2, because aliased columns
            // are counted too.
            string alias = aliasName ?? "col_" + _columns.ToString();
            _selectFragment.AddColumn(_sqlDialect.QuoteTableName(tableName), _sqlDialect.QuoteColumnName(columnName), _sqlDialect.QuoteAliasName(alias));
        }

        public void SetFromTable(string tableName)
        {
            _sqlSelectBuilder.SetFromClause(_sqlDialect.QuoteTableName(tableName));
        }

        public void SetFromTable(string tableName, string tableAliasName)
        {
            _sqlSelectBuilder.SetFromClause(_sqlDialect.QuoteTableName(tableName), _sqlDialect.QuoteAliasName(tableAliasName));
        }

        public void AddJoin(string sourceTableName, string sourceColumn, string targetTableName,
                            string targetTableAlias,
                            string targetColumn, SqlJoinType joinType)
        {
            AddJoin(sourceTableName, sourceColumn, targetTableName, targetTableAlias, targetColumn, joinType, null);
        }

        /// <summary>
        /// The source column is qualified by sourceTableName. The target column is only quoted and
        /// is handed to NHibernate's AddJoin together with targetTableAlias. When
        /// additionalJoinWhereClause is present, it is passed to the join as an extra SqlString.
        /// </summary>
        public void AddJoin(string sourceTableName, string sourceColumn, string targetTableName,
                            string targetTableAlias,
                            string targetColumn, SqlJoinType joinType, string additionalJoinWhereClause)
        {
            if (_joinFragment == null)
            {
                var dialect = _session.GetSessionImplementation().Factory.Dialect;
                _joinFragment = dialect.CreateOuterJoinFragment();
            }
            if (additionalJoinWhereClause == null)
            {
                _joinFragment.AddJoin(_sqlDialect.QuoteTableName(targetTableName),
                                      _sqlDialect.QuoteAliasName(targetTableAlias),
                                      new[]
                                          {
                                              _sqlDialect.QualifiedColumnName(sourceTableName,
                                                                              sourceColumn)
                                          },
                                      new[] {_sqlDialect.QuoteColumnName(targetColumn)},
                                      HibernateJoinTypeFromSqlJoinType(joinType));
            }
            else
            {
                _joinFragment.AddJoin(_sqlDialect.QuoteTableName(targetTableName),
                                      _sqlDialect.QuoteAliasName(targetTableAlias),
                                      new[]
                                          {
                                              _sqlDialect.QualifiedColumnName(sourceTableName,
                                                                              sourceColumn)
                                          },
                                      new[] {_sqlDialect.QuoteColumnName(targetColumn)},
                                      HibernateJoinTypeFromSqlJoinType(joinType),
                                      new SqlString(additionalJoinWhereClause));

            }
        }

        /// <summary>
        /// Maps the three known join types one to one; any other value falls back to a left outer
        /// join.
        /// </summary>
        private static JoinType HibernateJoinTypeFromSqlJoinType(SqlJoinType sqlJoinType)
        {
            switch (sqlJoinType)
            {
                case SqlJoinType.InnerJoin:
                    return JoinType.InnerJoin;
                case SqlJoinType.LeftOuterJoin:
                    return JoinType.LeftOuterJoin;
                case SqlJoinType.RightOuterJoin:
                    return JoinType.RightOuterJoin;
                default:
                    return JoinType.LeftOuterJoin;
            }
        }

        public void SetWhereClause(string whereClause)
        {
            _sqlSelectBuilder.SetWhereClause(new SqlString(whereClause));
        }

        /// <summary>
        /// The condition is rendered at this call, so sub-conditions added later to a combined
        /// condition are not included.
        /// </summary>
        public void SetWhereClause(SqlCondition sqlCondition)
        {
            _sqlSelectBuilder.SetWhereClause(new SqlString(sqlCondition.ToSqlString()));
        }

        public void ClearOrderBy()
        {
            _orderByParts = null;
        }

        public void AddOrderBy(string tableName, string columnName, SqlSortOrder sortOrder)
        {
            AddOrderBy(_sqlDialect.OrderByPart(_sqlDialect.QualifiedColumnName(tableName, columnName), sortOrder));
        }

        public void AddOrderBy(string tableName, string columnName, SqlStringFunction stringFunction, SqlSortOrder sortOrder)
        {
            AddOrderBy(_sqlDialect.OrderByPart(_sqlDialect.ColumnFormulaString(stringFunction, tableName, columnName), sortOrder));
        }

        /// <summary>
        /// Orders by the position of a select column instead of by name; the dialect renders the
        /// index.
        /// </summary>
        public void AddOrderBy(int columnIndex, SqlSortOrder sortOrder)
        {
            AddOrderBy(_sqlDialect.OrderByPart(columnIndex, sortOrder));
        }

        /// <summary>
        /// Every public overload renders its part first and passes it here, so the parts keep call
        /// order and form the ORDER BY list in that order.
        /// </summary>
        private void AddOrderBy(string orderByPart)
        {
            if (_orderByParts == null)
            {
                _orderByParts = new List<string>();
            }
            _orderByParts.Add(orderByPart);
        }

        public string ToSqlString()
        {

            // Throws if no select column was added, because _selectFragment is then still null.
            // Passing false keeps a leading comma off the fragment.
            var sqlStringFragment = _selectFragment.ToSqlStringFragment(false);
            if (Distinct)
            {
                // The dialect's distinct prefix is put in front of the column list before that
                // list becomes the select clause.
                sqlStringFragment = _sqlDialect.DistinctPrefix() + sqlStringFragment;
            }
            _sqlSelectBuilder.SetSelectClause(sqlStringFragment);
            if (_joinFragment != null)
            {
                // The join fragment's FROM part is used with an empty SqlString as the join where
                // part, so join conditions come only from the fragment itself.
                _sqlSelectBuilder.SetOuterJoins(_joinFragment.ToFromFragmentString, new SqlString(""));
            }
            if (_orderByParts != null)
            {
                // Order-by parts are joined with the dialect's column delimiter; for example, two
                // parts become part1, delimiter, part2.
                _sqlSelectBuilder.SetOrderByClause(new SqlString(string.Join(_sqlDialect.ColumnListDelimiter(),
                                                                             _orderByParts.ToArray())));
            }
            // Each call sets the select clause again, plus the joins and ordering when present, so
            // a query can be extended and rendered again.
            return _sqlSelectBuilder.ToStatementString().ToString();
        }
    }
}
