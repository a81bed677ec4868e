/*
 * Holds a user group condition and converts it to and from XML. The condition consists of a
 * navigation path, an optional property name and a compared value. The constructor reads the param
 * element's navigation path attribute, which packs the path and property name separated by a pipe,
 * and AppendToXml packs them the same way, so the pair round-trips. Equality depends only on the
 * navigation path and property name.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class UserGroupQueryCondition : SimpleCondition
    {
        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public UserGroupQueryCondition()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conditionAsXml"></param>
        internal UserGroupQueryCondition(XmlNode conditionAsXml)
        {
            if(conditionAsXml == null)
                throw new ArgumentNullException(nameof(conditionAsXml));

            // The element name must equal the enum member name exactly.
            if (conditionAsXml.Name != ConditionType.UserGroupQueryCondition.ToString())
                throw new Exception($"XmlNode must be of type {ConditionType.UserGroupQueryCondition.ToString()}");

            XmlNode combinationOperator = GetCombinationOperatorToPreviousCondition( conditionAsXml );

            // Without an operator node or Type attribute, CombinationOperatorToPreviousCondition
            // keeps its current value.
            if (combinationOperator != null && combinationOperator.Attributes != null && combinationOperator.Attributes[ "Type" ] != null)
            {
                Operator combinationOperatorParsed;
                // The TryParse result is ignored; an unrecognized or differently cased name
                // assigns UNDEFINED, the default Operator member.
                Enum.TryParse( combinationOperator.Attributes[ "Type" ].Value, out combinationOperatorParsed );
                CombinationOperatorToPreviousCondition = combinationOperatorParsed;
            }

            // read parameters
            XmlNode xmlParam = conditionAsXml.SelectSingleNode(PARAM);
            if (conditionAsXml.Attributes == null ||
                xmlParam == null ||
                xmlParam.Attributes == null)
                throw new Exception("UserGroupQueryCondition is not complete.");

            // The navigation path attribute must exist, since its Value is read directly. When it
            // is empty, NavigationPath and PropertyName keep their current values.
            if (!string.IsNullOrEmpty(xmlParam.Attributes[NAVIGATION_PATH].Value))
            {
                // For example, "Members|Name" gives NavigationPath "Members" and PropertyName
                // "Name". A value with no pipe sets only NavigationPath, and anything after a
                // second pipe is dropped.
                string[] values = xmlParam.Attributes[NAVIGATION_PATH].Value.Split(new[] { '|' });
                NavigationPath = values[0];
                if (values.Length > 1)
                    PropertyName = values[1];
            }

            // The compared value is the param element's text.
            Param = xmlParam.InnerText;
        }

        #endregion

        #region public properties

        public String NavigationPath { get; set; }

        #endregion

        #region internal methods

        /// <summary>
        /// Writes the condition as xml to the document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="parentElement"></param>
        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            // The operator element is added only when the parent already has children, so the
            // first condition in a parent has none.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                //create the combination operator node first
                XmlElement xmlCombinationOperator = document.CreateElement(COMBINATION_OPERATOR);
                xmlCombinationOperator.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(xmlCombinationOperator);
            }

            // write the new condition to abstract query condition
            XmlElement xmlUserQueryCondition = document.CreateElement(ConditionType.UserGroupQueryCondition.ToString());

            // write the parameters
            XmlElement xmlUserQueryParam = document.CreateElement(PARAM);
            // NavigationPath is written, followed by "|PropertyName" when a property name is set.
            xmlUserQueryParam.SetAttribute(NAVIGATION_PATH, string.IsNullOrEmpty(PropertyName) ? NavigationPath : NavigationPath + "|" + PropertyName);
            // Param becomes the param element's text, which the constructor reads back through
            // InnerText.
            xmlUserQueryParam.InnerText = Param;
            xmlUserQueryCondition.AppendChild(xmlUserQueryParam);

            // Without a parent the condition becomes the document element, which needs a document
            // with no root yet.
            if ( parentElement == null )
            {
                document.AppendChild( xmlUserQueryCondition );
            }
            else
            {
                parentElement.AppendChild( xmlUserQueryCondition );
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Only another UserGroupQueryCondition, or a subclass, can be equal. Param and the
        /// combination operator are ignored, and the strings compare ordinally, so "a" and "A"
        /// differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var compareTo = obj as UserGroupQueryCondition;

            if(compareTo == null)
                return false;

            return NavigationPath == compareTo.NavigationPath && PropertyName == compareTo.PropertyName;
        }

        #endregion
    }
}
