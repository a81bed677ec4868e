/*
 * Wraps one XML group element of a context menu configuration and reads its attributes on demand
 * as typed values: name, parent group, weight, sub-menu settings and sorting. Unlike the command
 * wrapper, numeric attributes fall back to 0 and boolean ones to false when absent, so a missing
 * attribute never throws. Malformed text still does. The parent group is read from the attribute
 * named Group. Equality and hash code follow the wrapped XmlNode, so wrappers used as dictionary
 * keys match per element.
 */
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    public class ContextMenuConfigurationGroupNode
    {
        #region private fields

        private readonly XmlNode _xmlNode;

        #endregion private fields

        #region public variables

        public string Name
        {
            get { return GetAttributeValue("Name") as string; }
        }
        public bool HasName
        {
            get { return HasAttribute("Name"); }
        }

        public long Weight
        {
            // A missing Weight gives 0, so an unweighted group ties with one that states
            // Weight="0". Text that is not a whole number still raises FormatException.
            get { return HasWeight ? long.Parse(GetAttributeValue("Weight").ToString()) : 0; }
        }
        public bool HasWeight
        {
            get { return HasAttribute("Weight"); }
        }

        public bool AllowSubMenu
        {
            get { return HasAllowSubMenu && bool.Parse(GetAttributeValue("AllowSubMenu").ToString()); }
        }
        public bool HasAllowSubMenu
        {
            get { return HasAttribute("AllowSubMenu"); }
        }
        public bool CreateSubMenuGroup
        {
            // Both the presence check and bool.Parse must pass, so an attribute value of "False"
            // and an absent attribute both give false.
            get { return HasCreateSubMenuGroup && bool.Parse(GetAttributeValue("CreateSubMenuGroup").ToString()); }
        }
        public bool HasCreateSubMenuGroup
        {
            get { return HasAttribute("CreateSubMenuGroup"); }
        }
        public long SubMenuMinItems
        {
            // SubMenuMinItems="3" gives 3; without the attribute the minimum is 0.
            get { return HasSubMenuMinItems ? long.Parse(GetAttributeValue("SubMenuMinItems").ToString()) : 0; }
        }
        public bool HasSubMenuMinItems
        {
            get { return HasAttribute("SubMenuMinItems"); }
        }

        public string ParentGroup
        {
            get { return GetAttributeValue("Group") as string; }
        }
        public bool HasParentGroup
        {
            get { return HasAttribute("Group"); }
        }

        public bool SortAlphabetically
        {
            get { return HasSortAlphabetically && bool.Parse(GetAttributeValue("SortAlphabetically").ToString()); }
        }
        public bool HasSortAlphabetically
        {
            get { return HasAttribute("SortAlphabetically"); }
        }

        #endregion public variables

        #region ctor

        public ContextMenuConfigurationGroupNode(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                throw new ArgumentNullException("xmlNode");
            }
            _xmlNode = xmlNode;
        }

        #endregion ctor

        #region private methods

        private object GetAttributeValue(string attributeName)
        {
            if (!HasAttribute(attributeName))
            {
                return null;
            }
            return _xmlNode.Attributes[attributeName].Value;
        }

        private bool HasAttribute(string attributeName)
        {
            return _xmlNode != null && _xmlNode.Attributes != null && _xmlNode.Attributes[attributeName] != null;
        }

        #endregion private methods

        #region Overrides of Object

        public override bool Equals(object obj)
        {
            return Equals(obj as ContextMenuConfigurationGroupNode);
        }

        protected bool Equals(ContextMenuConfigurationGroupNode other)
        {
            // Compared through object.Equals on the wrapped nodes, which handles null and treats
            // two wrappers of the same element as equal.
            return other != null && Equals(_xmlNode, other._xmlNode);
        }

        public override int GetHashCode()
        {
            if (_xmlNode == null)
            {
                return 0;
            }
            return _xmlNode.GetHashCode();
        }

        public override string ToString()
        {
            // Falls back to the type name from object.ToString when the Name attribute is absent.
            return Name ?? base.ToString();
        }

        #endregion
    }
}
