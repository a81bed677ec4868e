/*
 * Supplies the Oracle 9i forms of the SQL fragments that SqlDialect leaves unimplemented, and
 * SqlDialectFactory returns it when the NHibernate dialect's name is Oracle9iDialect. Dates go
 * through TO_DATE and decimals through TO_NUMBER with fixed text masks, while bit tests and
 * concatenation use BITAND and ||. The date mask from SqlServerDateTimeFormatString matches the
 * one ConvertToSqlString writes, so literals and converted columns parse alike.
 */
using System;
using System.Globalization;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants;
using NHibernate.Dialect;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects
{
    public class SqlDialectOracle9i : SqlDialect
    {
        internal SqlDialectOracle9i(Dialect hibernateDialect) : base(hibernateDialect) {}

        public override string ConvertToSqlString(DateTime dateTime)
        {
            return string.Format("TO_DATE('{0}', 'DD.MM.YYYY HH24:MI:SS')",
                                 dateTime.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// precision and decimalDigits are ignored here. The mask accepts up to ten integer and
        /// four fraction digits, so for example 1234.56789m gives
        /// TO_NUMBER('1234.5679','9999999999.9999').
        /// </summary>
        public override string ConvertToSqlString(decimal decimalValue, int precision, int decimalDigits)
        {
            return string.Format("TO_NUMBER('{0}','9999999999.9999')",
                                 decimalValue.ToString("#########0.####", CultureInfo.GetCultureInfo("en-US")));
        }

        /// <summary>
        /// precision and decimalDigits are not used, and the column text is read with the same mask
        /// as decimal literals.
        /// </summary>
        public override string StringColumnToDecimalSqlString(string qualifiedColumnName, int precision,
                                                              int decimalDigits)
        {
            return string.Format("TO_NUMBER({0}, {1})",
                                 qualifiedColumnName, "'9999999999.9999'");
        }

        public override string StringColumnToDateTimeSqlString(string qualifiedColumnName,
                                                               SqlDateTimeFormat dateTimeFormat)
        {
            return string.Format("TO_DATE({0}, '{1}')",
                                 qualifiedColumnName, SqlServerDateTimeFormatString(dateTimeFormat));
        }

        /// <summary>
        /// Example: a column with BitAnd, 4 and 4 gives 'BITAND(col, 4) = 4'.
        /// </summary>
        public override string ConditionSqlString(string quotedColumnName, SqlBitwiseOperator sqlOperator,
                                                  int operatorParameter, int columnValue)
        {
            return string.Format("{0}({1}, {2}) = {3}",
                                 BitwiseOperator(sqlOperator), quotedColumnName, operatorParameter, columnValue);
        }

        private static string BitwiseOperator(SqlBitwiseOperator bitwiseOperator)
        {
            switch (bitwiseOperator)
            {
                case SqlBitwiseOperator.BitAnd: return "BITAND";
                default: throw new ArgumentException("bitwiseOperator");
            }
        }


        /// <summary>
        /// ColumnFormulaString places this between the column and a quoted literal, giving for
        /// example col || 'abc'.
        /// </summary>
        public override string SqlStringOperatorString(SqlStringOperator sqlOperator)
        {
            switch (sqlOperator)
            {
                case SqlStringOperator.Concat: return "||";
                default: throw new ArgumentException("sqlOperator");
            }
        }

        private static string SqlServerDateTimeFormatString(SqlDateTimeFormat dateTimeFormat)
        {
            switch (dateTimeFormat)
            {
                case SqlDateTimeFormat.GermanDateTime: return "DD.MM.YYYY HH24:MI:SS";
                default: throw new ArgumentException("dateTimeFormat");
            }
        }
    }
}
