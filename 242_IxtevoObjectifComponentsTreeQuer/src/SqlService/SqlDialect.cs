/*
 * Helpers for writing SQL text: join keywords, bracket-quoted identifiers and fields, and literal
 * values.
 */
using System;
using System.Data.SqlTypes;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;

public class SqlDialect
{
    public enum SqlJoinType
    {
        InnerJoin,
        OutJoin,
        LeftOuterJoin,
        RightOuterJoin,
        CrossJoin
    }

    public const int MaxInListElementCount = 1000;
    
    /// <summary>
    /// OutJoin maps to FULL OUTER JOIN. Any value outside the five enum members throws.
    /// </summary>
    public static string SqlJoinTypeToString(SqlJoinType joinType)
    {
        switch (joinType)
        {
            case SqlJoinType.CrossJoin:
            {
                return "CROSS JOIN";
            }
            case SqlJoinType.InnerJoin:
            {
                return "INNER JOIN";
            }
            case SqlJoinType.LeftOuterJoin:
            {
                return "LEFT OUTER JOIN";
            }
            case SqlJoinType.OutJoin:
            {
                return "FULL OUTER JOIN";
            }
            case SqlJoinType.RightOuterJoin:
            {
                return "RIGHT OUTER JOIN";
            }
            default:
            {
                throw new Exception("Unknown JoinType");
            }
        }
    }

    /// <summary>
    /// Any ']' is doubled so it cannot close the bracket early. A null identifier gives [].
    /// </summary>
    public static string QuoteIdentifier(string identifier)
    {
        return "[" + identifier?.Replace("]", "]]") + "]";
    }

    /// <summary>
    /// A string goes to the string overload, because ToString returns the string itself with static
    /// type string. Null is tested after the type checks because 'is' is false for null. Any other
    /// value, numbers included, is written unquoted through ToString.
    /// </summary>
    public static string QuoteValue(object value)
    {
        if (value is string)
        {
            return QuoteValue(value.ToString());
        }

        if (value is DateTime)
        {
            return QuoteValue((DateTime) value);
        }

        if (value == null)
        {
            return "NULL";
        }

        return value.ToString();
    }

    public static string QuoteValue(string value)
    {
        return $"'{value?.Replace("'", "''")}'";
    }

    /// <summary>
    /// Dates before SqlDateTime.MinValue (1753-01-01) are raised to it, since SQL datetime cannot
    /// hold earlier values. The invariant format keeps whole seconds only, so DateTime.MinValue
    /// becomes CAST('1753-01-01T00:00:00' AS datetime).
    /// </summary>
    public static string QuoteValue(DateTime dateTime)
    {
        DateTime time = dateTime < SqlDateTime.MinValue.Value ? SqlDateTime.MinValue.Value : dateTime;
        return FormattableString.Invariant($"CAST('{time:yyyy-MM-ddTHH:mm:ss}' AS datetime)");
    }

    public static string QuoteField(string tableNameOrAlias, string fieldName)
    {
        return $"{QuoteIdentifier(tableNameOrAlias)}.{QuoteIdentifier(fieldName)}";
    }
}
