/*
 * Wraps a TN_STRUCT node and exposes its declaration and member list as walkers, following the
 * same pattern as the interface and namespace walkers. Each read rebuilds walkers from the current
 * tree. Assigning members creates TN_STRUCT_MEMBERS if needed, replaces every child of that node,
 * and then re-sorts the struct's children.
 */
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_STRUCT")]
	[SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_DOC_COMMENTS", "TN_STRUCT_DECL", "TN_STRUCT_MEMBERS")]
	[LanguageElementType(LanguageElementType.STRUCT)]
	public class StructTreeWalker
		: MemberTreeWalker
		, IStructTreeWalker
	{
		public StructTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		/// <summary>
		/// Each get returns a new walker over TN_STRUCT_DECL, and set swaps that subtree for
		/// value.Tree.
		/// </summary>
		public StructDeclTreeWalker StructDecl
		{
			get
			{
				return new StructDeclTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_STRUCT_DECL"),
					Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_STRUCT_DECL",
					value.Tree);
			}
		}

		public IList<MemberTreeWalker> StructMembers
		{
			get
			{
				IList<MemberTreeWalker> structMembers = new List<MemberTreeWalker>();

				var structMembersTree = TreeWalker.GetSubTree(Tree, Language, "TN_STRUCT_MEMBERS");

				if (structMembersTree != null)
				{
					ITree structMemberTree = null;
					for (int i = 0; i < structMembersTree.ChildCount; i++)
					{
						structMemberTree = structMembersTree.GetChild(i);
						// The child's Text chooses the walker, and a walker that is not a member
						// becomes a null entry through the as cast.
						structMembers.Add(
							TreeWalker.CreateTreeWalkerByRootTreeNode(
								structMemberTree.Text,
								structMemberTree,
								Language) as MemberTreeWalker);
					}
				}

				return structMembers;
			}
			set
			{
				var structMembersTree = TreeWalker.GetSubTree(Tree, Language, "TN_STRUCT_MEMBERS");

				if (structMembersTree == null)
				{
					structMembersTree = TreeWalker.CreateTree("TN_STRUCT_MEMBERS", Language, Tree);
				}
				else
				{
					// Emptying from the last index keeps the remaining indices valid during
					// deletion.
					while (structMembersTree.ChildCount > 0)
					{
						structMembersTree.DeleteChild(
							structMembersTree.ChildCount - 1);
					}
				}

				foreach (MemberTreeWalker structMember in value)
				{
					structMembersTree.AddChild(structMember.Tree);
				}

				// Sorting runs last, after the container and all new children are in place.
				TreeWalker.SortSubTree(this);
			}
		}
	}
}
