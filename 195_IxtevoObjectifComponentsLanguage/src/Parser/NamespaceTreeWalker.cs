/*
 * Wraps a TN_NAMESPACE node, exposing its using directives as plain strings and its members as
 * walkers. Both setters rebuild their container subtree from scratch and then call SortSubTree on
 * the namespace.
 */
using Antlr.Runtime.Tree;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
	[RootTreeNode("TN_NAMESPACE")]
	[SubTreeNodeSortOrder("TN_NAME", "TN_USINGS", "TN_NAMESPACE_MEMBERS")]
	public class NamespaceTreeWalker
		: MemberTreeWalker
		, INamespaceTreeWalker
	{
		public NamespaceTreeWalker(ITree tree, ILanguage language)
			: base(tree, language)
		{
		}

		public IList<string> Usings
		{
			get
			{
				// Each TN_USING child holds its name as the text of its first child, which is the
				// shape the setter builds.
				var usingsTree = TreeWalker.GetSubTree(Tree, Language, "TN_USINGS");

				IList<string> usings = new List<string>();

				if (usingsTree != null)
				{
					for (int i = 0; i < usingsTree.ChildCount; i++)
					{
						usings.Add(usingsTree.GetChild(i).GetChild(0).Text);
					}
				}

				// Repeated names collapse, so ["System", "System.Linq", "System"] yields two
				// entries.
				return usings.Distinct().ToList();
			}
			set
			{
				// The old TN_USINGS node is always dropped first. Assigning null therefore leaves
				// no usings node at all, while an empty list leaves an empty one.
				if (TreeWalker.GetSubTree(Tree, Language, "TN_USINGS") != null)
				{
					TreeWalker.RemoveSubTree(Tree, Language, "TN_USINGS", false);
				}

				if (value == null)
				{
					return;
				}

				var usingsTree = TreeWalker.CreateTree("TN_USINGS", Language, Tree);

				foreach (string usingValue in value.Distinct())
				{
					var usingTree = TreeWalker.CreateTree("TN_USING", Language, usingsTree);
					// Each using becomes a TN_USING node with one TN_STRING child carrying the
					// name, with the intended parent passed as the last argument.
					TreeWalker.CreateTree("TN_STRING", usingValue, Language, usingTree);
				}

				TreeWalker.SortSubTree(this);
			}
		}

		public IList<MemberTreeWalker> NamespaceMembers
		{
			get
			{
				IList<MemberTreeWalker> namespaceMembers = new List<MemberTreeWalker>();

				var namespaceMembersTree = TreeWalker.GetSubTree(Tree, Language, "TN_NAMESPACE_MEMBERS");

				if (namespaceMembersTree != null)
				{
					ITree namespaceMemberTree = null;
					for (int i = 0; i < namespaceMembersTree.ChildCount; i++)
					{
						namespaceMemberTree = namespaceMembersTree.GetChild(i);
						// As with usings, the list is built fresh. The child's Text picks the
						// walker type, and walkers that are not members become null entries
						// through the as cast.
						namespaceMembers.Add(
							TreeWalker.CreateTreeWalkerByRootTreeNode(
								namespaceMemberTree.Text,
								namespaceMemberTree,
								Language) as MemberTreeWalker);
					}
				}

				return namespaceMembers;
			}
			set
			{
				var namespaceMembersTree = TreeWalker.GetSubTree(Tree, Language, "TN_NAMESPACE_MEMBERS");

				if (namespaceMembersTree == null)
				{
					namespaceMembersTree = TreeWalker.CreateTree("TN_NAMESPACE_MEMBERS", Language, Tree);
				}
				else
				{
					while (namespaceMembersTree.ChildCount > 0)
					{
						namespaceMembersTree.DeleteChild(
							namespaceMembersTree.ChildCount - 1);
					}
				}

				foreach (MemberTreeWalker namespaceMember in value)
				{
					namespaceMembersTree.AddChild(namespaceMember.Tree);
				}

				TreeWalker.SortSubTree(this);
			}
		}
	}
}
