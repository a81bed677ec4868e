/*
 * Wraps a TN_PROPERTY_GET accessor node and exposes its code blocks. It overrides the prefix and
 * specifier properties with fixed values that set a getter apart from a setter.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_PROPERTY_GET")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_MODIFIERS", "TN_CODEBLOCKS")]
	[LanguageElementType(LanguageElementType.PROPERTY)]
	public class PropertyGetTreeWalker
		: TreeWalker
		, IPropertyGetTreeWalker
	{
		public PropertyGetTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		public CodeblocksTreeWalker Codeblocks
		{
			get
			{
				// No presence check is made, so a walker is created even when GetSubTree finds no
				// TN_CODEBLOCKS.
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
				return "Get";
			}
		}

		public override string CommentsPrefix
		{
			get
			{
				return "Get";
			}
		}

		public override string DocCommentsPrefix
		{
			get
			{
				return "Get";
			}
		}

		/// <summary>
		/// Accessors report no specifiers, matching the listed child order, which contains no
		/// specifier node.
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
				return "Getter";
			}
		}
	}
}
