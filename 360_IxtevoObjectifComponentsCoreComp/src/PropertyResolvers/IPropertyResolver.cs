using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers
{
    /// <summary>
    /// Reads and writes named properties on entities or wrappers. Callers check CanResolveProperty
    /// before using the other members.
    /// </summary>
    public interface IPropertyResolver
    {
        /// <summary>
        /// Guards all other members for this owner and property name pair.
        /// </summary>
        bool CanResolveProperty(object propertyOwner, string propertyName);


        object GetPropertyValue(object propertyOwner, string propertyName);

        object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText);

        /// <summary>
        /// relatedUnitType is null when the property has no unit.
        /// </summary>
        object GetPropertyValue(object propertyOwner, string propertyName, out Type relatedUnitType);

        /// <summary>
        /// Returns value of given property.
        /// </summary>
        /// <param name="propertyOwner">Entity (or Wrapper) to set value on</param>
        /// <param name="propertyName">Name of the property to set value on</param>
        /// <param name="getRtfValueAsPlainText">true if RTF should gets transform in plain text during get operation</param>
        /// <param name="relatedUnitType">Unit type associated with given property, if any (else null)</param>
        /// <returns>The property value, this value can be one of the CoreViewDatas.Simple type</returns>
        object GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type relatedUnitType);


        /// <summary>
        /// Returns type of given property.
        /// The property type (less specific entity type of the property given as parameter)
        /// </summary>
        /// <param name="propertyOwner">Entity (or Wrapper) to set value on</param>
        /// <param name="propertyName">Name of the property to set value on</param>
        /// <returns>The property </returns>
        Type GetPropertyType(object propertyOwner, string propertyName);

        /// <summary>
        /// Sets value of given property.
        /// </summary>
        /// <param name="propertyOwner">Entity (or Wrapper) to set value on</param>
        /// <param name="propertyName">Name of the property to set value on</param>
        /// <param name="propertyValue">Value to set</param>
        void SetPropertyValue(object propertyOwner, string propertyName, object propertyValue);
    }
}
