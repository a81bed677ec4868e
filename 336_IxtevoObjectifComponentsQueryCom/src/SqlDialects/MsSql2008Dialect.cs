using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlDialects
{
    internal class MsSql2008Dialect : SqlDialectBase
    {
        internal override string DateTimeToSql(DateTime dateTime)
        {
            // Wraps the unseparated year-month-day date text in a datetime cast; the time of day is discarded.
            return string.Format("CAST('{0}' AS datetime)", dateTime.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
