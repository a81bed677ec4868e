/*
 * Holds a user condition and converts it to and from XML. The condition consists of a navigation
 * path, an optional property name and a compared value. The constructor splits the param element's
 * navigation path attribute at pipes into the path and property name. AppendToXml joins them again
 * when writing, so a value like "Owner|Login" round-trips unchanged. Equality depends only on
 * those two strings.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class UserQueryCondition : SimpleCondition
    {
        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public UserQueryCondition()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conditionAsXml"></param>
        internal UserQueryCondition(XmlNode conditionAsXml)
        {
            if(conditionAsXml == null)
                throw new ArgumentNullException(nameof(conditionAsXml));

            // The node name must match the enum member name exactly, case included.
            if (conditionAsXml.Name != ConditionType.UserQueryCondition.ToString())
                throw new Exception($"XmlNode must be of type {ConditionType.UserQueryCondition.ToString()}");

            XmlNode combinationOperator = GetCombinationOperatorToPreviousCondition( conditionAsXml );

            // With no operator node or Type attribute, CombinationOperatorToPreviousCondition
            // keeps its current value.
            if (combinationOperator != null && combinationOperator.Attributes != null && combinationOperator.Attributes[ "Type" ] != null)
            {
                Operator combinationOperatorParsed;
                // The parse result is not checked; a Type value that is not an Operator name
                // assigns UNDEFINED, the default member.
                Enum.TryParse( combinationOperator.Attributes[ "Type" ].Value, out combinationOperatorParsed );
                this.CombinationOperatorToPreviousCondition = combinationOperatorParsed;
            }

            // read parameters
            XmlNode xmlParam = conditionAsXml.SelectSingleNode(PARAM);
            if (conditionAsXml.Attributes == null ||
                xmlParam == null ||
                xmlParam.Attributes == null)
                throw new Exception("UserQueryCondition is not complete.");

            // The navigation path attribute must be present, because its Value is read without a
            // null test. An empty value leaves NavigationPath and PropertyName untouched.
            if (!string.IsNullOrEmpty(xmlParam.Attributes[NAVIGATION_PATH].Value))
            {
                // For example, "Owner|Login" yields NavigationPath "Owner" and PropertyName
                // "Login". "Owner" alone sets only the path, and "a|b|c" keeps "a" and "b" and
                // discards "c".
                string[] values = xmlParam.Attributes[NAVIGATION_PATH].Value.Split(new[] { '|' });
                this.NavigationPath = values[0];
                if (values.Length > 1)
                    this.PropertyName = values[1];
            }

            // The compared value is the param element's text, empty when it has none.
            this.Param = xmlParam.InnerText;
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
            // The operator element is emitted only when the parent already has children, placing
            // it just before this condition.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                //create the combination operator node first
                XmlElement xmlCombinationOperator = document.CreateElement(COMBINATION_OPERATOR);
                xmlCombinationOperator.SetAttribute("Type", this.CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(xmlCombinationOperator);
            }

            // write the new condition to abstract query condition
            XmlElement xmlUserQueryCondition = document.CreateElement(ConditionType.UserQueryCondition.ToString());

            // write the parameters
            XmlElement xmlUserQueryParam = document.CreateElement(PARAM);
            // NavigationPath is written, followed by "|PropertyName" when a property name is set.
            xmlUserQueryParam.SetAttribute(NAVIGATION_PATH, string.IsNullOrEmpty(this.PropertyName) ? this.NavigationPath : this.NavigationPath + "|" + this.PropertyName);
            // The compared value is written as text, where the constructor reads it back through
            // InnerText.
            xmlUserQueryParam.InnerText = this.Param;
            xmlUserQueryCondition.AppendChild(xmlUserQueryParam);

            // With no parent this condition is appended as the document element, which the
            // document allows only once.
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
        /// A UserGroupQueryCondition holding the same values is not equal, because the as cast
        /// yields null for it. Param and the combination operator are not compared, and the string
        /// comparison is ordinal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var compareTo = obj as UserQueryCondition;

            if(compareTo == null)
                return false;

            return this.NavigationPath == compareTo.NavigationPath && this.PropertyName == compareTo.PropertyName;
        }

        #endregion
    }
}
