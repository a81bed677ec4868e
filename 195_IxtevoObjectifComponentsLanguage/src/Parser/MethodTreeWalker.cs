/*
 * Wraps a TN_METHOD node and exposes its declaration and optional code block subtree as walkers,
 * editing the wrapped tree in place when they are assigned.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_METHOD")]
	[SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_METHOD_DECL", "TN_CODEBLOCKS")]
	[LanguageElementType(LanguageElementType.METHOD)]
	public class MethodTreeWalker
		: MemberTreeWalker
		, IMethodTreeWalker
	{
		public MethodTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		public MethodDeclTreeWalker MethodDecl
		{
			get
			{
				return new MethodDeclTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_METHOD_DECL"), 
					Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_METHOD_DECL",
					value.Tree);
			}
		}

		public CodeblocksTreeWalker Codeblocks
		{
			// A method may lack TN_CODEBLOCKS, so this returns null when the subtree is absent
			// rather than a walker over nothing.
			get 
			{
				if (TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS") != null)
				{
					return new CodeblocksTreeWalker(TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language);
				}
				return null;
			}
			set
			{
				// Assigning null removes the subtree instead of replacing it, so the getter
				// returns null afterwards.
				if (value != null)
				{
					TreeWalker.ReplaceSubTree(
						this,
						"TN_CODEBLOCKS",
						value.Tree);
				}
				else
				{
					TreeWalker.RemoveSubTree(Tree, Language, "TN_CODEBLOCKS", false);
				}
			}
		}
	}
}
