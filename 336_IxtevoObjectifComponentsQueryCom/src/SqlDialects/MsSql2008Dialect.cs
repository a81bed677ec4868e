using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlDialects
{
    internal class MsSql2008Dialect : SqlDialectBase
    {
        internal override string DateTimeToSql(DateTime dateTime)
        {
            // Wraps the day-first date text in a datetime cast; the time of day is discarded.
            return string.Format("CAST('{0}' AS datetime)", dateTime.ToString("dd.MM.yyyy"));
        }
    }
}
