/*
 * Supports filtering and sorting of a grid column that holds assigned-resource initials.
 * AssignedResourceInitialsFilterEvaluator turns the cell's JSON into a flat comma list of initial
 * and name pairs. AssignedResourceInitialsComparer compares such lists against a filter value, so
 * matching either an initial or a name counts as equal.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Windows.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
    public class AssignedResourceInitialsFilterEvaluator : IFilterEvaluator
    {
        public bool? Evaluate(ComparisonOperator comparisonOperator, ref object lhs, ref object rhs,
            ConditionEvaluationContext context)
        {
            try
            {
                // Example: JSON with the initials AB/Anna and CD/Carl becomes "AB,Anna,CD,Carl". A
                // null or empty lhs deserializes to null, so the Initials access throws and the
                // catch sets lhs to an empty string.
                var initialsGridProperty = JsonConvert.DeserializeObject(lhs as string ?? string.Empty,
                    typeof(AssignedResourcesInitialsProperty)) as AssignedResourcesInitialsProperty;
                lhs = string.Join(",", 
                    initialsGridProperty.Initials.Select(ini => $"{ini.Initial},{ini.Name}"));
                // Only lhs is rewritten; the evaluator returns null on both the success and the
                // failure path.
                return default(bool?);
            }
            catch
            {
                lhs = string.Empty;
                return default(bool?);
            }
        }
    }
    
    public class AssignedResourceInitialsComparer : IComparer<object>, System.Collections.IComparer
    {
        public int Compare(object xIn, object yIn)
        {
            var x = xIn as string;
            var y = yIn as string;

            // Empty or non-string values sort before any non-empty string, and two empty values
            // are equal.
            if (string.IsNullOrEmpty(x) && string.IsNullOrEmpty(y))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(x))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(y))
            {
                return 1;
            }

            x = x.ToLower();
            y = y.ToLower();
            
            var xValues = x.Split(separator: ',');
            var yValues = y.Split(separator: ',');
            var nsComparer = new NaturalSortComparer();
            
            // Filterkriterium ist nur ein Wert,
            // x mit Name und Initial, y nur ein Wert -> Wenn x == y dann ist der Eintrag erfüllt
            if (xValues.Length >= 2 && yValues.Length == 1)
            {
                if (xValues.Any(xValue => nsComparer.Compare(xValue, yValues[0]) == 0))
                {
                    return 0;
                }
            }
            
            // Filterkriterium ist Initial und Name,
            // x nur ein Wert, y mit Name und Initial -> Wenn x == y dann ist der Eintrag erfüllt
            else if (xValues.Length == 1 && yValues.Length == 2)
            {
                if (nsComparer.Compare(xValues[0], yValues[0]) == 0 || 
                    nsComparer.Compare(xValues[0], yValues[1]) == 0)
                {
                    return 0;
                }
            }

            return nsComparer.Compare(x, y);
        }
    }
}
