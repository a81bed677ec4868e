/*
 * Describes one step of a navigation path in a hierarchical condition. A step holds the navigation
 * property, the entity or wrapper type and its context stereotype, optional derived variants of
 * both, a source property name and a localization key. Steps form a chain, because each may hold
 * the next step in ConditionNavigationPath. The internal constructor reads that chain recursively
 * from nested elements of the same name, and AppendToXml writes it back with the same nesting. The
 * two getters pick between the derived and the base type information.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class HierarchicalQueryConditionNavigationPath
    {
        #region constants

        /// <summary>
        /// Element name used both for this step and for the nested next step, which is how the
        /// constructor finds the child to recurse into.
        /// </summary>
        public const string XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH = "HierarchicalQueryConditionNavigationPath";

        public const string NAVIGATION_PROPERTY = "NavigationProperty";

        public const string ENTITYORWRAPPER_TYPE_FULLNAME = "EntityOrWrapperTypeFullName";

        public const string SOURCE_ARTIFACT_PROPERTYNAME = "SourceArtifactPropertyName";

        public const string LOCALIZATIONKEY = "LocalizationKey";

        public const string CONTEXT_STEREOTYPE_NAME = "ContextStereoTypeName";

        public const string DERIVED_ENTITYORWRAPPER_TYPE_FULLNAME = "DerivedEntityOrWrapperTypeFullName";

        public const string DERIVED_CONTEXT_STEREOTYPE_NAME = "DerivedContextStereoTypeName";

        #endregion constants

        #region Properties

        public string NavigationProperty { get; set; }
        public string EntityOrWrapperTypeFullName { get; set; }
        public string SourceArtifactPropertyName { get; set; }
        public string ContextStereoTypeName { get; set; }
        public string LocalizationKey { get; set; }
        public string DerivedEntityOrWrapperTypeFullName { get; set; }
        public string DerivedContextStereoTypeName { get; set; }

        /// <summary>
        /// Next step of the path, or null at the end of the chain. It is stored as a child element
        /// inside this step's element.
        /// </summary>
        public HierarchicalQueryConditionNavigationPath ConditionNavigationPath { get; set; }

        #endregion Properties

        #region constructors

        public HierarchicalQueryConditionNavigationPath()
        {
        }

        internal HierarchicalQueryConditionNavigationPath(XmlNode conditionNavigationPathAsXml) : this()
        {
            if(conditionNavigationPathAsXml == null)
                throw new ArgumentNullException(nameof(conditionNavigationPathAsXml));

            // A node with any other name throws.
            if (conditionNavigationPathAsXml.Name != XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH)
                throw new Exception("XmlNode must be of type " + XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH);

            // Each attribute is read through AttributeValue with an empty string passed as the
            // second argument.
            NavigationProperty = conditionNavigationPathAsXml.AttributeValue(NAVIGATION_PROPERTY, "");
            EntityOrWrapperTypeFullName = conditionNavigationPathAsXml.AttributeValue(ENTITYORWRAPPER_TYPE_FULLNAME, "");
            SourceArtifactPropertyName = conditionNavigationPathAsXml.AttributeValue(SOURCE_ARTIFACT_PROPERTYNAME, "");
            ContextStereoTypeName = conditionNavigationPathAsXml.AttributeValue(CONTEXT_STEREOTYPE_NAME, "");
            LocalizationKey = conditionNavigationPathAsXml.AttributeValue(LOCALIZATIONKEY, "");
            DerivedEntityOrWrapperTypeFullName = conditionNavigationPathAsXml.AttributeValue(DERIVED_ENTITYORWRAPPER_TYPE_FULLNAME, "");
            DerivedContextStereoTypeName = conditionNavigationPathAsXml.AttributeValue(DERIVED_CONTEXT_STEREOTYPE_NAME, "");

            // Only a direct child with the same name is taken. A chain A, B, C is therefore stored
            // as C inside B inside A, and recursion stops at the first element that has no such
            // child.
            XmlNode xmlConditionNavigationPath = conditionNavigationPathAsXml.SelectSingleNode(XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH);
            if (xmlConditionNavigationPath != null)
            {
                ConditionNavigationPath = new HierarchicalQueryConditionNavigationPath(xmlConditionNavigationPath);
            }
        }
        #endregion
        #region internal methods

        internal void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            XmlElement xmlConditionNavigationPath = document.CreateElement(XML_ELEMENT_HIERARCHICALQUERYCONDITIONNAVIGATIONPATH);
            xmlConditionNavigationPath.SetAttribute(NAVIGATION_PROPERTY, NavigationProperty);
            xmlConditionNavigationPath.SetAttribute(ENTITYORWRAPPER_TYPE_FULLNAME, EntityOrWrapperTypeFullName);
            xmlConditionNavigationPath.SetAttribute(SOURCE_ARTIFACT_PROPERTYNAME, SourceArtifactPropertyName);
            xmlConditionNavigationPath.SetAttribute(CONTEXT_STEREOTYPE_NAME, ContextStereoTypeName);
            xmlConditionNavigationPath.SetAttribute(LOCALIZATIONKEY, LocalizationKey);
            xmlConditionNavigationPath.SetAttribute(DERIVED_ENTITYORWRAPPER_TYPE_FULLNAME, DerivedEntityOrWrapperTypeFullName);
            xmlConditionNavigationPath.SetAttribute(DERIVED_CONTEXT_STEREOTYPE_NAME, DerivedContextStereoTypeName);

            // The nested step is written into this element before the element is attached, so the
            // chain round-trips with the same nesting the constructor expects.
            if (ConditionNavigationPath != null)
            {
                ConditionNavigationPath.AppendToXml(document, xmlConditionNavigationPath);
            }

            // A null parent makes this step the document element.
            if (parentElement == null)
            {
                document.AppendChild(xmlConditionNavigationPath);
            }
            else
            {
                parentElement.AppendChild(xmlConditionNavigationPath);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the derived type name when it contains any non-whitespace text, otherwise the
        /// base name. For example, a derived value of only spaces returns
        /// EntityOrWrapperTypeFullName.
        /// </summary>
        public string GetEntityOrDerivedTypeFullName()
        {
            if (!string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName))
            {
                return DerivedEntityOrWrapperTypeFullName;
            }
            else
            {
                return EntityOrWrapperTypeFullName;
            }
        }

        public string GetEntityOrDerivedContextStereoTypeName()
        {
            // The choice depends on DerivedEntityOrWrapperTypeFullName, not on the stereotype
            // name, so both getters switch together. When a derived type is set,
            // DerivedContextStereoTypeName is returned even if it is empty.
            if (!string.IsNullOrWhiteSpace(DerivedEntityOrWrapperTypeFullName))
            {
                return DerivedContextStereoTypeName;
            }
            else
            {
                return ContextStereoTypeName;
            }
        }
        #endregion

    }
}
