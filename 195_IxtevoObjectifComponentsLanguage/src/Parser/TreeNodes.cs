/*
 * String names for the nodes of the syntax trees, each value equal to its constant's identifier,
 * so a node is named without a bare literal. They sit in alphabetical order. Most element kinds
 * come as a pair, a plain node and a _DECL node, much as LanguageElementType pairs a kind with its
 * DECLARATION form, and plural names such as TN_PARAMS or TN_USINGS stand beside a singular
 * TN_PARAM or TN_USING.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    /// <summary>
    /// A new node is one more const whose value repeats its name; keeping its alphabetical place
    /// makes a duplicate easy to spot.
    /// </summary>
    public static class TreeNodes
    {
        /// <summary>
        /// TN_ATTRIBUTES shares its name with ITreeWalkerAttributesProperty, as TN_CODE,
        /// TN_COMMENTS, TN_CONSTRAINTS, TN_ID, TN_INIT and TN_NAME do with the walker interfaces
        /// for the same parts.
        /// </summary>
        public const string TN_ATTRIBUTES                 = "TN_ATTRIBUTES";
        /// <summary>
        /// TN_CLASS, TN_CLASS_DECL and TN_CLASS_MEMBERS form the class group; TN_INTERFACE and
        /// TN_STRUCT repeat it with _MEMBERS, and TN_ENUMERATION with _VALUES.
        /// </summary>
        public const string TN_CLASS                      = "TN_CLASS";
        public const string TN_CLASS_DECL                 = "TN_CLASS_DECL";
        public const string TN_CLASS_MEMBERS              = "TN_CLASS_MEMBERS";
        public const string TN_CODE                       = "TN_CODE";
        public const string TN_CODEBLOCK                  = "TN_CODEBLOCK";
        public const string TN_CODEBLOCKS                 = "TN_CODEBLOCKS";
        public const string TN_COMMENTS                   = "TN_COMMENTS";
        /// <summary>
        /// TN_COMPILATION_UNIT carries the name of LanguageElementType.COMPILATION_UNIT, the one
        /// kind placed on bit 28.
        /// </summary>
        public const string TN_COMPILATION_UNIT           = "TN_COMPILATION_UNIT";
        public const string TN_CONSTANT                   = "TN_CONSTANT";
        public const string TN_CONSTANT_DECL              = "TN_CONSTANT_DECL";
        public const string TN_CONSTRAINTS                = "TN_CONSTRAINTS";
        public const string TN_CONSTRUCTOR                = "TN_CONSTRUCTOR";
        public const string TN_CONSTRUCTOR_DECL           = "TN_CONSTRUCTOR_DECL";
        public const string TN_DELEGATE                   = "TN_DELEGATE";
        public const string TN_DELEGATE_DECL              = "TN_DELEGATE_DECL";
        public const string TN_DESTRUCTOR                 = "TN_DESTRUCTOR";
        public const string TN_DESTRUCTOR_DECL            = "TN_DESTRUCTOR_DECL";
        /// <summary>
        /// TN_DOC_COMMENTS and TN_COMMENTS correspond to NamedCodes.DocComments and
        /// NamedCodes.Comments but are spelled differently, so one set of strings cannot stand in
        /// for the other.
        /// </summary>
        public const string TN_DOC_COMMENTS               = "TN_DOC_COMMENTS";
        public const string TN_ENUMERATION                = "TN_ENUMERATION";
        public const string TN_ENUMERATION_DECL           = "TN_ENUMERATION_DECL";
        public const string TN_ENUMERATION_VALUE          = "TN_ENUMERATION_VALUE";
        public const string TN_ENUMERATION_VALUE_DECL     = "TN_ENUMERATION_VALUE_DECL";
        public const string TN_ENUMERATION_VALUES         = "TN_ENUMERATION_VALUES";
        /// <summary>
        /// TN_EVENT and TN_EVENT_DECL pair like the other member kinds, while TN_EVENT_ADD and
        /// TN_EVENT_REMOVE are the two event accessor nodes.
        /// </summary>
        public const string TN_EVENT                      = "TN_EVENT";
        public const string TN_EVENT_DECL                 = "TN_EVENT_DECL";
        public const string TN_EVENT_ADD                  = "TN_EVENT_ADD";
        public const string TN_EVENT_REMOVE               = "TN_EVENT_REMOVE";
        public const string TN_FIELD                      = "TN_FIELD";
        public const string TN_FIELD_DECL                 = "TN_FIELD_DECL";
        /// <summary>
        /// TN_FILE_DESCRIPTION corresponds to NamedCodes.FileDescription, as TN_INIT, TN_MODIFIERS,
        /// TN_RETURN_TYPE, TN_TYPE and TN_TYPE_ARGUMENTS correspond to their NamedCodes partners.
        /// </summary>
        public const string TN_FILE_DESCRIPTION           = "TN_FILE_DESCRIPTION";
        public const string TN_ID                         = "TN_ID";
        public const string TN_INDEXER                    = "TN_INDEXER";
        public const string TN_INDEXER_DECL               = "TN_INDEXER_DECL";
        /// <summary>
        /// TN_INDEXER_GET and TN_INDEXER_SET are accessor nodes, like TN_PROPERTY_GET,
        /// TN_PROPERTY_SET and the interface pair TN_INTERFACE_GET and TN_INTERFACE_SET.
        /// </summary>
        public const string TN_INDEXER_GET                = "TN_INDEXER_GET";
        public const string TN_INDEXER_SET                = "TN_INDEXER_SET";
        public const string TN_INIT                       = "TN_INIT";
        public const string TN_INTERFACE                  = "TN_INTERFACE";
        public const string TN_INTERFACE_DECL             = "TN_INTERFACE_DECL";
        /// <summary>
        /// Interface members have their own event, indexer, method and property nodes with _DECL
        /// forms, matching LanguageElementType's INTERFACE_EVENT_DECLARATION and its siblings.
        /// </summary>
        public const string TN_INTERFACE_EVENT            = "TN_INTERFACE_EVENT";
        public const string TN_INTERFACE_EVENT_DECL       = "TN_INTERFACE_EVENT_DECL";
        public const string TN_INTERFACE_GET              = "TN_INTERFACE_GET";
        public const string TN_INTERFACE_INDEXER          = "TN_INTERFACE_INDEXER";
        public const string TN_INTERFACE_INDEXER_DECL     = "TN_INTERFACE_INDEXER_DECL";
        public const string TN_INTERFACE_MEMBERS          = "TN_INTERFACE_MEMBERS";
        public const string TN_INTERFACE_METHOD           = "TN_INTERFACE_METHOD";
        public const string TN_INTERFACE_METHOD_DECL      = "TN_INTERFACE_METHOD_DECL";
        public const string TN_INTERFACE_PROPERTY         = "TN_INTERFACE_PROPERTY";
        public const string TN_INTERFACE_PROPERTY_DECL    = "TN_INTERFACE_PROPERTY_DECL";
        public const string TN_INTERFACE_SET              = "TN_INTERFACE_SET";
        /// <summary>
        /// TN_IS_AUTO_IMPLEMENTED and TN_IS_PARTIAL share their names with the bool walker
        /// interfaces ITreeWalkerIsAutoImplementedProperty and ITreeWalkerIsPartialProperty.
        /// </summary>
        public const string TN_IS_AUTO_IMPLEMENTED        = "TN_IS_AUTO_IMPLEMENTED";
        public const string TN_IS_PARTIAL                 = "TN_IS_PARTIAL";
        /// <summary>
        /// TN_MDD shares the Mdd term with ILanguage.HasMddTags and
        /// SyntaxTreeFurtherOptions.CopyMddInfoToNewTree.
        /// </summary>
        public const string TN_MDD                        = "TN_MDD";
        public const string TN_METHOD                     = "TN_METHOD";
        public const string TN_METHOD_BODY                = "TN_METHOD_BODY";
        public const string TN_METHOD_DECL                = "TN_METHOD_DECL";
        public const string TN_MODIFIERS                  = "TN_MODIFIERS";
        public const string TN_NAME                       = "TN_NAME";
        public const string TN_NAMESPACE                  = "TN_NAMESPACE";
        public const string TN_NAMESPACE_MEMBERS          = "TN_NAMESPACE_MEMBERS";
        public const string TN_OPERATOR                   = "TN_OPERATOR";
        public const string TN_OPERATOR_DECL              = "TN_OPERATOR_DECL";
        /// <summary>
        /// TN_PARAM and TN_PARAMS share names with ITreeWalkerParametersProperty, and TN_TYPE_PARAM
        /// and TN_TYPE_PARAMS with ITreeWalkerTypeParametersProperty.
        /// </summary>
        public const string TN_PARAM                      = "TN_PARAM";
        public const string TN_PARAMS                     = "TN_PARAMS";
        public const string TN_PP_DIRECTIVE               = "TN_PP_DIRECTIVE";
        public const string TN_PROPERTY                   = "TN_PROPERTY";
        public const string TN_PROPERTY_DECL              = "TN_PROPERTY_DECL";
        public const string TN_PROPERTY_GET               = "TN_PROPERTY_GET";
        public const string TN_PROPERTY_SET               = "TN_PROPERTY_SET";
        /// <summary>
        /// TN_RANK_SPECIFIERS shares its name with ITreeWalkerTypeProperty.RankSpecifiers.
        /// </summary>
        public const string TN_RANK_SPECIFIERS            = "TN_RANK_SPECIFIERS";
        public const string TN_RETURN_TYPE                = "TN_RETURN_TYPE";
        public const string TN_STRING                     = "TN_STRING";
        public const string TN_STRUCT                     = "TN_STRUCT";
        public const string TN_STRUCT_DECL                = "TN_STRUCT_DECL";
        public const string TN_STRUCT_MEMBERS             = "TN_STRUCT_MEMBERS";
        /// <summary>
        /// TN_SUPERTYPES shares its name with ITreeWalkerSupertypesProperty.
        /// </summary>
        public const string TN_SUPERTYPES                 = "TN_SUPERTYPES";
        public const string TN_TYPE                       = "TN_TYPE";
        public const string TN_TYPE_ARGUMENTS             = "TN_TYPE_ARGUMENTS";
        public const string TN_TYPE_PARAM                 = "TN_TYPE_PARAM";
        public const string TN_TYPE_PARAMS                = "TN_TYPE_PARAMS";
        public const string TN_USING                      = "TN_USING";
        public const string TN_USINGS                     = "TN_USINGS";
        public const string TN_UTF                        = "TN_UTF";
        public const string TN_UTFS                       = "TN_UTFS";
    }
}
