/*
 * Holds one condition already rendered to SQL text by the factory or written by a caller, and
 * returns that text unchanged.
 */
using Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.Dialects;

namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.SqlBuilder
{
   	public class SqlSimpleCondition : SqlCondition
	{
		private SqlDialect _sqlDialect;
		private string _sqlCondition;
		
		internal SqlSimpleCondition(SqlDialect sqlDialect, string conditionSqlClause)
		{
			_sqlDialect = sqlDialect;
			_sqlCondition = conditionSqlClause;
		}

		public override string ToSqlString()
		{
			return _sqlCondition;
		}
	}
}
