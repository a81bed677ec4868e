using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults
{
    /// <summary>
    /// Holds the result of the Domain Element properties query
    /// </summary>
    public class DomainElementPropertiesSqlResult
    {
        private Dictionary<long /*DomainElementId*/, Dictionary<string /*DomainElementPropertyName*/, object>> _domainElementPropertiesResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainElementPropertiesSqlResult"/> class.
        /// </summary>
        /// <param name="results">The results.</param>
        public DomainElementPropertiesSqlResult(Dictionary<long, Dictionary<string, object>> results)
        {
            _domainElementPropertiesResult = results;
        }

        /// <summary>
        /// Gets the result for an element.
        /// </summary>
        public object PropertyValueForElement(long domainElementId, string propertyName)
        {
            Dictionary<string, object> propertyValuesForElement;
            // An unknown element and an unknown property name both give null.
            _domainElementPropertiesResult.TryGetValue(domainElementId, out propertyValuesForElement);

            if (propertyValuesForElement != null)
            {
                object result;
                propertyValuesForElement.TryGetValue(propertyName, out result);
                return result;
            }

            return null;
        }
    }
}
