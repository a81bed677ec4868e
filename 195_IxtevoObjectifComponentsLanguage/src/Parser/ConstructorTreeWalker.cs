/*
 * Wraps a TN_CONSTRUCTOR node. Its attributes order TN_MDD, attributes, comments and doc comments
 * before the declaration and the code blocks, and it exposes those last two subtrees as walkers.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_CONSTRUCTOR")]
    [SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_CONSTRUCTOR_DECL", "TN_CODEBLOCKS")]
    [LanguageElementTypeAttribute(LanguageElementType.CONSTRUCTOR)]
    public class ConstructorTreeWalker : MemberTreeWalker, IConstructorTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, 
        ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
    {
        public ConstructorTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }

        /// <summary>
        /// Each read wraps the current TN_CONSTRUCTOR_DECL node in a new walker. The setter needs a
        /// non-null value because it reads value.Tree.
        /// </summary>
        public ConstructorDeclTreeWalker ConstructorDecl
        {
            get { return new ConstructorDeclTreeWalker(GetSubTree(Tree, Language, "TN_CONSTRUCTOR_DECL"), Language); }
            set { ReplaceSubTree(this, "TN_CONSTRUCTOR_DECL", value.Tree); }
        }

        /// <summary>
        /// Same pattern for TN_CODEBLOCKS; the blocks themselves are reached through the returned
        /// walker's Codeblocks list.
        /// </summary>
        public CodeblocksTreeWalker Codeblocks
        {
            get { return new CodeblocksTreeWalker(GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language); }
            set { ReplaceSubTree(this, "TN_CODEBLOCKS", value.Tree); }
        }
    }
}
