/*
 * Wraps one XML command element of a context menu configuration and reads its Name, Group, Weight
 * and IsAvailableInDialogs attributes as typed values. Values are parsed from the node on every
 * access. Each property goes through HasAttribute and GetAttributeValue, so a missing attribute
 * yields null for strings and false for the dialog flag. Nothing is cached, so later reads reflect
 * changes to the underlying node. Equality and hashing follow the wrapped node, so two wrappers of
 * the same element compare equal.
 */
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
    public class ContextMenuConfigurationCommandNode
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
        public string GroupName
        {
            get { return GetAttributeValue("Group") as string; }
        }
        public bool HasGroupName
        {
            get { return HasAttribute("Group"); }
        }

        public long Weight
        {
            // There is no default here, so read HasWeight first: an absent attribute gives null,
            // and calling ToString on it throws. A value such as "12" gives 12, and text that is
            // not a whole number raises FormatException.
            get { return long.Parse(GetAttributeValue("Weight").ToString()); }
        }
        public bool HasWeight
        {
            get { return HasAttribute("Weight"); }
        }

        public bool IsAvailableInDialogs
        {
            // bool.Parse accepts "true" or "false" in any letter case. A missing attribute
            // short-circuits to false before any parsing happens.
            get { return HasIsAvailableInDialogs && bool.Parse(GetAttributeValue("IsAvailableInDialogs").ToString()); }
        }
        public bool HasIsAvailableInDialogs
        {
            get { return HasAttribute("IsAvailableInDialogs"); }
        }

        #endregion public variables

        #region ctor

        public ContextMenuConfigurationCommandNode(XmlNode xmlNode)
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
            return Equals(obj as ContextMenuConfigurationCommandNode);
        }

        protected bool Equals(ContextMenuConfigurationCommandNode other)
        {
            // Uses object.Equals on the wrapped nodes, which handles null and treats two wrappers
            // of the same element as equal.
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
            return Name ?? base.ToString();
        }

        #endregion
    }
}
