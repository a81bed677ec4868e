/*
 * Node of a specification tree. It points to a spec object by reference, links up to Parent and
 * Root, down to Children, and lists editable attribute definitions.
 */
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel
{
    public class SpecHierarchy : AccessControlledElement
    {
        public bool IsTableInternal { get; set; }
        public SpecObjectReference Object { get; set; }

        public Specification Root { get; set; }
        public SpecHierarchy Parent { get; set; }

        readonly IList<SpecHierarchy> _children = new List<SpecHierarchy>();
        /// <summary>
        /// Exposes the same list, so adding through Children skips the duplicate check.
        /// </summary>
        public ICollection<SpecHierarchy> Children { get { return _children; } }
        /// <summary>
        /// Sets neither the child's Parent nor its Root. Callers must set both to keep the links
        /// consistent.
        /// </summary>
        public void AddToChildren(SpecHierarchy value)
        {
            if (!Children.Contains(value))
                _children.Add(value);
        }
        public void RemoveFromChildren(SpecHierarchy value)
        {
            _children.Remove(value);
        }

        readonly IList<AttributeDefinition> _editableAtts = new List<AttributeDefinition>();
        public ICollection<AttributeDefinition> EditableAtts { get { return _editableAtts; } }
        /// <summary>
        /// Adds the definition unless the same one is already listed.
        /// </summary>
        public void AddToEditableAtts(AttributeDefinition value)
        {
            if (!EditableAtts.Contains(value))
                _editableAtts.Add(value);
        }
        public void RemoveFromEditableAtts(AttributeDefinition value)
        {
            _editableAtts.Remove(value);
        }
    }
}
