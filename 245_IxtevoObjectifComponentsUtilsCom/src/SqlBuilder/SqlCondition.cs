/*
 * Base for any condition that can render itself as SQL text.
 */
namespace Ixtevo.Objectif.Components.UtilsComponent.SqlUtils.SqlBuilder
{
	public abstract class SqlCondition
	{
		public abstract string ToSqlString();
	}
}
