/*
 * Holds a filter condition on the user who edited something and converts it to and from XML. The
 * internal constructor reads the combination operator to the previous condition, then the SQL
 * operator, editing kind and editing user property attributes of the condition element. It also
 * reads a child param element carrying the navigation path attribute and the compared value as its
 * text. AppendToXml writes all of these back in the same layout. Both optional attributes get
 * defaults when absent, and those defaults are then written out explicitly.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class EditingUserQueryCondition : SimpleCondition
    {
        #region constants

        /// <summary>
        /// Attribute names shared by the constructor and AppendToXml; renaming one changes which
        /// attribute both sides use.
        /// </summary>
        public const string EDITING_KIND = "EditingKind";
        public const string EDITING_USER_PROPERTY = "EditingUserProperty";

        #endregion

        #region Properties

        public String NavigationPath { get; set; }

        public String EditingKind { get; set; }

        public String EditingUserProperty { get; set; }

        public string SqlOperator { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EditingUserQueryCondition()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conditionAsXml"></param>
        internal EditingUserQueryCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
                throw new ArgumentNullException(nameof(conditionAsXml));

            // The node name must match the enum member name exactly, case included.
            if (conditionAsXml.Name != ConditionType.EditingUserQueryCondition.ToString())
                throw new Exception("XmlNode must be of type " + ConditionType.EditingUserQueryCondition);

            XmlNode combinationOperator = GetCombinationOperatorToPreviousCondition(conditionAsXml);

            // Without an operator node or its Type attribute,
            // CombinationOperatorToPreviousCondition keeps its current value.
            if (combinationOperator != null && combinationOperator.Attributes != null && combinationOperator.Attributes["Type"] != null)
            {
                Operator combinationOperatorParsed;
                // The TryParse result is ignored. An unknown or differently cased operator name
                // leaves the out variable at default(Operator), UNDEFINED, which is then assigned.
                Enum.TryParse(combinationOperator.Attributes["Type"].Value, out combinationOperatorParsed);
                CombinationOperatorToPreviousCondition = combinationOperatorParsed;
            }

            // read parameters
            XmlNode xmlParam = conditionAsXml.SelectSingleNode(PARAM);
            // Only the collections and the param element are tested. The SQL operator and
            // navigation path attributes must exist, since their Value is read without a null
            // test.
            if (conditionAsXml.Attributes == null ||
                xmlParam == null ||
                xmlParam.Attributes == null)
                throw new Exception("EditingUserQueryCondition is not complete.");

            // read operator
            SqlOperator = conditionAsXml.Attributes[SQL_OPERATOR].Value;

            // read navigation path
            NavigationPath = xmlParam.Attributes[NAVIGATION_PATH].Value;

            // read editing kind (if we are not loading an old query)
            var xmlEditingKind = conditionAsXml.Attributes[EDITING_KIND];
            // A missing editing kind becomes EditingKind_Edit.
            if (xmlEditingKind != null)
                EditingKind = xmlEditingKind.Value;
            else
                EditingKind = "EditingKind_Edit";

            // read editing user property (if we are not loading an old query)
            var xmlEditingUserProperty = conditionAsXml.Attributes[EDITING_USER_PROPERTY];
            // A missing editing user property becomes FullName. After a save both attributes are
            // always present, because AppendToXml writes them unconditionally.
            if (xmlEditingUserProperty != null)
                EditingUserProperty = xmlEditingUserProperty.Value;
            else
                EditingUserProperty = "FullName";

            // The compared value is the param element's text, an empty string when the element has
            // none.
            Param = xmlParam.InnerText;
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Writes the condition as xml to the document.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="parentElement"></param>
        internal override void AppendToXml(XmlDocument document, XmlElement parentElement)
        {
            // The operator element is emitted only when the parent already holds children, so it
            // sits directly before this condition and is left out for the first condition.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                //create the combination operator node first
                var xmlCombinationOperator = document.CreateElement(COMBINATION_OPERATOR);
                xmlCombinationOperator.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(xmlCombinationOperator);
            }

            // write the new condition to abstract query condition
            var xmlEditingUserQueryCondition = document.CreateElement(ConditionType.EditingUserQueryCondition.ToString());

            // write the editing kind attribute
            xmlEditingUserQueryCondition.SetAttribute(EDITING_KIND, EditingKind);

            // write the editing user property attribute
            xmlEditingUserQueryCondition.SetAttribute(EDITING_USER_PROPERTY, EditingUserProperty);

            // write sql operator
            xmlEditingUserQueryCondition.SetAttribute(SQL_OPERATOR, SqlOperator);

            // write the parameters
            var xmlEditingUserQueryParam = document.CreateElement(PARAM);
            // The navigation path goes on the param element, where the constructor looks for it.
            xmlEditingUserQueryParam.SetAttribute(NAVIGATION_PATH, NavigationPath);
            xmlEditingUserQueryParam.InnerText = Param;
            xmlEditingUserQueryCondition.AppendChild(xmlEditingUserQueryParam);

            // With no parent the condition is appended as the document element, which fails if the
            // document already has one.
            if (parentElement == null)
            {
                document.AppendChild(xmlEditingUserQueryCondition);
            }
            else
            {
                parentElement.AppendChild(xmlEditingUserQueryCondition);
            }
        }


        #endregion

    }
}
