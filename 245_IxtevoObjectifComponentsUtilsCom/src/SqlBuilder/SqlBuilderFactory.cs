/*
 * Creates SQL condition objects and select queries that all share one SqlDialect, which is
 * resolved once from the NHibernate session passed to the constructor. Each condition method first
 * builds a column expression. This is a column qualified by its table through QualifiedColumnName,
 * a column wrapped in a string function through ColumnFormulaString, or a column or alias the
 * caller supplies. The method hands that expression, with the operator and values, to a dialect
 * rendering method and wraps the resulting text in a SqlSimpleCondition. Conditions are rendered
 * at creation, so each returned object already holds finished SQL text. SqlSelectQuery instances
 * read Session and SqlDialect back from this factory.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects;
using NHibernate;
using NHibernate.Engine;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.SqlBuilder
{
    public class SqlBuilderFactory
    {
        /// <summary>
        /// Kept so that SqlSelectQuery can reach the session factory and the NHibernate dialect
        /// through the Session property.
        /// </summary>
        private readonly ISession _session;
        /// <summary>
        /// Chosen once per factory from the session; every condition and query created here renders
        /// with this same dialect.
        /// </summary>
        private readonly SqlDialect _sqlDialect;

        public SqlBuilderFactory(ISession session)
        {
            _session = session;
            _sqlDialect = SqlDialectFactory.GetSqlDialect(session);
        }

        public ISession Session
        {
            get { return _session; }
        }

        public SqlDialect SqlDialect
        {
            get { return _sqlDialect; }
        }

        /// <summary>
        /// The query takes Session and SqlDialect from this factory in its constructor, so its SQL
        /// matches the dialect of the conditions built here.
        /// </summary>
        public SqlSelectQuery CreateSqlSelectQuery()
        {
            return new SqlSelectQuery(this);
        }

        /// <summary>
        /// The combined condition starts empty; sub-conditions are added afterwards and are only
        /// rendered when ToSqlString is called on it.
        /// </summary>
        public SqlCombinedCondition CreateSqlCombinedCondition(SqlBooleanOperator sqlOperator)
        {
            return new SqlCombinedCondition(_sqlDialect, sqlOperator);
        }

        /// <summary>
        /// Compares one long value with the column, which is qualified by its table through the
        /// dialect before the comparison is rendered.
        /// </summary>
        public SqlSimpleCondition CreateSqlEqualsCondition(string tableName, string columnName, long columnValue)
        {
            var conditionSqlClause = _sqlDialect.ConditionSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName),
                SqlOperator.Equal, columnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Despite the Equals name, a list goes through InListSqlString, so the column is tested
        /// against all the given longs at once.
        /// </summary>
        public SqlSimpleCondition CreateSqlEqualsCondition(string tableName, string columnName, List<long> columnValues)
        {
            var conditionSqlClause =
                _sqlDialect.InListSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName), columnValues);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlEqualsCondition(string tableName, string columnName, List<string> columnValues)
        {
            var conditionSqlClause =
                _sqlDialect.InListSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName), columnValues);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// The column is first wrapped in the given string function by ColumnFormulaString, and
        /// that wrapped expression is what gets tested against the list.
        /// </summary>
        public SqlSimpleCondition CreateSqlEqualsCondition(string tableName, string columnName, SqlStringFunction columnFormula, List<string> columnValues)
        {
            var conditionSqlClause = _sqlDialect.InListSqlString(_sqlDialect.ColumnFormulaString(columnFormula, tableName, columnName), columnValues);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlEqualsCondition(string tableName, string columnName, SqlStringFunction columnFormula, string columnValue)
        {
            var conditionSqlClause = _sqlDialect.ConditionSqlString(_sqlDialect.ColumnFormulaString(columnFormula, tableName, columnName),
                SqlOperator.Equal, columnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlNotEqualsCondition(string tableName, string columnName, long columnValue)
        {
            var conditionSqlClause = _sqlDialect.ConditionSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName),
                SqlOperator.NotEqual, columnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Renders a not-in-list test over the string values through NotEqualsInListSqlString.
        /// </summary>
        public SqlSimpleCondition CreateSqlNotEqualsCondition(string tableName, string columnName, List<string> columnValues)
        {
            var conditionSqlClause =
                _sqlDialect.NotEqualsInListSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName), columnValues);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlNotEqualsCondition(string tableName, string columnName, SqlStringFunction columnFormula, string columnValue)
        {
            var conditionSqlClause = _sqlDialect.ConditionSqlString(_sqlDialect.ColumnFormulaString(columnFormula, tableName, columnName),
                SqlOperator.NotEqual, columnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// The sub-query is rendered to text right here, so columns, joins or ordering added to
        /// selectQuery after this call never reach the condition. The sub-query must already have
        /// at least one select column, because its ToSqlString reads the select fragment that only
        /// AddSelectColumn creates.
        /// </summary>
        public SqlSimpleCondition CreateSqlEqualsCondition(string tableName, string columnName, SqlSelectQuery selectQuery)
        {
            var conditionSqlClause =
                _sqlDialect.InListSqlStringWithSubSelect(_sqlDialect.QualifiedColumnName(tableName, columnName),
                    selectQuery.ToSqlString());
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Works like the equals sub-select overload, but hands the sub-query text to
        /// NotEqualsInListSqlString; that text is likewise fixed at this call.
        /// </summary>
        public SqlSimpleCondition CreateSqlNotEqualsCondition(string tableName, string columnName, SqlSelectQuery selectQuery)
        {
            var conditionSqlClause =
                _sqlDialect.NotEqualsInListSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName),
                    selectQuery.ToSqlString());
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Unlike most methods here, columnName is used as given and not qualified by a table, so
        /// callers pass an already qualified name or an alias. precision and decimalDigits go to
        /// the dialect together with the value.
        /// </summary>
        public SqlSimpleCondition CreateSqlCondition(string columnName, SqlOperator sqlOperator, decimal columnValue, int precision, int decimalDigits)
        {
            var conditionSqlClause = _sqlDialect.ConditionSqlString(columnName, sqlOperator, columnValue, precision, decimalDigits);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// columnName is again used unqualified; the dialect decides how the date appears in the
        /// SQL.
        /// </summary>
        public SqlSimpleCondition CreateSqlCondition(string columnName, SqlOperator sqlOperator, DateTime columnValue)
        {
            var conditionSqlClause =
                _sqlDialect.ConditionSqlString(columnName, sqlOperator, columnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// The bounds are passed in min, max order, and columnName is not qualified here.
        /// </summary>
        public SqlSimpleCondition CreateSqlBetweenCondition(string columnName, DateTime minColumnValue, DateTime maxColumnValue)
        {
            var conditionSqlClause =
                _sqlDialect.BetweenConditionSqlString(columnName, minColumnValue, maxColumnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Qualifies the column with its table and then delegates to the unqualified bitwise
        /// overload below, so both overloads produce the same shape of condition.
        /// </summary>
        public SqlSimpleCondition CreateSqlCondition(string tableName, string columnName, SqlBitwiseOperator sqlOperator, int operatorParameter, int columnValue)
        {
            return CreateSqlCondition(_sqlDialect.QualifiedColumnName(tableName, columnName), sqlOperator, operatorParameter, columnValue);
        }

        /// <summary>
        /// operatorParameter and columnValue reach the dialect unchanged as two separate integers;
        /// ConditionSqlString decides how they combine with sqlOperator.
        /// </summary>
        public SqlSimpleCondition CreateSqlCondition(string columnName, SqlBitwiseOperator sqlOperator, int operatorParameter, int columnValue)
        {
            var conditionSqlClause =
                _sqlDialect.ConditionSqlString(columnName, sqlOperator, operatorParameter, columnValue);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Compares two table columns instead of a column and a literal, as used for join or
        /// correlation conditions. This overload is fixed to Equal, while CreateSqlJoinCondition
        /// below accepts any SqlOperator.
        /// </summary>
        public SqlSimpleCondition CreateSqlJoinEqualsCondition(string sourceTableName, string sourceColumnName,
                                                                string targetTableName, string targetColumnName)
        {
            var conditionSqlClause = _sqlDialect.JoinConditionSqlString(sourceTableName, sourceColumnName,
                targetTableName, targetColumnName, SqlOperator.Equal);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlJoinCondition(string sourceTableName, string sourceColumnName,
                                                                               string targetTableName, string targetColumnName, SqlOperator sqlOperator)
        {
            var conditionSqlClause = _sqlDialect.JoinConditionSqlString(sourceTableName, sourceColumnName,
                targetTableName, targetColumnName, sqlOperator);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Null tests take no value; the dialect renders the test against the qualified column.
        /// </summary>
        public SqlSimpleCondition CreateSqlIsNullCondition(string tableName, string columnName)
        {
            var conditionSqlClause =
                _sqlDialect.IsNullConditionSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName));
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlIsNotNullCondition(string tableName, string columnName)
        {
            var conditionSqlClause =
                _sqlDialect.IsNotNullConditionSqlString(_sqlDialect.QualifiedColumnName(tableName, columnName));
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Compares against the named parameter instead of a literal, so no value is embedded in
        /// the SQL built here.
        /// </summary>
        public SqlSimpleCondition CreateSqlEqualsConditionWithParameterValue(string tableName, string columnName, string parameterName)
        {
            var conditionSqlClause =
                _sqlDialect.ConditionSqlStringWithParameter(_sqlDialect.QualifiedColumnName(tableName, columnName), SqlOperator.Equal, parameterName);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Wraps caller-written SQL exactly as given; nothing is quoted, qualified or checked, so
        /// the text must already suit the session's database.
        /// </summary>
        public SqlSimpleCondition CreateSqlSimpleCondition(string conditionSqlClause)
        {
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// escapeChar is handed to the dialect together with the pattern; the pattern itself is not
        /// altered here.
        /// </summary>
        public SqlSimpleCondition CreateSqlLikeCondition(string tableName, string columnName, string likePattern, string escapeChar)
        {
            var conditionSqlClause = _sqlDialect.LikeConditionString(
                _sqlDialect.QualifiedColumnName(tableName, columnName), likePattern, escapeChar);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Takes a single column or alias, for example a select alias, instead of a table and
        /// column pair.
        /// </summary>
        public SqlSimpleCondition CreateSqlLikeCondition(string columnOrAlias, string likePattern, string escapeChar)
        {
            var conditionSqlClause = _sqlDialect.LikeConditionString(columnOrAlias, likePattern, escapeChar);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlNotLikeCondition(string tableName, string columnName, string likePattern, string escapeChar)
        {
            var conditionSqlClause = _sqlDialect.NotLikeConditionString(
                _sqlDialect.QualifiedColumnName(tableName, columnName), likePattern, escapeChar);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlSimpleCondition CreateSqlNotLikeCondition(string columnOrAlias, string likePattern, string escapeChar)
        {
            var conditionSqlClause = _sqlDialect.NotLikeConditionString(columnOrAlias, likePattern, escapeChar);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// The pattern comes as a formula for LikeConditionStringWithFormula instead of a plain
        /// pattern and escape character.
        /// </summary>
        public SqlSimpleCondition CreateSqlLikeConditionWithFormula(string tableName, string columnName, string likeFormula)
        {
            var conditionSqlClause = _sqlDialect.LikeConditionStringWithFormula(
                _sqlDialect.QualifiedColumnName(tableName, columnName), likeFormula);
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        /// <summary>
        /// Returned as SqlCondition, so it can go straight into SetWhereClause or AddSubCondition.
        /// The sub-query text is fixed at this call.
        /// </summary>
        public SqlCondition CreateExistsCondition(SqlSelectQuery sqlSelectQuery)
        {
            var conditionSqlClause = _sqlDialect.ExistsConditionString(sqlSelectQuery.ToSqlString());
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }

        public SqlCondition CreateNotExistsCondition(SqlSelectQuery sqlSelectQuery)
        {
            var conditionSqlClause = _sqlDialect.NotExistsConditionString(sqlSelectQuery.ToSqlString());
            return new SqlSimpleCondition(_sqlDialect, conditionSqlClause);
        }
    }
}
