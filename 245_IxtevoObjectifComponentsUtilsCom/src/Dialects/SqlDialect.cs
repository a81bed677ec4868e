using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants;
using NHibernate.Dialect;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects
{
    /// <summary>
    /// Ermittelt den passenden Sql Dialect für die logische Layer-Schicht
    /// </summary>
    public static class SqlDialectFactory
    {
        #region GetSqlDialect

        /// <summary>
        /// Resolves the dialect from the session factory behind the session, so every session of
        /// one factory gets the same SQL variant.
        /// </summary>
        public static SqlDialect GetSqlDialect(NHibernate.ISession session)
        {
            return GetSqlDialect(session.GetSessionImplementation().Factory.Dialect);
        }

        public static SqlDialect GetSqlDialect(NHibernate.Dialect.Dialect dialect)
        {
            // Matches on the exact type name, so a subclass of either listed dialect gets the
            // generic variant, whose date, decimal, string-operator and bitwise methods throw
            // NotImplementedException.
            switch (dialect.ToString())
            {
                case "NHibernate.Dialect.MsSql2008Dialect": return new SqlDialectMsSql2008(dialect);
                case "NHibernate.Dialect.Oracle9iDialect": return new SqlDialectOracle9i(dialect);
                default: return new SqlDialect(dialect);
            }
        }

        #endregion GetSqlDialect
    }

    /// <summary>
    /// Basisklasse für SQL-Dialect-spezifische Methoden
    /// </summary>

    public class SqlDialect
    {
        /// <summary>
        /// All identifier quoting goes through this dialect, so quote characters always match the
        /// database the session talks to.
        /// </summary>
        protected Dialect HibernateDialect { get; set; }

        internal SqlDialect(Dialect hibernateDialect)
        {
            HibernateDialect = hibernateDialect;
        }

        public virtual string ConvertToSqlString(DateTime dateTimeValue)
        {
            throw new NotImplementedException();
        }

        public virtual string ConvertToSqlString(decimal decimalValue, int precision, int decimalDigits)
        {
            throw new NotImplementedException();
        }

        public virtual string StringColumnToDecimalSqlString(string qualifiedColumnName, int precision,
                                                             int decimalDigits)
        {
            throw new NotImplementedException();
        }

        public virtual string StringColumnToDateTimeSqlString(string qualifiedColumnName,
                                                              SqlDateTimeFormat dateTimeFormat)
        {
            throw new NotImplementedException();
        }

        internal static string JoinTypeToString(SqlJoinType joinType)
        {
            switch (joinType)
            {
                case SqlJoinType.InnerJoin: return "INNER JOIN";
                case SqlJoinType.LeftOuterJoin: return "LEFT OUTER JOIN";
                case SqlJoinType.RightOuterJoin: return "RIGHT OUTER JOIN";
                default: throw new Exception("Unknown JoinType");
            }
        }

        /// <summary>
        /// Upper bound of values in a single IN list. Longer lists are split into several IN lists
        /// joined by Or.
        /// </summary>
        public virtual int MaxCountForInValueList
        {
            get { return 1000; }
        }


        #region String-Building methods

        public virtual string BooleanOperatorString(SqlBooleanOperator sqlOperator)
        {
            switch (sqlOperator)
            {
                case SqlBooleanOperator.And: return " And ";
                case SqlBooleanOperator.Or: return " Or ";
                default: throw new ArgumentException("sqlOperator");
            }
        }

        /// <summary>
        /// Liefert Textform der an den Server zu übergebenden Relationalen Operatoren
        /// </summary>
        /// <param name="sqlOperator">Enum-Literal</param>
        /// <returns>Textform des Enums</returns>
        public virtual string OperatorString(SqlOperator sqlOperator)
        {
            switch (sqlOperator)
            {
                case SqlOperator.Equal: return " = ";
                case SqlOperator.NotEqual: return " != ";
                case SqlOperator.Greater: return " > ";
                case SqlOperator.GreaterOrEqual: return " >= ";
                case SqlOperator.Less: return " < ";
                case SqlOperator.LessOrEqual: return " <= ";
                default: throw new ArgumentException("sqlOperator");
            }
        }

        public virtual string SqlStringOperatorString(SqlStringOperator sqlOperator)
        {
            throw new NotImplementedException();
        }

        public virtual string SqlFunctionName(SqlStringFunction stringFunction)
        {
            switch (stringFunction)
            {
                case SqlStringFunction.Upper: return "Upper";
                case SqlStringFunction.Lower: return "Lower";
                default: throw new ArgumentException("stringFunction");
            }
        }

        public virtual string DistinctPrefix()
        {
            return "Distinct ";
        }

        public virtual string ColumnListDelimiter()
        {
            return ",";
        }

        public virtual string LikePattern(SqlLikePattern sqlLikePattern)
        {
            switch (sqlLikePattern)
            {
                case SqlLikePattern.OneChar: return "_";
                case SqlLikePattern.ManyChars: return "%";
                default: throw new ArgumentException("sqlLikePattern");
            }
        }

        /// <summary>
        /// Maskiert den Aliasname (in Großbuchstaben) gemäß dem Hibernate-Dialekt
        /// </summary>
        /// <param name="aliasName">Der Name</param>
        /// <returns>Der maskierte Aliasname</returns>
        public virtual string QuoteAliasName(string aliasName)
        {
            // Names are upper-cased before quoting, so quoted identifiers only match objects
            // stored under upper-case names.
            return HibernateDialect.QuoteForAliasName(aliasName.ToUpperInvariant());
        }

        /// <summary>
        /// Maskiert den Tabellenname (in Großbuchstaben) gemäß dem Hibernate-Dialekt
        /// </summary>
        /// <param name="tableName">Der Name</param>
        /// <returns>Der maskierte Tabellenname</returns>
        public virtual string QuoteTableName(string tableName)
        {
            return HibernateDialect.QuoteForTableName(tableName.ToUpperInvariant());
        }

        /// <summary>
        /// Maskiert den Spaltenname (in Großbuchstaben) gemäß dem Hibernate-Dialekt
        /// </summary>
        /// <param name="columnName">Der Name</param>
        /// <returns>Der maskierte Spaltename</returns>
        public virtual string QuoteColumnName(string columnName)
        {
            return HibernateDialect.QuoteForTableName(columnName.ToUpperInvariant());
        }

        /// <summary>
        /// Liefert den Spaltennamen so wie @QuoteColumnName quotiert, aber qualifiziert mit Aliasname / Tabellenname
        /// </summary>
        /// <param name="tableOrAliasName">Tabellenname oder Aliasname - ist unwichtig</param>
        /// <param name="columnName">der Spaltenname</param>
        /// <returns>Qualifizierte Spalte</returns>
        public virtual string QualifiedColumnName(string tableOrAliasName, string columnName)
        {
            // Both parts are quoted separately, which gives the form
            // "QUOTED_TABLE"."QUOTED_COLUMN" rather than quoting the dotted name as one
            // identifier.
            return QuoteTableName(tableOrAliasName) + "." + QuoteColumnName(columnName);
        }

        /// <summary>
        /// Liefert einen Ausdruck für die Spalteneigenschaft wie Upper(A.Col) / Lower(A.Col)
        /// </summary>
        /// <param name="stringFunction">Gibt an welche Eigenschaft berechnet werden soll</param>
        /// <param name="tableOrAliasName">Der Aliasname oder der Tabellenname, der der Spalte seinen Namen gibt</param>
        /// <param name="columnName">Der Name der Spalte, dessen Eigenschaft berechnet wird</param>
        /// <returns>Den Ausdruck des SQL Dialektes</returns>

        public virtual string ColumnFormulaString(SqlStringFunction stringFunction, string tableOrAliasName,
                                                  string columnName)
        {
            // The bracket helper pads with spaces, so Upper on A.Col yields "Upper ( A.COL ) ",
            // with the quoting the dialect applies.
            return
                SqlFunctionName(stringFunction) +
                AddBrackets(QualifiedColumnName(tableOrAliasName, columnName));
        }

        public virtual string ColumnFormulaString(SqlStringOperator stringOperator, string tableOrAliasName,
                                                  string columnName, string parameter)
        {
            // Throws in the base class, because SqlStringOperatorString is only overridden by the
            // SQL Server and Oracle variants.
            return
                QualifiedColumnName(tableOrAliasName, columnName) + " " +
                SqlStringOperatorString(stringOperator) + " " +
                StringLiteral(parameter);
        }

        public virtual string StringLiteral(string value)
        {
            // Embedded single quotes are doubled so the value stays one literal: O'Neil becomes
            // 'O''Neil'. A null value throws.
            return "'" + value.Replace("'", "''") + "'";
        }

        public virtual string NumericLiteral(long value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Schließt ein SQL Statement innerhalb einer Klammer ein
        /// </summary>
        /// <param name="query">zu klammernder Ausdruck</param>
        /// <returns>Klammerung</returns>
        public virtual string AddBrackets(string query)
        {
            // The surrounding spaces let the result be joined to adjacent keywords without extra
            // separators.
            return " ( " + query + " ) ";
        }

        /// <summary>
        /// Stellt dem Parameter-Namen das Doppelpunkt-Zeichen voran
        /// </summary>
        /// <param name="parameterName">Name des Parameters</param>
        /// <returns>Parameter-Name</returns>
        public virtual string ParameterName(string parameterName)
        {
            // A colon prefix is the named-parameter syntax expected by NHibernate queries,
            // whatever the database.
            return ":" + parameterName;
        }

        /// <summary>
        /// Liefert WHERE Bedingung für Integer-Wert
        /// (alias,Bezierkennung,Vergleichsoperator,Integerwert)
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="sqlOperator">SQL Vergleichsoperatoren</param>
        /// <param name="columnValue">Konstanter Integer-Wert</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string ConditionSqlString(string quotedColumnName, SqlOperator sqlOperator, long columnValue)
        {
            return quotedColumnName + OperatorString(sqlOperator) + NumericLiteral(columnValue);
        }

        /// <summary>
        /// Liefert WHERE Bedingung für Text-Wert
        /// (alias,Bezierkennung,Vergleichsoperator,Textwert)
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="sqlOperator">SQL Vergleichsoperatoren</param>
        /// <param name="columnValue">Konstanter Textwert</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string ConditionSqlString(string quotedColumnName, SqlOperator sqlOperator, string columnValue)
        {
            return quotedColumnName + OperatorString(sqlOperator) + StringLiteral(columnValue);
        }


        public virtual string ConditionSqlString(string quotedColumnName, SqlOperator sqlOperator, decimal columnValue, int precision, int decimalDigits)
        {
            return quotedColumnName + OperatorString(sqlOperator) + ConvertToSqlString(columnValue, precision, decimalDigits);
        }


        /// <summary>
        /// Liefert eine WHERE Bedingung für Datumswert
        /// (alias,Bezierkennung,Vergleichsoperator,Datumswert)
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="sqlOperator">SQL Vergleichsoperatoren</param>
        /// <param name="columnValue">Konstanter Datumswert</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string ConditionSqlString(string quotedColumnName, SqlOperator sqlOperator, DateTime columnValue)
        {
            return quotedColumnName + OperatorString(sqlOperator) + ConvertToSqlString(columnValue);
        }

        /// <summary>
        /// Liefert WHERE Bedingung für eine bitweise Verknüpfung der Spalte mit einem Integer-Parameter,
        /// deren Ergebnis mit einem Integer-Wert verglichen wird
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="sqlOperator">Bitweiser Operator</param>
        /// <param name="operatorParameter">Operand der bitweisen Verknüpfung</param>
        /// <param name="columnValue">Konstanter Integer-Wert</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string ConditionSqlString(string quotedColumnName, SqlBitwiseOperator sqlOperator,
                                                 int operatorParameter, int columnValue)
        {
            throw new NotImplementedException();
        }

        public virtual string JoinConditionSqlString(string sourceTableName, string sourceColumnName,
                                                     string targetTableName, string targetColumnName,
                                                     SqlOperator sqlOperator)
        {
            return
                QualifiedColumnName(sourceTableName, sourceColumnName) +
                OperatorString(sqlOperator) +
                QualifiedColumnName(targetTableName, targetColumnName);
        }


        /// <summary>
        /// Liefert WHERE Bedingung für einen Datenparameter
        /// (alias,Bezierkennung,Vergleichsoperator,Parametername)
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="columnParameterName">Name des Parameters</param>
        /// <param name="sqlOperator">SQL Vergleichsoperatoren</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string ConditionSqlStringWithParameter(string quotedColumnName,
                                                              SqlOperator sqlOperator, string columnParameterName)
        {
            return quotedColumnName + OperatorString(sqlOperator) + ParameterName(columnParameterName);
        }

        /// <summary>
        /// Liefert ein Where-Prädikat, das die Bedingung erfüllt, dass die in @quotedColumnName
        /// bezeichnete Spalte leer ist
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string IsNullConditionSqlString(string quotedColumnName)
        {
            return quotedColumnName + " Is Null ";
        }

        /// <summary>
        /// Liefert ein Where-Prädikat, das die Bedingung erfüllt, dass die in @quotedColumnName
        /// bezeichnete Spalte nicht leer ist
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string IsNotNullConditionSqlString(string quotedColumnName)
        {
            return quotedColumnName + " Is Not Null ";
        }

        /// <summary>
        /// Liefert WHERE Bedingung für Integer-Wert
        /// (alias,Bezierkennung,Vergleichsoperator,Integerwerteliste)
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="columnValues">List von Integerwerten, die aufgezählt werden</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string InListSqlString(string quotedColumnName, List<long> columnValues)
        {
            // The values are written as they are, with no literal quoting, because they are
            // numbers.
            return InListSqlString<long>(quotedColumnName, columnValues);
        }

        /// <summary>
        /// Liefert WHERE Bedingung für den Text-Wert
        /// (alias,Bezierkennung,Vergleichsoperator,Textwerteliste)
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="columnValues">List von Textwerten, die aufgezählt werden</param>
        /// <returns>Eine Bedingung (ohne Where)</returns>
        public virtual string InListSqlString(string quotedColumnName, List<string> columnValues)
        {
            var values = new List<string>();
            for (var i = 0; i < columnValues.Count; i++)
            {
                // Each value is quoted here, since the shared builder joins the items without
                // adding quotes.
                values.Add(StringLiteral(columnValues[i]));
            }
            return InListSqlString<string>(quotedColumnName, values);
        }

        /// <summary>
        /// Liefert WHERE Bedingung für Datumswerte
        /// minColumnValue &lt;= quotedColumnName &lt;= maxColumnValue
        /// </summary>
        /// <param name="quotedColumnName">Quotierter Name der SQL Spalte, wie von @QualifiedColumnName geliefert,
        /// aber auch mit Spaltenkurzbenennungen oder der -evaluationen</param>
        /// <param name="minColumnValue">Untere Grenze</param>
        /// <param name="maxColumnValue">Obere Grenze</param>
        /// <returns>Bedingung</returns>
        public virtual string BetweenConditionSqlString(string quotedColumnName, DateTime minColumnValue, DateTime maxColumnValue)
        {
            // Between includes both ends, so rows equal to either bound match.
            return string.Format("{0} Between {1} and {2}", quotedColumnName, ConvertToSqlString(minColumnValue), ConvertToSqlString(maxColumnValue));
        }

        public virtual string NotEqualsInListSqlString(string quotedColumnName, List<long> columnValues)
        {
            // Negation wraps the whole list in brackets, so Not applies to every Or-joined chunk
            // and not just the first.
            return NegateSubquery(InListSqlString(quotedColumnName, columnValues));
        }

        public virtual string NotEqualsInListSqlString(string quotedColumnName, List<string> columnValues)
        {
            return NegateSubquery(InListSqlString(quotedColumnName, columnValues));
        }

        public virtual string NotEqualsInListSqlString(string quotedColumnName, string subSelectSqlString)
        {
            return NegateSubquery(InListSqlStringWithSubSelect(quotedColumnName, subSelectSqlString));
        }

        public virtual string NegateSubquery(string subquery)
        {
            return " Not " + AddBrackets(subquery);
        }


        /// <summary>
        /// Splits the list into chunks of MaxCountForInValueList. For example, 2500 values with a
        /// limit of 1000 give three IN lists of 1000, 1000 and 500, joined by Or. An empty list
        /// yields an empty string.
        /// </summary>
        private string InListSqlString<T>(string quotedColumnName, List<T> columnValues)
        {
            var query = "";

            for (var fromIndex = 0; fromIndex < columnValues.Count; fromIndex += MaxCountForInValueList)
            {
                // Or goes only between chunks, never before the first one.
                if (fromIndex > 0)
                {
                    query += BooleanOperatorString(SqlBooleanOperator.Or);
                }

                var intervalValues = columnValues.GetRange(fromIndex,
                                                           Math.Min(MaxCountForInValueList,
                                                                    columnValues.Count - fromIndex));

                // Callers combining this with other conditions should bracket it, because the
                // chunks are joined by Or.
                query += quotedColumnName + " IN ( " + string.Join(",", intervalValues) + " ) ";
            }
            return query;
        }

        public virtual string InListSqlStringWithSubSelect(string quotedColumnName, string subSelectSqlString)
        {
            return quotedColumnName + " IN ( " + subSelectSqlString + " ) ";
        }

        public virtual string LikeConditionString(string quotedColumnName, string likePattern, string escapeChar)
        {
            var query = LikeConditionStringWithFormula(quotedColumnName, StringLiteral(likePattern));
            // Escape is only added when an escape character is given. Null and empty both leave it
            // out.
            if (!string.IsNullOrEmpty(escapeChar))
            {
                query += " Escape " + StringLiteral(escapeChar);
            }
            return query;
        }

        public virtual string NotLikeConditionString(string quotedColumnName, string likePattern, string escapeChar)
        {
            var query = NotLikeConditionStringWithFormula(quotedColumnName, StringLiteral(likePattern));
            if (!string.IsNullOrEmpty(escapeChar))
            {
                query += " Escape " + StringLiteral(escapeChar);
            }
            return query;
        }

        public virtual string LikeConditionStringWithFormula(string quotedColumnName, string likeFormula)
        {
            return quotedColumnName + " Like " + likeFormula;
        }

        public virtual string NotLikeConditionStringWithFormula(string quotedColumnName, string likeFormula)
        {
            return quotedColumnName + " Not Like " + likeFormula;
        }

        public virtual string ExistsConditionString(string subQuery)
        {
            return " Exists " + AddBrackets(subQuery);
        }

        public virtual string NotExistsConditionString(string subQuery)
        {
            return " Not " + ExistsConditionString(subQuery);
        }

        public virtual string OrderByPart(string quotedColumnName, SqlSortOrder sortOrder)
        {
            // Any value other than Ascending sorts descending.
            return quotedColumnName + " " + (sortOrder == SqlSortOrder.Ascending ? "asc" : "desc");
        }

        public virtual string OrderByPart(int columnIndex, SqlSortOrder sortOrder)
        {
            // Sorts by position in the select list. The index is 1-based in SQL.
            return columnIndex + " " + (sortOrder == SqlSortOrder.Ascending ? "asc" : "desc");
        }

        #endregion
    }
}
