/*
 * Binds the TN_CODEBLOCK node kind to a walker whose attributes order a name child before a code
 * child; it adds no members of its own.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CODEBLOCK")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_CODE")]
    public class CodeblockTreeWalker : TreeWalker, ICodeblockTreeWalker, ITreeWalkerNameProperty, ITreeWalkerCodeProperty
    {
        public CodeblockTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
