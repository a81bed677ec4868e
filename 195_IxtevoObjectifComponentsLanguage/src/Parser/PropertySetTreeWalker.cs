/*
 * Mirrors the getter walker for a TN_PROPERTY_SET node. Code blocks are read and replaced the same
 * way, and the prefix overrides return Set or Setter instead of Get or Getter.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_PROPERTY_SET")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_MODIFIERS", "TN_CODEBLOCKS")]
	[LanguageElementType(LanguageElementType.PROPERTY)]
	public class PropertySetTreeWalker
		: TreeWalker
		, IPropertySetTreeWalker
	{
		public PropertySetTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		public CodeblocksTreeWalker Codeblocks
		{
			get
			{
				// A walker is built over whatever GetSubTree returns for TN_CODEBLOCKS, with no
				// check for absence.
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

		public override string AttributesPrefix
		{
			get
			{
				return "Set";
			}
		}

		public override string CommentsPrefix
		{
			get
			{
				return "Set";
			}
		}

		public override string DocCommentsPrefix
		{
			get
			{
				return "Set";
			}
		}

		/// <summary>
		/// Setters, like getters, report no specifiers, and the listed child order has no specifier
		/// node.
		/// </summary>
		public override bool HasSpecifiers
		{
			get
			{
				return false;
			}
		}

		public override string ModifiersPrefix
		{
			get
			{
				return "Setter";
			}
		}
	}
}
