/*
 * Holds a filter condition on the editor of a record and converts it to and from XML. It has the
 * same layout as the editing date and editing user conditions, but no SQL operator. The condition
 * element carries the editing kind attribute, and a child param element carries the navigation
 * path attribute and the compared value as text. The internal constructor parses that element and
 * AppendToXml rebuilds it, writing the operator to the previous condition first when the parent
 * already has content.
 */
using System;
using System.Xml;

namespace Ixtevo.RiaFramework.RiaFilter
{
    public class EditorQueryCondition : SimpleCondition
    {
        #region constants

        /// <summary>
        /// Attribute name read by the constructor and written by AppendToXml.
        /// </summary>
        public const string EDITING_KIND = "EditingKind";

        #endregion


        #region public properties

        public String NavigationPath { get; set; }

        public String EditingKind { get; set; }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EditorQueryCondition()
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="conditionAsXml"></param>
        internal EditorQueryCondition(XmlNode conditionAsXml)
        {
            if (conditionAsXml == null)
                throw new ArgumentNullException(nameof(conditionAsXml));

            // The element name must equal the enum member name exactly.
            if (conditionAsXml.Name != ConditionType.EditorQueryCondition.ToString())
                throw new Exception("XmlNode must be of type " + ConditionType.EditorQueryCondition);

            XmlNode combinationOperator = GetCombinationOperatorToPreviousCondition(conditionAsXml);

            // Without an operator node or Type attribute, CombinationOperatorToPreviousCondition
            // keeps its current value.
            if (combinationOperator != null && combinationOperator.Attributes != null && combinationOperator.Attributes["Type"] != null)
            {
                Operator combinationOperatorParsed;
                // The parse result is not checked. A Type value that is not an Operator name,
                // compared case-sensitively, leaves the variable at UNDEFINED, the default member.
                Enum.TryParse(combinationOperator.Attributes["Type"].Value, out combinationOperatorParsed);
                CombinationOperatorToPreviousCondition = combinationOperatorParsed;
            }

            // read parameters
            XmlNode xmlParam = conditionAsXml.SelectSingleNode(PARAM);
            // The navigation path attribute is not covered by this check and must exist, because
            // its Value is read directly.
            if (conditionAsXml.Attributes == null ||
                xmlParam == null ||
                xmlParam.Attributes == null)
                throw new Exception("EditorQueryCondition is not complete.");

            // read navigation path
            NavigationPath = xmlParam.Attributes[NAVIGATION_PATH].Value;

            // read editing kind (if we are not loading an old query)
            var xmlEditingKind = conditionAsXml.Attributes[EDITING_KIND];
            // Elements lacking the attribute get EditingKind_Edit, which AppendToXml then writes
            // explicitly.
            if (xmlEditingKind != null)
                EditingKind = xmlEditingKind.Value;
            else
                EditingKind = "EditingKind_Edit";

            // The compared value is the param element's text; empty when the element has no text.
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
            // The operator element is added only when the parent already has children, so the
            // first condition in a parent carries no operator.
            if (parentElement != null && parentElement.ChildNodes.Count > 0)
            {
                //create the combination operator node first
                var xmlCombinationOperator = document.CreateElement(COMBINATION_OPERATOR);
                xmlCombinationOperator.SetAttribute("Type", CombinationOperatorToPreviousCondition.ToString());
                parentElement.AppendChild(xmlCombinationOperator);
            }

            // write the new condition to abstract query condition
            var xmlEditorQueryCondition = document.CreateElement(ConditionType.EditorQueryCondition.ToString());

            // write the editing kind attribute
            xmlEditorQueryCondition.SetAttribute(EDITING_KIND, EditingKind);

            // write the parameters
            var xmlEditorQueryParam = document.CreateElement(PARAM);
            xmlEditorQueryParam.SetAttribute(NAVIGATION_PATH, NavigationPath);
            xmlEditorQueryParam.InnerText = Param;
            xmlEditorQueryCondition.AppendChild(xmlEditorQueryParam);

            // A null parent makes this condition the document element, allowed only while the
            // document has none.
            if (parentElement == null)
            {
                document.AppendChild(xmlEditorQueryCondition);
            }
            else
            {
                parentElement.AppendChild(xmlEditorQueryCondition);
            }
        }


        #endregion

    }
}
