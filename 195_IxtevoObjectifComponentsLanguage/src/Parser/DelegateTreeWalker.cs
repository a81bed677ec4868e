/*
 * Wraps a TN_DELEGATE node, whose attributes list TN_MDD, attributes, comments and doc comments
 * before TN_DELEGATE_DECL, and exposes that declaration as a DelegateDeclTreeWalker.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_DELEGATE")]
    [SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_DELEGATE_DECL")]
    [LanguageElementTypeAttribute(LanguageElementType.DELEGATE)]
    public class DelegateTreeWalker : MemberTreeWalker, IDelegateTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, 
        ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
    {
        public DelegateTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }

        /// <summary>
        /// Each read builds a new walker over the current TN_DELEGATE_DECL node. Assigning passes
        /// value.Tree to ReplaceSubTree, so the value must not be null.
        /// </summary>
        public DelegateDeclTreeWalker DelegateDecl
        {
            get { return new DelegateDeclTreeWalker(GetSubTree(Tree, Language, "TN_DELEGATE_DECL"), Language); }
            set { ReplaceSubTree(this, "TN_DELEGATE_DECL", value.Tree); }
        }
    }
}
