/*
 * Replaces a JSON-serialized assigned-resources left operand with its Names before a filter
 * comparison, and returns null on every path.
 */
using Infragistics.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
	public class AssignedResourceFilterEvaluator : IFilterEvaluator
	{
		public bool? Evaluate(ComparisonOperator comparisonOperator, ref object lhs, ref object rhs,
							ConditionEvaluationContext context)
		{
			try
			{
			    // A non-string lhs becomes an empty string here. A failed or null deserialization
			    // ends in the catch, which blanks lhs.
			    var asp = JsonConvert.DeserializeObject(lhs as string ?? string.Empty, typeof(AssignedResourcesProperty))
                    as AssignedResourcesProperty;
				lhs = asp.Names;
			    return null;
			}
			catch
			{
                lhs = string.Empty;
			    return null;
			}
		}
	}
}
