/*
 * Wraps a TN_OPERATOR_DECL node with no members of its own; its attributes bind it to that root
 * node and to the OPERATOR_DECLARATION element type.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_OPERATOR_DECL")]
	[SubTreeNodeSortOrder("TN_NAME", "TN_TYPE", "TN_MODIFIERS", "TN_PARAMS")]
	[LanguageElementType(LanguageElementType.OPERATOR_DECLARATION)]
	public class OperatorDeclTreeWalker
		: TreeWalker
		, IOperatorDeclTreeWalker
	{
		public OperatorDeclTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
