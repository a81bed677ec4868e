/*
 * Supplies the MSSQL Server 2008 forms of the SQL fragments that SqlDialect leaves unimplemented,
 * and SqlDialectFactory returns it when the NHibernate dialect's name is MsSql2008Dialect. Date
 * and decimal literals are written as fixed-format text inside CONVERT or CAST, and the .NET
 * formatting uses an explicit culture, so the current culture has no effect. The date-time style
 * id comes from SqlServerDateTimeFormatId, and both literal and column conversion use it, so both
 * parse alike.
 */
using System;
using System.Globalization;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants;
using NHibernate.Dialect;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects
{
    /// <summary>
    /// Dialekt für MSSQL-Server 2008
    /// </summary>
    public class SqlDialectMsSql2008 : SqlDialect
    {
        internal SqlDialectMsSql2008(Dialect hibernateDialect) : base(hibernateDialect) {}

        /// <summary>
        /// Seconds are the finest unit kept, so any fractional second is dropped. The dd.MM.yyyy
        /// HH:mm:ss text order must fit the GermanDateTime style id, which is passed as CONVERT's
        /// third argument.
        /// </summary>
        public override string ConvertToSqlString(DateTime dateTime)
        {
            return string.Format("CONVERT(datetime, '{0}', {1})",
                                 dateTime.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                                 SqlServerDateTimeFormatId(SqlDateTimeFormat.GermanDateTime));
        }

        /// <summary>
        /// en-US forces a period as the decimal separator. The mask keeps at least one integer
        /// digit and rounds to at most four fraction digits, so 1234.56789m with precision 10 and 4
        /// digits yields CAST('1234.5679' as Decimal(10, 4)), and 0.5m yields '0.5'.
        /// </summary>
        public override string ConvertToSqlString(decimal decimalValue, int precision, int decimalDigits)
        {
            return string.Format("CAST('{0}' as Decimal({1}, {2}))",
                                 decimalValue.ToString("#########0.####", CultureInfo.GetCultureInfo("en-US")),
                                 precision,
                                 decimalDigits);
        }

        /// <summary>
        /// The column text is parsed on the server, so a value that does not parse makes the
        /// statement fail there.
        /// </summary>
        public override string StringColumnToDecimalSqlString(string qualifiedColumnName, int precision,
                                                              int decimalDigits)
        {
            return string.Format("CAST({0} AS decimal({1}, {2}))", qualifiedColumnName, precision, decimalDigits);
        }

        public override string StringColumnToDateTimeSqlString(string qualifiedColumnName,
                                                               SqlDateTimeFormat dateTimeFormat)
        {
            return string.Format("CONVERT(datetime, {0}, {1})",
                                 qualifiedColumnName, SqlServerDateTimeFormatId(dateTimeFormat));
        }

        /// <summary>
        /// Example: a column with BitAnd, 4 and 4 gives 'col &amp; 4 = 4', which is true when bit
        /// value 4 is set in the column.
        /// </summary>
        public override string ConditionSqlString(string quotedColumnName, SqlBitwiseOperator sqlOperator,
                                                  int operatorParameter, int columnValue)
        {
            return string.Format("{0} {1} {2} = {3}",
                                 quotedColumnName, BitwiseOperator(sqlOperator), operatorParameter, columnValue);
        }

        private static string BitwiseOperator(SqlBitwiseOperator bitwiseOperator)
        {
            switch (bitwiseOperator)
            {
                case SqlBitwiseOperator.BitAnd: return "&";
                default: throw new ArgumentException("bitwiseOperator");
            }
        }


        /// <summary>
        /// Liefert Textform der an den Server zu übergebenden String-Operatoren
        /// </summary>
        /// <param name="sqlOperator">Enum-Literal</param>
        /// <returns>Textform des Enums</returns>
        public override string SqlStringOperatorString(SqlStringOperator sqlOperator)
        {
            // ColumnFormulaString places this between the column and a quoted literal, giving for
            // example col + 'abc'.
            switch (sqlOperator)
            {
                case SqlStringOperator.Concat: return "+";
                default: throw new ArgumentException("sqlOperator");
            }
        }

        /// <summary>
        /// Liefert die Identifikationsnummer eines Datumsformats, die bei der Konversion
        /// von einer Datums-Ascii-Darstellung benutzt wird
        /// </summary>
        /// <param name="dateTimeFormat"> Enum-Literal des Datumsformats</param>
        /// <returns>Identifikationsnummer</returns>
        private static int SqlServerDateTimeFormatId(SqlDateTimeFormat dateTimeFormat)
        {
            switch (dateTimeFormat)
            {
                case SqlDateTimeFormat.GermanDateTime: return 104;
                default: throw new ArgumentException("dateTimeFormat");
            }
        }
    }
}
