/*
 * Wraps a TN_PP_DIRECTIVE node whose only listed child is TN_CODE; as a MemberTreeWalker it can
 * sit in member lists.
 */
using Antlr.Runtime.Tree;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_PP_DIRECTIVE")]
	[SubTreeNodeSortOrder("TN_CODE")]
	public class PreProcessorDirectiveTreeWalker
		: MemberTreeWalker
		, IPreProcessorDirectiveTreeWalker
	{
		public PreProcessorDirectiveTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
