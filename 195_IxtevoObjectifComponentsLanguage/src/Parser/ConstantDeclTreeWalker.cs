/*
 * Binds the TN_CONSTANT_DECL node kind to a walker with no members of its own. Its attributes
 * order name, type, modifiers and init children, and it implements one property interface for each
 * of those.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CONSTANT_DECL")]
    [SubTreeNodeSortOrder("TN_NAME", "TN_TYPE", "TN_MODIFIERS", "TN_INIT")]
    [LanguageElementTypeAttribute(LanguageElementType.CONSTANT_DECLARATION)]
    public class ConstantDeclTreeWalker : TreeWalker, IConstantDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, 
        ITreeWalkerModifiersProperty, ITreeWalkerInitProperty
    {
        public ConstantDeclTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }
    }
}
