/*
 * Bit tests on LanguageElementType flag values: Includes checks that one value contains another,
 * and ExtractLanguageElements strips everything but the element-kind bits.
 */
using System;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const
{
    public static class EntityTypeExtensions
    {
        /// <summary>
        /// True when every bit of entityType is set in entityTypes, so Includes(METHOD_DECLARATION,
        /// METHOD) is true and the reverse is false; UNKNOWN (0) is included in any value.
        /// </summary>
        public static bool Includes(this LanguageElementType entityTypes, LanguageElementType entityType)
        {
            return (Convert.ToInt64(entityTypes) & Convert.ToInt64(entityType)) == Convert.ToInt64(entityType);
        }


        /// <summary>
        /// Keeps only bits 0-17 and 23, so INTERN_METHOD_DECLARATION and PROCEDURE both give
        /// METHOD, CLASS_CONSTRUCTOR gives CONSTRUCTOR, and PARAMETER_DECLARATION gives UNKNOWN.
        /// </summary>
        public static LanguageElementType ExtractLanguageElements(this LanguageElementType entityTypes)
        {
            return entityTypes & (LanguageElementType.CLASS | LanguageElementType.INTERFACE | LanguageElementType.ENUMERATION | LanguageElementType.DELEGATE | LanguageElementType.STRUCT
                                | LanguageElementType.CONSTRUCTOR | LanguageElementType.DESTRUCTOR | LanguageElementType.FIELD | LanguageElementType.PROPERTY | LanguageElementType.METHOD
                                | LanguageElementType.OPERATOR | LanguageElementType.EVENT | LanguageElementType.INDEXER | LanguageElementType.CONSTANT | LanguageElementType.ENUMERATION_VALUE
                                | LanguageElementType.CLASS_ATTRIBUTE | LanguageElementType.CLASS_METHOD | LanguageElementType.CLASS_MEMBER | LanguageElementType.INTERFACE_MEMBER);
        }
    }
}
