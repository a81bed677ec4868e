/*
 * Contract for one language: its names and kind, its type keywords, which element kinds,
 * visibilities and specifiers it allows, and parsing and generating code for a given
 * LanguageElementType. Parse can only check content or also hand back the syntax tree as a list;
 * Generate turns a tree, either as that list or as an ANTLR ITree, back into text. Both report
 * success through their bool result.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Antlr.Runtime.Tree;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public interface ILanguage
    {
        string LanguageName { get; }

        string LanguageDisplayName { get; }

        LanguageType LanguageType { get; }

        ILanguageOptions Options { get; }


        IList<string> GetElementaryTypes();

        IList<string> GetKeywords();

        string TypeKeywordToTypeString(string keyword);

        string TypeStringToTypeKeyword(string type);


        bool HasMddTags();

        bool KnowsElementsOfType(LanguageElementType languageElementType);


        ModifierCombination GetVisibilities(LanguageElementType languageElementType);

        ModifierCombination GetSpecifiers(LanguageElementType languageElementType);


        bool Parse(LanguageElementType languageElementType, string content);

        /// <summary>
        /// The list filled here has the same IList&lt;object&gt; form that the first Generate
        /// overload takes back.
        /// </summary>
        bool Parse(LanguageElementType languageElementType, string content, out IList<object> syntaxTreeAsList);

        bool Generate(LanguageElementType languageElementType, IList<object> syntaxTreeAsList, out string generatedCode);

        bool Generate(LanguageElementType languageElementType, ITree syntaxTree, out string generatedCode);


        string ToIdentifier(LanguageElementType languageElementType, string name);

        SyntaxTokens GetSyntaxTokens(LanguageElementType languageElementType, IEnumerable<string> systemTypes);

        /// <summary>
        /// Token types are looked up by name; GetParserTokenType returns a bare int with no success
        /// flag, so KnowsParserTokenType answers first whether the name exists.
        /// </summary>
        bool KnowsParserTokenType(string parserTokenTypeName);

        int GetParserTokenType(string parserTokenTypeName);


        string LastError { get; }
    }
}
