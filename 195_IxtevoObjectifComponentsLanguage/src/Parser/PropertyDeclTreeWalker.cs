/*
 * Wraps a TN_PROPERTY_DECL node holding a property's name, type and modifiers, tagged with the
 * PROPERTY_DECLARATION element type; it adds no members.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_PROPERTY_DECL")]
	[SubTreeNodeSortOrder("TN_NAME", "TN_TYPE", "TN_MODIFIERS")]
	[LanguageElementType(LanguageElementType.PROPERTY_DECLARATION)]
	public class PropertyDeclTreeWalker
		: TreeWalker
		, IPropertyDeclTreeWalker
	{
		public PropertyDeclTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}
	}
}
