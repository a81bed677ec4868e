/*
 * Joins any number of sub-conditions with one boolean operator chosen at construction and renders
 * them through the dialect on demand.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Constants;
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.SqlBuilder
{
    public class SqlCombinedCondition : SqlCondition
	{
		private readonly SqlBooleanOperator _operator;
		private readonly SqlDialect _sqlDialect;
		private readonly List<SqlCondition> _subConditions;

		internal SqlCombinedCondition(SqlDialect sqlDialect, SqlBooleanOperator sqlOperator)
		{
			_subConditions = new List<SqlCondition>();
			_operator = sqlOperator;
			_sqlDialect = sqlDialect;
		}

		public void AddSubCondition(SqlCondition subCondition)
		{
			_subConditions.Add(subCondition);
		}

		public override string ToSqlString()
		{
            string result = null;
			if (_subConditions.Count == 0)
			{
				return null;
			}

			// A single sub-condition is returned as it is, without brackets, and its text may
			// itself be null.
			if (_subConditions.Count == 1)
			{
				result = _subConditions[0].ToSqlString();
			}
			else
			{
				// Null sub-conditions, such as empty nested groups, are skipped. For example, A,
				// null, B with AND becomes A, operator, B inside brackets; if every sub-condition
				// is null, the result stays null.
				foreach (var subCondition in _subConditions)
				{
					var subConditionString = subCondition.ToSqlString();
					if (subConditionString != null)
					{
						if (result == null)
						{
							result = subConditionString;
						}
						else
						{
							result += _sqlDialect.BooleanOperatorString(_operator) + subConditionString;
						}
					}
				}
				if (result != null)
				{
					result = _sqlDialect.AddBrackets(result);
				}
			}
			return result;
		}
	}
}
