/*
 * Wraps a TN_CONSTANT node, whose attributes list TN_MDD, attributes, comments and doc comments
 * before TN_CONSTANT_DECL, and exposes that declaration as its own walker.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CONSTANT")]
    [SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_CONSTANT_DECL")]
    [LanguageElementTypeAttribute(LanguageElementType.CONSTANT)]
    public class ConstantTreeWalker : MemberTreeWalker, IConstantTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, 
        ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
    {
        public ConstantTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }

        /// <summary>
        /// Each read builds a new walker over the current TN_CONSTANT_DECL node. Assigning hands
        /// value.Tree to ReplaceSubTree, so the value must not be null.
        /// </summary>
        public ConstantDeclTreeWalker ConstantDecl
        {
            get { return new ConstantDeclTreeWalker(GetSubTree(Tree, Language, "TN_CONSTANT_DECL"), Language); }
            set { ReplaceSubTree(this, "TN_CONSTANT_DECL", value.Tree); }
        }
    }
}
