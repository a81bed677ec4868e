/*
 * Wraps a TN_METHOD_DECL node and adds nothing to TreeWalker beyond attributes tying it to that
 * root node, the METHOD_DECLARATION element type and an ordered list of child node names.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_METHOD_DECL")]
	[SubTreeNodeSortOrder("TN_NAME", "TN_TYPE_PARAMS", "TN_RETURN_TYPE", "TN_MODIFIERS", "TN_IS_PARTIAL", "TN_PARAMS", "TN_CONSTRAINTS")]
	[LanguageElementType(LanguageElementType.METHOD_DECLARATION)]
	public class MethodDeclTreeWalker
		: TreeWalker
		, IMethodDeclTreeWalker
	{
		public MethodDeclTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
