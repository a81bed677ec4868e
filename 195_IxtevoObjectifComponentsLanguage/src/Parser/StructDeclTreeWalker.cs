/*
 * Wraps a TN_STRUCT_DECL node holding name, type parameters, modifiers, partial flag, supertypes
 * and constraints, tagged STRUCT_DECLARATION; it adds no members.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_STRUCT_DECL")]
	[SubTreeNodeSortOrder("TN_NAME", "TN_TYPE_PARAMS", "TN_MODIFIERS", "TN_IS_PARTIAL", "TN_SUPERTYPES", "TN_CONSTRAINTS")]
	[LanguageElementType(LanguageElementType.STRUCT_DECLARATION)]
	public class StructDeclTreeWalker
		: TreeWalker
		, IStructDeclTreeWalker
	{
		public StructDeclTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
