/*
 * String constants naming the code parts of an element, each value equal to its constant's
 * identifier, so the name used in code and the string it stands for cannot drift apart.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const
{
    public static class NamedCodes
    {
        public const string AfterBody           = "AfterBody";
        /// <summary>
        /// Anonymous_ alone keeps a trailing underscore, in both its name and its value.
        /// </summary>
        public const string Anonymous_          = "Anonymous_";
        public const string Base                = "Base";
        public const string BeforeBody          = "BeforeBody";
        /// <summary>
        /// Body, BeforeBody and AfterBody are three distinct names, so each of them needs its own
        /// match.
        /// </summary>
        public const string Body                = "Body";
        public const string Comments            = "Comments";
        public const string Constraints         = "Constraints";
        public const string CustomAttributes    = "CustomAttributes";
        public const string DocComments         = "DocComments";
        public const string FileDescription     = "FileDescription";
        public const string Init                = "Init";
        public const string Modifiers           = "Modifiers";
        public const string ReturnType          = "ReturnType";
        public const string Type                = "Type";
        public const string TypeArguments       = "TypeArguments";
    }
}
