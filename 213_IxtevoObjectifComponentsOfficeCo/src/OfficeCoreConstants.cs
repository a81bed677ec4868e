/*
 * Defines the shared string keys and markers for an Office document component, plus an enum of
 * startup modes. The values include property keys, bookmark name prefixes, XML element and
 * attribute names for bookmark descriptions, and the kind values those descriptions carry. The
 * fields are static readonly, not const. Callers therefore read the value from this assembly at
 * run time rather than having it copied into their own code at compile time. Changing any literal
 * changes the text that is written or matched wherever the field is used.
 */
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants {
    public static class OFFICEDOCUMENT {
        /// <summary>
        /// These three keys carry no prefix, unlike the keys from OFFICE_SERVICE_HOST_PIPE_NAME
        /// onward, whose values all begin with "OBJECTI".
        /// </summary>
        public readonly static string APPLICATION_BASE_DIRECTORY = "BaseDirectory";
        public readonly static string APPLICATION_FULL_NAME = "AppFullName";
        public readonly static string APPLICATION_FRIENDLY_NAME = "AppFriendlyName";
        /// <summary>
        /// The value ends with a dot, so whatever is appended must start with a member name.
        /// Appending "Classes" gives "from x in contextElement.Classes".
        /// </summary>
        public readonly static string LINQ_FIXED_PART = "from x in contextElement.";
        /// <summary>
        /// The leading dot lets this be appended straight to a name: "report" becomes
        /// "report.copy".
        /// </summary>
        public readonly static string SUFFIX_COPY = ".copy";
        public readonly static string OFFICE_SERVICE_HOST_PIPE_NAME = "OBJECTIFOfficeServicePipeName";
        public readonly static string ENTITY_ID = "OBJECTIFEntityId";
        public readonly static string DOCUMENT_KIND = "OBJECTIFDocumentKind";
        public readonly static string SYSTEM_ID = "OBJECTIFSystemId";
        public readonly static string SYSTEM_NAME = "OBJECTIFSystemName";
        public readonly static string PARENT_ID = "OBJECTIFParentId";
        public readonly static string CONTEXT_ID = "OBJECTIFContextId";
        public readonly static string CONTEXT_NAME = "OBJECTIFContextName";
        public readonly static string VERSION = "OBJECTIFVersion";
        public readonly static string CHILD_COMPOSITIONS = "OBJECTIFChildCompositions";
        public readonly static string DOCUMENT_TEMPLATES = "OBJECTIFDocumentTemplates";
        public readonly static string PUBLIC_COLLECTIONS = "OBJECTIFPublicCollections";
        public readonly static string PUBLIC_GETTERS = "OBJECTIPublicGetters";
        public readonly static string DIAGRAM_VIEW_DATA_TYPES = "OBJECTIFDiagramViewDataTypes";
        public readonly static string CONTEXT_STEREOTYPE_NAME = "OBJECTIFContextStereotypeName";
        /// <summary>
        /// DOCUMENT_KIND_DOCUMENT and DOCUMENT_KIND_TEMPLATE are the two kind values defined here,
        /// next to the DOCUMENT_KIND key above.
        /// </summary>
        public readonly static string DOCUMENT_KIND_DOCUMENT = "Document";
        public readonly static string DOCUMENT_KIND_TEMPLATE = "Template";
        /// <summary>
        /// Each bookmark prefix is three characters plus an underscore. The first three share "OF",
        /// while the RTF prefix below does not.
        /// </summary>
        public readonly static string OBJECTIF_BOOKMARK_PREFIX = "OFB_";
        public readonly static string OBJECTIF_BOOKMARK_DIAGRAM_PREFIX = "OFD_";
        public readonly static string OBJECTIF_BOOKMARK_PICTURE_PREFIX = "OFP_";
        public readonly static string OBJECTIF_BOOKMARK_RTF_PREFIX = "RTF_";
        public readonly static string OBJECTIF_ENTITY_PREFIX = "OFE_";
        /// <summary>
        /// The root element and the two attributes below make up the bookmark XML, with the kind
        /// taken from the BOOKMARK_KIND_* values.
        /// </summary>
        public readonly static string XML_TAG_BOOKMARK_ROOT = "Bookmark";
        public readonly static string XML_ATTRIBUTE_BOOKMARK_KIND = "Kind";
        public readonly static string XML_ATTRIBUTE_BOOKMARK_NAME = "DisplayName";
        public readonly static string BOOKMARK_KIND_CONTEXT_PROPERTY = "ContextProperty";
        public readonly static string BOOKMARK_KIND_CONTEXT_COLLECTION = "ContextCollection";
        /// <summary>
        /// Go by the value, "DocumentCollection", not by the field name, when matching stored text.
        /// </summary>
        public readonly static string BOOKMARK_KIND_DOCUMENT_COMPOSITION = "DocumentCollection";
        public readonly static string XML_TAG_TEMPLATE_ID = "TemplateId";
        /// <summary>
        /// XML_TAG_DIAGRAM_GRAPHIC_ID further down holds the same string, so the two cannot be told
        /// apart by value.
        /// </summary>
        public readonly static string BOOKMARK_KIND_DIAGRAM_GRAPHIC = "DiagramGraphic";
        public readonly static string XML_TAG_TEMPLATE_NAME = "TemplateName";
        public readonly static string XML_TAG_EXAMPLE_TEXT = "ExampleText";
        public readonly static string XML_TAG_CHILD_DOCUMENT_ID = "ChildDocumentId";
        public readonly static string XML_TAG_CHILD_DOCUMENT_NAME = "ChildDocumentName";
        public readonly static string XML_TAG_CONTEXT_EXPRESSION = "ContextExpression";
        public readonly static string XML_TAG_PROPERTY_TYPE_TYPE = "PropertyTypeType";
        public readonly static string XML_TAG_IMAGE_ALLOW_UPSCALING = "AllowUpscaling";
        /// <summary>
        /// Each value is the PropertyTypeType tag name followed by an underscore and a suffix. For
        /// example, "PropertyTypeType" plus "_String" gives "PropertyTypeType_String".
        /// </summary>
        public readonly static string PROPERTY_TYPE_TYPE_STRING = "PropertyTypeType_String";
        public readonly static string PROPERTY_TYPE_TYPE_NUMERIC = "PropertyTypeType_Numeric";
        public readonly static string PROPERTY_TYPE_TYPE_BOOLEAN = "PropertyTypeType_Boolean";
        public readonly static string PROPERTY_TYPE_TYPE_ENUM = "PropertyTypeType_Enum";
        public readonly static string XML_TAG_COLLECTION_NAME = "CollectionName";
        public readonly static string XML_TAG_COLLECTION_EXPRESSION_PART_2 = "CollectionExpressionPart2";
        public readonly static string XML_TAG_COLLECTION_SORT_EXPRESSION = "CollectionSortExpression";
        public readonly static string XML_TAG_COLLECTION_RETURN_TYPE_NAME = "CollectionExpressionReturnTypeName";
        public readonly static string XML_TAG_ENTITY_REFERENCE_ROOT = "EntityReference";
        public readonly static string XML_TAG_ENTITY_ID = "EntityId";
        public readonly static string XML_TAG_ENTITY_NAME = "EntityName";
        public readonly static string XML_TAG_AVAILABLE_DIAGRAM_VIEW_NAMES = "AvailableDiagramViewNames";
        public readonly static string XML_TAG_AVAILABLE_DIAGRAM_VIEW_NAME = "AvailableDiagramViewName";
        public readonly static string XML_TAG_DIAGRAM_VIEW_NAME = "DiagramViewName";
        public readonly static string XML_TAG_LIST = "List";
        public readonly static string XML_TAG_ITEM = "Item";
        public readonly static string XML_TAG_KEY_VALUE_PAIR = "KeyValuePair";
        public readonly static string XML_TAG_KEY = "Key";
        public readonly static string XML_TAG_VALUE = "Value";
        /// <summary>
        /// This is a literal marker string, not null or empty, so code that tests for it must
        /// compare against this exact text.
        /// </summary>
        public readonly static string UNSET_VALUE = "[none]";
        public readonly static string COMMON_PREDICATES = "CommonPredicates";
        public readonly static string COLLECTION_ELEMENT_TYPES = "CollectionElementTypes";
        public readonly static string PREDICATES = "Predicates";
        public readonly static string PROPERTIES = "Properties";
        /// <summary>
        /// Both chapter bookmark names begin with the same text as OBJECTIF_BOOKMARK_PREFIX, so a
        /// prefix match on "OFB_" also matches these two names.
        /// </summary>
        public readonly static string BOOKMARK_CHAPTER_START = "OFB_ChapterStart";
        public readonly static string BOOKMARK_CHAPTER_END = "OFB_ChapterEnd";
        /// <summary>
        /// The hierarchical query, query instance and history table groups each pair a kind value
        /// with an entity id or name tag and a template index tag.
        /// </summary>
        public readonly static string BOOKMARK_KIND_HIERARCHICAL_QUERY = "HierarchicalQuery";
        public readonly static string XML_TAG_HIERARCHICAL_QUERY_ENTITYID = "HierarchicalQueryEntityId";
        public readonly static string XML_TAG_HIERARCHICAL_QUERY_TEMPLATE_INDEX = "HierarchicalQueryTemplateIndex";
        public readonly static string BOOKMARK_KIND_QUERY_INSTANCE = "QueryInstance";
        public readonly static string XML_TAG_QUERY_INSTANCE_NAME = "QueryInstanceName";
        public readonly static string XML_TAG_QUERY_INSTANCE_ENTITYID = "QueryInstanceEntityId";
        public readonly static string XML_TAG_QUERY_INSTANCE_TEMPLATE_INDEX = "QueryInstanceTemplateIndex";
        /// <summary>
        /// The dashboard item kind has only an entity id tag and no template index tag.
        /// </summary>
        public readonly static string BOOKMARK_KIND_DASHBOARD_ITEM = "DashBoardItem";
        public readonly static string XML_TAG_DASHBOARD_ITEM_ENTITYID = "DashBoardItemEntityId";
        public readonly static string BOOKMARK_KIND_HISTORY_TABLE = "HistoryTable";
        /// <summary>
        /// No XML tag is defined for the glossary kind in this class.
        /// </summary>
        public readonly static string BOOKMARK_KIND_GLOSSARY = "Glossary";
        public readonly static string XML_TAG_HISTORY_TABLE_NAME = "HistoryTableName";
        public readonly static string XML_TAG_HISTORY_TABLE_LENGHT_BY_ID = "HistoryTableLenghtById";
        public readonly static string XML_TAG_HISTORY_TABLE_TEMPLATE_INDEX = "HistoryTableTemplateIndex";
        public readonly static string XML_TAG_DIAGRAM_GRAPHIC_ID = "DiagramGraphic";
        public readonly static string XML_TAG_DELETEVARIABLE = "DeleteVariable";
        public readonly static string XML_TAG_FLOW_CONTENT = "FlowContent";
        /// <summary>
        /// These four keys sit with the other plain, unprefixed keys, as do the ones that follow.
        /// </summary>
        public readonly static string EXISTING_BOOKMARKS = "ExistingBookmarks";
        public readonly static string EXISTING_QUERY_INSTANCES = "ExistingQueryInstances";
        public readonly static string EXISTING_DASHBOARD_ITEMS = "ExistingDashBoardItems";
        public readonly static string EXISTING_HISTORY_TABLE = "ExistingHistoryTable";
        /// <summary>
        /// The key's value is the same text as the StartupKind enum name below.
        /// </summary>
        public readonly static string STARTUP_KIND = "StartupKind";
        public readonly static string REVISED_FILE_PATH = "RevisedFilePath";
        public readonly static string HELP_PRODUCT_NAME = "HelpProductName";
        public readonly static string SHOW_BOOKMARKEDITOR = "ShowBookmarkEditor";
        public readonly static string CURRENT_CULTURE = "CurrentCulture";
    }
    /// <summary>
    /// The members take the implicit values 0 to 4 in declaration order. ReadOnly is 0, so
    /// default(StartupKind) and an unset field both read as ReadOnly. Inserting or reordering
    /// members shifts every later integer value, while Enum.Parse and ToString use the member
    /// names.
    /// </summary>
    public enum StartupKind {
        ReadOnly,
        ReadWrite,
        Compare,
        CompareRtf,
        ComparisonSource,
    }

}
