/*
 * Wraps a TN_PROPERTY node with a declaration and optional get and set accessor subtrees.
 * HasGetter and HasSetter report whether each accessor is present, while PropertyGet and
 * PropertySet always construct a walker, so callers check presence first.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_PROPERTY")]
	[SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_PROPERTY_DECL", "TN_IS_AUTO_IMPLEMENTED", "TN_PROPERTY_GET", "TN_PROPERTY_SET")]
	[LanguageElementType(LanguageElementType.PROPERTY)]
	public class PropertyTreeWalker
		: MemberTreeWalker
		, IPropertyTreeWalker
	{
		public PropertyTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		public PropertyDeclTreeWalker PropertyDecl
		{
			get
			{
				return new PropertyDeclTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_PROPERTY_DECL"),
					Language);
			}
			// Each setter in this class hands the given walker's tree to ReplaceSubTree under the
			// matching node name.
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_PROPERTY_DECL",
					value.Tree);
			}
		}

		/// <summary>
		/// True only when a TN_PROPERTY_GET subtree is found; read this before PropertyGet to avoid
		/// wrapping a missing accessor.
		/// </summary>
		public bool HasGetter
		{
			get
			{
				return TreeWalker.GetSubTree(Tree, Language, "TN_PROPERTY_GET") != null;
			}
		}

		public PropertyGetTreeWalker PropertyGet
		{
			get
			{
				return new PropertyGetTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_PROPERTY_GET"),
					Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_PROPERTY_GET",
					value.Tree);
			}
		}

		/// <summary>
		/// The same check for TN_PROPERTY_SET, guarding PropertySet.
		/// </summary>
		public bool HasSetter
		{
			get
			{
				return TreeWalker.GetSubTree(Tree, Language, "TN_PROPERTY_SET") != null;
			}
		}

		public PropertySetTreeWalker PropertySet
		{
			get
			{
				return new PropertySetTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_PROPERTY_SET"),
					Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_PROPERTY_SET",
					value.Tree);
			}
		}
	}
}
