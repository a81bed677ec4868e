/*
 * Holds one enum value of a hierarchical condition, an id and a name, and maps it to and from an
 * element carrying them as two attributes.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class HierarchicalQueryConditionEnumValue
    {
        #region constants

        public const string XML_ELEMENT_HIERARCHICALQUERYCONDITION_ENUMVALUE = "HierarchicalQueryConditionEnumValue";

        public const string XML_VALUE_ID = "ValueId";

        public const string XML_VALUE_NAME = "ValueName";

        #endregion constants

        #region Properties

        public string ValueId { get; set; }
        public string ValueName { get; set; }

        #endregion Properties

        #region constructors

        public HierarchicalQueryConditionEnumValue()
        {
        }

        internal HierarchicalQueryConditionEnumValue(XmlNode enumValueAsXml) : this()
        {
            if(enumValueAsXml == null)
                throw new ArgumentNullException(nameof(enumValueAsXml));

            // The node name must equal the element constant exactly; any other name throws.
            if (enumValueAsXml.Name != XML_ELEMENT_HIERARCHICALQUERYCONDITION_ENUMVALUE)
                throw new Exception("XmlNode must be of type " + XML_ELEMENT_HIERARCHICALQUERYCONDITION_ENUMVALUE);

            // Both values are read through AttributeValue with an empty string as the second
            // argument.
            ValueId = enumValueAsXml.AttributeValue(XML_VALUE_ID, "");
            ValueName = enumValueAsXml.AttributeValue(XML_VALUE_NAME, "");
        }

        #endregion constructors

        #region internal methods

        /// <summary>
        /// Appends a new element on each call and does not look for existing ones;
        /// HierarchicalQueryCondition.UpdateXmlNode removes the old elements before calling this.
        /// Without a parent, the element becomes the document root.
        /// </summary>
        internal void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            XmlElement xmlEnumValue = document.CreateElement(XML_ELEMENT_HIERARCHICALQUERYCONDITION_ENUMVALUE);
            xmlEnumValue.SetAttribute(XML_VALUE_ID, ValueId);
            xmlEnumValue.SetAttribute(XML_VALUE_NAME, ValueName);
            if (parentElement == null)
            {
                document.AppendChild(xmlEnumValue);
            }
            else
            {
                parentElement.AppendChild(xmlEnumValue);
            }
        }

        #endregion

    }
}
