using System.Windows;
using System.Xml;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  /// <summary>
  /// Creates the XML nodes of a filter. New conditions start with empty attribute values that the
  /// editors fill in later.
  /// </summary>
  public static class FilterXmlFactory
  {
    /// <summary>
    /// Name of the node representing a logical operator ("and" or "or")
    /// </summary>
    public static readonly string COMBINATIONOPERATOR = "CombinationOperator";

    /// <summary>
    /// Name of the node representing a predicate
    /// </summary>
    public static readonly string PREDICATECONDITION = "PredicateCondition";

    /// <summary>
    /// Name of the node as holder of the parameters of a condition
    /// </summary>
    public static readonly string PARAMETER = "Param";

    /// <summary>
    /// Name of the node representing a combined condition
    /// </summary>
    public static readonly string COMBINEDCONDITION = "CombinedCondition";

    /// <summary>
    /// Name of the node representing a query based condition
    /// </summary>
    public static readonly string QUERYCONDITION = "QueryCondition";

    /// <summary>
    /// Name of the node representing a user query based condition without a property
    /// </summary>
    public static readonly string USERQUERYCONDITION = "UserQueryCondition";

    /// <summary>
    /// Name of the node representing a editor condition (User, UserGroup, Task, Document...)
    /// </summary>
    public static readonly string EDITORQUERYCONDITION = "EditorQueryCondition";

    /// <summary>
    /// Name of the node representing a detail count condition
    /// </summary>
    public static readonly string DETAILQUERYCOUNTCONDITION = "DetailQueryCountCondition";

    /// <summary>
    /// Name of the node representing a sql condition (Not in use)
    /// </summary>
    public static readonly string SQLCONDITION = "SqlCondition";

    /// <summary>
    /// Name of the node representing a HierarchicalQueryCondition
    /// </summary>
    public static readonly string HIERARCHICALQUERYCONDITION = "HierarchicalQueryCondition";

    /// <summary>
    /// Name of the node representing a usergroup query condition without a property
    /// </summary>
    public static readonly string USERGROUPQUERYCONDITION = "UserGroupQueryCondition";


    /// <summary>
    /// Returns the node at the document-rooted path, creating the whole chain if it is missing. For
    /// "Filter/Root" this creates Filter and Root under the document.
    /// </summary>
    public static XmlNode EnsureNode(XmlDocument xmlDocument, string nodeXPath)
    {
      XmlNode node = xmlDocument.SelectSingleNode("/" + nodeXPath);
      // When the node is missing, the chain is walked from the document root, reusing any leading
      // part of the path that already exists. A document holds only one root element, so a
      // second top-level element is never appended.
      if (node == null)
      {
        string[] nodeNames = nodeXPath.Split('/');
        node = xmlDocument;
        foreach (string nodeName in nodeNames)
        {
          XmlNode subNode = node.SelectSingleNode(nodeName);
          if (subNode == null)
          {
            subNode = xmlDocument.CreateElement(nodeName);
            node.AppendChild(subNode);
          }
          node = subNode;
        }
      }
      return node;
    }

    /// <summary>
    /// Create an empty combination operator/and node
    /// </summary>
    /// <param name="xmlDocument">The Xml document the operator should be created for</param>
    /// <returns>The created operator node</returns>
    public static XmlNode CreateCombinationOperator(XmlDocument xmlDocument)
    {
      XmlElement opNode = xmlDocument.CreateElement(COMBINATIONOPERATOR);
      XmlAttribute typeAttr = xmlDocument.CreateAttribute("Type");
      opNode.Attributes.Append(typeAttr);
      // New operators always start as AND.
      opNode.Attributes["Type"].Value = "AND";
      return opNode;
    }

    /// <summary>
    /// Create an empty predicate condition node
    /// </summary>
    /// <param name="xmlDocument">The Xml document the condition should be created for</param>
    /// <returns>The created condition node</returns>
    public static XmlNode CreatePredicateCondition(XmlDocument xmlDocument)
    {
      XmlElement conditionNode = xmlDocument.CreateElement(PREDICATECONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      conditionNode.AppendChild(paramNode);
      XmlAttribute conditionTypeAttr = xmlDocument.CreateAttribute("Type");
      conditionTypeAttr.Value = "";
      conditionNode.Attributes.Append(conditionTypeAttr);
      return conditionNode;
    }

    /// <summary>
    /// Create an empty query condition node
    /// </summary>
    /// <param name="xmlDocument">The Xml document the condition should be created for</param>
    /// <returns>The created condition node</returns>
    public static XmlNode CreateQueryCondition(XmlDocument xmlDocument)
    {
      XmlElement conditionNode = xmlDocument.CreateElement(QUERYCONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      XmlAttribute attrProperty = xmlDocument.CreateAttribute("PropertyKind");
      attrProperty.Value = "";
      paramNode.Attributes.Append(attrProperty);
      XmlAttribute attrPropertyTypeKind = xmlDocument.CreateAttribute("PropertyTypeKind");
      attrPropertyTypeKind.Value = "";
      paramNode.Attributes.Append(attrPropertyTypeKind);
      XmlAttribute attrNavigationPath = xmlDocument.CreateAttribute("NavigationPath");
      attrNavigationPath.Value = "";
      paramNode.Attributes.Append(attrNavigationPath);
      conditionNode.AppendChild(paramNode);
      XmlAttribute conditionTypeAttr = xmlDocument.CreateAttribute("SqlOperator");
      conditionTypeAttr.Value = "";
      conditionNode.Attributes.Append(conditionTypeAttr);
      return conditionNode;
    }

    /// <summary>
    /// Create an empty detail query count condition node, unless the document already contains one
    /// </summary>
    /// <param name="xmlDocument">The Xml document the condition should be created for</param>
    /// <returns>The created condition node or null if a detail filter already exists</returns>
    public static XmlNode CreateDetailQueryCountCondition(XmlDocument xmlDocument)
    {
      // Only one detail count condition is allowed per document. A second request reports an error
      // and returns null, so callers must handle a null node.
      if(xmlDocument.GetElementsByTagName(DETAILQUERYCOUNTCONDITION).Count > 0)
      {
        OutputProvider.Instance.AddMessage(MessageType.Error, "A detail filter is already configured.");
        return null;
      }
      XmlElement conditionNode = xmlDocument.CreateElement(DETAILQUERYCOUNTCONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      conditionNode.AppendChild(paramNode);
      XmlAttribute conditionTypeAttr = xmlDocument.CreateAttribute("Operator");
      conditionTypeAttr.Value = "";
      conditionNode.Attributes.Append(conditionTypeAttr);
      return conditionNode;
    }

    /// <summary>
    /// Create an empty user query condition node
    /// </summary>
    /// <param name="xmlDocument">The Xml document the condition should be created for</param>
    /// <returns>The created condition node</returns>
    public static XmlNode CreateUserQueryCondition(XmlDocument xmlDocument)
    {
      XmlElement userQueryConditionNode = xmlDocument.CreateElement(USERQUERYCONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      XmlAttribute attr = xmlDocument.CreateAttribute("NavigationPath");
      attr.Value = "";
      paramNode.Attributes.Append(attr);
      userQueryConditionNode.AppendChild(paramNode);
      return userQueryConditionNode;
    }

    /// <summary>
    /// Creates an usergroup query condition xml template.
    /// </summary>
    public static XmlNode CreateUserGroupQueryCondition(XmlDocument xmlDocument)
    {
      XmlElement userQueryConditionNode = xmlDocument.CreateElement(USERGROUPQUERYCONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      XmlAttribute attr = xmlDocument.CreateAttribute("NavigationPath");
      attr.Value = "";
      paramNode.Attributes.Append(attr);
      userQueryConditionNode.AppendChild(paramNode);
      return userQueryConditionNode;
    }
    /// <summary>
    /// Create an empty editor query condition node
    /// </summary>
    /// <param name="xmlDocument">The Xml document the condition should be created for</param>
    /// <returns>The created condition node</returns>
    public static XmlNode CreateEditorQueryCondition(XmlDocument xmlDocument)
    {
      XmlElement userQueryConditionNode = xmlDocument.CreateElement(EDITORQUERYCONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      XmlAttribute attr = xmlDocument.CreateAttribute("NavigationPath");
      attr.Value = "";
      paramNode.Attributes.Append(attr);
      userQueryConditionNode.AppendChild(paramNode);
      XmlAttribute conditionTypeAttr = xmlDocument.CreateAttribute("EditingKind");
      conditionTypeAttr.Value = "";
      userQueryConditionNode.Attributes.Append(conditionTypeAttr);
      return userQueryConditionNode;
    }

    /// <summary>
    /// Creates an empty hierarchical query condition. Its Param carries the property, type,
    /// localization and context attributes, and the element itself carries ConditionKind.
    /// </summary>
    public static XmlNode CreateHierarchicalQueryCondition(XmlDocument xmlDocument)
    {
      XmlElement hierarchicalQueryConditionNode = xmlDocument.CreateElement(HIERARCHICALQUERYCONDITION);
      XmlNode paramNode = CreateParam(xmlDocument);
      XmlAttribute attr = xmlDocument.CreateAttribute("PropertyName");
      attr.Value = "";
      paramNode.Attributes.Append(attr);
      XmlAttribute propertyKindAttr = xmlDocument.CreateAttribute("PropertyKind");
      propertyKindAttr.Value = "";
      paramNode.Attributes.Append(propertyKindAttr);
      XmlAttribute propertyTypeKindAttr = xmlDocument.CreateAttribute("PropertyTypeKind");
      propertyTypeKindAttr.Value = "";
      paramNode.Attributes.Append(propertyTypeKindAttr);
      XmlAttribute localizationKeyAttr = xmlDocument.CreateAttribute("LocalizationKey");
      localizationKeyAttr.Value = "";
      paramNode.Attributes.Append(localizationKeyAttr);
      XmlAttribute calculatedPropertyFullTypeNameAttr = xmlDocument.CreateAttribute("CalculatedPropertyFullTypeName");
      calculatedPropertyFullTypeNameAttr.Value = "";
      paramNode.Attributes.Append(calculatedPropertyFullTypeNameAttr);
      XmlAttribute calculatedPropertyGenericPropertyTargetTypeFullTypeNameAttr = xmlDocument.CreateAttribute("CalculatedPropertyGenericPropertyTargetTypeFullTypeName");
      calculatedPropertyGenericPropertyTargetTypeFullTypeNameAttr.Value = "";
      paramNode.Attributes.Append(calculatedPropertyGenericPropertyTargetTypeFullTypeNameAttr);
      XmlAttribute contextEntityFullTypeNameAttr = xmlDocument.CreateAttribute("ContextEntityFullTypeName");
      contextEntityFullTypeNameAttr.Value = "";
      paramNode.Attributes.Append(contextEntityFullTypeNameAttr);
      XmlAttribute enumTypeNameAttr = xmlDocument.CreateAttribute("EnumTypeName");
      enumTypeNameAttr.Value = "";
      paramNode.Attributes.Append(enumTypeNameAttr);
      hierarchicalQueryConditionNode.AppendChild(paramNode);
      XmlAttribute conditionKindAttr = xmlDocument.CreateAttribute("ConditionKind");
      conditionKindAttr.Value = "";
      hierarchicalQueryConditionNode.Attributes.Append(conditionKindAttr);
      return hierarchicalQueryConditionNode;
    }

    /// <summary>
    /// Create an empty condition (empty tag) by analyzing the filter editor type
    /// and the selected condition of the provided filter editor control.
    /// </summary>
    /// <param name="xmlDocument">The document, the condition should be created for</param>
    /// <param name="filterEditorControl">The filter editor control that determines the kind of condition</param>
    /// <returns>The created condition node</returns>
    public static XmlNode CreateCondition(XmlDocument xmlDocument, FilterEditorControl filterEditorControl)
    {
      // The editor type decides which condition element is created. Within the Query, DetailQuery
      // and HierarchicalQuery types, the selected condition name refines the choice.
      switch (filterEditorControl.FilterEditorType)
      {
        case FilterEditorType.TreeQuery:
          return CreateQueryCondition(xmlDocument);
        case FilterEditorType.Query:
          if (filterEditorControl.SelectedCondition == USERQUERYCONDITION)
          {
            return CreateUserQueryCondition(xmlDocument);
          }
          if (filterEditorControl.SelectedCondition == USERGROUPQUERYCONDITION)
          {
            return CreateUserGroupQueryCondition(xmlDocument);
          }
          if (filterEditorControl.SelectedCondition == EDITORQUERYCONDITION)
          {

            return FilterXmlFactory.CreateEditorQueryCondition(xmlDocument);
          }
          // May return null when a detail count condition already exists.
          if (filterEditorControl.SelectedCondition == DETAILQUERYCOUNTCONDITION)
          {
            return FilterXmlFactory.CreateDetailQueryCountCondition(xmlDocument);
          }
          return FilterXmlFactory.CreateQueryCondition(xmlDocument);
        // The detail count condition cannot be chosen here; selecting it falls through to a plain
        // query condition.
        case FilterEditorType.DetailQuery:
          if (filterEditorControl.SelectedCondition == USERQUERYCONDITION)
          {
            return CreateUserQueryCondition(xmlDocument);
          }
          if (filterEditorControl.SelectedCondition == USERGROUPQUERYCONDITION)
          {
            return CreateUserGroupQueryCondition(xmlDocument);
          }
          if (filterEditorControl.SelectedCondition == EDITORQUERYCONDITION)
          {

            return CreateEditorQueryCondition(xmlDocument);
          }
          return CreateQueryCondition(xmlDocument);
      case FilterEditorType.HierarchicalQuery:
        if (filterEditorControl.SelectedCondition == DETAILQUERYCOUNTCONDITION)
        {
          return FilterXmlFactory.CreateDetailQueryCountCondition(xmlDocument);
        }
        return CreateHierarchicalQueryCondition(xmlDocument);
        // Any other editor type gets a predicate condition.
        default:
          return CreatePredicateCondition(xmlDocument);
      }
    }

    /// <summary>
    /// Every condition's Param starts with an empty PropertyName attribute.
    /// </summary>
    public static XmlNode CreateParam(XmlDocument xmlDocument)
    {
      XmlElement param = xmlDocument.CreateElement(PARAMETER);
      XmlAttribute attrName = xmlDocument.CreateAttribute("PropertyName");
      attrName.Value = "";
      param.Attributes.Append(attrName);
      return param;
    }

    /// <summary>
    /// Create a combined condition node with a newly created condition as first child.
    /// </summary>
    /// <param name="xmlDocument">The document, the combined condition should be created for</param>
    /// <param name="filterEditorControl">The filter editor control that determines the kind of condition</param>
    /// <returns>The created combined condition node</returns>
    public static XmlNode CreateCombinedCondition(XmlDocument xmlDocument, FilterEditorControl filterEditorControl)
    {
      XmlElement combinedConditionNode = xmlDocument.CreateElement(COMBINEDCONDITION);
      XmlNode conditionNode = FilterXmlFactory.CreateCondition(xmlDocument, filterEditorControl);
      // A null condition (a duplicate detail count) leaves the combined condition empty rather
      // than failing.
      if (conditionNode != null)
      {
        combinedConditionNode.AppendChild(conditionNode);
      }
      return combinedConditionNode;
    }

    /// <summary>
    /// Sets the attribute, creating it first if absent. Nodes without an attribute collection, such
    /// as text nodes, are silently left unchanged.
    /// </summary>
    public static void EnsureXmlAttribute(XmlDocument xmlDocument, XmlNode node, string attributeName, string value)
    {
      if (node.Attributes != null)
      {
        if (node.Attributes[attributeName] == null)
        {
          XmlAttribute attr = xmlDocument.CreateAttribute(attributeName);
          node.Attributes.Append(attr);
        }
        node.Attributes[attributeName].Value = value;
      }
    }

    /// <summary>
    /// Add a custom condition to the xml document below the selected node. If no node is selected, the
    /// new condition is placed below the given xml root node.
    /// </summary>
    /// <param name="xmlDocument">the document to add the condition to</param>
    /// <param name="selectedNode">the currently selected predicate node</param>
    /// <param name="rootNodeXPath">the xpath of the xml root node</param>
    /// <param name="conditionTypeName">the type name of the selected custom condition</param>
    /// <param name="builderTypeFullName">the full type name of the selected condition builder</param>
    /// <param name="insertedNode">the inserted condition node</param>
    public static void AddXmlForSelectedFilter(XmlDocument xmlDocument, XmlNode selectedNode, string rootNodeXPath, string conditionTypeName, string builderTypeFullName, out XmlNode insertedNode)
    {
      XmlNode parentNode = null;
      // With no selection, the new condition goes under the root node, which is created if needed.
      if (selectedNode == null)
      {
        selectedNode = EnsureNode(xmlDocument, rootNodeXPath);
      }
      else
      {
        parentNode = selectedNode.ParentNode;
      }
      XmlNode operatorNode = CreateCombinationOperator(xmlDocument);
      XmlNode conditionNode = CreateCustomCondition(xmlDocument, conditionTypeName, builderTypeFullName);
      // After a selected node, the order becomes selected, operator, condition. Inserting the
      // condition after the operator keeps the operator between the two.
      if (parentNode != null)
      {
        parentNode.InsertAfter(operatorNode, selectedNode);
        parentNode.InsertAfter(conditionNode, operatorNode);
      }
      else
      {
        // An operator is added only when a sibling condition already exists, so the first child
        // never starts with an operator.
        if (selectedNode.HasChildNodes)
        {
          selectedNode.AppendChild(operatorNode);
        }
        selectedNode.AppendChild(conditionNode);
      }

      insertedNode = conditionNode;
    }

    /// <summary>
    /// The element name comes from the caller. Unlike the other conditions, its Param has no
    /// attributes.
    /// </summary>
    private static XmlNode CreateCustomCondition(XmlDocument xmlDocument, string conditionTypeName, string builderTypeFullName)
    {
      XmlElement conditionNode = xmlDocument.CreateElement(conditionTypeName);
      XmlAttribute conditionTypeAttr = xmlDocument.CreateAttribute("Type");
      conditionTypeAttr.Value = builderTypeFullName;
      conditionNode.Attributes.Append(conditionTypeAttr);
      XmlNode paramNode = xmlDocument.CreateElement(PARAMETER);
      conditionNode.AppendChild(paramNode);
      return conditionNode;
    }
  }
}
