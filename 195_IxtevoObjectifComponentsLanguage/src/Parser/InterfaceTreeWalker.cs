/*
 * Wraps a TN_INTERFACE syntax tree node and exposes its declaration and member list as typed tree
 * walkers. Each read builds fresh walkers over the current subtrees. Each write edits the wrapped
 * tree in place, and writing the members also re-sorts the node's children afterwards.
 */
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_INTERFACE")]
	[SubTreeNodeSortOrder("TN_MDD", "TN_ATTRIBUTES", "TN_COMMENTS", "TN_DOC_COMMENTS", "TN_INTERFACE_DECL", "TN_INTERFACE_MEMBERS")]
	[LanguageElementType(LanguageElementType.INTERFACE)]
	public class InterfaceTreeWalker
		: MemberTreeWalker
		, IInterfaceTreeWalker
	{
		public InterfaceTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		/// <summary>
		/// Each get returns a new walker over the TN_INTERFACE_DECL subtree, and set swaps that
		/// subtree for value.Tree.
		/// </summary>
		public InterfaceDeclTreeWalker InterfaceDecl
		{
			get
			{
				return new InterfaceDeclTreeWalker(
					TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_DECL"),
					Language);
			}
			set
			{
				TreeWalker.ReplaceSubTree(
					this,
					"TN_INTERFACE_DECL",
					value.Tree);
			}
		}

		/// <summary>
		/// Changes to the returned list do not reach the tree; assign a list back to apply them.
		/// </summary>
		public IList<MemberTreeWalker> InterfaceMembers
		{
			get
			{
				IList<MemberTreeWalker> interfaceMembers = new List<MemberTreeWalker>();

				var interfaceMembersTree = TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_MEMBERS");

				if (interfaceMembersTree != null)
				{
					ITree interfaceMemberTree = null;
					for (int i = 0; i < interfaceMembersTree.ChildCount; i++)
					{
						interfaceMemberTree = interfaceMembersTree.GetChild(i);
						// The child's Text selects the walker type, and the as cast leaves a null
						// entry when the created walker is not a MemberTreeWalker.
						interfaceMembers.Add(
							TreeWalker.CreateTreeWalkerByRootTreeNode(
								interfaceMemberTree.Text,
								interfaceMemberTree,
								Language) as MemberTreeWalker);
					}
				}

				return interfaceMembers;
			}
			set
			{
				var interfaceMembersTree = TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_MEMBERS");

				if (interfaceMembersTree == null)
				{
					interfaceMembersTree = TreeWalker.CreateTree("TN_INTERFACE_MEMBERS", Language, Tree);
				}
				else
				{
					// Deleting from the last index keeps the remaining indices stable while the
					// container is emptied.
					while (interfaceMembersTree.ChildCount > 0)
					{
						interfaceMembersTree.DeleteChild(
							interfaceMembersTree.ChildCount - 1);
					}
				}

				foreach (MemberTreeWalker interfaceMember in value)
				{
					interfaceMembersTree.AddChild(interfaceMember.Tree);
				}

				TreeWalker.SortSubTree(this);
			}
		}
	}
}
