/*
 * String and character constants shared by the mapping and ReqIF export code: domain property
 * names, mapping element and attribute names, list separators, conflict attribute names, the
 * export version, the allowed relationship kinds, and XHTML and inline image settings. All are
 * static, so they are read without an instance.
 */
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping
{
    internal class Constants
    {
        internal const string DomainPropertyNameReqIfIdentifier = "ReqIfIdentifier";
        internal const string DomainPropertyNameReqIfAlternativeID = "ReqIfAlternativeID";

        internal const string ReqIfMappingRootElement = "ReqIfMapping";
        internal const string IxtevoMappingsRootElement = "IxtevoMappings";
        internal const string SpecTypeMappingElement = "SpecTypeMapping";
        internal const string AttributeDefinitionMappingElement = "AttributeDefinitionMapping";
        internal const string EnumValueMappingElement = "EnumValueMapping";
        internal const string MappedIdentifier = "reqifIdentifier";
        internal const string MappedValue = "mtId";
        internal const string IsMappingEnabled = "IsMappingEnabled";

        /// <summary>
        /// The two separators are different characters, so text split on one is not broken by the
        /// other.
        /// </summary>
        internal const char EditableAttsSeparator = ';';
        internal const char EditableAttributeIdSeparator = '|';

        /// <summary>
        /// Values are used as written and do not always match the constant names: 'StereoType' has
        /// a capital T, the specification names contain a space, and the referenced spec object is
        /// just 'Object'.
        /// </summary>
        internal const string AttributeConflictNameStereotype = "StereoType";
        internal const string AttributeConflictNameName = "Name";
        internal const string AttributeConflictNameCurrentState = "CurrentState";
        internal const string AttributeConflictNameDESC = "Description";
        internal const string AttributeConflictNameSourceSpecification = "Source Specification";
        internal const string AttributeConflictNameTargetSpecification = "Target Specification";
        internal const string AttributeConflictNameReferencedSpecObject = "Object";
        internal const string AttributeConflictNamePosition = "Position";

        internal const string ReqIfExportVersion = "1.0";
        /// <summary>
        /// Static readonly fixes only the reference; callers see an IEnumerable. Each full type
        /// name ends with the matching bare name in the next list, at the same index.
        /// </summary>
        internal static readonly IEnumerable<string> ValidIxteVoReqIfRelationshipFullTypeNames = new List<string>
        {
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship",
        };
        /// <summary>
        /// Same three relationship kinds as the list above, given as bare names.
        /// </summary>
        internal static readonly IEnumerable<string> ValidIxteVoReqIfRelationshipStereotypes = new List<string>
        {
            "DerivedReqRship",
            "DependsReqRship",
            "ContainsReqRship",
        };

        /// <summary>
        /// Namespace and prefix belong together when writing or reading XHTML-qualified content.
        /// </summary>
        public const string XHTMLNamespace = "http://www.w3.org/1999/xhtml";
        public const string XHTMLNamespacePrefix = "xhtml";
        /// <summary>
        /// Data URI prefix for PNG image bytes encoded in base64; the encoded data follows it
        /// directly.
        /// </summary>
        public const string HTMLBase64Prefix = "data:image/png;base64,";
    }
}
