/*
 * Tree-level counterpart of ILanguage: parsing hands back an ANTLR ITree instead of a list, types
 * and return types have their own parse and generate calls, and FindTypes takes content together
 * with its already-parsed tree.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public interface ILanguageInternal
    {
        bool Parse(LanguageElementType languageElementType, string content, out ITree syntaxTree);

        bool ParseReturnType(string content, out ITree returnTypeSyntaxTree);

        bool ParseType(string content, out ITree typeSyntaxTree);

        bool Generate(LanguageElementType languageElementType, ITree syntaxTree, out string generatedCode);

        bool GenerateType(ITree typeSyntaxTree, out string generatedTypeString);

        bool GenerateReturnType(ITree typeSyntaxTree, out string generatedTypeString);

        IList<TypeReference> FindTypes(string content, ITree syntaxTreeOfContent);
    }
}
