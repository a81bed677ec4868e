/*
 * Holds a filter condition on an editing date and converts it to and from XML. The internal
 * constructor reads one condition element: the combination operator to the previous condition, the
 * SQL operator and editing kind attributes, and a child param element that carries the navigation
 * path attribute and the compared value as its text. AppendToXml writes the same shape back. An
 * element read and then written again matches the input, except that a missing editing kind is
 * written out as its default.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class EditingDateQueryCondition : SimpleCondition
    {
        #region constants

        /// <summary>
        /// Attribute name shared by the constructor and AppendToXml, so reading and writing stay in
        /// step only while both use this constant.
        /// </summary>
        public const string EDITING_KIND = "EditingKind";

        #endregion

        #region Properties

        public String NavigationPath { get; set; }

        public String EditingKind { get; set; }

        public string SqlOperator { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EditingDateQueryCondition()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conditionAsXml"></param>
        internal EditingDateQueryCondition(XmlNode conditionAsXml)
        {
            if(conditionAsXml == null)
                throw new ArgumentNullException(nameof(conditionAsXml));

            // The node name must equal the enum member name exactly; the string comparison is
            // case-sensitive.
            if (conditionAsXml.Name != ConditionType.EditingDateQueryCondition.ToString())
                throw new Exception("XmlNode must be of type " + ConditionType.EditingDateQueryCondition);

            XmlNode combinationOperator = GetCombinationOperatorToPreviousCondition(conditionAsXml);

            // When there is no operator node, or it has no Type attribute,
            // CombinationOperatorToPreviousCondition keeps its current value.
            if (combinationOperator?.Attributes != null && combinationOperator.Attributes["Type"] != null)
            {
                Operator combinationOperatorParsed;
                // The TryParse result is not checked. A Type value that is not an Operator member
                // name leaves the out variable at default(Operator), which is UNDEFINED, and that
                // value is assigned. The match is case-sensitive, so "and" also gives UNDEFINED.
                Enum.TryParse(combinationOperator.Attributes["Type"].Value, out combinationOperatorParsed);
                CombinationOperatorToPreviousCondition = combinationOperatorParsed;
            }

            // read parameters
            XmlNode xmlParam = conditionAsXml.SelectSingleNode(PARAM);
            // Only the attribute collections and the param element are checked here. The SQL
            // operator and navigation path attributes must also be present, because their Value is
            // read directly.
            if (conditionAsXml.Attributes == null ||
                xmlParam == null ||
                xmlParam.Attributes == null)
                throw new Exception("EditingDateQueryCondition is not complete.");

            // read operator
            SqlOperator = conditionAsXml.Attributes[SQL_OPERATOR].Value;

            // read navigation path
            NavigationPath = xmlParam.Attributes[NAVIGATION_PATH].Value;

            // read editing kind (if we are not loading an old query)
            var xmlEditingKind = conditionAsXml.Attributes[EDITING_KIND];
            // Elements without the attribute fall back to EditingKind_Edit. AppendToXml always
            // writes the attribute, so a reloaded element then carries this value explicitly.
            if (xmlEditingKind != null)
                EditingKind = xmlEditingKind.Value;
            else
                EditingKind = "EditingKind_Edit";

            // The compared value is the param element's text; a param element with no text gives
            // an empty string.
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
            // An operator element is written only when the parent already has children, so the
            // first condition in a parent gets none. With one condition already present, the
            // parent receives an operator element and then this condition, in that order.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                //create the combination operator node first
                var xmlCombinationOperator = document.CreateElement(COMBINATION_OPERATOR);
                xmlCombinationOperator.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(xmlCombinationOperator);
            }

            // write the new condition to abstract query condition
            var xmlEditingDateQueryCondition = document.CreateElement(ConditionType.EditingDateQueryCondition.ToString());

            // write the editing kind attribute
            xmlEditingDateQueryCondition.SetAttribute(EDITING_KIND, EditingKind);

            // write sql operator
            xmlEditingDateQueryCondition.SetAttribute(SQL_OPERATOR, SqlOperator);

            // write the parameters
            var xmlEditingDateQueryParam = document.CreateElement(PARAM);
            // Written on the param element rather than the condition element, matching where the
            // constructor reads it.
            xmlEditingDateQueryParam.SetAttribute(NAVIGATION_PATH, NavigationPath);
            xmlEditingDateQueryParam.InnerText = Param;
            xmlEditingDateQueryCondition.AppendChild(xmlEditingDateQueryParam);

            // Without a parent the condition becomes the document element, which XmlDocument
            // allows only while the document has no root element yet.
            if (parentElement == null)
            {
                document.AppendChild(xmlEditingDateQueryCondition);
            }
            else
            {
                parentElement.AppendChild(xmlEditingDateQueryCondition);
            }
        }


        #endregion
    }
}
