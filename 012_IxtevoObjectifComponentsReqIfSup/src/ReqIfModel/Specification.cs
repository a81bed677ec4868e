/*
 * Root of a spec hierarchy: a spec element with attribute values, typed by SpecificationType,
 * holding its top-level SpecHierarchy children.
 */
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class Specification : SpecElementWithAttributes
    {
        readonly IList<SpecHierarchy> _children = new List<SpecHierarchy>();
        public SpecificationType Type { get; set; }
        /// <summary>
        /// The add and remove helpers are private, so outside code adds through Children, which
        /// skips the duplicate check.
        /// </summary>
        public ICollection<SpecHierarchy> Children { get { return _children; } }
        void AddToChildren(SpecHierarchy value)
        {
            if(!Children.Contains(value))
                _children.Add(value);
        }
        void RemoveFromChildren(SpecHierarchy value)
        {
            _children.Remove(value);
        }
    }
}
