/*
 * Holds the enumeration values chosen for an attribute together with its enumeration definition.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class AttributeValueEnumeration: AttributeValue
    {
        private readonly IList<EnumValue> _values = new List<EnumValue>();
        public IList<EnumValue> Values => _values;

        internal void AddToValues(EnumValue value)
        {
            // Contains is checked first, so values added through this method appear at most once
            // in the list.
            if (!Values.Contains(value))
            {
                _values.Add(value);
            }
        }

        private void RemoveFromValues(EnumValue value)
        {
            _values.Remove(value);
        }

        public AttributeDefinitionEnumeration Definition { get; set; }
    }
}
