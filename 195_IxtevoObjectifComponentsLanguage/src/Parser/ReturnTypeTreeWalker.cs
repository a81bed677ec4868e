/*
 * Wraps a TN_RETURN_TYPE node whose one listed child is TN_TYPE; it adds no members to TreeWalker.
 */
using Antlr.Runtime.Tree;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_RETURN_TYPE")]
	[SubTreeNodeSortOrder("TN_TYPE")]
	public class ReturnTypeTreeWalker
		: TreeWalker
		, IReturnTypeTreeWalker
	{
		public ReturnTypeTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
