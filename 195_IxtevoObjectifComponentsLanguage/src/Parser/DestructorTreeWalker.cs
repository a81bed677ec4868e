/*
 * Wraps a TN_DESTRUCTOR node. Its attributes order TN_MDD, attributes, comments and doc comments
 * before the declaration and the code blocks, and it exposes those two subtrees as walkers.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
    [RootTreeNode("TN_DESTRUCTOR")]
    [SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_DESTRUCTOR_DECL", "TN_CODEBLOCKS")]
    [LanguageElementTypeAttribute(LanguageElementType.DESTRUCTOR)]
    public class DestructorTreeWalker : MemberTreeWalker, IDestructorTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, 
        ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
    {
        public DestructorTreeWalker(ITree tree, ILanguage language) : base(tree, language)
        {
        }

        /// <summary>
        /// Each read wraps the current TN_DESTRUCTOR_DECL node in a new walker. The setter needs a
        /// non-null value because it reads value.Tree.
        /// </summary>
        public DestructorDeclTreeWalker DestructorDecl
        {
            get { return new DestructorDeclTreeWalker(GetSubTree(Tree, Language, "TN_DESTRUCTOR_DECL"), Language); }
            set { ReplaceSubTree(this, "TN_DESTRUCTOR_DECL", value.Tree); }
        }

        /// <summary>
        /// Same pattern for TN_CODEBLOCKS; the individual blocks are read through the returned
        /// walker.
        /// </summary>
        public CodeblocksTreeWalker Codeblocks
        {
            get { return new CodeblocksTreeWalker(GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language); }
            set { ReplaceSubTree(this, "TN_CODEBLOCKS", value.Tree); }
        }
    }
}
