using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults
{
    /// <summary>
    /// Helper class for holding results from the calculated properties
    /// </summary>
    public class CalculatedPropertiesSqlResult
    {
        private Dictionary<string /*ResultPropertyName*/, Dictionary<long /*ElementId*/, object>> _calculatedPropertiesResult;
        /// <summary>
        /// Constructor which takes a Results Dictionary holding result maps for all calculated properties.
        /// The Dictionary Keys are used as identifier for the ResultPropertyName
        /// The Dictionary Values hold as result a Dictionary where the Key is the SolutionElement Id and the
        /// Values are the calculated results.
        /// </summary>        
        public CalculatedPropertiesSqlResult(Dictionary<string /*ResultPropertyName*/, Dictionary<long /*ElementId*/, object>> results)
        {
            _calculatedPropertiesResult = results;
        }

        /// <summary>
        /// Gets the value of the elementId.
        /// </summary>
        public object ResultForElement(long elementId, TreeQueryCalculatedProperty property)
        {
            // Null is returned when either the property name or the element id has no entry.
            object result = null;

            Dictionary<long, object> propertyValuesForElement;
            if (_calculatedPropertiesResult.TryGetValue(property.ResultPropertyName, out propertyValuesForElement))
            {
                object propertyResult;
                if (propertyValuesForElement.TryGetValue(elementId, out propertyResult))
                {
                    result = propertyResult;
                }
            }

            return result;
        }
    }
}
