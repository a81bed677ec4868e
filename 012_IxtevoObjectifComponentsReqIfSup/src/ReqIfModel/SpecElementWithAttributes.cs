/*
 * Base for elements that carry attribute values. The values live in a private list exposed as a
 * collection.
 */
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public abstract class SpecElementWithAttributes : Identifiable
    {
        readonly IList<AttributeValue> _values = new List<AttributeValue>();
        public ICollection<AttributeValue> Values { get { return _values; } }
        /// <summary>
        /// Private helper that ignores a value already in the list. Code outside the class adds
        /// through Values, with no such check.
        /// </summary>
        void AddToValues(AttributeValue value)
        {
            if(!Values.Contains(value))
                _values.Add(value);
        }
        void RemoveFromValues(AttributeValue value)
        {
            _values.Remove(value);
        }
    }
}
