using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Attribute for DataExtensionObject fields to state the entity property affected.
    /// This is useful if the entity property name does not match the data extension field name
    /// or the data extension field ist boolean or if the Entities and DataExtensionObjects are serialized
    /// the read only DataExtensionObject fields will be send, but we just want to send the corresponding data extension field which
    /// was changed and the isApplicable boolean
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DataExtensionPropertyAttribute : Attribute
    {
        private readonly string _parentPropertyName;
        private readonly string _entityPropertyName;
        /// <summary>
        /// With one argument, the entity property is the same as the parent property.
        /// </summary>
        public DataExtensionPropertyAttribute(string parentPropertyName) : this(parentPropertyName, parentPropertyName)
        {
        }

        /// <param name="parentPropertyName">Property in client generated Entity. Data extension fields that do not represent a property in the client generated entities will not be send to the server. If no properties are changed, the dataextension object will not be send to the server</param>
        /// <param name="entityPropertyName">Property in client generated Entity that has to be changed to match the data extension. In case of a boolean field</param>
        public DataExtensionPropertyAttribute(string parentPropertyName, string entityPropertyName)
        {
            _parentPropertyName = parentPropertyName;
            _entityPropertyName = entityPropertyName;
        }

        /// <summary>
        /// the parent property to the data exension field. e.g. MeasurementProcessDataEvaluationDescription for a data extension object with a read only field MeasurementProcessDataEvaluationDescriptionIsApplicable
        /// </summary>
        public string ParentPropertyName
        {
            get
            {
                return _parentPropertyName;
            }
        }

        public string EntityPropertyName
        {
            get
            {
                return _entityPropertyName;
            }
        }
    }
}
