/*
 * String constants spelling the built-in type keywords in lowercase, plus void and the extra word
 * nothing, so callers compare against one shared spelling instead of repeated literals.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const
{
    public static class ElementaryTypes
    {
        public const string Bool   = "bool";
        public const string Byte   = "byte";
        public const string Char   = "char";
        public const string Decimal = "decimal";
        public const string Double = "double";
        public const string Float  = "float";
        public const string Int    = "int";
        public const string Long   = "long";
        public const string Object = "object";
        public const string Sbyte  = "sbyte";
        public const string Short  = "short";
        public const string String = "string";
        public const string Uint   = "uint";
        public const string Ulong  = "ulong";
        public const string Ushort = "ushort";
        public const string Void   = "void";
        /// <summary>
        /// Nothing has no C# keyword behind it, unlike the sixteen constants above it.
        /// </summary>
        public const string Nothing = "nothing";
    }
}
