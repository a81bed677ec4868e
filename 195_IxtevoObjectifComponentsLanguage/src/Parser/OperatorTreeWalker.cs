/*
 * Wraps a TN_OPERATOR node and exposes its declaration and code blocks as walkers. Each get
 * creates a new walker over the current subtree, and each set replaces that subtree with the given
 * walker's tree.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_OPERATOR")]
	[SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_OPERATOR_DECL", "TN_CODEBLOCKS")]
	[LanguageElementType(LanguageElementType.OPERATOR)]
	public class OperatorTreeWalker
		: MemberTreeWalker
		, IOperatorTreeWalker
	{
		public OperatorTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		public OperatorDeclTreeWalker OperatorDecl
		{
			get
			{
				return new OperatorDeclTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_OPERATOR_DECL"), 
					Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_OPERATOR_DECL",
					value.Tree);
			}
		}

		public CodeblocksTreeWalker Codeblocks
		{
			// Unlike the method walker, this makes no presence check, so a walker is built over
			// whatever GetSubTree returns.
			get 
			{
				return new CodeblocksTreeWalker(TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_CODEBLOCKS",
					value.Tree);
			}
		}
	}
}
