using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults
{
    /// <summary>
    /// Holds the result of the ElementUserdefinedProperties query
    /// </summary>
    public class ElementPropertiesSqlResult
    {
        private Dictionary<long, Dictionary<long, object>> _userDefinedPropertiesResult;
        private Dictionary<long, IList<long>> _validStereoTypeIdsForPropertyTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ElementPropertiesSqlResult"/> class.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="validStereoTypeIdsForPropertyTypes">A Dictionary of valid stereotype Ids for each possible element property
        /// Property Type Ids are the Dictionary Keys so that valid stereotypeids can be found by a PropertyTypeID</param>
        public ElementPropertiesSqlResult(Dictionary<long, Dictionary<long, object>> results, Dictionary<long, IList<long>> validStereoTypeIdsForPropertyTypes)
        {
            _userDefinedPropertiesResult = results;
            _validStereoTypeIdsForPropertyTypes = validStereoTypeIdsForPropertyTypes;
        }

        /// <summary>
        /// Gets the result for an element.
        /// </summary>
        /// <param name="elementId">The element id.</param>
        /// <param name="property">The property.</param>
        /// <param name="position">Will be set to the position value, if an enum value was selected. Has to be checked if position is set</param>
        /// <returns></returns>
        public object ResultForElement(long elementId, TreeQueryElementUserDefinedProperty property, out long position)
        {
            position = -1;
            Dictionary<long, object> propertyValuesForElement;
            // The property's default value is used when the element or property type has no stored
            // value.
            object result = property.DefaultValue;

            if (_userDefinedPropertiesResult.TryGetValue(elementId, out propertyValuesForElement))
            {
                object propertyResult;
                if (propertyValuesForElement.TryGetValue(property.PropertyTypeId, out propertyResult))
                {
                    result = propertyResult;
                }
            }

            // A stored enum value is parsed as a long key and replaced by its display value and
            // position. A value that is not in EnumValues is returned unchanged with position -1,
            // and a non-numeric value makes long.Parse throw.
            if (property.PropertyTypeType == EntityComponent.EntityEnums.PropertyTypeType.PTT_ENUMPROPERTY)
            {
                if (result != null)
                {
                    EnumValue enumValue;
                    if (property.EnumValues.TryGetValue(long.Parse(result.ToString()), out enumValue))
                    {
                        position = enumValue.Position;
                        result = enumValue.Value;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true, if the stereotype with the given id is a valid stereotype for the given property type
        /// </summary>
        public bool IsValidElementStereoTypeForPropertyType(long stereotypeId, long propertyTypeId)
        {
            IList<long> validStereotypeIds;
            return _validStereoTypeIdsForPropertyTypes.TryGetValue(propertyTypeId, out validStereotypeIds) &&
                       validStereotypeIds.Contains(stereotypeId);
        }
    }
}
